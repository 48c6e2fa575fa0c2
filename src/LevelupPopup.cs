/*
 * Queues level-up popups so several level gains are shown one after another. AddChainPopup adds to
 * a counter and shows the popup only for the first entry. Each close takes one away and replays
 * the popup while entries remain. Changing area clears the queue and hides the popup.
 */
using UnityEngine;

public class LevelupPopup : MonoBehaviour, ILayerUI {
    public static LevelupPopup inst { get; private set; }
    [SerializeField] PopupAnimator ani;

    int viewCount = 0;
    
    void Awake() {
        inst = this;
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    void Start() {
        AreaManager.inst.AddChangeAreaListener((AreaKind before, AreaKind after) => {
            viewCount = 0;
            gameObject.SetActive(false);
        });
    }

    public void AddChainPopup() {
        ++viewCount;
        // For example, three calls show the popup once, and it takes three closes to dismiss it.
        if(viewCount == 1) {
            Init();
        }
    }

    public void OnClick() {
        Close();
    }

    public void OnHideLayer() {
        Close();
    }

    void Close() {
        --viewCount;
        if(viewCount > 0) {
            Init();
        } else {
            // Reset to zero because a close with nothing queued would leave the counter negative.
            viewCount = 0;
            gameObject.SetActive(false);
            SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        }
    }

    void Init() {
        gameObject.SetActive(true);
        ani.Play();
        SoundManager.inst.Play2DSE("Sound/Level Up");
    }
}
