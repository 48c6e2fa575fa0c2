/*
 * Shows a debug panel listing every unlock key with its explanation, in blue when unlocked and red
 * otherwise, rebuilt every frame while active. OnUnlockAll runs each key through the unlock
 * database one at a time with UI.alertUnlockMessage turned off, then turns the flag back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugUnlockViewer : MonoBehaviour
{
    [SerializeField] private Text unlockLabel;

    private RectTransform rectTrans;

    private void Awake()
    {
        rectTrans = GetComponent<RectTransform>();
        // The panel starts hidden; OnView returns it to the anchored origin.
        OnHide();
    }

    private void Update()
    {
        unlockLabel.text = ToUnlockText();
    }

    public void OnView()
    {
        rectTrans.anchoredPosition = Vector2.zero;
        gameObject.SetActive(true);
    }

    public void OnHide()
    {
        rectTrans.position = new Vector3(-2880.0f, 0.0f);
        gameObject.SetActive(false);
    }

    public void OnUnlockAll()
    {
        UnlockDatabase unlockDB = IDatabase<UnlockDatabase>.inst;
        UI.alertUnlockMessage = false;
        foreach (var key in unlockDB.unlockInfo.Keys)
            unlockDB.TryProcessUnlock(new string[] { key });
        // Adds one to the achievement goal count of the first common cat.
        IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount(IDatabase<CatDatabase>.inst.commonCats[0], 1);
        UI.alertUnlockMessage = true;
    }

    private string ToUnlockText()
    {
        UnlockDatabase db = IDatabase<UnlockDatabase>.inst;
        string result = string.Empty;
        foreach(var item in db.unlockInfo)
        {
            // Each colour tag opens before the key and closes after it, so under Unity rich text
            // only the key is coloured.
            result += string.Format("[{0}{1}</color>] {2}\n", db.IsUnlockKey(item.Key) ? "<color=blue>" : "<color=red>" , item.Key, item.Value.Explain);
        }
        return result;
    }
}
