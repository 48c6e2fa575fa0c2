/*
 * Picks the idle look of a boss cat. When a subclass opts in, the customAni entry whose
 * interiorKey equals the current interior's key decides whether the plain default body is used.
 * InitSprite applies that choice before it loads any sprites. Subclasses then read useDefaultAni
 * to choose between this default path and their own sprites and coroutines.
 */
using UnityEngine;
using System.Collections;

public class BossIdleAnimation : CatAnimation
{
    [System.Serializable]
    public struct CustomAnimationInfoWithInterior
    {
        public string interiorKey;
        public bool useDefaultAnimation;

        public bool isEmpty { get { return string.IsNullOrEmpty(interiorKey); } }
    }

    [SerializeField] private CustomAnimationInfoWithInterior[] customAni;
    [Space(20f)]
    [SerializeField] protected SpriteChanger body = null;

    private CustomAnimationInfoWithInterior current;

    public virtual bool useCustomAnimationInfo { get { return false; } }
    protected virtual bool defaultAniValue { get { return true; } }

    /// <summary>
    /// Reset to defaultAniValue on every InitSprite call, then possibly replaced by a matching
    /// custom entry.
    /// </summary>
    protected bool useDefaultAni { get; private set; }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (useCustomAnimationInfo)
            Uncustomize();
    }

    protected virtual void Customize()
    {
        for (int i = 0; i < customAni.Length; ++i)
        {
            // The first match wins. If no entry matches, current keeps its previous value, which
            // OnDisable clears.
            if (interior.info.key == customAni[i].interiorKey)
            {
                current = customAni[i];
                break;
            }
        }

        if (!current.isEmpty)
        {
            useDefaultAni = current.useDefaultAnimation;
        }
    }

    protected virtual void Uncustomize()
    {
        current = default(CustomAnimationInfoWithInterior);
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        useDefaultAni = defaultAniValue;

        if (useCustomAnimationInfo)
            Customize();

        if (useDefaultAni)
        {
            body.sprites = group.Find("BossIdle_body").sprites;
            body.Change(0);
            if (rectTransform != null)
                body.image.SetNativeSize();
        }
    }

    /// <summary>
    /// Waits one frame forever, so a subclass that yields this coroutine never resumes past that
    /// yield.
    /// </summary>
    protected override IEnumerator AnimationUpdate()
    {
        for (;;)
        {
            yield return null;
        }
    }
}
