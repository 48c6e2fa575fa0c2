/*
 * One row of the boss detail list: several images that share one sprite, plus a fill image whose
 * fill amount is exposed as progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossBuffDetailElement : MonoBehaviour {
    [SerializeField]
    private Image[] image;
    [SerializeField]
    private Image progressImage;

    public float progress {
        get {
            return progressImage.fillAmount;
        }
        set {
            progressImage.fillAmount = value;
        }
    }

    public void SetSprite(Sprite sprite) {
        for (int i = 0; i < image.Length; i++) {
            image[i].sprite = sprite;
        }
    }
}
