/*
 * Lists the guides in a help menu. Awake creates one pooled HelpElement for each guide in the
 * database and hides the panel. View shows only the elements whose guide has been opened. Clicking
 * an element opens that guide in GuidePopup without stopping the cat schedule.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelvoMex;

public class HelpElement : MonoBehaviour
{
    public GuideDatabase.GuideData data{ get; private set; }

    [SerializeField]
    private Text helpText;

    public void Init(GuideDatabase.GuideData guideData)
    {
        this.data = guideData;
        helpText.text = guideData.name;
    }

    public void OnButtonClick()
    {
        // Passing false means the popup leaves stoppedCatSchedule cleared.
        GuidePopup.inst.Init(data.key, false);
    }
}
    
public class HelpUI : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private RectTransform layout;

    private List<HelpElement> elements = new List<HelpElement>();

    private void Awake()
    {
        GuideDatabase database = IDatabase<GuideDatabase>.inst;

        // The list is built once here. View only changes which elements are visible.
        foreach (GuideDatabase.GuideData data in database.info.Values)
        {
            HelpElement helpElement = ObjectPoolManager.inst.GetObjectComponent<HelpElement>("HelpElement");
            helpElement.transform.SetParent(this.layout.transform, false);
            helpElement.Init(data);
            elements.Add(helpElement);
        }
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    public void View()
    {
        GuideDatabase database = IDatabase<GuideDatabase>.inst;

        for (int i = 0; i < elements.Count; i++)
        {
            // Each element is visible only when its guide is recorded as opened.
            elements[i].gameObject.SetActive(database.IsOpenedGuide(elements[i].data.key));
        }

        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        Close();
    }

    public void OnHideLayer()
    {
        Close();
    }

    void Close()
    {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
        // Clears the UI's open-menu flag before hiding the panel.
        UI.inst.OpenMenu = false;
        gameObject.SetActive(false);
    }
}
