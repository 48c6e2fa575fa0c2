/*
 * Runs the camp-point edit mode. SetEditState switches the UI state and shows or hides the camp
 * buttons. While the buttons are shown, Update calls CampManager's SetCatMenu every frame.
 * RefreshMenu puts one button over each camp point and hides the spare buttons. Changing area
 * leaves edit mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditCampPointUI : MonoBehaviour {
    public static EditCampPointUI inst { get; private set; }

    public GameManager.EditState editState { get; private set; }

    [SerializeField]
    private GameObject campButtons;
    [SerializeField]
    private GameObject catButtonRoot;
    [SerializeField]
    private GameObject xButtonTrans;

    public Button[] catButtons;

    private void Awake() {
        inst = this;
        campButtons.SetActive(false);
        // Inactive buttons are collected too, since RefreshMenu turns them on by index.
        catButtons = catButtonRoot.GetComponentsInChildren<Button>(true);
    }

    private void Start() {
        AreaManager.inst.AddChangeAreaListener(OnChangeArea);
    }

    private void Update() {
        if (campButtons.activeInHierarchy) {
            CampManager.inst.SetCatMenu();
        }
    }

    public void ViewEditCampPoint() {
        // Opens only in the normal game state; otherwise nothing is shown.
        if (GameManager.inst.gameState != GameManager.GameState.Normal) { return; }
        xButtonTrans.SetActive(true);
        campButtons.SetActive(true);
        RefreshMenu();
    }

    public void RefreshMenu() {
        for (int i = 0; i < catButtons.Length; i++) {
            if (CampManager.inst.points.Length > i) {
                catButtons[i].gameObject.SetActive(true);
                // Button i follows camp point i: the point's world position is converted into this
                // UI's rect through the game camera.
                catButtons[i].GetComponent<RectTransform>().position = GameUtils.WorldToUIPosition(CampManager.inst.points[i].transform.position, GetComponent<RectTransform>(), MeowCamera.cam);
            }
            else {
                catButtons[i].gameObject.SetActive(false);
            }
        }
    }

    public void HideEditCampPoint() {
        xButtonTrans.SetActive(false);
        campButtons.SetActive(false);
        CampManager.inst.HidePlaceable();
    }

    public void SetEditState(GameManager.EditState state) {
        editState = state;
        // Any state other than None is stored as Edit.
        if (editState == GameManager.EditState.None) {
            editState = GameManager.EditState.None;
            UI.inst.SetState(HidableUI.UIState.Normal);
            HideEditCampPoint();
        }
        else {
            editState = GameManager.EditState.Edit;
            UI.inst.SetState(HidableUI.UIState.CampManage);
            ViewEditCampPoint();
        }
    }

    private void OnChangeArea(AreaKind before, AreaKind current) {
        if (editState == GameManager.EditState.Edit) {
            SetEditState(GameManager.EditState.None);
        }
    }

    public void OnRemoveCatPoint(Button button) {
        // The button's sibling index is its camp point index, matching the order RefreshMenu
        // assigns.
        int siblingIndex = button.transform.GetSiblingIndex();
        // An empty point is left alone; an occupied point removes the cat placed on it.
        if (!CampManager.inst.points[siblingIndex].emptyCat) {
            CampManager.inst.points[siblingIndex].RemoveCat(CampManager.inst.points[siblingIndex].placeCat);
        }
    }
}
