/*
 * Shows the current toy and the active snack icons next to a researched stray cat. Positions come
 * from a bottom UI anchor and are recomputed when the banner is removed. Update uses the cat
 * passed to Init to wobble the toy faster as its touch success count rises.
 */
using UnityEngine;

public class ResearchItemTool : MonoBehaviour {
    [SerializeField]
    private RectTransform bottomPoint;
    [SerializeField]
    private Transform toyRoot;
    [SerializeField]
    private Transform snackRoot;
    [SerializeField]
    private SpriteRenderer toyImage;

    private SpriteRenderer[] snacks;
    private StrayCat cat;
    private float toyDeltaTime;
    private bool toggle;

    private void Awake() {
        snacks = snackRoot.GetComponentsInChildren<SpriteRenderer>(true);
    }

    private void Start() {
        RefreshPosition();
        if (IDatabase<UserDatabase>.inst.IsUseBanner()) {
            IDatabase<UserDatabase>.inst.AddRemoveBannerListener(RefreshPosition);
        }
    }

    /// <summary>
    /// The toy sits 2 units above and 0.2 left of the anchor. The snacks keep the anchor's height
    /// and sit 0.2 inside the right screen edge.
    /// </summary>
    private void RefreshPosition() {
        Vector3 position = bottomPoint.position;
        position.x -= 0.2f;
        position.y += 2f;
        position.z = 0f;
        toyRoot.transform.position = position;

        position.x = MeowCamera.cam.ViewportToWorldPoint(new Vector3(1f, 0f)).x - 0.2f;
        position.y -= 2f;
        snackRoot.transform.position = position;
    }

    private void Update() {
        // With a touch success count of 3 the timer grows by 6 per second, so the toy flips
        // between +2 and -2 degrees about six times a second. At a count of 0 it stays still.
        toyDeltaTime += TimeManager.inst.deltaTime * cat.touchSuccessCount * 2f;
        if (toyDeltaTime > 1f) {
            toyDeltaTime -= 1;
            toyImage.transform.localRotation = (toggle) ? Quaternion.Euler(0f, 0f, 2f) : Quaternion.Euler(0f, 0f, -2f);
            toggle = !toggle;
        }
    }

    public void Init(StrayCat cat) {
        this.cat = cat;
        toyDeltaTime = 0f;
        toyImage.sprite = AtlasManager.Get("ToyAtlas", true).Find(IDatabase<UserDatabase>.inst.GetCurrentToyKey());
        long utcNow = TimeManager.inst.utcNow.Ticks;
        for (SnackKind kind = SnackKind.Snack_Dmg; kind < SnackKind.Snack_Catnip; kind++) {
            if (kind == SnackKind.Snack_Catnip) {
                continue;
            }
            if (IDatabase<UserDatabase>.inst.IsActiveSnack(kind, utcNow)) {
                // Snack renderers are indexed by the enum value, so the children under snackRoot
                // must follow SnackKind order.
                snacks[(int)kind].gameObject.SetActive(true);
                snacks[(int)kind].sprite = AtlasManager.Get("ItemIconAtlas", true).Find(kind.ToString());
            }
            else {
                snacks[(int)kind].gameObject.SetActive(false);
            }
        }
    }
}
