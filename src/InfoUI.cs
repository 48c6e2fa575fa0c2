/*
 * Runs a tabbed info window. Each toggle's GameObject name is parsed into a ViewState, and Change
 * selects the matching toggle and activates only the panel whose panelName equals that state.
 * Awake builds this map, hides the info button until the UI_Info unlock arrives, initialises the
 * panels and selects Status, and Start then deactivates the window. OnEnable refreshes the
 * Achievement lock and the panel visibility each time the window opens.
 */
using System;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class InfoUI : MonoBehaviour, ILayerUI
{
	[SerializeField]
	private Button infoButton;
	
	[SerializeField]
	private InfoPanel[] panels;
	
	[SerializeField]
	private ToggleGroup toggleGroup;
	
	[SerializeField]
	private Toggle[] toggles;
	
	[SerializeField]
	private Image[] toggleText;

	private ViewState viewState;
	private ViewState[] toggleState;
	private bool toggleEvent = true;
	private bool firstPlaySound;
	

	public enum ViewState
	{
		Status,
		Book,
		Achievement,
		Mastery,
		Cnt
	}

	private void Awake()
	{
		toggleState = new ViewState[toggles.Length];
		for (int i = 0; i < toggles.Length; i++)
		{
			// Enum.Parse throws if a toggle's name is not a ViewState member, so toggle objects
			// must be named exactly after the states.
			toggleState[i] = (ViewState)Enum.Parse(typeof(ViewState), toggles[i].gameObject.name);
			toggleGroup.RegisterToggle(toggles[i]);
		}

		var unlockDB = IDatabase<UnlockDatabase>.inst;
		if (!unlockDB.IsUnlockKey("UI_Info"))
		{
			// This added CanvasGroup is the one OnUnlockInfo later looks up to show the button
			// again.
			var cg = infoButton.gameObject.AddComponent<CanvasGroup>();
			cg.interactable = false;
			cg.alpha = 0;
			unlockDB.AddUnlockEvent(OnUnlockInfo);
		}
		
		for (int i = 0; i < panels.Length; i++)
		{
			panels[i].Init();
		}

		// viewState still holds its default Status here, so with firstPlaySound set this first
		// Change plays no sound.
		firstPlaySound = true;
		Change(ViewState.Status);
		
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	private void Start()
	{
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		UI.inst.OpenMenu = false;

		for (int i = 0; i < toggles.Length; i++)
		{
			toggleGroup.RegisterToggle(toggles[i]);
			
			if (toggles[i].gameObject.name == ViewState.Achievement.ToString())
			{
				var isUnlock = IDatabase<UnlockDatabase>.inst.IsUnlockKey("UI_Achievement");
				toggles[i].interactable = isUnlock;
				toggles[i].transform.Find("Lock").gameObject.SetActive(!isUnlock);
				toggleText[i].enabled = isUnlock;
			}
		}
		
		for (int i = 0; i < panels.Length; i++)
		{
			if (panels[i].panelName == viewState)
			{
				panels[i].Active();
			}
			else
			{
				panels[i].Inactive();
			}
		}
		
		// Cleared so the first Change after opening always plays its sound, even for the tab
		// already shown.
		firstPlaySound = false;
	}

	public void OnChange(Toggle toggle)
	{
		if (!toggleEvent)
			return;
		
		if (!toggle.isOn)
			return;

		Change((ViewState)Enum.Parse(typeof(ViewState), toggle.gameObject.name));
	}

	public void OnClose()
	{
		Close();
	}

	public void OnHideLayer()
	{
		Close();
	}

	private void Close()
	{
		SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
		
		UI.inst.OpenMenu = false;
		gameObject.SetActive(false);
	}

	private void OnUnlockInfo(string key, UnlockDatabase.UnlockInfo info)
	{
		if (key == "UI_Info")
		{
			var cg = infoButton.GetComponent<CanvasGroup>();
			cg.interactable = true;
			cg.alpha = 1;
			
			// The handler removes itself once its key arrives, so the button is revealed only
			// once.
			IDatabase<UnlockDatabase>.inst.RemoveUnlockEvent(OnUnlockInfo);
		}
	}

	public void Change(ViewState state)
	{
		if (firstPlaySound == false || viewState != state)
		{
			SoundManager.inst.Play2DSE("Sound/DropScroll09 - Mono");
		}

		firstPlaySound = true;
		
		// OnChange ignores toggle callbacks while this is false, so setting isOn below does not
		// re-enter Change through it.
		toggleEvent = false;
		viewState = state;

		Toggle curr = null;
		for (int i = 0; i < toggles.Length; i++)
		{
			toggles[i].isOn = (toggleState[i] == viewState);
			if (toggleState[i] == viewState)
			{
				curr = toggles[i];
			}
		}

		if (curr != null)
		{
			toggleGroup.NotifyToggleOn(curr);
		}
		
		toggleEvent = true;
		
		for (int i = 0; i < panels.Length; i++)
		{
			if (panels[i].panelName == viewState)
			{
				panels[i].Active();
			}
			else
			{
				panels[i].Inactive();
			}
		}
	}
}
