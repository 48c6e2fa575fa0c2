/*
 * If unlockKey is locked at Start, hides the object and blocks clicks with an added CanvasGroup.
 * When that key unlocks, it restores the object, removes the group and unsubscribes. OnDestroy
 * unsubscribes too, so a destroyed object gets no further events.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockChecker : MonoBehaviour
{
    [SerializeField] string unlockKey;
    private void Start()
    {
        if (IDatabase<UnlockDatabase>.inst.IsUnlockKey(unlockKey) == false)
        {
            var canvasGroup = gameObject.AddComponent<CanvasGroup>();
            canvasGroup.interactable = false;
            canvasGroup.alpha = 0;
            IDatabase<UnlockDatabase>.inst.AddUnlockEvent(OnUnlock);
        }
    }

    private void OnUnlock(string key, UnlockDatabase.UnlockInfo info)
    {
        if (key == unlockKey)
        {
            var canvasGroup = GetComponent<CanvasGroup>();

            canvasGroup.interactable = true;
            canvasGroup.alpha = 1;

            Destroy(canvasGroup);

            IDatabase<UnlockDatabase>.inst.RemoveUnlockEvent(OnUnlock);
        }
    }

    private void OnDestroy()
    {
        IDatabase<UnlockDatabase>.inst.RemoveUnlockEvent(OnUnlock);
    }
}
