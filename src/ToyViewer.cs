/*
 * Hides the toy button until the "UI_Toy" unlock key is granted. An added CanvasGroup makes the
 * button invisible and unclickable, and the unlock event removes it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToyViewer : MonoBehaviour
{
    [SerializeField]
    Button toyButton;

    void Awake()
    {
        UnlockDatabase unlockDatabase = UnlockDatabase.inst;

        if (unlockDatabase.IsUnlockKey("UI_Toy") == false)
        {
            CanvasGroup group = toyButton.gameObject.AddComponent<CanvasGroup>();
            group.interactable = false;
            group.alpha = 0;

            unlockDatabase.AddUnlockEvent(OnUnlockToy);
        }
    }

    void OnUnlockToy(string key, UnlockDatabase.UnlockInfo info)
    {
        if (key == "UI_Toy")
        {
            CanvasGroup group = toyButton.GetComponent<CanvasGroup>();
            group.interactable = true;
            group.alpha = 1;
            // The group is restored and then destroyed, so nothing is left on the button.
            Destroy(group);

            // Unsubscribes, so the unlock handler runs only once.
            UnlockDatabase.inst.RemoveUnlockEvent(OnUnlockToy);
        }
    }
}
