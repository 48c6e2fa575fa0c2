/*
 * Holds one puzzle slot: its fixed index, its value, its images and label, the open flag and the
 * home and target positions the slide uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzlePieceInfo : MonoBehaviour
{
    public int index;
    public int value;
    private Text text;
    public Image bg { get; set; }
    public Image image { get; set; }
    public bool open { get; set; }
    public Vector3 defaultPos { get; set; }
    public Vector3 targetPos { get; set; }
    public bool textVisible
    {
        get { return text.enabled; }
        set { text.enabled = value; }
    }

    public void Awake()
    {
        value = 0;
        bg = GetComponent<Image>();
        image = transform.Find("Image").GetComponent<Image>();
        text = transform.Find("Text").GetComponent<Text>();
        open = false;
    }

    /// <summary>
    /// Label shows 2^value: value 3 reads 8; value 0 also reads 2, so empty slots hide it.
    /// </summary>
    public void UpdateText()
    {
        int count = 2;
        for (int i = 1; i < value; i++)
        {
            count *= 2;
        }
        text.text = count.ToString();
    }
}
