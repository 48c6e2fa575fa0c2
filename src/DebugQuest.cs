/*
 * Shows a debug list of every main quest, each with a button that fills its progress and tries to
 * clear it. Awake finds the quest detail view and hides this panel, so Start runs only once Init
 * first activates it; Start then builds one row per quest and wires its button. Update recolours
 * each row by whether its quest is finished and enables each button only while its quest is active
 * and the detail view is hidden. It also lists the current main and normal quest keys in dataText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugQuest : MonoBehaviour
{
    public Toggle fast;
    public QuestDetailView detailView;
    public LayoutElement elementPrefab;
    public Text dataText;

    public List<LayoutElement> layoutElement = new List<LayoutElement>();
    public List<QuestDatabase.QuestInfo> questInfo = new List<QuestDatabase.QuestInfo>();

    private void Awake()
    {
        // Searched with includeInactive set to true because the detail view may be hidden when
        // this runs.
        detailView = UI.mainCanvas.GetComponentInChildren<QuestDetailView>(true);
        gameObject.SetActive(false);
    }

    private void Start()
    {
        QuestDatabase questDB = IDatabase<QuestDatabase>.inst;
        questInfo.AddRange(questDB.mainQuest.Values);

        for (int i = 0; i < questInfo.Count; i++)
        {
            LayoutElement element = GameObject.Instantiate(elementPrefab);
            // Rows are parented under the first LayoutGroup found below this object, inactive ones
            // included, and keep their local layout.
            element.transform.SetParent(GetComponentInChildren<LayoutGroup>(true).transform, false);
            element.transform.localScale = Vector3.one;
            layoutElement.Add(element);
        }

        for (int i = 0; i < questInfo.Count; i++)
        {
            // This per-iteration copy matters because the lambda captures a variable, and
            // capturing i would give every button its final value.
            int index = i;
            layoutElement[i].transform.Find("Key").GetComponent<Text>().text = questInfo[i].key;
            layoutElement[i].transform.Find("Text").GetComponent<Text>().text = questInfo[i].key;
            layoutElement[i].transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Every progress slot is set to 10000000 and written back before TryQuestClear
                // checks the quest; the fast toggle flips the flag passed to it.
                int[] progressValue = IDatabase<QuestDatabase>.inst.GetProgress(questInfo[index].key);

                for (int j = 0; j < progressValue.Length; j++)
                    progressValue[j] = 10000000;

                IDatabase<QuestDatabase>.inst.SetProgress(questInfo[index].key, progressValue);
                QuestManager.inst.TryQuestClear(questInfo[index], !fast.isOn);

                // If a guide is registered, its check keys are run through the unlock database and
                // the guide is removed.
                string guideKey = IDatabase<GuideDatabase>.inst.GetRegistGuideKey();
                if (!string.IsNullOrEmpty(guideKey))
                {
                    var info = IDatabase<GuideDatabase>.inst.info[guideKey];
                    IDatabase<UnlockDatabase>.inst.TryProcessUnlock(info.checkKeys);
                    IDatabase<GuideDatabase>.inst.RemoveGuide();
                }
            });
        }
    }

    private void Update()
    {
        QuestDatabase questDB = IDatabase<QuestDatabase>.inst;
        string key = questDB.record.mainQuestKeys[0].ToString();

        dataText.text = string.Empty;
        // dataText is rebuilt from scratch on every frame, with main keys first and then normal
        // keys, one per line.
        foreach (var item in IDatabase<QuestDatabase>.inst.record.mainQuestKeys)
        {
            dataText.text += item.ToString() + "\n";
        }

        foreach (var item in IDatabase<QuestDatabase>.inst.record.normalQuestKeys)
        {
            dataText.text += item.ToString() + "\n";
        }

        for (int i = 0; i < questInfo.Count; i++)
        {
            layoutElement[i].transform.Find("Key").GetComponent<Text>().color = 
                QuestManager.inst.IsFinishQuest(questInfo[i].key) ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
            layoutElement[i].transform.Find("Text").GetComponent<Text>().color = 
                QuestManager.inst.IsFinishQuest(questInfo[i].key) ? GameProperty.TRUE_COLOR : GameProperty.FALSE_COLOR;
            layoutElement[i].transform.Find("Button").GetComponent<Button>().interactable = 
                QuestManager.inst.IsActiveQuest(questInfo[i].key) && !detailView.gameObject.activeInHierarchy;
        }
    }

    public void Init()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        // Moves the panel 1440 units to the left when closing; Init puts it back at zero.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(-1440, 0);
        gameObject.SetActive(false);
    }

    public void OnCoolTimeToggle()
    {
        // Fast mode sets the quest time scale to 9999; otherwise it is 1.
        QuestManager.inst.questTimeScale = fast.isOn ? 9999 : 1;
    }
}
