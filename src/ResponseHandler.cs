/*
 * Listens for new child entries under the Firebase "responses" path. Each entry is turned into a
 * localised message, then deleted from the database. RemoteRecordManager.AddResponse is offered
 * the snapshot first. An alert with the message is shown only when AddResponse returns false and
 * the message is not empty.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using VelvoMex;

public class ResponseHandler : MonoBehaviour {
	RectTransform canvas;

	void Start () {
		canvas = (RectTransform)GetComponent<Canvas>().transform;

		var reference = FirebaseManager.GetReference("responses");
		reference.ChildAdded += HandleResponse;
	}	

	void OnDestroy() {
		
	}

	void Update () {
		
	}

	void HandleResponse(object sender, Firebase.Database.ChildChangedEventArgs args) {
        var snapshot = args.Snapshot;

        if (snapshot != null) {
            // The text is a string-table key, and an optional values list fills its format
            // placeholders. A missing key gives an empty message.
            var key = (string)snapshot.Child("msg2").Child("text").Value;
            var message = key != null ? StringTableManager.inst.GetCurrentLanguageString(key) : string.Empty;
            List<object> values = (List<object>)snapshot.Child("msg2").Child("values").Value;
            if (values != null && values.Count > 0)
                message = string.Format(message, values.ToArray());

            // Removing the entry keeps it from being delivered again as a new child.
            snapshot.Reference.SetValueAsync(null);

            //관리자 보상 체크
            if (!RemoteRecordManager.inst.AddResponse(snapshot)) {
                if (!string.IsNullOrEmpty(message)) {
                    UIEventHandler.Alert(canvas, (int result) => {
                        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
                    }, message, new string[] { UIStringKey.confirm });
                }
            }
        }
    }
}
