/*
 * Shows a confirmation popup for moving to a base camp, priced in jelly at half cost when on sale.
 * Init fills the images, price and button state; the Yes button sends a "buy_camp" request and
 * performs the purchase only in the request's success callback. The No button and hiding the layer
 * both close through Close, which also notifies the area UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Firebase.Database;
using System.Threading.Tasks;

public class BuyCampDetailView : MonoBehaviour, ILayerUI {

    [SerializeField]
    private SpriteChanger basecampImage;
    [SerializeField]
    private SpriteChanger basecampSlotImage;
    [SerializeField]
    private SpriteChanger titleImage;

    [SerializeField]
    private Image saleLabel;
    [SerializeField]
    private Image priceKind;
    [SerializeField]
    private Text price;
    [SerializeField]
    private Text explain;

    [SerializeField]
    private Button noButton;
    [SerializeField]
    private Button yesButton;

    private AreaDatabase.AreaData info;
    private double cost;

    private void Awake() {
        // Centres the popup and starts it hidden until Init shows it.
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void Init(AreaDatabase.AreaData info, bool sale) {
        this.info = info;
        // On sale the price halves, e.g. 1000 becomes 500.
        cost = sale ? info.moveCost * 0.5 : info.moveCost;
        bool isEnoughMoney = IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) >= cost;

        basecampImage.Change(info.key);

        // The slot and title use the index the base camp image resolved from the key, which keeps
        // all three images in step.
        basecampSlotImage.Change(basecampImage.index);
        titleImage.Change(basecampImage.index);

        saleLabel.enabled = sale;
        priceKind.sprite = AtlasManager.Get(ItemKind.Money).Find(MoneyKind.jelly.ToString());
        price.text = GameUtils.NumberToUnitString(cost);
        price.color = isEnoughMoney ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
        explain.text = this.info.explain2;
        // The price colour and the Yes button share the same affordability check.
        yesButton.interactable = isEnoughMoney;

        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// The money check is repeated at press time because the balance may change while the popup
    /// stays open.
    /// </summary>
    public void OnYesButton () {
	    // 돈이 있는 경우만 진행
		if (IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) >= cost) {
			// ※ 실제 환경에서는 이부분은 원격에서 결제 가능 여부르 ㄹ체크한 다음에 진행 되어야 할 부분 
			// --> 원격에서 체크한 결과를 내려 받는 부분의 콜백에서 진행 되게 해야 한다.
			if(!RemoteRecordManager.inst.CheckConnected()) {
				return;
			}

			// BuyCamp, the log event, the balloon move and hiding the popup run only when the
			// request reports success.
			StartCoroutine(
				RemoteRecordManager.inst.BeginRequest(
					"buy_camp", delegate(bool success) {
						if(success) {
							AreaManager.inst.BuyCamp(info.key);
            
							FirebaseManager.LogEventBuyBaseCamp(info.key);
							AreaManager.inst.areaUI.MoveHotAirBalloon(AreaInfoBox.MoveState.MoveOutBaseCamp);

							gameObject.SetActive(false);
						}
					}, 15));

			FirebaseManager.GetRequestReference(
				"buy_camp").Push().SetValueAsync(info.key).ContinueWith(
					delegate(Task task) {
						// On a cancelled or failed write the loading indicator is switched off;
						// there is no other handling.
						if(task.IsCanceled || task.IsFaulted) {
							// 에러 발생 시 로딩 끊기
							UI.inst.SetActiveLoading(false);
						}
					});

			// Plays as soon as the request is sent, before its outcome is known.
			VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Level Up 1", string.Empty, null, false, false, 1f, 0f);
		}   
	}
	
	public void OnNoButton() {
		Close();
	}
	
	public void OnHideLayer () {
		Close();
    }

	private void Close() {
		// Tells the area UI the info box closed before hiding this popup.
		AreaUI.inst.OnCloseAreaInfoBox();
		gameObject.SetActive (false);

        VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
    }
}
