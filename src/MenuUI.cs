/*
 * Drives the main menu panel: its buttons open settings or help, ask to quit, close the menu, or
 * upload a backup of saved progress. Awake hides the panel at start. Closing by button or by
 * hiding the layer shares one path that plays a sound and clears UI.inst.OpenMenu before
 * deactivating. OnBackup checks the remote connection first, then asks for confirmation; on result
 * 1 it starts a 30-second request and pushes one JSON snapshot built from the listed database
 * records.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Database;

public class MenuUI : MonoBehaviour, ILayerUI
{
    [SerializeField] private SetPopup setPopup;
	[SerializeField] private HelpUI helpUI;

    private static System.Action<bool> st;

    private void Awake()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hiding this layer goes through the same Close path as the button, so OpenMenu is reset
    /// either way.
    /// </summary>
    public void OnHideLayer()
    {
        Close();
    }

    public void OnClose()
	{
        Close();
    }

    private void Close()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        UI.inst.OpenMenu = false;
        
        gameObject.SetActive(false);
    }

    public void OnQuit()
    {
        UI.inst.QuitMessage();
    }

    public void OnSetMenu()
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");

        setPopup.gameObject.SetActive(true);
        setPopup.OpenDefault();
    }

    public void OnHelp()
	{
        SoundManager.inst.Play2DSE("Sound/Pop02");

        helpUI.View();
	}

	public void OnBackup()
	{
        // Without a connection the method returns before any dialog is shown.
        if (!RemoteRecordManager.inst.CheckConnected()) { return; }

        DialogBox db = UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (int result) =>
        {
            SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");

            if (result == 1)
            {
                // The callback ignores its result, and the push below does not wait for this
                // request to finish.
                StartCoroutine(RemoteRecordManager.inst.BeginRequest("backup", ((bool success) => { }), 30));

                // Bundles the current records of users, guides, quests, camp, areas, catnip,
                // mastery, bosses, achievements and unlocks into one object for serialization.
                RecordDictionary record = new RecordDictionary(IDatabase<UserDatabase>.inst.record,
                    IDatabase<GuideDatabase>.inst.record,
                    IDatabase<QuestDatabase>.inst.record,
                    CampManager.inst.ToCampRecord(),
                    IDatabase<AreaDatabase>.inst.record,
                    IDatabase<MiniGameDatabase>.inst.catnipRecord,
                    IDatabase<MasteryDatabase>.inst.record, IDatabase<BossDatabase>.inst.bossRecord,
                    IDatabase<AchievementDatabase>.inst.record, IDatabase<UnlockDatabase>.inst.record);

                // Push creates a new uniquely keyed child under the backup reference, so each
                // backup adds an entry instead of overwriting earlier ones.
                FirebaseManager.GetRequestReference("backup").Push().SetValueAsync(record.ToJson());
            }
        }, UIStringKey.remote_record_save_message, UIStringKey.cancel, UIStringKey.save);

        // Switches the first dialog button's sprite to index 1. If that button has no
        // SpriteChanger, only an error is logged and the dialog is left as created.
        SpriteChanger changer = db.buttons[0].GetComponent<SpriteChanger>();
        if (changer != null)
        {
            changer.Change(1);
        }
        else
        {
            Logger.LogError("SpriteChanger 없음.");
        }
    }
}
