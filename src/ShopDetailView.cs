/*
 * Confirmation panel for a single shop item. It receives its data from a ShopElement through Init,
 * and the Yes button either starts a store purchase for cash items or spends in-game money and
 * reports the purchase. Awake registers every jelly product, every special package and
 * attend_bonus_7 with InAppPurchaser and subscribes ProcessPurchase, which logs the rewards and
 * runs the same fly-out animation as an in-game purchase. DelayItemMoveAnimation hides the panel
 * when it finishes, while Close and the offline or error paths hide it immediately.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Analytics;
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ShopDetailView : MonoBehaviour, ILayerUI
{
	[SerializeField] private Image moneyKind;
	[SerializeField] private Text moneyName;
	[SerializeField] private Text cashLabel;
	[SerializeField] private Image priceKind;
	[SerializeField] private Text price;
	[SerializeField] private Text explain;
	[SerializeField] private Button noButton;
	[SerializeField] private Button yesButton;
	
	private ShopUI shopUI;
	private ShopElement element;
	
	private void Awake()
	{
		var keys = new List<ItemDatabase.ShopInfo>();
        foreach(var info in IDatabase<ItemDatabase>.inst.jelly)
        {
            keys.Add(info);
        }
        
        foreach(var info in IDatabase<ItemDatabase>.inst.specialPackage)
        {
            keys.Add(info);
        }

        keys.Add(IDatabase<ItemDatabase>.inst.GetShopInfo("attend_bonus_7"));
        
        InAppPurchaser.inst.InitializePurchasing(keys.ToArray());
        InAppPurchaser.inst.AddPurchaseListener(ProcessPurchase);
        // Centered once here; after this the panel is only shown and hidden through SetActive.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
	}
	
	public void Init(ShopUI ui, ShopElement element, Sprite moneyKind, Sprite priceKind, string price)
	{
		shopUI = ui;
		this.element = element;
		
		this.moneyKind.sprite = moneyKind;
		this.moneyName.text = this.element.info.name;
		this.explain.text = this.element.info.explain;
		
		// Cash items show only the label with the given price string; other kinds show a currency
		// icon and amount.
		if(this.element.info.priceKind == "cash")
		{
			cashLabel.gameObject.SetActive(true);
			this.priceKind.gameObject.SetActive(false);
			this.price.gameObject.SetActive(false);
			
			cashLabel.text = price;
		}
		else
		{
			cashLabel.gameObject.SetActive(false);
			this.priceKind.gameObject.SetActive(true);
			this.price.gameObject.SetActive(true);
			
			this.priceKind.sprite = priceKind;
			this.price.text = price;
		}

		// Re-enabled here because DelayItemMoveAnimation turns interaction off during the previous
		// purchase.
		GetComponent<CanvasGroup>().interactable = true;
	}

	public void ProcessPurchase(string key)
	{
		var info = IDatabase<ItemDatabase>.inst.GetShopInfo(key);
		// One analytics event is sent per reward entry; type, item and value are parallel arrays
		// indexed together.
		for(int i = 0; i < info.type.Length; ++i)
		{
			FirebaseManager.LogEventGetObject(info.type[i], info.item[i], info.value[i], ItemGetPath.shop);
		}
		
		// Animates the rewards of the element last passed to Init, not of the info looked up by
		// key.
		StartCoroutine(DelayItemMoveAnimation(this.element.info));
	}
	
	public void OnYesButton()
	{
		if(RemoteRecordManager.inst.CheckConnected() == false)
		{
			gameObject.SetActive(false);
			return;
		}
		
		if(this.element.info.priceKind == "cash")
		{
			// A non-empty stored entry under this key leads to a receipt check and an alert
			// instead of a new purchase.
			var aWithBase64Key = Meow.Network.DataStore.GetString("ProcessPurchase_P", string.Empty);
			if(string.IsNullOrEmpty(aWithBase64Key))
			{
				InAppPurchaser.inst.BuyProductID(this.element.info.key);
				MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1");
			}
			else
			{
				InAppPurchaser.inst.CheckReceipt();
            	UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform,
                                     (result) => MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02"),
                                     UIStringKey.inapp_have_receipt,
                                     UIStringKey.confirm);
				gameObject.SetActive(false);
			}
		}
		else
		{
			var priceKind = (MoneyKind)System.Enum.Parse(typeof(MoneyKind), element.info.priceKind);
			// The check is strict: with a price of 500 and exactly 500 held the purchase goes
			// ahead, but with 300 held the alert is shown and the panel hides.
			if(element.info.price > IDatabase<UserDatabase>.inst.GetMoney(priceKind))
			{
				UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform,
			                         (result) => MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02"),
			                         string.Format(UIStringKey.message_not_have_money, GameUtils.MoneyToString(priceKind)),
							         UIStringKey.confirm);
				gameObject.SetActive(false);
			}
			else
			{
				MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1");
				// Money is deducted locally before the server request runs.
				IDatabase<UserDatabase>.inst.AccumMoney(priceKind, -element.info.price);
				
				FirebaseManager.LogEventSpendVirtualCurrency(priceKind, element.info.price, VirtualCurrencySpendingPoint.shop,
				                                             new Parameter("product_id", element.info.key));
				// The request coroutine runs on shopUI, so it is not stopped when this panel is
				// deactivated; the animation starts only if the request reports success.
				shopUI.StartCoroutine(
					RemoteRecordManager.inst.BeginRequest("buy_shop", (success) =>
					{
						if(success)
						{
							StartCoroutine(DelayItemMoveAnimation(element.info));
						}
					})
				);
				// The key is pushed right away, under buy_hotdeal for a hot deal and buy_shop
				// otherwise, without waiting for the request result.
				if(IDatabase<UserDatabase>.inst.ContainsHotdeal(element.info.key))
				{
					FirebaseManager.GetRequestReference("buy_hotdeal").Push().SetValueAsync(element.info.key);
				}
				else
				{
					FirebaseManager.GetRequestReference("buy_shop").Push().SetValueAsync(element.info.key);
				}
			}
		}
	}
	
	public void OnNoButton()
    {
		Close();
	}
	
    public void OnHideLayer()
    {
		Close();
    }
    
    private void Close()
    {
		MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
		gameObject.SetActive(false);
    }
    
    private IEnumerator DelayItemMoveAnimation(ItemDatabase.ShopInfo info)
    {
		// Blocks the Yes and No buttons while the rewards fly out.
		GetComponent<CanvasGroup>().interactable = false;
    	yield return null;
    	
	    // Waits one frame, then keeps waiting until the loading indicator is gone.
	    while(UI.inst.IsActiveLoading())
	        yield return null;
	    
    	var startPos = this.moneyKind.rectTransform.position;
    	for(int i = 0; i < info.item.Length; ++i)
		{
			var targetPos = UI.inst.GetRewardTargetPosition(info.type[i], info.item[i]);		
			// The curve's control point has a random x in [-10, 10] and a y within 4 of the start
			// position.
			var ctrlPos = new Vector2(UnityEngine.Random.Range(-10f, 10f), startPos.y + UnityEngine.Random.Range(-4f, 4f));
			var sprite = AtlasManager.Get(info.type[i]).Find(info.item[i]);
			var immediateUI = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
			immediateUI.Init(sprite, startPos, targetPos, ctrlPos);
			yield return new WaitForSeconds(0.1f);
			
			// The break comes after spawning, so at most 11 animations play (i = 0 to 10), 0.1 s
			// apart.
			if(i >= 10) break;
		}
		
		gameObject.SetActive(false);
    }
}
