using System.Threading.Tasks;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 쿠폰 입력창 제어를 위한 메소드를 모아놓은 클래스
/// </summary>
public class CouponUI : MonoBehaviour, ILayerUI {

    /// <summary>
    /// 입력값 검증을 위한 승수 배열
    /// </summary>
    readonly int[] MULT = { 9, 8, 4, 2, 7, 6, 3, 6, 2, 9, 5, 7, 9, 4, 7 };
    /// <summary>
    /// 키보드 입력값을 가져올 대상 텍스트 컴포넌트
    /// </summary>
    [SerializeField]
    private InputField inputField;


    /// <summary>
    /// 오브젝트가 활성화될 때 효과음 처리
    /// </summary>
    private void OnEnable() {
		VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02", string.Empty, null, false, false, 1f, 0f);
    }

    /// <summary>
    /// 오브젝트가 비활성화될 때 텍스트를 초기화
    /// </summary>
    private void OnDisable() {
        inputField.text = string.Empty;
		VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
    }

    /// <summary>
    /// 팝업이 외부 클릭으로 꺼질 때 호출됨
    /// </summary>
    public void OnHideLayer() {
    }

    /// <summary>
    /// 팝업을 활성화할 때 오브젝트를 활성화시킴 (Editor 테스트용)
    /// </summary>
    public void OnActive() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 쿠폰 적용 버튼 이벤트 콜백
    /// </summary>
    public void OnSend() {
        // 빈 문자열이거나 null 이면 진행하지 않음
        if (string.IsNullOrEmpty(inputField.text)) {
            return;
        }

        // 코드 체크 후 쿠폰 번호 전송
        if (ValidateCode()) {
            // The code is sent only after passing the local checksum; a failed write shows the
            // invalid coupon alert.
            DatabaseReference reference = FirebaseManager.GetRequestReference("coupons/using");
            reference.SetValueAsync(inputField.text).ContinueWith(task => {
                // 유효하지 않은 쿠폰
                if (task.IsFaulted || task.IsCanceled) {
                    UIEventHandler.Alert((GetComponentInParent<Canvas>().transform as RectTransform), (result) => {
						VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
					}, UIStringKey.remote_record_invalid_coupon, UIStringKey.confirm);
                }
                // 유효함
                else if (task.IsCompleted) {
                    // The popup closes on a successful write, which also clears the text through
                    // OnDisable.
                    gameObject.SetActive(false);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            Debug.Log("Coupon Number submitted");
        }
        else {
            UIEventHandler.Alert((GetComponentInParent<Canvas>().transform as RectTransform), (result) => {
				VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
			}, UIStringKey.remote_record_invalid_coupon, UIStringKey.confirm);
        }
    }

    /// <summary>
    /// 타이핑 중 값 변경에 대해 대문자로 변경
    /// </summary>
    public void OnEndEdit() {
        inputField.text = inputField.text.ToUpperInvariant();
    }

    /// <summary>
    /// 입력값 검증
    /// </summary>
    /// <returns>쿠폰 번호 유효성 검증 결과를 리턴</returns>
    public bool ValidateCode() {
        // The length must equal the field's character limit; the loop below reads 16 characters
        // and assumes the limit is 16.
        if (inputField.text.Length != inputField.characterLimit) {
            return false;
        }

        // Uppercases first so lowercase letters parse the same as capitals.
        OnEndEdit();

        string text = inputField.text;
        int[] _strToDigits = new int[16];

        for (int i = 0; i < _strToDigits.Length; i++) {
            // Any character outside 0-9 and A-Z rejects the code.
            if ((_strToDigits[i] = ParseNumber(text[i])) == -1) {
                return false;
            }
        }

        // 체크섬
        int sum = 0;
        // The first 15 values are weighted and summed; the 16th is the check value.
        for (int i = 0; i < MULT.Length; i++) {
            _strToDigits[i] *= MULT[i];
            sum += _strToDigits[i];
        }

        // The check value must equal sum mod 34 plus 2, so it lies in 2 to 35; e.g. a sum of 100
        // needs 100 % 34 + 2 = 34, the letter 'Y'.
        if (_strToDigits[15] != (sum % 34) + 2) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 키보드 입력으로 들어온 char 값을 해석함
    /// </summary>
    /// <returns>입력값 검증시 로그 처리 포함</returns>
    private int ParseNumber(char value) {
        if (value >= '0' && value <= '9') {
            return value - '0';
        }
        else if (value >= 'A' && value <= 'Z') {
            // Letters map to 10 to 35, so 'A' is 10 and 'Z' is 35.
            return 10 + (value - 'A');
        }
        Logger.LogError("쿠폰입력 에러: " + value);
        return -1;
    }
}
