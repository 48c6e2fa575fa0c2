/*
 * Recovers saved data from an entered code. OnSend starts a wait for the "recover" request and
 * pushes the code to the Firebase "recover" request path. On success, the record is marked dirty,
 * the prefs are saved, and the app quits when the alert is dismissed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class LoadDataUI : MonoBehaviour {
    [SerializeField] InputField inputField;

    void OnEnable() {
        SoundManager.inst.Play2DSE("Sound/Pop02");
    }

    void OnDisable() {
        // Clears the code so the form opens empty next time.
        inputField.text = string.Empty;
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
    }

    public void OnHideLayer() {}

    public void OnActive() {
        gameObject.SetActive(true);
    }

    public void OnSend() {
        // Empty input sends nothing.
        if(string.IsNullOrEmpty(inputField.text)) return;
        // The wait for the result is started before the code is written.
        StartCoroutine(RemoteRecordManager.inst.BeginRequest("recover", OnDone(), 30));

        FirebaseManager.GetRequestReference("recover").Push().SetValueAsync(inputField.text);
    }

    Action<bool> OnDone() {
        return (success) => {
            // On failure, nothing happens in this callback.
            if(success == true) {
                DatabaseManager.dirtyRecord = true;

                ObscuredPrefs.Save();

                UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (result) => {UnityEngine.Application.Quit();}, UIStringKey.remote_record_data_load_success, UIStringKey.confirm);
            }
        };
    }

    public void OnEndEdit() {
        // Codes are compared in upper case, so typed input is converted.
        inputField.text = inputField.text.ToUpperInvariant();
    }

    public bool VaildCode() {
        return true;
    }
}
