/*
 * Runs a random-reward draw panel. It puts itself on screen only in the event area, and it follows
 * area changes. A button click picks the draw kind, a dialog confirms it, and then the jelly
 * balance and the connection are checked. A coroutine spins a bead while it waits for a server
 * response or a stored fortune. The ad kind waits for the ad callback to set gachaComplete, and
 * other kinds start at once. Afterwards the coroutine pops and shows the reward, logs it, turns an
 * already-owned interior into fur, and reports quest progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Firebase.Analytics;
using Firebase;
using VelvoMex;

public class Gacha : MonoBehaviour 
{
    [SerializeField] string key;

    [SerializeField] RectTransform gachaSystem;
    [SerializeField] GameObject buttons;
    [SerializeField] GameObject gachaRoot;
    [SerializeField] CanvasGroup gachaPanelGroup;
    [SerializeField] CanvasGroup beadGroup;

    /// <summary>
    /// Filled in Awake from child GachaButton components, keyed by their kind. Two children with
    /// the same kind would make Add throw. YesButton and the coroutine read the price from here, so
    /// a selected kind with no child button throws KeyNotFoundException.
    /// </summary>
    readonly Dictionary<PalaceDatabase.GachaKind, GachaButton> gachaBtns = new Dictionary<PalaceDatabase.GachaKind, GachaButton>();
    // 샘플이미지의 요동을 제어하기 위한
    Swimmer[] samples;

    PalaceDatabase.GachaKind gachaKind;
    /// <summary>
    /// Handle of the draw coroutine. YesButton and HandleShowResult stop it through this handle and
    /// set it to null. The coroutine clears it only on its full reward path.
    /// </summary>
    Coroutine gachaCoroutine;
    // 광고를 다 보지 않으면 뽑기가 진행되지 않도록 한다.
    bool gachaComplete;

    
    void Awake()
	{
        foreach(GachaButton btn in GetComponentsInChildren<GachaButton>())
        {
            gachaBtns.Add(btn.kind, btn);
        }
		// Filled in hierarchy order. OnShop indexes slots 0 to 4, so at least five Swimmer
		// children are needed.
		this.samples = this.GetComponentsInChildren<Swimmer>();

        if (this.gachaSystem == null)
        {
            Debug.LogError("Null", this);
        }

        if (this.buttons == null)
        {
            Debug.LogError("Null", this);
        }

        if (this.gachaRoot == null)
        {
            Debug.LogError("Null", this);
        }
        
        (this.gachaRoot.transform as RectTransform).anchoredPosition = Vector2.zero;
	}

    /// <summary>
    /// Hides the draw root first, so the panel opens only through OnShop. Then it places the system
    /// for the current area and subscribes so later area changes reapply that placement.
    /// </summary>
    void Start()
    {
        this.gachaRoot.gameObject.SetActive(false);
        ActiveGacha(AreaManager.inst.currentAreaInfo.kind == AreaKind.EventArea);
        AreaManager.inst.AddChangeAreaListener(OnChangeArea);
    }

    void OnChangeArea(AreaKind before, AreaKind after)
    {
        ActiveGacha(AreaManager.inst.currentAreaInfo.kind == AreaKind.EventArea);
    }

    /// <summary>
    /// Hiding moves gachaSystem 3000 units off-screen instead of deactivating it. Closing also
    /// restores the buttons and shuts the draw root, so the next open starts from the button view.
    /// </summary>
    void ActiveGacha(bool value)
    {
        this.gachaSystem.anchoredPosition = value ? Vector2.zero : new Vector2(3000.0f, 3000.0f);

        if (value == false)
        {
            this.buttons.SetActive(true);
            this.gachaRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Only leaves for the area named by key when not already in the event area. The change
    /// listener then brings the system on screen.
    /// </summary>
    public void OnChange()
    {
        if(AreaManager.inst.GetCurrentAreaInfo() != AreaKind.EventArea)
            AreaManager.inst.ChangeArea(key, true, false);
    }

    /// <summary>
    /// Opens the panel anywhere. The draw buttons are shown only inside the event area.
    /// </summary>
    public void OnShop()
    {
        VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02");

        ActiveGacha(true);

        if(AreaManager.inst.GetCurrentAreaInfo() != AreaKind.EventArea)
        {
            buttons.SetActive(false);
        }
        else
        {
            buttons.SetActive(true);
        }

        gachaRoot.SetActive(true);

        // Each slot gets a random sprite from a different atlas: money, snack, interior, goods,
        // totem. The integer Random.Range excludes its upper bound, so the money index is 0 to 7.
        // The snack, interior, goods and totem arrays must be non-empty, since index 0 of an empty
        // array throws.
        samples[0].GetComponent<Image>().sprite = AtlasManager.Get(ItemKind.Money).Find(((MoneyKind)UnityEngine.Random.Range(0, 8)).ToString());
        samples[1].GetComponent<Image>().sprite = AtlasManager.Get(ItemKind.Snack).Find(IDatabase<ItemDatabase>.inst.snack[UnityEngine.Random.Range(0, IDatabase<ItemDatabase>.inst.snack.Length)].key.ToString());
        samples[2].GetComponent<Image>().sprite = AtlasManager.Get(ItemKind.Interior).Find(IDatabase<ItemDatabase>.inst.interior[UnityEngine.Random.Range(0, IDatabase<ItemDatabase>.inst.interior.Length)].key);
        samples[3].GetComponent<Image>().sprite = AtlasManager.Get(ItemKind.Item).Find(IDatabase<ItemDatabase>.inst.goods[UnityEngine.Random.Range(0, IDatabase<ItemDatabase>.inst.goods.Length)].key);
        samples[4].GetComponent<Image>().sprite = AtlasManager.Get(ItemKind.Totem).Find(IDatabase<ItemDatabase>.inst.totem[UnityEngine.Random.Range(0, IDatabase<ItemDatabase>.inst.totem.Length)].key);
    }

    /// <summary>
    /// In the event area only the draw root is closed. Elsewhere the whole system is moved
    /// off-screen as well.
    /// </summary>
    public void OnClose()
    {
        if (AreaManager.inst.currentAreaInfo.kind == AreaKind.EventArea)
            gachaRoot.SetActive(false);
        else
        {
            ActiveGacha(false);
        }

        VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
    }

    /// <summary>
    /// Value 0 is turned away while offline before gachaKind changes. The int is cast straight to
    /// GachaKind, so the button values must match the enum's numbers.
    /// </summary>
    public void OnClick(int gacheKind)
	{
        if (gacheKind == 0 && !RemoteRecordManager.inst.CheckConnected())
            return;

        this.gachaKind = (PalaceDatabase.GachaKind)gacheKind;
		this.ClickBox();
	}

    private void ClickBox()
	{
        // The dialog's own position is reset whatever the answer. A result of 1 confirms and runs
        // YesButton, and any other result only plays the close sound.
        DialogBox dlg = UIEventHandler.Alert(transform.GetComponentInParent<Canvas>().transform as RectTransform, ( int result ) =>
        {
            {
                GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            }

            if ( 1 == result) {
                YesButton();
            } else {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
            }

            return;
        }, UIStringKey.gacha_try, UIStringKey.cancel, UIStringKey.ok);

        // Switches the first dialog button's sprite to index 1. It only logs when that button has
        // no SpriteChanger.
        var chg = dlg.buttons[0].GetComponent<SpriteChanger>();
        if(chg!=null)
        {
            chg.Change(1);
        }
        else
        {
            Logger.LogError("SpriteChanger 없음.");
        }
	}

	/// <summary>
	/// A previous run is stopped before anything else, so two coroutines never wait on the same
	/// response or fortune.
	/// </summary>
	private void YesButton()
	{
        if ( null != this.gachaCoroutine )
        {
            StopCoroutine(this.gachaCoroutine);
        }

        this.gachaCoroutine = null;

        if ( false == RemoteRecordManager.inst.CheckConnected() ) {
            return;
        }

        // 충분하지 않을 경우
        if (IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) < this.gachaBtns[this.gachaKind].price)
        {
            UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, ( int result ) =>
            {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
                return;
            }, GameUtils.MoneyToString(MoneyKind.jelly) + UIStringKey.message_not_have_money2, UIStringKey.confirm);

            Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_Notenoughjelly"].randomText, this.GetInstanceID());

            return;
        }

        // Clearing the old "fortune" response first keeps the coroutine from ending early on a
        // stale reply.
        RemoteRecordManager.inst.ClearResponse("fortune");
        RemoteRecordManager.inst.lastAddedInterior = null;

        switch (this.gachaKind)
        {
            // 광고 보기
            case PalaceDatabase.GachaKind.Adgacha:
                this.gachaComplete = false;
                ADManager.inst.ShowAds(AdKind.Fortune, HandleShowResult);
                // Pushes the next free ad draw one hour ahead (TicksPerHour is 36,000,000,000).
                // GachaButton counts down from this value.
                RemoteRecordManager.inst.nextFreeFortune = TimeManager.inst.utcNow.Ticks + System.TimeSpan.TicksPerHour;
                break;

            // 그 외(비용 차감)
            default:
                this.gachaComplete = true;
                break;
        }

        // Started for the ad kind too. The coroutine idles in its first loop until the ad result
        // arrives.
        this.gachaCoroutine = this.StartCoroutine(this.GachaAnimationCoroutine());
	}

    /// <summary>
    /// Any ad result other than Finish stops the waiting coroutine, so no spend log, no server
    /// request and no animation happen for that draw.
    /// </summary>
    void HandleShowResult(ADManager.AdResult result)
    {
        if (result != ADManager.AdResult.Finish)
        {
            if (this.gachaCoroutine != null)
            {
                this.StopCoroutine(this.gachaCoroutine);
            }
            this.gachaCoroutine = null;
        }
        else
        {
            this.gachaComplete = true;
        }
    }

    IEnumerator GachaAnimationCoroutine()
    {
        while( false == this.gachaComplete)
        {
            yield return null;
        }

        FirebaseManager.LogEventSpendVirtualCurrency(MoneyKind.jelly, this.gachaBtns[this.gachaKind].price, VirtualCurrencySpendingPoint.fortune, new Parameter("fortune_name", this.gachaKind.ToString()));

        // Pushes the kind name as a new child under the "fortune" request reference, which asks
        // the server for a draw.
        FirebaseManager.GetRequestReference("fortune").Push().SetValueAsync(this.gachaKind.ToString()).ContinueWith(task => { });

        if (this.gachaKind == PalaceDatabase.GachaKind.Adgacha)
        {
            // Sets the free-draw timer again, this time from when the ad finished.
            RemoteRecordManager.inst.nextFreeFortune = TimeManager.inst.utcNow.Ticks + System.TimeSpan.TicksPerHour;
        }

        this.gachaPanelGroup.gameObject.SetActive(true);
        var rotPingPong = this.beadGroup.GetComponentInChildren<PingPongRotation>(true);
        rotPingPong.enabled = true;
        rotPingPong.ResetAngle();
        rotPingPong.cyclePerSec = 0.0f;


        // The first sample's limits are saved and later restored to every sample. Meanwhile all
        // samples get high limits for the shaking effect.
        float swimmerDefaultMaxPow = this.samples[0].maxPower;
        float swimmerDefaultMaxSpeed = this.samples[0].maxSpeed;
        foreach (var s in this.samples)
        {
            s.maxPower = 10000.0f;
            s.maxSpeed = 100.0f;
        }

        float accumTime = 0.0f;
        float time = 3.0f;
        float maxTime = 30.0f;

        VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Magic_Appear03");

        // First phase, 3 seconds. The progress x = accumTime/3 is eased as t = 1-(1-x)², and the
        // spin rate goes from 0 to 5 cycles/s. For example, at 1.5 s, x = 0.5, t = 0.75 and the
        // rate is 3.75.
        while (time >= accumTime)
        {
            yield return null;
            accumTime += TimeManager.inst.deltaTime;
            float t = Mathf.Clamp01(accumTime / time);
            t = 1.0f - t;
            t = t * t;
            t = t * -1.0f + 1.0f;

            rotPingPong.cyclePerSec = Mathf.Lerp(0.0f, 5.0f, t);
        }

        // Second phase, same clock, up to 30 s in total. It stops early once a response exists or
        // the user database holds a fortune. The rate eases from 5 to 10 with x = accumTime/30, so
        // it starts near x = 0.1, t = 0.19, rate 5.95.
        while(accumTime <= maxTime)
        {
            if (null != RemoteRecordManager.inst.GetResponse("fortune") ||
                        IDatabase<UserDatabase>.inst.HasFortune())
            {
                break;
            }

            yield return null;
            accumTime += TimeManager.inst.deltaTime;
            float t = Mathf.Clamp01(accumTime / maxTime);
            t = 1.0f - t;
            t = t * t;
            t = t * -1.0f + 1.0f;

            rotPingPong.cyclePerSec = Mathf.Lerp(5.0f, 10.0f, t);
        }

        foreach (var s in this.samples)
        {
            s.maxPower = swimmerDefaultMaxPow;
            s.maxSpeed = swimmerDefaultMaxSpeed;
        }
        
        rotPingPong.enabled = false;
        rotPingPong.transform.localRotation = Quaternion.identity;
        this.gachaPanelGroup.gameObject.SetActive(false);

        // A reward is shown only when no response is recorded and a fortune is stored. Otherwise
        // the coroutine ends here, after the visuals have been restored.
        if (null != RemoteRecordManager.inst.GetResponse("fortune") ||
                    !IDatabase<UserDatabase>.inst.HasFortune())
        {
            yield break;
        }

        PalaceDatabase.GachaRewardInfo rewardInfo = IDatabase<UserDatabase>.inst.PopFortune();
        string messageKey;
        switch (this.gachaKind)
        {
            case PalaceDatabase.GachaKind.Jellygacha_Interior:
                messageKey = UIStringKey.gacha_message_interior;
                break;

            case PalaceDatabase.GachaKind.Jellygacha_Totem:
                messageKey = UIStringKey.gacha_message_totem;
                break;

            default:
                messageKey = UIStringKey.gacha_message_etc;
                break;
        }
        Vector3 pos = UI.inst.ViewReward(AtlasManager.Get(rewardInfo.itemKind).Find(rewardInfo.itemKey), rewardInfo.rewardCount, UIStringKey.gacha_title, messageKey);


        switch (rewardInfo.itemKind)
        {
            case ItemKind.Interior:
            {
                var itemInfo = IDatabase<ItemDatabase>.inst.GetInteriorInfo(rewardInfo.itemKey);

                if (IDatabase<UserDatabase>.inst.WasInterior(rewardInfo.itemKey))
                {
                    // A duplicate interior is paid out as half its fur value. Non-fur prices count
                    // 30 fur each, so a price of 20 becomes 600, and g = 300.
                    double price = itemInfo.priceKind == MoneyKind.fur ? itemInfo.price : (itemInfo.price * 30.0);
                    double g = price * 0.5;
                    FirebaseManager.LogEventGetObject(ItemKind.Money, ItemNames.Fur, g, ItemGetPath.fortune);

                    // 털뭉치 10개만 이펙트 뿌림
                    for (int i = 0; i < g && i < 10; i++)
                    {
                        Vector3 p0 = pos;
                        Vector3 targetPos = UI.inst.GetRewardTargetPosition(ItemKind.Money, MoneyKind.fur.ToString());
                        // The curve's control point has a random x between -10 and 10 and sits
                        // near the reward's height, so each icon takes a slightly different arc.
                        Vector3 ctrlPos = new Vector2(Random.Range(-10.0f, 10.0f), p0.y + Random.Range(-4.0f, 4.0f));
                        var anim = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
                        anim.Init(AtlasManager.Get(ItemKind.Money).Find(MoneyKind.fur.ToString()), p0, targetPos, ctrlPos, true);
                    }
                }
                else
                {
                    // 아이템 획득 로그
                    FirebaseManager.LogEventGetObject(ItemKind.Interior, rewardInfo.itemKey, 1.0f, ItemGetPath.fortune);
                    
                }
            }
            break;

            default:
                // 아이템 획득 로그
                FirebaseManager.LogEventGetObject(rewardInfo.itemKind, rewardInfo.itemKey, rewardInfo.rewardCount, ItemGetPath.fortune);
                break;
        }

		// Counts one draw for the general quest and one for the quest of this kind.
		QuestManager.inst.CheckQuestTarget("RANDOMBOX_ALL", 1);
		QuestManager.inst.CheckQuestTarget("RANDOMBOX_" + this.gachaKind.ToString());

		VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1");
        // Ad draws refresh the remote info after the reward.
        if (this.gachaKind == PalaceDatabase.GachaKind.Adgacha)
        {
            RemoteRecordManager.inst.RefreshInfo();
        }
        this.gachaCoroutine = null;
    }
}
