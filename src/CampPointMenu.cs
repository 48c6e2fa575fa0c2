/*
 * Shows a remove-cat button for one camp point only while a cat is placed there, and redraws when
 * the point's emptyCat flag changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampPointMenu : MonoBehaviour {
    public CampPoint target {
        get;
        private set;
    }

    [SerializeField]
    private Button removeCatButton;

    private bool isLastEmptyCat;

    private void Update() {
        // target is read every frame, so Init must run first.
        if (isLastEmptyCat != target.emptyCat) {
            Refresh();
        }
    }

    public void Init(CampPoint point) {
        target = point;
        Refresh();
    }

    public void Refresh() {
        isLastEmptyCat = target.emptyCat;
        removeCatButton.gameObject.SetActive(target.placeCat != null);
    }

    public void OnRemoveButtonClick() {
        // Does nothing when no cat is placed.
        if (target.placeCat != null) {
            target.placeCat.RemoveMessage();
        }
    }
}
