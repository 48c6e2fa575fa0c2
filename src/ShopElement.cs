/*
 * Shop list entry that shows one ShopInfo's icon, amount and price. Its button stays enabled only
 * while the item can still be bought, and a click hands the displayed sprites and price text to
 * ShopUI.ViewDetail. Init fills the visuals once, and Update calls Refresh every frame to keep the
 * button state current.
 */
using System;
using Firebase.Analytics;
using VelvoMex;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class ShopElement : MonoBehaviour
{
    #region SHOP
    [SerializeField] private Button button;
    [SerializeField] private Image itemImage;
    [SerializeField] private Text value;
    [SerializeField] private Image priceKind;
    [SerializeField] private Text price;
    [SerializeField] private Image saleImage;
    
    [NonSerialized] private ShopUI shopUI;
    
    public ItemDatabase.ShopInfo info { get; private set; }
    public virtual void Init(ShopUI shopUI, ItemDatabase.ShopInfo info, ShopUI.ViewState state)
    {
    	this.shopUI = shopUI;
        this.info = info;

        if(string.IsNullOrEmpty(this.info.key))
        {
        	Logger.LogError("?? 키없음;;");
        }
        
        // Icons are looked up in ShopAtlas first, then in the atlas named by the first reward
        // type.
        this.itemImage.sprite = AtlasManager.Get("ShopAtlas").Find(info.sprite);
        if(this.itemImage.sprite == null && info.type.Length > 0)
        {
        	this.itemImage.sprite = AtlasManager.Get(info.type[0]).Find(info.sprite);
        }
        
        // The amount shows only in the Exchange view, and the sale badge only in the Heart view.
        this.value.text = state == ShopUI.ViewState.Exchange ? GameUtils.CommaString((int)info.value[0]) : string.Empty;
        this.saleImage.enabled = state == ShopUI.ViewState.Heart;
        
        if(this.info.priceKind == "cash")
        {
	        this.priceKind.gameObject.SetActive(false);
	        // Cache prices are shown as a whole number with commas, e.g. 3300 becomes "\ 3,300".
	        this.price.text = "\\ " + GameUtils.CommaString((int)info.price);
        }
        else
        {
            this.priceKind.gameObject.SetActive(true);
            // Non-cash prices use a unit string and an icon named icon_ plus the price kind.
            this.price.text = GameUtils.NumberToUnitString(info.price);
            this.priceKind.sprite = AtlasManager.Get("ItemIconAtlas").Find("icon_" + this.info.priceKind);
        }
        
        Refresh();
        
		// The true argument includes inactive children in the search.
		UIImageLocalizer localizer = GetComponentInChildren<UIImageLocalizer>(true);
		localizer.Init();
		localizer.RefreshImage();
    }
    
    public void Update()
    {
    	Refresh();
    }
    
    public void Refresh()
    {
    	// Does nothing until the purchaser is initialized, so the button keeps its previous state.
    	if(InAppPurchaser.IsInitialized() == false) return;
    	
    	// Hot deals are enabled until bought, non-consumable products only while not yet
    	// purchased, and all others stay enabled.
    	if(IDatabase<UserDatabase>.inst.ContainsHotdeal(info.key))
    	{
    		button.interactable = !info.bought;
        }
        else
        {
			if(this.info.productType == UnityEngine.Purchasing.ProductType.NonConsumable)
			{
				button.interactable = InAppPurchaser.NotPurchased(this.info.key);
			}
			else
			{
				button.interactable = true;
			}
        }
    }
    
    public void OnClick()
    {
        shopUI.ViewDetail(this, itemImage.sprite, priceKind.sprite, price.text);
		MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02");
    }
    #endregion
}
