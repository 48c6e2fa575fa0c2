/*
 * Wraps whichever of an Image or a SpriteRenderer sits on the same object. It switches sprites by
 * index or name, toggles visibility and fades alpha. The Image is used whenever present, and the
 * SpriteRenderer otherwise. Listeners receive the new index after each change. A running fade is
 * tracked so that a new fade or a stop cancels the old one.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

public class SpriteChanger : MonoBehaviour {
    public Sprite[] sprites;
    private UnityAction<int> onSpriteChange;
    Coroutine alphaUpdate;

    public Image image { get; private set; }
    public SpriteRenderer spriteRenderer { get; private set; }

    public float alpha {
        get {
            if (image != null)
                return image.color.a;
            else
                return spriteRenderer.color.a;
        }
        set {
            if (image != null)
                image.color = new Color(image.color.r, image.color.g, image.color.b, value);
            else {
                var color = spriteRenderer.color;
                spriteRenderer.color = new Color(color.r, color.g, color.b, value);
            }
        }
    }
    public bool visible {
        get {
            if (image != null)
                return image.enabled;
            else
                return spriteRenderer.enabled;
        }
        set {
            if (image != null)
                image.enabled = value;
            else
                spriteRenderer.enabled = value;
        }
    }
    public int length { get { return sprites.Length; } }
    public int index { get; private set; }
    public bool fading { get { return alphaUpdate != null; } }

    private void Awake() {
        Init(sprites);
    }

    /// <summary>
    /// Replaces the sprite list and re-resolves both renderers. Awake calls it with the serialized
    /// array.
    /// </summary>
    public void Init(Sprite[] sprite) {
        sprites = sprite;
        image = GetComponent<Image>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// A listener equal to the whole current delegate is assigned rather than added again, so a
    /// lone listener is not registered twice.
    /// </summary>
    public void AddSpriteChangeListener(UnityAction<int> onSpriteChange) {
        if (this.onSpriteChange != onSpriteChange)
            this.onSpriteChange += onSpriteChange;
        else
            this.onSpriteChange = onSpriteChange;
    }

    public void RemoveSpriteChangeListener(UnityAction<int> onSpriteChange) {
        this.onSpriteChange -= onSpriteChange;
    }

    public void Change(int idx) {
        // An index of -1 clears the sprite. Listeners are still notified with -1.
        var target = idx == -1 ? null : sprites[idx];
        if (null != image)
            image.sprite = target;
        else
            spriteRenderer.sprite = target;
        index = idx;

        if (null != onSpriteChange)
            onSpriteChange(idx);
    }

    /// <summary>
    /// The first sprite whose name matches is used. If none matches, the sprite is cleared through
    /// index -1.
    /// </summary>
    public void Change(string name) {
        for (var i = 0; i < sprites.Length; ++i) {
            if (sprites[i].name == name) {
                Change(i);
                return;
            }
        }

        Change(-1);
    }

    public void StopFadeAlpha() {
        if (alphaUpdate != null)
            StopCoroutine(alphaUpdate);
        alphaUpdate = null;
    }

    public void CrossFadeAlpha(float alpha, float time) {
        StopFadeAlpha();
        // A time of zero or less sets alpha at once and starts no coroutine.
        if (time <= 0) {
            this.alpha = alpha;
            return;
        }
        alphaUpdate = StartCoroutine(AlphaUpdate(alpha, time));
    }

    /// <summary>
    /// Alpha is interpolated by elapsed game time. For example, fading from 1 to 0 over 0.5 s gives
    /// 0.5 after 0.25 s. The final assignment lands exactly on the target.
    /// </summary>
    IEnumerator AlphaUpdate(float alpha, float time) {
        var originAlpha = this.alpha;
        var deltaTime = 0.0f;
        while (deltaTime < time) {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            this.alpha = Mathf.Lerp(originAlpha, alpha, deltaTime / time);
        }
        this.alpha = alpha;
        alphaUpdate = null;
    }
}
