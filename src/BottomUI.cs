/*
 * Switches among five bottom panels so that at most one is open at a time. Each toggle reads
 * whether its panel is open, hides all panels and then shows its own only if it was closed or
 * forceActive is set, so a second press closes it. An open sound plays at most once per frame
 * through onceSEPlayed, which LateUpdate resets, and a close sound plays when the panel ends up
 * hidden.
 */
using UnityEngine;

public class BottomUI : MonoBehaviour {
    [SerializeField]
    private InteriorUI interiorUI;
    [SerializeField]
    private ToyUI toyUI;
    [SerializeField]
    private SnackInventory snackInventory;
    [SerializeField]
    private GoodsInventory goodsInventory;
    [SerializeField]
    private InfoUI infoUI;

    #region On change

    public enum ViewState {
        Interior = 0,
        ToyDetailView = 1,
        Snack = 2,
        Goods = 3,
        Info = 4
    }

    /// <summary>
    /// Keeps the open sound from playing twice when several toggles fire in the same frame.
    /// </summary>
    private bool onceSEPlayed;

    private void Awake() {
    }

    private void LateUpdate() {
        // Reset at the end of each frame, so the next frame may play the open sound again.
        onceSEPlayed = false;
    }

    public void OnChange(string state) {
        // The string must match a ViewState name exactly, such as "Snack"; Enum.Parse throws on
        // any other text.
        Change((ViewState)System.Enum.Parse(typeof(ViewState), state));
    }

    public void Change(ViewState state) {
        switch (state) {
            // Passing false keeps the toggle behaviour, so a button press on an open panel closes
            // it.
            case ViewState.Interior: ToggleInteriorUI(false); break;
            case ViewState.ToyDetailView: ToggleToyDetailView(false); break;
            case ViewState.Snack: ToggleSnackInventory(false); break;
            case ViewState.Goods: ToggleInventory(false); break;
            case ViewState.Info: ToggleInfo(false); break;
        }
    }

    public void ToggleInteriorUI(bool forceActive = false) {
        // Read before InactiveAll, which would otherwise always report the panel as closed.
        bool active = !interiorUI.gameObject.activeInHierarchy;
        InactiveAll();

        // forceActive opens the panel even if it was already open, so it reappears instead of
        // being toggled off.
        interiorUI.gameObject.SetActive(forceActive ? true : active);

        if(interiorUI.gameObject.activeInHierarchy) {
            if(!onceSEPlayed) {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02", string.Empty, null, false, false, 1f, 0f);
                onceSEPlayed = true;
            }
        }
        else {
            // Reached when the press closed the panel; unlike the open sound, this one has no
            // once-per-frame limit.
            VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
        }
    }

    public void ToggleToyDetailView(bool forceActive = false) {
        // Same pattern as ToggleInteriorUI.
        bool active = !toyUI.gameObject.activeInHierarchy;
        InactiveAll();

        toyUI.gameObject.SetActive(forceActive ? true : active);

        if (toyUI.gameObject.activeInHierarchy) {
            if (!onceSEPlayed) {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02", string.Empty, null, false, false, 1f, 0f);
                onceSEPlayed = true;
            }
        }
        else {
            VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
        }
    }

    public void ToggleSnackInventory(bool forceActive = false) {
        bool active = !snackInventory.gameObject.activeInHierarchy;
        InactiveAll();
        snackInventory.gameObject.SetActive(forceActive ? true : active);

        if (snackInventory.gameObject.activeInHierarchy) {
            if (!onceSEPlayed) {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02", string.Empty, null, false, false, 1f, 0f);
                onceSEPlayed = true;
            }
        }
        else {
            VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
        }
    }

    public void ToggleInventory(bool forceActive = false) {
        bool active = !goodsInventory.gameObject.activeInHierarchy;
        InactiveAll();
        goodsInventory.gameObject.SetActive(forceActive ? true : active);

        if (goodsInventory.gameObject.activeInHierarchy) {
            if (!onceSEPlayed) {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02", string.Empty, null, false, false, 1f, 0f);
                onceSEPlayed = true;
            }
        }
        else {
            VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
        }
    }

    public void ToggleInfo(bool forceActive = false) {
        bool active = !infoUI.gameObject.activeInHierarchy;
        InactiveAll();
        infoUI.gameObject.SetActive(forceActive ? true : active);

        if (infoUI.gameObject.activeInHierarchy) {
            if (!onceSEPlayed) {
                VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Pop02", string.Empty, null, false, false, 1f, 0f);
                onceSEPlayed = true;
            }
        }
        else {
            VelvoMex.MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
        }
    }

    #endregion

    /// <summary>
    /// Opens the info panel directly on its achievement view with no sound, whatever panel was
    /// showing before.
    /// </summary>
    public void OpenAchievementUI() {
        InactiveAll();
        infoUI.gameObject.SetActive(true);
        infoUI.Change(InfoUI.ViewState.Achievement);
    }

    private void InactiveAll() {
        interiorUI.gameObject.SetActive(false);
        toyUI.gameObject.SetActive(false);
        snackInventory.gameObject.SetActive(false);
        goodsInventory.gameObject.SetActive(false);
        infoUI.gameObject.SetActive(false);
    }
}
