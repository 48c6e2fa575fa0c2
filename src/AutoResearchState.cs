/*
 * Shows a research icon for a stray cat and hides it again. Active fades the icon in with a frame
 * for the outcome. Update, area changes and Inactive turn it off. Update does nothing until Active
 * has stored a cat.
 */
using UnityEngine;

public class AutoResearchState : MonoBehaviour {
    [SerializeField]
    private SpriteChanger changer;

    private StrayCat strayCat;

    private void Awake() {
        changer.visible = false;
    }

    private void Start() {
        AreaManager.inst.AddChangeAreaListener(OnChangeArea);
    }

    /// <summary>
    /// Hides the icon once the cat's state moves past Appear.
    /// </summary>
    private void Update() {
        if (strayCat == null) {
            return;
        }
        if (strayCat.state > StrayCat.ResearchState.Appear && changer.visible) {
            Inactive();
        }
    }

    private void OnChangeArea(AreaKind before, AreaKind after) {
        Inactive();
    }

    private void Inactive() {
        changer.visible = false;
    }

    public void Active(StrayCat strayCat, bool isAutoSuccess) {
        this.strayCat = strayCat;
        changer.visible = true;
        changer.alpha = 0f;
        // Frame 1 marks an automatic success and frame 0 a failure, and only a failure vibrates
        // the device. The alpha set just above makes the half-second fade start from invisible.
        changer.Change((isAutoSuccess) ? 1 : 0);
        changer.CrossFadeAlpha(1f, 0.5f);
        if (!isAutoSuccess) {
            GameUtils.Vibrate();
        }
    }
}
