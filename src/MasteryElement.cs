/*
 * Shows a mastery's icon, name with current level and description, read fresh from the mastery
 * database on each Refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class MasteryElement : MonoBehaviour
{
	[SerializeField]
	Image image;

	[SerializeField]
	Text title;

	[SerializeField]
	Text explain;

	public MasteryKind key { get; private set; }



	public void Init(MasteryKind key, Sprite sprite)
    {
        this.key = key;
        image.sprite = sprite;
        Refresh();
    }

	public void Refresh()
	{
		int level = IDatabase<MasteryDatabase>.inst.GetCurrentLevel(key);
        var masteryInfo = IDatabase<MasteryDatabase>.inst.GetMasteryInfo(key, level);

        title.text = string.Format("{0} Lv {1}", masteryInfo.Name, level);
		explain.text = masteryInfo.Explain;
	}
}
