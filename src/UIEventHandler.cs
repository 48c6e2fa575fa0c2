/*
 * Static helpers for modal UI. Alert instantiates a DialogBox under root, queues it and shows only
 * the oldest one. When a box is destroyed, OnDestroyDialog removes it and shows the next, so
 * alerts appear one at a time in order. Tooltip toggles a single tooltip per target.
 * CloseLastLayer hides the topmost ILayerUI under a canvas unless a close lock is held. Locks are
 * IDs with optional real-time expiry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public static class UIEventHandler
{
    public class AlertOption
    {
		public float buttonDeactivationTime;

        public AlertOption(float buttonDeactivationTime)
        {
            this.buttonDeactivationTime = buttonDeactivationTime;
        }
    }

    private const string DEFAULT_DIALOG_PATH = "System/DialogBox";
	private const string DEFAULT_TOOLTIP_PATH = "System/Tooltip";
	/// <summary>
	/// A sentinel timeout that never expires.
	/// </summary>
	private const int INFINITY_TIME = -1;
	
	private struct LockData
	{
		public int		lockID;
		public float	timeOut;

		public LockData(int lockID, float timeOut)
		{
			this.lockID		= lockID;
			this.timeOut	= timeOut;
		}
	}

    private static bool hideLock = false;
	/// <summary>
	/// Several callers can lock at once; hideLock stays true until every entry is gone.
	/// </summary>
	private static List<LockData> lockID = new List<LockData>();

	private static List<DialogBox> stackBox = new List<DialogBox>();
	public static Tooltip activeTooltip;

    public static DialogBox Alert(RectTransform root, UnityAction<int> onComplete, string text, params string[] values)
    {
        return Alert(root, Resources.Load<DialogBox>(DEFAULT_DIALOG_PATH), onComplete, null, text, values);
    }

	public static DialogBox Alert(RectTransform root, UnityAction<int> onComplete, AlertOption option, string text, params string[] values)
	{
		return Alert(root, Resources.Load<DialogBox>(DEFAULT_DIALOG_PATH), onComplete, option, text, values);
	}

	public static DialogBox Alert(RectTransform root, DialogBox prefab, UnityAction<int> onComplete, AlertOption option, string text, params string[] values)
	{
		var instance = Object.Instantiate(prefab);
		instance.transform.SetParent(root, false);
        instance.transform.SetAsLastSibling();

		instance.Init(onComplete, option, text, values);
		SoundManager.inst.Play2DSE("Sound/Correct Double Ding");
        stackBox.Add(instance);

		instance.onDestroy += OnDestroyDialog;
		// Only the oldest queued box is visible. For example, an alert opened while another is
		// showing makes the count 2, so the new one starts hidden.
		if (stackBox.Count != 1)
			instance.gameObject.SetActive(false);

        return instance;
	}

    public static void Tooltip(RectTransform target, Vector2 worldPos, Vector2 size, string text)
    {
        // A second call for the same target closes the tooltip instead of opening a new one.
        if (activeTooltip != null && activeTooltip.id == target.GetInstanceID())
        {
            activeTooltip.Destroy();
            return;
        }

        var instance = Object.Instantiate(Resources.Load<Tooltip>(DEFAULT_TOOLTIP_PATH));
        instance.transform.SetParent(target.GetComponentInParent<Canvas>().transform, false);
        instance.transform.SetAsLastSibling();
        instance.Init(target.GetInstanceID(), worldPos, size, text);
        activeTooltip = instance;
    }

	private static void OnDestroyDialog(DialogBox box)
	{
		if (stackBox.Contains(box))
		{
			stackBox.Remove(box);

			// Index 0 is now the next oldest queued box.
			if(stackBox.Count > 0)
				stackBox[0].gameObject.SetActive(true);
		}
	}

	public enum CloseLayerResult
	{
		Null,
		Lock,
		Complete
	}

	public static CloseLayerResult CloseLastLayer(Canvas canvas)
	{
		CheckLockTimeOut();
		if (hideLock)
			return CloseLayerResult.Lock;

		// Only active objects are found. The last one in hierarchy order is drawn on top.
		var hideLayers = canvas.GetComponentsInChildren<ILayerUI>();
		if(hideLayers.Length > 0)
		{
			hideLayers[hideLayers.Length - 1].OnHideLayer();
			return CloseLayerResult.Complete;
		}

		return CloseLayerResult.Null;
	}

	private static void CheckLockTimeOut()
	{
		float curTime = Time.realtimeSinceStartup;
		for(int i = 0; i < lockID.Count; i++)
		{
			if (lockID[i].timeOut != INFINITY_TIME)
			{
				// i-- offsets the removal so the following entry is not skipped.
				if (lockID[i].timeOut < curTime)
					lockID.RemoveAt(i--);
			}
		}

		if (lockID.Count <= 0)
			hideLock = false;
	}

	/// <summary>
	/// 현재 열려있는 팝업창을 닫는게 불가능한 상태를 만듭니다.
	/// </summary>
	public static void LockCloseLayer(int id, float timeOut = INFINITY_TIME)
	{
		// For example, a timeOut of 3 at real time 100 stores 103. Real time ignores the time
		// scale.
		lockID.Add(new LockData(id, timeOut == INFINITY_TIME ? INFINITY_TIME : Time.realtimeSinceStartup + timeOut));
		hideLock = true;
	}

	/// <summary>
	/// lock을 해제합니다.
	/// LockCloseLayer 사용시 중첩될 수 있으니 호출자 신원이 중요합니다.
	/// 원활한 lock참조를 위해 [enum]InstanceID를 추천합니다.
	/// </summary>
	public static void UnlockCloseLayer(int id)
	{
		for(int i = 0; i < lockID.Count; i++)
		{
			// Removes every entry with this ID, so repeated locks from the same caller clear
			// together.
			if(lockID[i].lockID == id)
				lockID.RemoveAt(i--);
		}

		if (lockID.Count <= 0)
			hideLock = false;
	}
}
