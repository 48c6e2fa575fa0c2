/*
 * When banner ads are not in use, shifts this RectTransform's anchored position by modifyHeight
 * (default -100, so downward). This happens in Start if banners are already off, and again through
 * a listener when the banner is removed.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class NoBannerPositioner : MonoBehaviour
{
    public float modifyHeight = -100;

    private void Awake()
    {
        IDatabase<UserDatabase>.inst.AddRemoveBannerListener(() =>
        {
            ModifyPosition();
        });
    }

    private void Start()
    {
        if (!IDatabase<UserDatabase>.inst.IsUseBanner())
            ModifyPosition();
    }

    private void ModifyPosition()
    {
        (transform as RectTransform).anchoredPosition = (transform as RectTransform).anchoredPosition + Vector2.up * modifyHeight;
    }
}
