/*
 * Shows the detail panel for one quest. Init fills the title, the tagged explanation, the reward
 * slots and one coloured line per target from the quest's progress, chooses which buttons appear,
 * and starts an opening slide from the given icon position. The buttons then lead to help, a
 * travel shortcut, claiming the reward, giving up or closing. Close and the reward path both end
 * in the closing slide, which hides the object, runs and clears onClose, and shows the quest guide
 * once. The watched list outlives each Init, so guides and tutorial pauses fire only once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using VelvoMex;

public class QuestDetailView : MonoBehaviour, ILayerUI
{
	#region Variables
	#region Public
	public QuestDatabase.QuestInfo info { get; private set; }
	#endregion // Public

	#region Private
	[SerializeField] RectTransform bgRoot;
	[SerializeField] QuestUI questUI;
	[SerializeField] RectTransform rewardRoot;
	[SerializeField] Text nameLabel;
	[SerializeField] Text explainLabel;
	[SerializeField] Transform explain2Root;
	[SerializeField] Button cancelButton;
	[SerializeField] Button guideButton;
    [SerializeField] Button rewardButton;
    [SerializeField] Button closeButton;
    [SerializeField] Button linkButton;
    [SerializeField] Image rankUpImage;
    /// <summary>
    /// -1 means no travel shortcut. Otherwise it is the target index whose shortCut area the link
    /// button leads to. Init resets it each time.
    /// </summary>
    int linkIndex = -1;

	QuestDatabase questDB;

	LayoutElement[] rewardLayout;
	Text[] ifLayout;

    // Text.ContentSizeFitter 버그로 인해 수동으로 정렬하는 부분때문에 사이즈를 강제로 넣어줘야함
    Vector2 defaultSize = new Vector2(1085f, 122f);
    Vector2 helpSize = new Vector2(984f, 122f);

    bool isNormalQuest;

	StringBuilder builder = new StringBuilder();
	/// <summary>
	/// Keys of guides and tutorial quests this view has already handled. The shown code only ever
	/// adds to it, so each one triggers once for the lifetime of the component.
	/// </summary>
	List<string> watched = new List<string>();

	string completeColor, inProgressColor, inacticeProgressColor;
	#endregion // Private
	#endregion // Variables

	#region Events
	UnityAction onClose;
	#endregion // Event

	Vector2 originBgSize;
	float originExplainSize;

	/// <summary>
	/// Seconds since the last Init, advanced in Update with TimeManager's delta. OnClose ignores
	/// taps until it passes 0.5.
	/// </summary>
	float elapsedTime = 0f;

    #region MonoBehaviour
    void Awake()
    {
		this.completeColor = "FF8200FF";
		this.inProgressColor = "452100";
		this.inacticeProgressColor = ColorUtility.ToHtmlStringRGBA(new Color(0, 0, 0, 0.5f));

        // The slot arrays are cached once from the hierarchy. Init fills them by index and hides
        // the rest, so the child count limits how many rewards and targets can appear.
        this.rewardLayout = this.rewardRoot.GetComponentsInChildren<LayoutElement>();
		this.ifLayout = this.explain2Root.GetComponentsInChildren<Text>();
        // These original sizes are the baseline the opening animation grows the background from.
        this.originBgSize = this.bgRoot.sizeDelta;
        this.originExplainSize = this.explainLabel.rectTransform.sizeDelta.y;

        this.rewardButton.gameObject.SetActive(false);

        // Startup을 첫 진입부로 이어지게 하려면
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		// The view starts hidden; Init activates it.
		gameObject.SetActive(false);
	}

    void Update()
    {
        elapsedTime += TimeManager.inst.deltaTime;
    }

	void OnDisable()
    {
        if(QuestManager.inst != null)
        {
            // Lifts the cat-scheduling pause that Init sets for the tutorial quests, whenever the
            // view is disabled.
            QuestManager.inst.stopCatScheduling = false;
        }
	}
    #endregion // MonoBehaviour

    #region Custom Method
    #region Public
    /// <summary>
    /// Call this again to reuse the view for another quest, since it resets the per-quest state.
    /// closeable drives the close button, which OnClose also needs to be active.
    /// </summary>
    public void Init(QuestDatabase.QuestInfo info, bool closeable, Vector2 iconPos, UnityAction onClose)
	{
        // 사운드
		SoundManager.inst.Play2DSE("Sound/Correct Double Ding");

		this.info = info;
		this.questDB = QuestDatabase.inst;
		this.onClose = onClose;
        this.elapsedTime = 0f;
        this.linkIndex = -1;

        // 가이드 버튼 전처리
        if(!string.IsNullOrEmpty(this.info.guide))
        {
            this.guideButton.gameObject.SetActive(true);
            // When the guide button is shown it shares the title row, so the title is narrowed to
            // helpSize.
            this.nameLabel.rectTransform.sizeDelta = this.helpSize;
        }
        else
        {
            this.guideButton.gameObject.SetActive(false);
            this.nameLabel.rectTransform.sizeDelta = this.defaultSize;
        }

        // close on/off
        this.closeButton.gameObject.SetActive(closeable);

		// 보상
		var unlockdb = UnlockDatabase.inst;
		List<UnlockDatabase.UnlockInfo> unlockNames = new List<UnlockDatabase.UnlockInfo>();
		// Unlock entries whose message is None are skipped and get no slot.
		for (int i = 0; i < info.checkKeys.Length; i++)
		{
			if (unlockdb.unlockInfo[info.checkKeys[i]].unlockMessage != UnlockMessage.None)
			{
				unlockNames.Add(unlockdb.unlockInfo[info.checkKeys[i]]);
			}
		}

		// The layout fits two entries, unlocks and items combined. Going over that is only
		// reported through the log.
		if (unlockNames.Count + info.rewardKinds.Length > 2)
		{
			Logger.LogError("보상을 다 표시할 수가 없음...");
		}

		// count is the next free reward slot. Unlock entries fill first and item rewards follow,
		// so one unlock plus one item uses slots 0 and 1.
		int count = 0;
		for (int i = 0; i < unlockNames.Count; i++)
		{
			Sprite sprite = null;
			switch (unlockNames[i].unlockMessage)
			{
				case UnlockMessage.AlertLock:
					sprite = AtlasManager.Get("UnlockIconAtlas").Find(unlockNames[i].unlockMessageValue); 
					break;
				case UnlockMessage.AlertMiniGame:
					// A catnip minigame unlock uses its own icon. Any other minigame unlock uses
					// the icon named after the message kind.
					if (unlockNames[i].unlockMessageValue == Define.CATNIP)
					{
						sprite = AtlasManager.Get("UnlockIconAtlas").Find(Define.CATNIP);
					}
					else
					{
						sprite = AtlasManager.Get("UnlockIconAtlas").Find(unlockNames[i].unlockMessage.ToString());
					}
					break;
				default: 
                    sprite = AtlasManager.Get("UnlockIconAtlas").Find(unlockNames[i].unlockMessage.ToString()); 
                    break;
			}
			this.rewardLayout[count].transform.GetChild(0).GetComponent<Image>().overrideSprite = sprite;
			this.rewardLayout[count].transform.GetChild(1).GetComponent<Text>().text = unlockNames[i].Name;
			this.rewardLayout[count].gameObject.SetActive(true);
			count++;
		}
		// Amounts are formatted by NumberToUnitString. A reward key found in the cat database
		// shows the shared new_cat icon instead of its own.
		for (int i = 0; i < this.info.rewardKinds.Length; i++)
		{
            // 고양이의 경우 해금형에 포함 시킴
            if(IDatabase<CatDatabase>.inst.cats.ContainsKey(info.rewardKeys[i]))
                this.rewardLayout[count].transform.GetChild(0).GetComponent<Image>().overrideSprite = AtlasManager.Get("ItemIconAtlas").Find("new_cat");
            else
                this.rewardLayout[count].transform.GetChild(0).GetComponent<Image>().overrideSprite = AtlasManager.Get("ItemIconAtlas").Find(info.rewardKeys[i]);
			this.rewardLayout[count].transform.GetChild(1).GetComponent<Text>().text = GameUtils.NumberToUnitString(this.info.rewards[i]);
			this.rewardLayout[count].gameObject.SetActive(true);
			count++;
		}
		for (int i = count; i < this.rewardLayout.Length; i++)
		{
			this.rewardLayout[i].gameObject.SetActive(false);
		}

		this.nameLabel.text = info.name;
		this.explainLabel.text = this.ConvertTag(info.explain);

		string[] targets = new string[this.info.targets.Length];
		// Target labels come from ifText only when it has exactly one entry per target. Otherwise
		// each label is looked up as "quest_" plus the target key.
		if (this.info.ifText != null && this.info.ifText.Length == this.info.targets.Length)
		{
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i] = StringTableManager.inst.GetCurrentLanguageString(this.info.ifText[i]);
			}
		}
		else
		{
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i] = StringTableManager.inst.GetCurrentLanguageString(string.Concat("quest_", this.info.targets[i]));
			}
		}

        var progress = questDB.GetProgress(info.key);
        count = 0;
		for (int i = 0; i < this.info.targets.Length; i++)
		{
			string color = null;
            bool dice = false;

            // A met target is complete. With oneByOne set, an unmet target that follows any unmet
            // earlier target is dimmed and marked dice, so it gets no shortcut. Everything else is
            // in progress. E.g. goals [3,2] with progress [1,0]: target 0 is in progress and
            // target 1 is dimmed.
            if (info.@if[i] <= progress[i])
            {
                color = completeColor;
            }
			else if (this.info.oneByOne == 1)
			{
                for (int j = 0; j < i; j++)
				{
					// 이전 조건을 달성하지 못함
					if (info.@if[j] > progress[j])
					{
                        color = inacticeProgressColor;
                        dice = true;

						break;
					}
				}

                if(string.IsNullOrEmpty(color))
                    color = inProgressColor;
			}
			else
			{
				color = inProgressColor;
			}
			this.ifLayout[i].gameObject.SetActive(true);
			// REPORT targets show no count. Other targets show progress capped at the goal, so
			// progress 5 against a goal of 3 reads 3/3.
			this.ifLayout[i].text = string.Format(this.info.targets[i] == "REPORT" ? "<color=#{0}>● {1}</color>" : "<color=#{0}>● {1} ({2}/{3})</color>", color, targets[i], Mathf.Min(progress[i], info.@if[i]), info.@if[i]);

            // 버튼 설정
            if (this.info.shortCut != null)
            {
                // A shortcut is offered only for an unmet, undimmed target whose area differs from
                // the current one. Later targets overwrite earlier ones, so the last qualifying
                // index wins.
                if(this.info.shortCut.Length > 0 && !dice && info.@if[i] > progress[i])
                {
                    if (!string.IsNullOrEmpty(this.info.shortCut[i]))
                    {
                        if(AreaManager.inst.currentAreaInfo.key != this.info.shortCut[i])
                        {
                            this.linkIndex = i;
                        }
                    }
                }
            }

			count++;
		}

        if(this.linkIndex != -1)
        {
            this.linkButton.gameObject.SetActive(true);
            // Sprite 0 is the Palace trip; every other area shows sprite 1. The view itself may still be hidden here.
            this.linkButton.GetComponentInChildren<SpriteChanger>(true).Change(info.shortCut[linkIndex] == "Palace" ? 0 : 1);
        }
        else
        {
            this.linkButton.gameObject.SetActive(false);
        }

		for (int i = count; i < this.ifLayout.Length; i++)
		{
			this.ifLayout[i].gameObject.SetActive(false);
		}

        // 등급제 여부에 따라 승급 이미지 설정
        this.rankUpImage.enabled = this.info.isCampLevel == 1;

        // 자동 클리어인지 판단
        if (this.info.autoClear == 1)
        {
            this.rewardButton.gameObject.SetActive(false);
        }
        else
        {
            this.rewardButton.gameObject.SetActive(true);
            // The claim button stays visible but becomes interactable only once the progress ratio
            // reaches 1.
            this.rewardButton.interactable = QuestManager.inst.GetProgressRatio(this.info.key) >= 1f;
        }

        this.isNormalQuest = QuestDatabase.inst.IsNormalQuest(info.key);
        this.cancelButton.gameObject.SetActive(this.isNormalQuest);

        // 강제 중단 로직
        if(QuestManager.inst.IsActiveQuest("Main_Tutorial06"))
        {
            // Each tutorial quest pauses cat scheduling only the first time the view opens while
            // it is active. OnDisable lifts the pause.
            if(!this.watched.Contains("Main_Tutorial06"))
            {
                this.watched.Add("Main_Tutorial06");
                QuestManager.inst.stopCatScheduling = true;
            }
        }
        else if(QuestManager.inst.IsActiveQuest("Main_Tutorial07"))
        {
            if(!this.watched.Contains("Main_Tutorial07"))
            {
                this.watched.Add("Main_Tutorial07");
                QuestManager.inst.stopCatScheduling = true;
            }
        }

        // Stopping all coroutines discards any running open, close or reward animation before the
        // new opening starts.
        StopAllCoroutines();
        this.iconPos = iconPos;
        this.gameObject.SetActive(true);

        this.aniUpdate = StartCoroutine((this.SetActiveAnimation(true)));

		// Re-enables input, which RewardAnimation turns off.
		this.GetComponent<CanvasGroup>().interactable = true;
	}

	void Close()
	{
        // Ignored while aniUpdate is set. That includes the opening animation, so a close request
        // during opening is dropped, not queued.
        if(this.aniUpdate == null)
            this.aniUpdate = StartCoroutine((this.SetActiveAnimation(false)));

        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
    }
    #endregion // Public
    
    #region Event
    #region Button
    public void OnHelp()
    {
		if (!string.IsNullOrEmpty(info.guide))
		{
			GuidePopup.inst.Init(info.guide, true);
            
			if (!this.watched.Contains(info.guide))
			{
				this.watched.Add(info.guide);
			}
		}
	}

	public void OnIfButtonClick()
	{
		// 확인
        int index = this.linkIndex;

		// linkIndex is copied into index at click time, so the dialog callback keeps that target
		// even if Init runs again before the answer.
		var dialog = UIEventHandler.Alert((this.GetComponentInParent<Canvas>().transform as RectTransform), (result) =>
		{
			if (result == 1)
			{
				// Travel to Palace costs no fuel and sets autoReport. Other areas need at least 1
				// fuel, which is spent and reported as a FUEL_USE target; with less fuel the fuel
				// ad is offered instead.
				if (info.shortCut[index] == "Palace")
				{
					QuestManager.inst.autoReport = true;

					AreaManager.inst.ChangeArea(info.shortCut[index]);
				}
				else
				{
					// 기름 확인
					if (AreaManager.inst.GetFuel() >= 1f)
					{
						AreaManager.inst.AccumlateFuel(-1f);
                        QuestManager.inst.CheckQuestTarget("FUEL_USE", 1);
                        AreaManager.inst.ChangeArea(info.shortCut[index]);
					}
					else
					{
						FuelUI.inst.ViewAd();
					}
				}
			}
		}, string.Format(UIStringKey.quest_move_message, IDatabase<AreaDatabase>.inst.areaInfo[info.shortCut[index]].name), UIStringKey.cancel, UIStringKey.ok);

        // The first dialog button's sprite is switched to variant 1. A missing SpriteChanger is
        // only logged.
        SpriteChanger ok = dialog.buttons[0].GetComponent<SpriteChanger>();

        if (ok != null)
            ok.Change(1);
        else
            Logger.LogError("SpriteChanger 없음.");
	}

	public void OnGetReward()
	{
        // 보상받기
		if (QuestManager.inst.TryQuestClear(info))
		{
            // The animation, and the Close at its end, run only if QuestManager accepted the
            // clear.
            this.StartCoroutine(this.RewardAnimation());
		}
	}

    IEnumerator RewardAnimation()
    {
		// Input is blocked during the effect, which also makes OnHideLayer ignore hide requests.
		this.GetComponent<CanvasGroup>().interactable = false;

        // 개별 보상의 갯수만큼 애니메이션을 호출해야함
		var icon = AtlasManager.Get("ItemIconAtlas");

        for (int i = 0; i < this.info.rewardKinds.Length; i++)
        {
            // 아이템별 보상
            var startPos = MeowCamera.camPosition;
            var targetPos = UI.inst.GetRewardTargetPosition(info.rewardKinds[i], info.rewardKeys[i]);
            var sprite = icon.Find(info.rewardKeys[i]);
            // One flying icon is spawned per unit every 0.07 s. The break once j reaches 10 caps
            // this at 11 icons per reward, so an amount of 500 spawns 11.
            for (int j = 0; j < this.info.rewards[i]; j++)
            {
                // The curve's control point gets a random x within ±10 and a y within ±4 of the
                // start.
                var ctrlPos = new Vector2(UnityEngine.Random.Range(-10f, 10f), startPos.y + UnityEngine.Random.Range(-4f, 4f));

                // 여기서 아이템 이펙트를 호출, 연출을 위한 장치
                var item = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
				item.Init(sprite, startPos, targetPos, ctrlPos);

                yield return new WaitForSeconds(0.07f);

                if(j >= 10)
                {
					break;
                }
            }
        }

        this.Close();
    }

    public void OnCancel()
	{
		// Only normal quests can be given up. Init also hides the cancel button for other quests.
		if (!this.isNormalQuest)
		{
			return;
		}

		var dialog = UIEventHandler.Alert((this.GetComponentInParent<Canvas>().transform as RectTransform), (result) =>
		{
			// 포기하기
			if (result == 1)
			{
                QuestDatabase.inst.RemoveQuestKeys(info.key);
                FirebaseManager.LogEventQuestGiveUp(info);
                this.Close();
			}

            // The sound plays for either answer.
            SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        }, UIStringKey.quest_cancel, UIStringKey.cancel, UIStringKey.giving_up);

        SpriteChanger giving = dialog.buttons[0].GetComponent<SpriteChanger>();

        if (giving != null)
            giving.Change(1);
        else
            Logger.LogError("SpriteChanger 없음.");
    }

	public void OnClose()
	{
        // 기본적으로 최소 연출시간이 있는데 완료되기 전에 닫음
        if (this.elapsedTime <= 0.5f)
            return;

		// Closing requires the close button to be active in the hierarchy, i.e. Init was called
		// with closeable true.
		if (closeButton.gameObject.activeInHierarchy)
		{
			Close();
		}
	}

	public void OnHideLayer()
	{
		// Hide requests are forwarded only while input is enabled, so they are ignored during the
		// reward animation.
		if (GetComponentInChildren<CanvasGroup>().interactable)
		{
			OnClose();
		}
	}
	#endregion // Button
    #endregion // Event

    #region Local Method
    /// <summary>
    /// Replaces every &lt;...&gt; span with its inner text wrapped in a colour tag, keeping the
    /// text between spans. E.g. "Find &lt;Tom&gt; today" becomes "Find ", then
    /// "&lt;color=#FF7900FF&gt;Tom&lt;/color&gt;", then " today". The lazy pattern ends each span
    /// at the first &gt;, and the shared builder is cleared before use.
    /// </summary>
    string ConvertTag(string value)
	{
		List<string> temp = new List<string>();
		Regex reg = new Regex("\\<.*?\\>");
		Match match = reg.Match(value);

		int start = 0;
		while (match.Success)
		{
			temp.Add(value.Substring(start, match.Index - start));
			temp.Add(string.Format("<color=#FF7900FF>{0}</color>", match.Value.Substring(1, match.Value.Length - 2)));
			start = match.Index + match.Value.Length;
			match = match.NextMatch();
		}

		if (start < value.Length)
		{
			string remainingText = value.Substring(start, value.Length - start);

			if (0 < remainingText.Length)
			{
				temp.Add(remainingText);
			}
		}

		this.builder.Remove(0, this.builder.Length);

		for (int i = 0; i < temp.Count; ++i)
		{
			this.builder.Append(temp[i]);
		}

		return this.builder.ToString();
    }
    #endregion // Local Method

	#region Animation
	Coroutine aniUpdate;
    Vector2 iconPos;

    /// <returns>The active animation.</returns>
    /// <param name="open">If set to <c>true</c> open.</param>
    IEnumerator SetActiveAnimation(bool open)
    {
        float deltaTime = 0f;

        const float DURATION = 0.2f;

		Vector2 start = (open ? this.iconPos : Vector2.zero);
		Vector2 dest = (open ? Vector2.zero : this.iconPos);

		bool init = false;
		this.bgRoot.anchoredPosition = start;
		if (open)
			this.bgRoot.localScale = Vector3.one;
		while (deltaTime < DURATION)
		{
			yield return null;

			if (!init)
			{
				// Sizes are applied only after the first frame. The height grows from the original
				// by the explain2Root height minus 220, plus how much the explain label grew past
				// its original height.
				this.bgRoot.sizeDelta = new Vector2(this.originBgSize.x, this.originBgSize.y + (this.explain2Root as RectTransform).sizeDelta.y - 220f);
				this.bgRoot.sizeDelta += new Vector2(0, this.explainLabel.rectTransform.sizeDelta.y - this.originExplainSize);
				init = true;
			}

			deltaTime += TimeManager.inst.deltaTime;
			// Vector2.Lerp clamps t, so the last frame's overshoot lands on dest. The position is
			// still snapped to zero afterward.
			this.bgRoot.anchoredPosition = Vector2.Lerp(start, dest, deltaTime / DURATION);

            // Only closing shrinks the panel, toward 0.1 scale. Opening resets the scale to one
            // before the loop.
            if (!open)
                this.bgRoot.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.1f, 0.1f, 0.1f), deltaTime / DURATION);
        }
		this.bgRoot.anchoredPosition = Vector2.zero;

        // 연출 이후 처리
        if (!open)
        {
            this.gameObject.SetActive(false);

			if (this.onClose != null)
			{
				this.onClose();
			}
			// Cleared so the callback runs at most once per Init.
			this.onClose = null;

			// The guide pops up after closing only if neither OnHelp nor an earlier close has
			// already recorded it.
			if (!string.IsNullOrEmpty(this.info.guide))
			{
				if (!this.watched.Contains(this.info.guide))
				{
					this.watched.Add(this.info.guide);

					GuidePopup.inst.Init(this.info.guide, true);
				}
			}
        }

		// Clearing this marks that no animation is running, which Close checks.
		this.aniUpdate = null;
    }
    #endregion // Animation
    #endregion
}
