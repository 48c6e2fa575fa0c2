using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Game scene's shop, event shop, letter box, coupon panel, badge shortcuts and banner, and what
/// their buttons call.
/// </summary>
static partial class Scenes
{
	/// <summary>The shop: a toggle a tab (ViewState names) and a page a tab under dataRoot in ViewState order;
	/// attendance and hot deals on the first page, the ad, like and offerwall buttons on the last.</summary>
	static SceneRoot ShopPanel()
	{
		Type button = typeof(Button);
		string[] states = Enum.GetNames(typeof(ShopUI.ViewState));
		const string data = "scroll/dataRoot/";
		return R("ShopUI", typeof(ShopUI), typeof(CanvasGroup)).Set("ShopUI.dataRoot", "scroll/dataRoot").Set("ShopUI.heartRoot", data + "Heart")
			.Set("ShopUI.specialPackageRoot", data + "Special").Set("ShopUI.changeRoot", data + "Exchange").Set("ShopUI.itemRoot", data + "Item")
			.Set("ShopUI.freeRoot", data + "Free").Set("ShopUI.hotdealRoot", data + "Heart/hotdealRoot").Set("ShopUI.attendButton", data + "Heart/attendButton")
			.Set("ShopUI.bonusAttendButton", data + "Heart/bonusAttendButton").Set("ShopUI.adButton", data + "Free/adButton")
			.Set("ShopUI.adRemainTime", data + "Free/adRemainTime").Set("ShopUI.facebookButton", data + "Free/facebookButton").With(
			R("toggleGroup", typeof(ToggleGroup)).With(Array.ConvertAll(Array.FindAll(states, s => s != "Cnt"), s => R(s, typeof(Toggle)))),
			R("scroll", typeof(ScrollRect)).With(R("dataRoot").With(
				R("Heart").With(R("attendButton", button), R("bonusAttendButton", button, typeof(Image), typeof(SpriteChanger)).Set("SpriteChanger.sprites", new[] { "bonus_off", "bonus_on" }),
					R("hotdealRoot")),
				R("Special"), R("Exchange"), R("Item"),
				R("Free").With(R("adButton", button), R("adRemainTime", typeof(Text)), R("facebookButton", button),
					R("igaworksButton", button), R("tnkButton", button), R("nasButton", button), R("tapjoyButton", button)))),
			R("detailViewer", typeof(ShopDetailView), typeof(CanvasGroup)),
			R("closeButton", button));
	}

	/// <summary>The event shop: its list, buy-all (a price with an outline) and the detail view with its cancel button.</summary>
	static SceneRoot EventPanel()
	{
		return R("EventUI", typeof(EventUI)).With(R("buyAllPriceText", typeof(Text), typeof(UnityEngine.UI.Extensions.NicerOutline)), R("closeButton", typeof(Button)),
			R("detailView", typeof(EventDetailView)).With(R("noButton", typeof(Button))));
	}

	static SceneRoot LetterPanel() { return R("LetterBox", typeof(LetterBox)).With(R("closeButton", typeof(Button))); }

	/// <summary>The coupon panel, saved hidden; a code is 16 characters.</summary>
	static SceneRoot CouponPanel()
	{
		return R("CouponUI", typeof(CouponUI)).Off().With(R("inputField", typeof(InputField)).Set("InputField.m_CharacterLimit", 16), R("sendButton", typeof(Button)));
	}

	/// <summary>The event money on the top bar: a button opening the event shop.</summary>
	static SceneRoot EventMoney() { return R("eventRoot", typeof(Button)).With(R("eventKind", typeof(Image)), R("eventValue", typeof(Text))); }

	static SceneRoot NoticeIcons()
	{
		Type button = typeof(CustomButton);
		return R("NoticeIcon", typeof(NoticeIcon), typeof(CanvasGroup)).With(R("achievementButton", button), R("adStoreButton", button), R("adGachaButton", button));
	}

	/// <summary>List elements already given their click.</summary>
	static readonly HashSet<Component> clickable = new HashSet<Component>();

	static void Clicks<T>(Component root, Func<T, UnityEngine.Events.UnityAction> call, string path = null) where T : Component
	{
		foreach (T e in root.GetComponentsInChildren<T>(true))
			if (clickable.Add(e)) { if (path == null) Click(e, call(e)); else On(e, path, call(e)); }
	}

	static void BindShop()
	{
		clickable.Clear();
		ShopUI shop = UnityEngine.Object.FindObjectOfType<ShopUI>();
		const string data = "scroll/dataRoot/";
		On(UI.inst, "shopButton", shop.OnView);
		On(shop, "closeButton", shop.OnClose);
		foreach (Toggle t in shop.GetComponentsInChildren<Toggle>(true)) t.onValueChanged.AddListener(on => shop.OnChange(t));
		On(shop, data + "Heart/attendButton", shop.OnAttend);
		On(shop, data + "Heart/bonusAttendButton", shop.OnBonusAttend);
		On(shop, data + "Free/adButton", shop.OnJellyAd);
		On(shop, data + "Free/igaworksButton", shop.OnIGAWorks);
		On(shop, data + "Free/tnkButton", shop.OnTnk);
		On(shop, data + "Free/nasButton", shop.OnNas);
		On(shop, data + "Free/tapjoyButton", shop.OnTapjoy);
		ShopDetailView detail = shop.GetComponentInChildren<ShopDetailView>(true);
		On(detail, "yesButton", detail.OnYesButton);
		On(detail, "noButton", detail.OnNoButton);

		EventUI events = UnityEngine.Object.FindObjectOfType<EventUI>();
		On(ResourceViewer.inst, "eventRoot", ResourceViewer.inst.OnEventMoneyButton);
		On(events, "buyAllButton", events.OnBuyAll);
		On(events, "closeButton", events.OnClose);
		EventDetailView eventDetail = events.GetComponentInChildren<EventDetailView>(true);
		On(eventDetail, "yesButton", eventDetail.OnYesButton);
		On(eventDetail, "noButton", eventDetail.OnNoButton);

		LetterBox letters = UnityEngine.Object.FindObjectOfType<LetterBox>();
		On(UI.inst, "letterBoxButton", () => { letters.Init(); Clicks<LetterBoxElement>(letters, e => e.OnClick); });
		On(letters, "closeButton", letters.OnClose);

		CouponUI coupon = events.transform.root.GetComponentInChildren<CouponUI>(true);
		On(UI.inst, "couponButton", coupon.OnActive);
		On(coupon, "sendButton", coupon.OnSend);

		NoticeIcon notice = UnityEngine.Object.FindObjectOfType<NoticeIcon>();
		On(notice, "achievementButton", notice.OnClickAchievement);
		On(notice, "adStoreButton", notice.OnClickStore);
		On(notice, "adGachaButton", notice.OnClickGacha);

		// the list elements, made in the panels' Start; hot deals and letters again when they change
		IEnumerator Elements()
		{
			yield return null;
			yield return null;
			Clicks<ShopElement>(shop, e => e.OnClick, "button");
			Clicks<EventElement>(events, e => e.OnClick, "button");
			IDatabase<UserDatabase>.inst.AddChangeHotdealListener(() => Clicks<ShopElement>(shop, e => e.OnClick, "button"));
			IDatabase<UserDatabase>.inst.AddChangeLetterListener(() => Clicks<LetterBoxElement>(letters, e => e.OnClick));
		}
		GameManager.inst.StartCoroutine(Elements());
	}
}
