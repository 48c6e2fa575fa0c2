/*
 * Interior shop and inventory panel. Start builds one pooled InteriorElement per database
 * interior, and Refresh decides each tile's state and whether the current tab shows it. Detail and
 * placement work goes to InteriorDetailViewer and CampManager. While the player picks a camp
 * point, the panel is faded out instead of deactivated and placingInterior blocks closing;
 * PlaceInteriorUpdate and OnCloseBought clear it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;

public class InteriorUI : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private Button interiorButton;
    /// <summary>
    /// Tab toggles are matched to these members by their GameObject names through Enum.Parse, which
    /// throws if a name has no matching member.
    /// </summary>
    public enum ViewState
    {
        All,
        Bought,
        Store,
        Cnt
    }

    [SerializeField]
    private RectTransform layout;
    [SerializeField]
    private CanvasGroup group;
    [SerializeField]
    private InteriorDetailViewer detailViewer;
    [SerializeField]
    private ToggleGroup toggleGroup;

    /// <summary>
    /// Written by InteriorDetailViewer as well as this class; TryClose does nothing while it is
    /// true.
    /// </summary>
    private bool _placingInterior = false;
    [HideInInspector]
    public bool placingInterior { get { return _placingInterior; } set { _placingInterior = value; } }
    /// <summary>
    /// Stays false until Start finishes, so an OnEnable before Start cannot Refresh with null
    /// arrays.
    /// </summary>
    private bool initialize = false;

    private Toggle[] toggles;
    private ViewState[] toggleState;

    private ItemDatabase.InteriorInfo[] info;
    private InteriorElement[] elements;

    [HideInInspector]
    public CampPoint selectCampPoint;

    ViewState viewState;
    UserDatabase userDB;
	UnlockDatabase unlockDB;
    private bool toggleEvent = true;

	private void Awake()
    {
        // Includes inactive toggles; toggleState[i] holds the view parsed from toggles[i].
        toggles = toggleGroup.GetComponentsInChildren<Toggle>(true);
        toggleState = new ViewState[toggles.Length];
        for (int i = 0; i < toggles.Length; i++)
        {
            toggleState[i] = (ViewState)System.Enum.Parse(typeof(ViewState), toggles[i].gameObject.name);
            toggleGroup.RegisterToggle(toggles[i]);
        }
    }
	void Start()
    {
        SpriteAtlas atlas = AtlasManager.Get("InteriorIconAtlas", false);

        userDB = UserDatabase.inst;
		unlockDB = UnlockDatabase.inst;

		info = ItemDatabase.inst.interior;

        placingInterior = false;

        elements = new InteriorElement[info.Length];

        for (int i = 0; i < info.Length; i++)
        {
            // elements[i] is built from info[i] in the same order; Refresh relies on that index
            // match when it reads info[i].unlockKeys.
            elements[i] = ObjectPoolManager.inst.GetObjectComponent<InteriorElement>("InteriorElement");
            elements[i].transform.SetParent(layout, false);
            // Bought is only a starting state; the next Refresh replaces it.
            elements[i].Init(this, info[i], atlas.Find(info[i].key), InteriorElement.State.Bought);
        }
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        SetActivePlace(false);

        // Until "UI_Interior" is unlocked, an added CanvasGroup makes the interior button
        // invisible and non-interactable; OnUnlockInterior removes it.
        if (!unlockDB.IsUnlockKey("UI_Interior"))
        {
            var interiorCanvasGroup = interiorButton.gameObject.AddComponent<CanvasGroup>();
            interiorCanvasGroup.alpha = 0;
            interiorCanvasGroup.interactable = false;
            unlockDB.AddUnlockEvent(OnUnlockInterior);
        }

        initialize = true;

        // The panel hides itself after setup, so later openings go through OnEnable with
        // initialize set.
        gameObject.SetActive(false);
	}

	private void OnEnable()
    {
        if (!initialize)
            return;

        QuestDatabase questDB = QuestDatabase.inst;

        for(int i = 0; i< toggles.Length; i++)
        {
            toggleGroup.RegisterToggle(toggles[i]);
        }

        Refresh(); 
    }

    public void OnUnlockInterior(string key, UnlockDatabase.UnlockInfo info)
    {
        if (key == "UI_Interior")
        {
            var cg = interiorButton.GetComponent<CanvasGroup>();
            cg.interactable = true;
            cg.alpha = 1;
            Destroy(cg);

            unlockDB.RemoveUnlockEvent(OnUnlockInterior);
        }
    }

    public void OnChange(Toggle toggle)
    {
        // Change clears toggleEvent while it sets isOn itself, so those changes do not re-enter
        // here.
        if (toggleEvent && toggle.isOn)
        {
            SoundManager.inst.Play2DSE("Sound/DropScroll09 - Mono", string.Empty);
            Change((ViewState)System.Enum.Parse(typeof(ViewState), toggle.gameObject.name));
            GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1f;
        }
    }

    public void OnClose()
    {
        TryClose();
    }

    public void Change(ViewState state)
    {
        toggleEvent = false;
        viewState = state;
        Toggle selected = null;

        for (int i = 0; i < toggles.Length; i++)
        {
            // Only the toggle whose parsed view equals the new state is switched on.
            toggles[i].isOn = toggleState[i] == viewState;
            if (toggleState[i] == viewState)
                selected = toggles[i];
        }
        if (selected != null)
            toggleGroup.NotifyToggleOn(selected);
        detailViewer.gameObject.SetActive(false);
        toggleEvent = true;

        Refresh();
    }

    public void InteractableToggles()
    {
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].interactable = true;
        }
    }

    /// <summary>
    /// 상태에 따른 보임, 안보임 처리
    /// </summary>
    public void Refresh()
    {
        // Bought items become Placed if any camp interior has the same key, else Bought, and are
        // hidden on the Store tab. Unbought items with hide above 0 are always hidden. The rest
        // are Locked or Store by their unlock keys and hidden on the Bought tab. For example, an
        // unbought, unlocked item on the All tab shows as Store.
        var interiors = CampManager.inst.GetInteriors();

        for (int i = 0; i < elements.Length; i++)
        {
            if (userDB.IsBoughtInterior(elements[i].info.key))
            {
                bool placed = false;
                for (int j = 0; j < interiors.Length; j++)
                {
                    if (interiors[j].info.key == elements[i].info.key)
                    {
                        elements[i].Refresh(InteriorElement.State.Placed);
                        placed = true;
                        break;
                    }
                }
                if (!placed)
                    elements[i].Refresh(InteriorElement.State.Bought);
                elements[i].gameObject.SetActive(viewState != ViewState.Store);
            }
            else if (elements[i].info.hide > 0)
            {
                elements[i].gameObject.SetActive(false);
            }
            else
            {
                if (!unlockDB.IsUnlockKeys(info[i].unlockKeys))
                {
                    elements[i].Refresh(InteriorElement.State.Locked);
                    elements[i].gameObject.SetActive(viewState != ViewState.Bought);
                }
                else
                {
                    elements[i].Refresh(InteriorElement.State.Store);
                    elements[i].gameObject.SetActive(viewState != ViewState.Bought);
                }
            }
        }
    }

    public void ViewDetail(Sprite sprite, string key, InteriorElement.State state)
    {
        detailViewer.Init(this, sprite, key, state);
        detailViewer.gameObject.SetActive(true);
    }

    public void PlaceInterior(CampPoint point, string key)
    {
        // The sound plays at once, while the placement finishes in the coroutine.
        StartCoroutine(PlaceInteriorUpdate(point, key));
        SoundManager.inst.Play2DSE("Sound/DropBook01 - Mono", string.Empty);
    }

    public void PlacingInterior()
    {
        // interactable을 쓰지 않는 이유는 애니메이션 출력 가능.,
        SetActivePlace(true);
    }

    /// <summary>
    /// Cancels placing mode: restores the panel and HUD and hides the placeable markers.
    /// </summary>
    public void OnCloseBought()
    {
        Refresh();
        SetActivePlace(false);
        placingInterior = false;
        UI.inst.SetEscInteriorButton(false);
        CampManager.inst.HidePlaceable();
    }

    private void TryClose()
    {
        if (placingInterior)
            return;
        UI.inst.OpenMenu = false;   // 뒤로가기 버튼( 다음 갈 창 결정 )
        SetActivePlace(false);
        UI.inst.SetEscInteriorButton(false);
        gameObject.SetActive(false);
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty);
    }

    private void SetActivePlace(bool active)
    {
        if (active)
        {
            // The panel is hidden with alpha and raycast blocking rather than deactivated, so a
            // PlaceInteriorUpdate coroutine started on it keeps running. The HUD state changes
            // only outside edit mode.
            group.alpha = 0;
            group.blocksRaycasts = false;
			if(GameManager.inst.editState == GameManager.EditState.None)
				UI.inst.SetState(HidableUI.UIState.Placed);
		}
        else
        {
            group.alpha = 1;
            group.blocksRaycasts = true;
			if (GameManager.inst.editState == GameManager.EditState.None)
				UI.inst.SetState(HidableUI.UIState.Normal);
		}
    }

	IEnumerator PlaceInteriorUpdate(CampPoint point, string key)
    {
        // An interior already on the point is logged and removed before the new one is placed.
        if (point.isPlaceInterior)
        {
            FirebaseManager.LogEventRemoveInterior(point.placeInterior.info.key);
            point.RemoveInterior();
        }

		// 무조건 데이터베이스에 저장함..
		point.PlaceInterior(key, false);

		FirebaseManager.LogEventPlaceInterior(point.placeInterior.info.key);
		CampManager.inst.SaveData();

		// The panel stays faded for half a second before the list refreshes and placing mode ends.
		yield return new WaitForSeconds(0.5f);
        Refresh();
        SetActivePlace(false);
        placingInterior = false;
        UI.inst.SetEscInteriorButton(false);
    }

    public void OnHideLayer()
    {
        TryClose();
    }
}
