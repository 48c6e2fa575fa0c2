/*
 * Keeps three notice buttons in sync with game state and routes their clicks. Each time the object
 * is enabled, Check sets all three buttons at once. It then loops forever, refreshing one button
 * per second in turn (achievements, store ads, fortune ads), so each is rechecked every three
 * seconds. Unity stops the coroutine when the object is disabled, and OnEnable starts it again.
 */
using VelvoMex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoticeIcon : MonoBehaviour
{
    [SerializeField] BottomUI panelController;
    [SerializeField] ShopUI shop;
    [SerializeField] Gacha gacha;
    [Header("우편함은 다른 코드에서 참조함!")]
    [SerializeField] CustomButton achievementButton;
    [SerializeField] CustomButton adStoreButton;
    [SerializeField] CustomButton adGachaButton;

    private void Awake()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        achievementButton.gameObject.SetActive(IsShowAchievement());
        adStoreButton.gameObject.SetActive(shop.attendAd || shop.attend2Ad || shop.jellyAd);
        adGachaButton.gameObject.SetActive(ADManager.inst.IsShowAds(AdKind.Fortune));
        while (true) {

            yield return new WaitForSeconds(1);

            achievementButton.gameObject.SetActive(IsShowAchievement());

            yield return new WaitForSeconds(1);

            adStoreButton.gameObject.SetActive(shop.attendAd || shop.attend2Ad || shop.jellyAd);

            yield return new WaitForSeconds(1);

            adGachaButton.gameObject.SetActive(ADManager.inst.IsShowAds(AdKind.Fortune));
        }
    }

    /// <summary>
    /// Returns true as soon as any achievement has reached full progress on its current level but
    /// is not at its max level. An empty key list yields false.
    /// </summary>
    public bool IsShowAchievement()
    {
        string[] keys = IDatabase<AchievementDatabase>.inst.keys;
        for (int i = 0; i < keys.Length; ++i)
        {
            float progress = IDatabase<AchievementDatabase>.inst.GetCurrentLevelProgress(keys[i]);
            if (progress >= 1 && !IDatabase<AchievementDatabase>.inst.IsMaxLevel(keys[i]))
            {
                return true;
            }
        }
        return false;
    }

    public void OnClickAchievement()
    {
        panelController.OpenAchievementUI();
    }

    public void OnClickStore()
    {
        // Either attendance ad opens the heart section. Otherwise the free section opens,
        // including when the jelly ad alone made the button visible.
        if (shop.attendAd || shop.attend2Ad)
        {
            shop.OpenHeart();
        }
        else {
            shop.OpenFree();
        }
    }

    public void OnClickGacha()
    {
        gacha.OnShop();
    }
}
