/*
 * Shows reward popups one at a time. Rewards that arrive while a popup is open are queued and
 * shown in arrival order as each one is confirmed. The support-box variant can replace the OK
 * buttons with an ad button, and a finished ad grants the reward times the box's adRewardRatio and
 * shows the popup again with that amount. Closing the last popup also turns off the mini-game
 * unless the current area is Catnip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelvoMex.Singleton;
using Firebase.Analytics;

public class RewardPopup : MonoBehaviour, ILayerUI
{
	[SerializeField]
	PopupAnimator popupAnimator;
	[SerializeField]
	Image commonImage;
	[SerializeField]
	Image catImage;
	[SerializeField]
	Text titleLabel;
	[SerializeField]
	Text valueLabel;
	[SerializeField]
	Text explainLabel;

	[SerializeField]
	RectTransform defaultButtonLayout;
	[SerializeField]
	RectTransform adButtonLayout;

    /// <summary>
    /// isCat is set from the constructor's silhouette parameter and shows catImage instead of
    /// commonImage.
    /// </summary>
    struct RewardInfo
    {
        public Sprite sprite;
        public double reward;
        public string title;
        public string explain;
        public bool isCat;

        public RewardInfo(Sprite sprite, double reward, string title, string explain, bool silhouette)
        {
            this.sprite = sprite;
            this.reward = reward;
            this.title = title;
            this.explain = explain;
            this.isCat = silhouette;
        }
    }
	List<RewardInfo> rewardInfoList = new List<RewardInfo>();
    


    private void Awake()
    {
		// Starts centred and hidden, so the first AddChainPopup goes through Init straight away.
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		gameObject.SetActive(false);
    }

    /// <summary>
    /// 성체 보상과 달리 체이싱되려는 홀더에 붙여서 처리한다.
    /// </summary>
    public Vector3 AddChainPopup(Sprite sprite, double reward, string title, string explain, bool isCat)
	{
		if (!gameObject.activeInHierarchy)
		{
			Init(sprite, reward, title, explain, isCat);
		}
		else
		{
			rewardInfoList.Add(new RewardInfo(sprite, reward, title, explain, isCat));
		}

		return commonImage.transform.position;
	}

	void Init(Sprite sprite, double reward, string title, string explain , bool isCat, bool animated = true)
	{
		popupAnimator.animated = animated;
		SoundManager.inst.Play2DSE("Sound/Correct Double Ding");
		if(isCat)
        {
			commonImage.gameObject.SetActive(false);
			catImage.gameObject.SetActive(true);
			catImage.overrideSprite = sprite;
        }
        else
        {
			commonImage.gameObject.SetActive(true);
			catImage.gameObject.SetActive(false);
			commonImage.overrideSprite = sprite;
		}

		// A reward of 1 or less shows no number, for example 1 shows an empty label, while 2500 is
		// shown as a unit string.
		valueLabel.text = reward <= 1 ? string.Empty : GameUtils.NumberToUnitString(reward);
		titleLabel.text = title;
		explainLabel.text = explain;

		defaultButtonLayout.gameObject.SetActive(true);
		// Each new popup resets the ad click guard and shows the default buttons again.
		adButtonClick = false;
		adButtonLayout.gameObject.SetActive(false);

		gameObject.SetActive(true);
	}

	/// <summary>
	/// rewardKind, itemKey and reward are kept for HandleShowResult to compute the ad bonus.
	/// </summary>
	ItemKind rewardKind;
	string itemKey;
	double reward;
	bool adButtonClick = false;
	public void InitSupportBox(Sprite sprite, ItemKind rewardKind, string itemKey, double reward, string title, string explain, bool isCat = false)
	{
		this.rewardKind = rewardKind;
		this.itemKey = itemKey;
		this.reward = reward;
		Init(sprite, reward, title, explain, isCat, false);
		// The ad button replaces the default ones only when ads are allowed for SupportBox.
		if(ADManager.inst.IsShowAds(AdKind.SupportBox))
        {
			defaultButtonLayout.gameObject.SetActive(false);
			adButtonLayout.gameObject.SetActive(true);
		}
	}

	public void OnOk()
	{
		SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
		if (commonImage.overrideSprite != null)
		{
			// Filter mode belongs to the texture, so this changes it everywhere that texture is
			// used.
			commonImage.overrideSprite.texture.filterMode = FilterMode.Bilinear;
		}
		// Queued rewards are shown first in, first out; the popup hides only when the queue is
		// empty.
		if (rewardInfoList.Count > 0)
		{
			RewardInfo reward = rewardInfoList[0];
			rewardInfoList.RemoveAt(0);
			Init(reward.sprite, reward.reward, reward.title, reward.explain, reward.isCat);
		}
		else
		{
			if(AreaManager.inst.GetCurrentAreaKey() != MiniGameKind.Catnip.ToString())
			{
				MiniGameUI.inst.SetGameActiveFalse();
			}

			gameObject.SetActive(false);
		}
	}

	public void OnAd()
	{
		// Blocks repeat ad requests until the next Init clears the flag.
		if(adButtonClick)
        {
			return;
        }
		adButtonClick = true;
		ADManager.inst.ShowAds(AdKind.SupportBox, HandleShowResult);
	}

	private void HandleShowResult(ADManager.AdResult result)
	{
		if (result == ADManager.AdResult.Finish)
		{
			var supportBoxDB = SupportDatabase.inst;
			// Example: a reward of 100 with an adRewardRatio of 2 grants 200.
			double adReward = reward * SupportDatabase.inst.supportBoxes[itemKey].adRewardRatio;

			IDatabase<UserDatabase>.inst.ProcessReward(rewardKind, itemKey, adReward);
			FirebaseManager.LogEventGetObject(rewardKind, itemKey, adReward, ItemGetPath.ad);

			// Shows the popup again with the ad amount, always as a non-cat reward with animation
			// on.
			Init(commonImage.overrideSprite, adReward, UIStringKey.reward_ad_title, UIStringKey.reward_ad_reward_message, false);
		}
	}

    public void OnHideLayer()
    {
		
	}
}
