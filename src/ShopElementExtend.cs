/*
 * Adds an explanation text to a shop element, filled from the shop info after base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopElementExtend : ShopElement
{
    [SerializeField] private Text explain;

    public override void Init(ShopUI shopUI, ItemDatabase.ShopInfo info, ShopUI.ViewState state)
    {
        base.Init(shopUI, info, state);
        explain.text = info.explain;
    }
}
