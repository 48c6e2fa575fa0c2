/*
 * Lists the player's snack counts and spends a snack on request. Start creates one pooled
 * SnackElement per snack, fills in the counts, hides the panel and subscribes to snack-count
 * changes. It sets initialize last, so OnEnable refreshes only after Start. Awake hides and
 * disables the opening button with a temporary CanvasGroup until the "UI_Snack" unlock event
 * arrives. TryUseSnack decrements a count, adds the snack's duration, and then logs the use,
 * updates the user status and reports quest targets.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SnackInventory : MonoBehaviour, ILayerUI
{
    [SerializeField] private Button snackButton;
    [SerializeField] private RectTransform layout;
    [SerializeField] private SnackDetailView detailView;

    private ItemDatabase itemDB;
    private UserDatabase userDB;
    private UnlockDatabase unlockDB;
    private ItemDatabase.SnackInfo[] snacks = new ItemDatabase.SnackInfo[] { };
    private SnackElement[] snackElements = new SnackElement[] { };

    private bool initialize;

    private void Awake()
    {
        unlockDB = UnlockDatabase.inst;
        // If the key is already unlocked, no CanvasGroup is added and no listener is registered.
        if (!unlockDB.IsUnlockKey("UI_Snack"))
        {
            // Disable button
            var group = snackButton.gameObject.AddComponent<CanvasGroup>();
            group.interactable = false;
            group.alpha = 0f;

            unlockDB.AddUnlockEvent(OnUnlockSnack);
        }
    }

    private void OnEnable()
    {
        if (!initialize)
        {
            // Before Start there are no elements yet, and Start runs its own Refresh.
            return;
        }

        Refresh();
    }

    public void OnHideLayer()
    {
        Close();
    }

    public void OnClose()
    {
        Close();
    }

    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        gameObject.SetActive(false);
    }

    private void Start()
    {
        var atlas = AtlasManager.Get("ItemIconAtlas");
        itemDB = ItemDatabase.inst;
        userDB = UserDatabase.inst;

        snacks = ItemDatabase.inst.snack;
        snackElements = new SnackElement[snacks.Length];
        for (int i = 0; i < snacks.Length; i++)
        {
            // snackElements uses the same indices as snacks, which Refresh relies on.
            snackElements[i] = ObjectPoolManager.inst.GetObjectComponent<SnackElement>("SnackElement");
            snackElements[i].Init(this, detailView, snacks[i], atlas.Find(snacks[i].key.ToString()));
            snackElements[i].text = GameUtils.NumberToUnitString(userDB.GetSnackCount(snacks[i].key));
            snackElements[i].transform.SetParent(layout, false);
        }

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        gameObject.SetActive(false);
        Refresh();

        userDB.AddChangeSnackCountListener(OnChangeSnackCount);

        initialize = true;
    }

    private void OnChangeSnackCount(SnackKind key)
    {
        // Changes made while the panel is hidden are skipped; OnEnable catches up the next time it
        // opens.
        if (gameObject.activeInHierarchy)
        {
            Refresh();
        }
    }

    private void OnUnlockSnack(string key, UnlockDatabase.UnlockInfo info)
    {
        if (key == "UI_Snack")
        {
            // Enable button
            var group = snackButton.GetComponent<CanvasGroup>();
            group.interactable = true;
            group.alpha = 1f;

            // Destroy only takes effect at the end of the frame, so the values are restored first
            // to keep the button visible and usable until then.
            Destroy(group);

            unlockDB.RemoveUnlockEvent(OnUnlockSnack);
        }
    }
    private void Refresh()
    {
        for (int i = 0; i < snacks.Length; i++)
        {
            snackElements[i].text = GameUtils.NumberToUnitString(userDB.GetSnackCount(snacks[i].key));
        }
    }

    public void TryUseSnack(SnackKind key)
    {
        var snack = itemDB.GetSnackInfo(key);
        // Does nothing when the count is zero or less, so this path never drives a count negative.
        if (userDB.GetSnackCount(snack.key) <= 0)
        {
            return;
        }

        userDB.AccumSnackCount(snack.key, -1);
        // snack.time in seconds times 10,000,000 gives .NET ticks of 100 ns each. For example, a
        // time of 30 becomes 300,000,000 ticks. The current UTC ticks are passed with it.
        userDB.AccumSnackRemainingTicks(snack.key, TimeManager.inst.utcNow.Ticks, (long)(snack.time * 10000000));

        FirebaseManager.LogEventUseSnack(snack.key);

        UserManager.inst.UpdateStatus();

        // The key's enum name is appended, giving a per-kind target alongside the catch-all one
        // below.
        QuestManager.inst.CheckQuestTarget("SNACK_USE_" + key, 1);

        QuestManager.inst.CheckQuestTarget("SNACK_USE_ALL", 1);
    }
}
