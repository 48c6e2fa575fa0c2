/*
 * Builds and maintains the on-screen list of in-progress quests as pooled QuestElement rows under
 * a layout, kept in order by each quest's order value, and runs the step-by-step tutorial guides.
 * Awake fills the list from main quests and then normal quests, skipping cleared ones. Start waits
 * one frame, then subscribes to quest changes, starts a once-per-second state loop and may start a
 * tutorial guide. The state loop shows a quest-clear tip when a visible row's slider stays full
 * for long enough, and turns the report highlight on or off. Each tutorial routine runs inside
 * RunGuide, so guideRunning stops a second guide from starting until the first one ends or the
 * object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelvoMex.Singleton;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using Firebase.Analytics;
using System;

public class QuestUI : MonoBehaviour
{
	[SerializeField]
	private Image highlightImage;
	[SerializeField]
	private RectTransform layout;
	[SerializeField]
	private QuestDetailView detailView;

	public bool isActiveDetailView
    {
		// True only while the detail view and all of its parents are active.
		get { return detailView.gameObject.activeInHierarchy; }
	}

    /// <summary>
    /// 실행중인 애니메이션이 있음?(애니메이션 도중에 상호작용하면 겹쳐지는 문제가 생김)
    /// </summary>
    public bool animated
    {
        // Returns true as soon as any row reports an animation; an empty list gives false.
        get
        {
            for (int i = 0; i < elements.Count; i++)
            {
				if(elements[i].animated)
                {
					return true;
                }
            }
			return false;
		}
    }

	[Header("튜토리얼 관련")]
	[SerializeField]
	private CustomButton interiorButton;
	[SerializeField]
	private CustomButton mapButton;
	[SerializeField]
	private CustomButton bossArea1;
	[SerializeField]
	private RectTransform topLayout;

	/// <summary>
	/// Rows currently shown. Each comes from the object pool and goes back to the pool when it is
	/// removed.
	/// </summary>
	private List<QuestElement> elements = new List<QuestElement>();

	// True while a tutorial guide coroutine started by CheckTutorial is still running.
	private bool guideRunning;

	private void OnDisable()
	{
		// Coroutines stop when the object is disabled, so the running guide is gone too.
		guideRunning = false;
	}

	/// <summary>
	/// Keeps guideRunning true from the start of the routine until it finishes. If the object is
	/// disabled part-way, the wrapper never reaches its last line, so OnDisable clears the flag
	/// instead.
	/// </summary>
	private IEnumerator RunGuide(IEnumerator routine)
	{
		guideRunning = true;
		yield return StartCoroutine(routine);
		guideRunning = false;
	}

	private void Awake()
	{
        //DB 초기화 전이라서 여기서 일단 초기화
        UnlockDatabase unlockProperty = UnlockDatabase.inst;

		var mainList = QuestDatabase.inst.GetInProgressMainQuestKeys();
		var normalList = QuestDatabase.inst.GetInProgressNormalQuestKeys();
		
        highlightImage.enabled = false;

		// Rows already held go back to the pool first, so rebuilding never leaves duplicate rows.
		for (int i = 0; i < elements.Count; i++)
        {
			ObjectPoolManager.inst.Return(elements[i]);
		}
		elements.Clear();

        // Main quests are added before normal ones, but the final order comes from Sort.
        for(int i=0;i<mainList.Count;i++)
        {
            if (mainList[i].isClear) continue;
            QuestElement element = ObjectPoolManager.inst.GetObjectComponent<QuestElement>("QuestElement");
            // Passing false keeps the pooled row's local layout values instead of keeping its old
            // world position.
            element.transform.SetParent(layout, false);
			element.Init(mainList[i].key, false);
			elements.Add(element);
		}
		for (int i = 0; i < normalList.Count; i++)
		{
			if (normalList[i].isClear) continue;
			QuestElement element = ObjectPoolManager.inst.GetObjectComponent<QuestElement>("QuestElement");
			element.transform.SetParent(layout, false);
            element.Init(normalList[i].key, false);
			elements.Add(element);
        }

		Sort();
	}

    private IEnumerator Start()
    {
		// Waiting one frame means the listener, the state loop and the tutorial check begin after
		// the Start of the scene's other objects has run.
		yield return null;
		QuestDatabase.inst.AddQuestChangeListener(OnQuestChange);

		StartCoroutine(CheckState());

		CheckTutorial();
    }

    /// <summary>
    /// Only the first active tutorial in the chain 01, 03, 05, 07 is checked, and its guide starts
    /// only while its progress ratio is zero or below. Tutorial01 also needs at least one row,
    /// because its guide points at elements[0]. For example, with Main_Tutorial03 active at ratio 0
    /// and no guide running, CheckMain_Tutorial03 starts with interiorButton as its target.
    /// </summary>
    private void CheckTutorial()
    {
        if (guideRunning)
        {
            return;
        }
        if (QuestManager.inst.IsActiveQuest("Main_Tutorial01"))
        {
            if (elements.Count > 0 && QuestManager.inst.GetProgressRatio("Main_Tutorial01") <= 0)
            {
                StartCoroutine(RunGuide(CheckMain_Tutorial01()));
            }
        }
        else if (QuestManager.inst.IsActiveQuest("Main_Tutorial03"))
        {
            if (QuestManager.inst.GetProgressRatio("Main_Tutorial03") <= 0)
            {
                StartCoroutine(RunGuide(CheckMain_Tutorial03(interiorButton)));
            }
        }
        else if (QuestManager.inst.IsActiveQuest("Main_Tutorial05"))
        {
            if (QuestManager.inst.GetProgressRatio("Main_Tutorial05") <= 0)
            {
                StartCoroutine(RunGuide(CheckMain_Tutorial05()));
            }
        }
        else if (QuestManager.inst.IsActiveQuest("Main_Tutorial07"))
        {
            if (QuestManager.inst.GetProgressRatio("Main_Tutorial07") <= 0)
            {
                StartCoroutine(RunGuide(CheckMain_Tutorial07()));
            }
        }
    }

    /// <summary>
    /// Adds a pooled row for the key, plays its show animation, and re-sorts so the new row takes
    /// its ordered place.
    /// </summary>
    public void AddElement(string key, bool isNewQuest)
    {
        QuestElement element = ObjectPoolManager.inst.GetObjectComponent<QuestElement>("QuestElement");
        element.transform.SetParent(layout, false);
        element.Init(key, isNewQuest);
        element.ShowAnimation();
        elements.Add(element);
        Sort();
    }

    /// <summary>
    /// Every row with a matching key plays its hide animation. Each row goes back to the pool and
    /// leaves elements only when its animation callback fires, so until then it still counts toward
    /// the animated property.
    /// </summary>
    public void RemoveElement(string key)
    {
        for(int i=0;i<elements.Count;i++)
        {
            if(elements[i].info.key == key)
            {
                elements[i].HideAnimation((e) =>
                {
                    ObjectPoolManager.inst.Return(e);
                    elements.Remove(e);
                });
            }
        }
    }

    public void RefreshProgress()
    {
		for (int i = 0; i < elements.Count; i++)
		{
			elements[i].RefreshProgress();
		}
	}

    /// <summary>
    /// Only Add events are handled. A new quest may start the next tutorial guide, and a sub quest
    /// also shows a toast with a random new-quest tip.
    /// </summary>
    private void OnQuestChange(QuestDatabase.EventType type, string key)
    {
        if(type == QuestDatabase.EventType.Add)
        {
			CheckTutorial();

			if (QuestDatabase.inst.GetInfo(key).isSubQuest)
            {
				Toast.inst.Show(Toast.Type.top, TipDatabase.inst.situationTip["Tip_NewQuest"].randomText, 0);
            }
        }
    }

    private void RefreshPalaceState()
    {
		var mainList = QuestDatabase.inst.GetInProgressMainQuestKeys();
        for(int i=0;i<mainList.Count;i++)
        {
            if (mainList[i].isClear)
                continue;

			QuestDatabase.QuestInfo info = QuestDatabase.inst.mainQuest[mainList[i].key];
			int index = info.GetTargetIndex("REPORT");
			if (index == -1)
				continue;

			if (index == 0)
			{
				highlightImage.enabled = true;
				return;
			}
            else
            {
				if (info.@if[index - 1] <= mainList[i].progress[index - 1])
				{
					highlightImage.enabled = true;
					return;
				}
			}
        }
		highlightImage.enabled = false;
	}

	/// <summary>
	/// Sorts by ascending info.order, then moves each row to the last sibling position in turn, so
	/// the layout's child order matches the list.
	/// </summary>
	public void Sort()
	{
		elements.Sort((a, b) =>
		{
			QuestDatabase.QuestInfo aInfo = a.info;
			return aInfo.order.CompareTo(b.info.order);
        });

        for(int i=0;i<elements.Count;i++)
        {
			elements[i].transform.SetAsLastSibling();
		}
	}

    private void ClearAll()
    {
        int count = layout.transform.childCount;
        for(int i=0;i<count;i++)
        {
			ObjectPoolManager.inst.Return(layout.transform.GetChild(0));
        }
    }

	/// <summary>
	/// Passes the row icon's position in the detail view's local space, so the view can place
	/// itself relative to that row.
	/// </summary>
	public void ViewDetail(QuestDatabase.QuestInfo info, bool closeable, UnityAction onClose)
    {
		detailView.Init(info, closeable, GetIconAnchoredPosition(info), onClose);
	}

    /// <summary>
    /// Converts the matching row's world position to a screen point and then to a local point in
    /// the detail view's rect, using the same camera for both steps. Returns Vector2.zero when no
    /// row matches.
    /// </summary>
    public Vector2 GetIconAnchoredPosition(QuestDatabase.QuestInfo info)
    {
        for (int i = 0; i < elements.Count; i++)
        {
            if (elements[i].info.key == info.key)
            {
                RectTransformUtility.ScreenPointToLocalPointInRectangle(detailView.GetComponent<RectTransform>(), RectTransformUtility.WorldToScreenPoint(MeowCamera.cam, elements[i].GetComponent<RectTransform>().position), MeowCamera.cam, out Vector2 delta);
                return delta;
            }
        }
       return Vector2.zero;
    }

	/// <summary>
	/// Returns Vector2.zero when no row has the key.
	/// </summary>
	public Vector2 GetIconWorldPosition(QuestDatabase.QuestInfo info)
	{
		for (int i = 0; i < elements.Count; i++)
		{
			if (elements[i].info.key == info.key)
			{
				return elements[i].transform.position;
			}
		}
        return Vector2.zero;
	}

    public void CloseDetail()
    {
		detailView.gameObject.SetActive(false);
	}

    /// <summary>
    /// Runs for the object's lifetime, once per second. tipDeltaTime counts checks in a row where
    /// at least one active row has a full slider, and any check without one resets it. Example:
    /// with questTipCycle set to 5, five full checks in a row show the quest-clear toast and
    /// restart the count.
    /// </summary>
    private IEnumerator CheckState()
    {
		float tipDeltaTime = 0;
		while (true)
        {
			bool completeQuest = false;
			for (int i = 0; i < elements.Count; i++)
			{
				// Unity's == treats destroyed objects as null, so rows destroyed elsewhere are
				// skipped.
				if (elements[i] == null)
					continue;

				if (elements[i].gameObject.activeInHierarchy && elements[i].sliderValue >= 1f)
                {
					completeQuest = true;
					break;
                }
			}

			if(completeQuest)
            {
				tipDeltaTime++;
            }
            else
            {
				tipDeltaTime = 0;
            }

            if(tipDeltaTime >= TipDatabase.inst.property.questTipCycle)
            {
				tipDeltaTime = 0;
				Toast.inst.Show(Toast.Type.top, TipDatabase.inst.situationTip["Tip_QuestClear"].randomText, GetInstanceID());
            }
            RefreshPalaceState();
            yield return new WaitForSeconds(1f);
        }
    }

	/// <summary>
	/// Points a rotating touch guide at the first row and turns on stopCatScheduling. After that
	/// row is clicked, the guide is mirrored and follows the stray cat's state until
	/// Main_Tutorial01 is no longer active. Then the click hook is removed and the guide goes back
	/// to the pool.
	/// </summary>
	private IEnumerator CheckMain_Tutorial01()
	{
		TouchGuide guide = ObjectPoolManager.inst.GetObjectComponent<TouchGuide>("TouchGuide");
		guide.transform.SetParent(UI.inst.transform as RectTransform, false);
		guide.transform.localScale = Vector3.one;
		// As the first sibling under the UI root, the guide is drawn behind that root's other
		// children.
		guide.transform.SetAsFirstSibling();
		guide.RotateInit(elements[0].transform.position + new Vector3(2.8f, 0), 0, 10f, 0.2f);

		QuestManager.inst.stopCatScheduling = true;

        bool remove = false; 
        // Replaces the row's click handler with one that only sets the flag; it is cleared again
        // at the end.
        elements[0].onClick = () =>
        {
            remove = true;
        };
        while (!remove)
        {
			yield return null;
        }
        guide.transform.localScale = new Vector3(-guide.transform.localScale.x, guide.transform.localScale.y, guide.transform.localScale.z);

		// The guide shows only once deltaTime reaches 1. During Research, before
		// researchEntryTime, it is held at 0.5, so once the entry time passes the guide appears
		// half a unit later instead of a full one. In Appear it counts up from 0, and any other
		// state resets it.
		float deltaTime = 0;
        while (true)
        {
            if (CatScheduleManager.inst.cat == null)
            {
                guide.visible = false;
                deltaTime = 0;
            }
            else
            {
				deltaTime += TimeManager.inst.deltaTime;

				if (CatScheduleManager.inst.cat.state == StrayCat.ResearchState.Research)
				{
					guide.rectTrans.position = MeowCamera.camPosition + new Vector2(-4.8f, -0.5f);
					GameUtils.ResetZPos(guide.rectTrans);
					if (CatScheduleManager.inst.cat.elapsedTime < CatScheduleManager.inst.cat.researchEntryTime)
					{
						deltaTime = 0.5f;
					}
				}
				else if (CatScheduleManager.inst.cat.state == StrayCat.ResearchState.Appear)
				{
					// Places the guide at a world offset from the middle of the screen's right
					// edge.
					guide.rectTrans.position = MeowCamera.cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2)) + new Vector3(-3.2f, -1f);
					GameUtils.ResetZPos(guide.rectTrans);
				}
				else
				{
					deltaTime = 0;
				}

				if (deltaTime >= 1f)
				{
					guide.visible = true;
				}
				else
				{
					guide.visible = false;
				}
			}

            if (!QuestManager.inst.IsActiveQuest("Main_Tutorial01"))
            {
                break;
            }
            yield return null;
        }

        elements[0].onClick = null;
        ObjectPoolManager.inst.Return(guide);
    }

    /// <summary>
    /// Waits until the UI is unlocked and both the detail view and the guide popup are closed. If a
    /// camp point holds fur, it shows a drag guide over that point until the point is empty or the
    /// player has enough fur for a Box interior. It then shows a rotating guide on the target until
    /// it is clicked. The guide is visible only at base camp and outside the Research state.
    /// </summary>
    private IEnumerator CheckMain_Tutorial03(CustomButton target)
	{
        yield return null;
        while(UI.inst.isLock)
        {
            yield return null;
        }
        while(detailView.gameObject.activeInHierarchy || GuidePopup.inst.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        TouchGuide guide = ObjectPoolManager.inst.GetObjectComponent<TouchGuide>("TouchGuide");
		guide.transform.SetParent(UI.inst.transform as RectTransform, false);
		guide.transform.localScale = Vector3.one;

		bool click = false;

        CampPoint cp = null;
        // Picks the first camp point holding any fur; with none, the drag step is skipped.
        for (int i = 0; i < CampManager.inst.points.Length; i++)
        {
            if (CampManager.inst.points[i].fur.Count > 0)
            {
                cp = CampManager.inst.points[i];
                break;
            }
        }

        if (cp != null)
        {
			guide.DragInit(cp.transform.position + new Vector3(2.8f, 0), cp.transform.position + new Vector3(-2.8f, 0), 0.2f);
			guide.transform.SetAsFirstSibling();

			double price = ItemDatabase.inst.GetInteriorInfo("Box").price;
			while (true)
			{
				if (cp.fur.Count <= 0)
				{
					break;
                }

                if(UserDatabase.inst.GetMoney(MoneyKind.fur) >= price)
                {
                    break;
                }

                if (!AreaManager.inst.IsBaseCamp())
                    guide.visible = false;
                else
                    guide.visible = GameManager.inst.gameState != GameManager.GameState.Research;
				yield return null;
			}
        }

        // Stop ends the drag motion before the guide is reused for the rotate hint, and the last
        // sibling position draws it in front.
        guide.Stop();
        guide.transform.SetAsLastSibling();

        guide.RotateInit(target.transform.position + new Vector3(2.8f, 0), 0, 10f, 0.2f);

        target.onCustomClick = () =>
        {
            click = true;
        };

        while (!click)
        {
            if (!AreaManager.inst.IsBaseCamp())
                guide.visible = false;
            else
                guide.visible = GameManager.inst.gameState != GameManager.GameState.Research;
            yield return null;
        }

        target.onCustomClick = null;
        ObjectPoolManager.inst.Return(guide);
    }

    /// <summary>
    /// Guides the player to the map button, with the guide under topLayout, and then to bossArea1,
    /// with the guide under the canvas. Each step ends early once the current area is a boss area,
    /// so reaching a boss area another way also finishes the guide.
    /// </summary>
    private IEnumerator CheckMain_Tutorial05()
    {
		yield return null;
		while (UI.inst.isLock)
		{
			yield return null;
		}
		while (detailView.gameObject.activeInHierarchy || GuidePopup.inst.gameObject.activeInHierarchy)
		{
			yield return null;
		}

		TouchGuide guide = ObjectPoolManager.inst.GetObjectComponent<TouchGuide>("TouchGuide");
		guide.transform.SetParent(topLayout, false);
		guide.transform.localScale = Vector3.one;
		guide.RotateInit(mapButton.transform.position + new Vector3(2.8f, -1.5f), 0, 10f, 0.2f);

		bool click = false;
		mapButton.onCustomClick = () =>
		{
			click = true;
		};

        while (!click)
        {
            guide.visible = GameManager.inst.gameState != GameManager.GameState.Research;
			if (AreaManager.inst.currentAreaInfo.kind == AreaKind.BossArea)
            {
				break;
            }
			yield return null;
        }

		mapButton.onCustomClick = null;

		guide.Stop();
		guide.transform.SetParent(UI.inst.GetComponentInParent<Canvas>().transform, false);
		guide.transform.localScale = Vector3.one;
		guide.RotateInit(bossArea1.transform, new Vector3(2.8f, 0), 0, 10f, 0.2f);

		click = false;
		bossArea1.onCustomClick = () =>
		{
			click = true;
		};

		while (!click)
		{
			if (AreaManager.inst.currentAreaInfo.kind == AreaKind.BossArea)
			{
				break;
			}

			// The guide is visible only while the bossArea1 button is active in the hierarchy.
			guide.visible = bossArea1.gameObject.activeInHierarchy;
			yield return null;
		}

		bossArea1.onCustomClick = null;

		ObjectPoolManager.inst.Return(guide);
	}

    /// <summary>
    /// Shows a rotating guide offset from the camera while a boss-grade cat is researching, using
    /// the same half-unit entry timing as Tutorial01. A cat that is not a boss leaves both the
    /// timer and the visibility unchanged. The loop ends once Main_Tutorial07 is no longer active.
    /// </summary>
    private IEnumerator CheckMain_Tutorial07()
    {
        TouchGuide guide = ObjectPoolManager.inst.GetObjectComponent<TouchGuide>("TouchGuide");
		guide.transform.SetParent(UI.inst.transform as RectTransform, false);
		guide.transform.localScale = Vector3.one;
		guide.RotateInit(MeowCamera.camPosition + new Vector2(3f, -2f), 0, 10f, 0.2f);

		float deltaTime = 0;
        while (true)
        {
            if (CatScheduleManager.inst.cat == null)
            {
                guide.visible = false;
                deltaTime = 0;
            }
            else if (CatScheduleManager.inst.cat.grade == CatGrade.Boss)
            {
				deltaTime += TimeManager.inst.deltaTime;

				if (CatScheduleManager.inst.cat.state == StrayCat.ResearchState.Research)
				{
					GameUtils.ResetZPos(guide.rectTrans);
					if(CatScheduleManager.inst.cat.elapsedTime < CatScheduleManager.inst.cat.researchEntryTime)
                    {
						deltaTime = 0.5f;
                    }
				}
				else
				{
					deltaTime = 0;
				}

				if (deltaTime >= 1f)
				{
					guide.visible = true;
				}
				else
				{
					guide.visible = false;
				}
			}

			if (!QuestManager.inst.IsActiveQuest("Main_Tutorial07"))
            {
                break;
            }
            yield return null;
        }

		ObjectPoolManager.inst.Return(guide);
	}
}
