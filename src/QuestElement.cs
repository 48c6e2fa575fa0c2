/*
 * Displays one quest row. Init loads the quest's info and sets the progress slider and a
 * four-state icon from the progress ratio, and RefreshProgress can update them later. The show and
 * hide animations slide the row sideways while growing or collapsing its layout height. Clicking
 * the row opens the quest detail in the parent QuestUI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections;

using VelvoMex;

public class QuestElement : MonoBehaviour
{
    #region Variables
    #region Public
    public QuestDatabase.QuestInfo info { get; private set; }
	public const float MOVE_SPEED = 0.3f;

    public float sliderValue
    {
        get { return this.progress.value; }
    }

    public bool animated
    {
        // True while a show or hide animation is running.
        get { return this.moveAnimationUpdate != null; }
    }
    #endregion // Public

    #region Private
    [SerializeField] LayoutElement layoutElement;
    [SerializeField] RectTransform bgRoot;
    [SerializeField] SpriteChanger iconImage;
    [SerializeField] Slider progress;

    int index;
    #endregion // Private
    #endregion // Variables

    #region Events
    public UnityAction onClick;
    #endregion // Event

    Coroutine moveAnimationUpdate;
	float originHeight;

    #region MonoBehaviour
    void Awake()
    {
        this.originHeight = this.layoutElement.preferredHeight;
    }
    #endregion // MonoBehaviour
    
    #region Custom Method
    #region Public
    public void Init(string key, bool isNewQuest)
	{
		this.info = IDatabase<QuestDatabase>.inst.GetInfo(key);
        // The icon base index is 2 for normal quests and 0 for others. RefreshProgress adds 1 once
        // the quest is complete, giving sprites 0 to 3.
        this.index = IDatabase<QuestDatabase>.inst.IsNormalQuest(this.info.key) ? 2 : 0;
        // Restores the full height in case an earlier hide collapsed it.
        this.layoutElement.preferredHeight = this.originHeight;

        this.RefreshProgress();
	}

    public void RefreshProgress()
    {
        var ratio = CalcProgress();
        this.progress.value = ratio;
        this.iconImage.Change(this.index + (ratio >= 1f ? 1 : 0));
    }

    public void ShowAnimation()
    {
        // Starting an animation stops the running one, so show and hide never overlap. A stopped
        // hide never calls its onComplete.
        if(this.moveAnimationUpdate != null)
        {
            StopCoroutine(this.moveAnimationUpdate);
        }

        this.moveAnimationUpdate = StartCoroutine(this.MoveAnimation(true, null));
    }

    public void HideAnimation(UnityAction<QuestElement> onComplete)
    {
		if (this.moveAnimationUpdate != null)
		{
			StopCoroutine(this.moveAnimationUpdate);
		}

		this.moveAnimationUpdate = StartCoroutine(this.MoveAnimation(false, onComplete));

        // 사운드
        SoundManager.inst.Play2DSE("Sound/Tiny Chime Shine 06");
	}
	#endregion // Public
    
    #region Animation
    IEnumerator MoveAnimation(bool isShow, UnityAction<QuestElement> onComplete)
    {
        float deltaTime = 0f;

        Vector2 startPos;
		Vector2 destPos;

		float startHeight;
		float destHeight;

        if (isShow)
        {
            startPos = new Vector2(-200f, 0f);
            destPos = Vector2.zero;
            startHeight = 0.1f;
            destHeight = this.originHeight;
        }
		else
		{
			startPos = Vector2.zero;
			destPos = new Vector2(-200f, 0f);
			startHeight = this.originHeight;
			destHeight = 0.1f;
		}

        // 프로토타입 연출
		while (deltaTime < QuestElement.MOVE_SPEED)
		{
            this.bgRoot.anchoredPosition = Vector2.Lerp(startPos, destPos, deltaTime / QuestElement.MOVE_SPEED);
			this.layoutElement.preferredHeight = Mathf.Lerp(startHeight, destHeight, deltaTime / QuestElement.MOVE_SPEED);

			yield return null;
			deltaTime += TimeManager.inst.deltaTime;
		}
		// Snaps to the end values, since the loop exits before t reaches 1.
		this.bgRoot.anchoredPosition = destPos;
		this.layoutElement.preferredHeight = destHeight;

        if (onComplete != null)
        {
            onComplete(this);
        }

		this.moveAnimationUpdate = null;
    }
    #endregion // Animation

    #region Event
    public void OnClick()
    {
        // 상세창 보기
		GetComponentInParent<QuestUI>().ViewDetail(this.info, true, null);
		if (this.onClick != null)
		{
			this.onClick();
		}
    }
    #endregion // Event

    #region Local Method
	float CalcProgress()
	{
		var info = IDatabase<QuestDatabase>.inst.GetInfo(this.info.key);
		// Each non-REPORT target gets an equal share of 1, scaled by its clamped completion.
		// Targets A, B, REPORT with goals 4 and 2 and progress 2 and 2 give 0.5*0.5 + 0.5*1 =
		// 0.75. A quest whose only target is REPORT yields 1.
		var conditionCount = (float)(info.targets.Length + (info.ContainsTarget("REPORT") ? -1 : 0));
		if (conditionCount == 0)
		{
			return 1f;
		}
		var conditionShare = 1f / conditionCount;
		var num = 0f;
		var progress = IDatabase<QuestDatabase>.inst.GetProgress(info.key);

		// A progress array whose length differs from the targets counts as no progress.
		if (info.targets.Length != progress.Length)
		{
			return 0f;
		}

		for (int i = 0; i < info.targets.Length; i++)
        {
            if (info.targets[i] == "REPORT")
            {
                continue;
            }

            // Targets with a zero goal or zero progress add nothing, which also avoids dividing by
            // zero.
            if (info.@if[i] != 0 && progress[i] != 0)
            {
				num += conditionShare * Mathf.Clamp01((float)progress[i] / info.@if[i]);
            }
		}

		return num;
	}
	#endregion
	#endregion
}
