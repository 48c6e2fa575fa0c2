/*
 * Drives a shared panel that shows one map area's picture, cats, price and description, and starts
 * a move to that area. A marker fills it in two steps: SetAreaInfoBox sets the pictures, text and
 * silhouette flags, then SetMovePoint sets the key, the price and the button label. The order
 * matters because SetMovePoint tints the images from the silhouette flags that SetAreaInfoBox
 * stored. OnMoveClick picks a MoveState from the area kind, purchase state and fuel, and hands it
 * to the area UI's balloon move. EndUpdate applies the area change for whichever state it
 * receives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class AreaInfoBox : MonoBehaviour, IPointerClickHandler {
    string key { get; set; }
    FuelUI fuelUI { get; set; }
    

    /// <summary>
    /// Needs at least one whole unit of fuel. When this is false, OnMoveClick shows the fuel ad
    /// instead of moving.
    /// </summary>
    bool moveable {
        get {
            return AreaManager.inst.GetFuel() >= 1;
        }
    }
    /// <summary>
    /// A zero price counts as affordable; SetMovePoint sets the price to zero for bought camps. For
    /// example, a price of 500 with 499 jelly gives false.
    /// </summary>
    bool moveableBaseCamp {
        get {
            return baseCampCost <= 0 || IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) >= baseCampCost;
        }
    }

    [SerializeField] Image catImage;
    [SerializeField] Image subImageBg;
    [SerializeField] Transform subImageLayout;
    [SerializeField] Image costImage;
    [SerializeField] Text costText;
    [SerializeField] Text areaText;
    [SerializeField] Text buttonText;
    [SerializeField] Text explain;
    
    Image[] subImages;
    double baseCampCost { get; set; }
    bool[] silhouette;

    void Awake() {
        // Passing true also finds inactive slots, so slots hidden by an earlier SetAreaInfoBox
        // call are reused later.
        subImages = subImageLayout.GetComponentsInChildren<Image>(true);
    }

    void Update () {
        // Only unpaid camps carry a price. The colour is checked every frame so it follows the
        // jelly balance while the panel is open.
        if(baseCampCost > 0) {
            if(moveableBaseCamp == true) {
                costText.color = GameProperty.TRUE_COLOR;
            } else {
                costText.color = GameProperty.FALSE_COLOR;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
    }

    /// <summary>
    /// Fills the sub-image slots in order, using one index for both loops. With 5 slots and 3
    /// sprites, slots 0–2 are shown and 3–4 are hidden. Sprites beyond the slot count are dropped.
    /// The background is shown only if at least one sprite was placed.
    /// </summary>
    public void SetAreaInfoBox(Sprite mainSprite, Sprite[] subSprites, bool[] silhouette, String text, String text2, String explain) {
        catImage.sprite = mainSprite;
        
        areaText.text = text;
        costText.text = text2;

        subImageBg.enabled = false;
        int tmpIndex = 0;
        for (; tmpIndex < subSprites.Length; ++tmpIndex) {    
            if (tmpIndex >= subImages.Length) {
                break;
            }

            subImages[tmpIndex].gameObject.SetActive(true);
            subImages[tmpIndex].sprite = subSprites[tmpIndex];
            subImageBg.enabled = true;
        }
        for (; tmpIndex < subImages.Length; ++tmpIndex) {
            subImages[tmpIndex].gameObject.SetActive(false);
        }

        // Kept for CheckResearchCatCount, which SetMovePoint runs afterwards.
        this.silhouette = silhouette;

        this.explain.text = explain;
    }
    public enum MoveState
    {
        ReturnToBaseCamp,
        MoveOutBaseCamp,
        Others
    }
    /// <summary>
    /// Bought camps are stored with a price of zero, which turns off the price colouring in Update.
    /// The default area gets the plain move label. An unbought camp shows the cost icon with an
    /// empty label, since the price sits in costText. A bought camp gets the camp-move label.
    /// </summary>
    public void SetMovePoint(double _baseCampCost, String _key, FuelUI _fuelUI) {
        var db = IDatabase<AreaDatabase>.inst;
        var _boughtCamp = AreaManager.inst.IsBoughtCamp(_key);

        baseCampCost = _boughtCamp ? 0 : _baseCampCost;
        key = _key;
        fuelUI = _fuelUI;

        // Has to run after key is assigned, because the kind checks inside it read this.key.
        CheckResearchCatCount(key);
        // Reset on every call so the cost icon from a previously shown unbought camp does not stay
        // visible.
        costImage.enabled = false;
        if(IsBaseCamp() == true) {
            if(key == db.GetDefaultArea()) {
                buttonText.text = UIStringKey.area_move;
            } else if(_boughtCamp == false) {
                costImage.enabled = true;
                buttonText.text = string.Empty;
            } else {
                buttonText.text = UIStringKey.area_move_camp;
            }
        } else {
            buttonText.text = UIStringKey.area_move;
        }
    }

    /// <summary>
    /// Base camps have three outcomes: the default area returns home directly, a bought camp asks
    /// for confirmation first, and an unbought camp opens the detail view. Other areas move only if
    /// there is fuel.
    /// </summary>
    public void OnMoveClick() {
        if(IsBaseCamp() == true) {
            if(key == AreaManager.inst.DEFAULT_AREA_KEY) {
                AreaManager.inst.areaUI.MoveHotAirBalloon(MoveState.ReturnToBaseCamp);
            } else if(AreaManager.inst.IsBoughtCamp(this.key) == true) {
                var dialog = UIEventHandler.Alert(GetComponentInParent<Canvas>().transform as RectTransform, (result) =>{
                    // A result of 1 starts the move out of the base camp. Any other result only
                    // plays the close sound.
                    if(result == 1){
                        
                            AreaManager.inst.areaUI.MoveHotAirBalloon(MoveState.MoveOutBaseCamp);
                    }else{
                        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
                    }
                }, UIStringKey.area_move_camp_message, UIStringKey.cancel, UIStringKey.ok);

                // Switches the first dialog button to sprite variant 1, and logs an error if the
                // button has no SpriteChanger.
                var selection = dialog.buttons[0].GetComponent<SpriteChanger>();
                if(selection != null) {
                    selection.Change(1);
                } else {
                    Logger.LogError("SpriteChanger 없음.");
                }
            }else{
                AreaUI.inst.ViewDetail(IDatabase<AreaDatabase>.inst.areaInfo[key]);
            }
        }else{
            if(!moveable) {
                fuelUI.ViewAd();
            } else {
                AreaManager.inst.areaUI.MoveHotAirBalloon(MoveState.Others);
            }
        }
    }

    public void EndUpdate(MoveState state) {
        // Returning home passes an extra true flag to ChangeArea. The other two branches pass only
        // one flag.
        if(state == MoveState.ReturnToBaseCamp) {
            AreaManager.inst.ChangeArea(key, true, true);
        } else if (state == MoveState.MoveOutBaseCamp){
            var fromArea = AreaManager.inst.DEFAULT_AREA_KEY;
            // The purchase is checked again here. The move-out event is logged even when the camp
            // is not bought, with the default area as its origin.
            if(AreaManager.inst.IsBoughtCamp(key) == true) {
                AreaManager.inst.ChangeArea(key, true);
            }
            FirebaseManager.LogEventMoveToOtherBaseCamp(key, fromArea);
        } else {
            AreaManager.inst.ChangeArea(key, true);
            // A move to an ordinary area counts one step toward FUEL_USE quests.
            QuestManager.inst.CheckQuestTarget("FUEL_USE", 1);
        }
    }

    private bool IsBaseCamp() {
        if (IDatabase<AreaDatabase>.inst.areaInfo[this.key].kind == AreaKind.BaseCamp) {
            return true;
        }

        return false;
    }

    private bool IsBossCamp() {
        if (IDatabase<AreaDatabase>.inst.areaInfo[this.key].kind == AreaKind.BossArea) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The panel is reused, so non-boss areas reset every image to white. This clears tints left
    /// over from a boss area shown earlier.
    /// </summary>
    private void CheckResearchCatCount(string key) {
        if(IsBossCamp() == false) {
            catImage.color = Color.white;
            for(int i = 0; i < subImages.Length; ++i) {
                subImages[i].color = Color.white;
            }
        } else {
            // 연구값 가지고 오기
            if (IDatabase<UserDatabase>.inst.GetResearchCatCount(IDatabase<AreaDatabase>.inst.areaInfo[this.key].bossName) < 1) {
                // The boss picture stays darkened at 0.9 alpha until its research count reaches 1.
                catImage.color = new Color(0f,0f,0f,0.9f);
            } else {
                catImage.color = Color.white;
            }

            for (int i = 0; i < subImages.Length; ++i)
            {
                // Only slots that have a silhouette flag are recoloured; any others keep their
                // current colour. A false flag darkens the cat and a true flag shows it normally.
                if (this.silhouette.Length > i)
                {
                    if (!this.silhouette[i])
                    {
                        subImages[i].color = new Color(0f, 0f, 0f, 0.9f);
                    }
                    else
                    {
                        subImages[i].color = Color.white;
                    }
                }
            }
        }
    }
}
