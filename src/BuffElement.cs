/*
 * Buff icon that stores a key and sprite through Init. When clicked, it shows a random tip in a
 * top toast, looked up by the sprite's name.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuffElement : MonoBehaviour, IPointerClickHandler {
    public string key;
    public Image image;
    public Image progressImage;

    public float progress {
        get {
            return progressImage.fillAmount;
        }
        set {
            progressImage.fillAmount = value;
        }
    }


    public void Init(string key, Sprite sprite) {
        this.key = key;
        this.image.sprite = sprite;
        this.progressImage.sprite = sprite;
    }

    public virtual void OnPointerClick(PointerEventData eventData) {
        if (image.sprite == null) {
            return;
        }
        // Sprites with no entry in the tip table show nothing. The current toast is hidden first
        // so the new tip replaces it.
        if (IDatabase<TipDatabase>.inst.buffTip.ContainsKey(image.sprite.name)) {
            Toast.inst.Hide();
            Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.buffTip[image.sprite.name].randomText, GetInstanceID());
        }
    }
}
