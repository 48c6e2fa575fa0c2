/*
 * Shows and hides parts of the main HUD through CanvasGroup alpha, blocksRaycasts and sometimes
 * interactable, so hidden parts neither draw nor catch clicks. SetUIState chooses the visible
 * groups for each screen mode, mostly by snapping values, while entering or leaving Research fades
 * them through coroutines. ToggleNothing is a separate switch that hides the roots and several
 * groups whatever the mode, and ResetUILock brings back the two roots. SetUIState stops running
 * fades before applying a mode so an old fade cannot overwrite it.
 */
using UnityEngine;

public class HidableUI : MonoBehaviour
{
	// 건들지 마세요.
	[SerializeField, Header("건들지마세요")]
	private CanvasGroup uiRoot;
	[SerializeField, Header("건들지마세요")]
	private CanvasGroup bottomRoot;
	
	[SerializeField]
	private CanvasGroup menuButton;
	[SerializeField]
	private CanvasGroup infoUI;
	[SerializeField]
	private CanvasGroup topUI;
	[SerializeField]
	private CanvasGroup bottomUI;
	[SerializeField]
	private CanvasGroup leftUI;
	[SerializeField]
	private CanvasGroup rightUI;
	[SerializeField]
	private CanvasGroup levelbar;
	[SerializeField]
	private CanvasGroup questUI;
	[SerializeField]
	private CanvasGroup snackState;

	/// <summary>
	/// Fade length in seconds for TweenUpdate, counted with TimeManager's unscaledDeltaTime.
	/// </summary>
	private const float TIME = 0.2f;

	public LockState lockState { get; set; }
	/// <summary>
	/// Always equal to currState; prevState keeps the mode before the last SetUIState call so
	/// Normal can tell whether it is leaving Research.
	/// </summary>
	public UIState uiState { get; private set; }
	
	private UIState prevState;
	private UIState currState;

	private void Awake()
	{
	}

	public enum LockState
	{
		None,
		
		/// <summary>
		/// 최상단 UI 비활성화
		/// </summary>
		Nothing,
	}
	
	/// <summary>
	/// UI의 상태
	/// </summary>
	public enum UIState
	{
		/// <summary>
		/// 기본 상태
		/// </summary>
		Normal,
		
		Placed,
		
		/// <summary>
		/// 캠프장 관리 UI 상태
		/// </summary>
		CampManage,
		
		/// <summary>
		/// 연구 UI 상태
		/// </summary>
		Research,
		
		MiniGameReady,
		
		MiniGame,
		
		Catnip
	}

	/// <summary>
	/// UI 비활성화
	/// </summary>
	public void ToggleNothing()
	{
		// With only two lock states, the != None and == Nothing tests below agree, so each call
		// flips these six groups between fully shown and fully hidden.
		lockState = (lockState == LockState.Nothing) ? LockState.None : LockState.Nothing;
		uiRoot.alpha = (lockState == LockState.Nothing) ? 0 : 1;
		uiRoot.blocksRaycasts = lockState != LockState.Nothing;
		
		bottomRoot.alpha = (lockState != LockState.None) ? 0 : 1;
		bottomRoot.blocksRaycasts = lockState == LockState.None;
		
		questUI.alpha = (lockState != LockState.None) ? 0 : 1;
		questUI.blocksRaycasts = lockState == LockState.None;
		
		snackState.alpha = (lockState != LockState.None) ? 0 : 1;
		snackState.blocksRaycasts = lockState == LockState.None;
		
		menuButton.alpha = (lockState != LockState.Nothing) ? 1 : 0;
		menuButton.blocksRaycasts = lockState != LockState.Nothing;
		
		levelbar.alpha = (lockState != LockState.None) ? 0 : 1;
		levelbar.blocksRaycasts = lockState == LockState.None;
	}
	
	/// <summary>
	/// Restores only the two roots and leaves lockState unchanged, so a later ToggleNothing still
	/// flips from whatever lockState holds.
	/// </summary>
	public void ResetUILock()
	{
		uiRoot.alpha = 1;
		uiRoot.blocksRaycasts = true;
		bottomRoot.alpha = 1;
		bottomRoot.blocksRaycasts = true;
	}
	
	public void SetUIState(UIState state)
	{
		StopAllCoroutines();
		prevState = currState;
		currState = state;
		uiState = state;
		
		switch (state)
		{
			case UIState.Normal:
			{
				// Leaving Research fades everything back in; from any other mode the groups snap
				// visible at once.
				if (prevState == UIState.Research)
				{
					ResearchStateActive(false);
				}
				else
				{
					ResetUI();
				}
			}
			break;

			case UIState.Placed:
			{
				topUI.alpha = 0;
				topUI.blocksRaycasts = false;
				
				bottomUI.alpha = 0;
				bottomUI.blocksRaycasts = false;
				
				leftUI.alpha = 0;
				leftUI.blocksRaycasts = false;
				
				rightUI.alpha = 0;
				rightUI.blocksRaycasts = false;

				questUI.alpha = 0;
				questUI.blocksRaycasts = false;
			}
			break;

			case UIState.Research:
			{
				ResearchStateActive(true);
			}
			break;

			case UIState.CampManage:
			{
				ResetUILock();
				topUI.alpha = 0;
				topUI.blocksRaycasts = false;
				
				leftUI.alpha = 0;
				leftUI.blocksRaycasts = false;
				
				rightUI.alpha = 0;
				rightUI.blocksRaycasts = false;
				
				bottomUI.alpha = 0;
				bottomUI.blocksRaycasts = false;
				
				snackState.alpha = 0;
				snackState.blocksRaycasts = false;
				
				questUI.alpha = 0;
				questUI.blocksRaycasts = false;
			}
			break;

			case UIState.MiniGameReady:
			{
				ResetUILock();
				
				menuButton.alpha = 1.0f;
				menuButton.interactable = true;
				
				topUI.alpha = 1;
				topUI.blocksRaycasts = true;

				leftUI.alpha = 1;
				leftUI.blocksRaycasts = true;

				bottomUI.alpha = 0;
				bottomUI.blocksRaycasts = false;

				rightUI.alpha = 0;
				rightUI.blocksRaycasts = false;

				snackState.alpha = 0;
				snackState.blocksRaycasts = false;

				questUI.alpha = 1;
				questUI.blocksRaycasts = true;
			}
			break;

			case UIState.MiniGame:
			{
				topUI.alpha = 0;
				topUI.blocksRaycasts = false;

				leftUI.alpha = 0;
				leftUI.blocksRaycasts = false;

				// The menu button is hidden through alpha and interactable rather than
				// blocksRaycasts, so it keeps whatever raycast blocking it had.
				menuButton.alpha = 0.0f;
				menuButton.interactable = false;

				questUI.alpha = 0;
				questUI.blocksRaycasts = false;
			}
			break;

			case UIState.Catnip:
			{
				ResetUILock();
				rightUI.alpha = 1;
				rightUI.blocksRaycasts = true;

				bottomUI.alpha = 0;
				bottomUI.blocksRaycasts = false;

				snackState.alpha = 0;
				snackState.blocksRaycasts = false;

				levelbar.alpha = 0;
				levelbar.blocksRaycasts = false;
			}

			break;
		}
	}

	/// <summary>
	/// Snaps the nine mode groups visible and interactable; uiRoot and bottomRoot are left to the
	/// lock methods.
	/// </summary>
	public void ResetUI()
	{
		Active(menuButton);
		Active(infoUI);
		Active(topUI);
		Active(bottomUI);
		Active(leftUI);
		Active(rightUI);
		Active(questUI);
		Active(snackState);
		Active(levelbar);
	}

	public void Active(CanvasGroup group)
	{
		group.alpha = 1;
		group.blocksRaycasts = true;
		group.interactable = true;
	}

	private void ResearchStateActive(bool isResearch)
	{
		// Fades eight groups; levelbar is not part of the research fade.
		var raycast = !isResearch;
		var alpha = isResearch ? 0 : 1;
		StartCoroutine(TweenUpdate(menuButton, alpha, raycast));
		StartCoroutine(TweenUpdate(infoUI, alpha, raycast));
		StartCoroutine(TweenUpdate(topUI, alpha, raycast));
		StartCoroutine(TweenUpdate(bottomUI, alpha, raycast));
		StartCoroutine(TweenUpdate(leftUI, alpha, raycast));
		StartCoroutine(TweenUpdate(rightUI, alpha, raycast));
		StartCoroutine(TweenUpdate(questUI, alpha, raycast));
		StartCoroutine(TweenUpdate(snackState, alpha, raycast));
	}

	private System.Collections.IEnumerator TweenUpdate(CanvasGroup target, float alpha, bool raycast)
	{
		// When hiding, raycasts stop at once; when showing they resume only after the fade ends,
		// so a half-faded group takes no clicks.
		if (!raycast)
		{
			target.blocksRaycasts = false;
		}

		var totalTime = 0f;
		var originAlpha = target.alpha;
		while (totalTime < TIME)
		{
			totalTime += TimeManager.inst.unscaledDeltaTime;

			// Linear fade from the starting alpha: fading from 1 to 0, alpha is 0.5 after 0.1 of
			// the 0.2 seconds, and Lerp clamps the ratio once totalTime overshoots.
			target.alpha = Mathf.Lerp(originAlpha, alpha, totalTime / TIME);

			yield return new WaitForSecondsRealtime(TimeManager.inst.unscaledDeltaTime);
		}

		target.alpha = alpha;
		
		if (raycast)
		{
			target.blocksRaycasts = true;
		}
	}
}
