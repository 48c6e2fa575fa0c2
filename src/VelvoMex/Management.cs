/*
 * Sets up the application-wide Management singleton before the first scene loads: a static hook
 * marked BeforeSceneLoad reads inst and calls EmptyFunction on it, and RuntimeInitialize then adds
 * an AudioSource, lowers the background loading priority and subscribes a handler to every Unity
 * log message. While the app runs, it records an app-open analytics event each time the
 * application regains focus.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO.Compression;
using UnityEngine.Assertions;
using VelvoMex.Networking;

namespace VelvoMex{
	public sealed class Management : MonobehaviourSingleton<Management>
	{
		private const string ERROR_SOUND_SRC_PATH = "Sounds/ErrorMessageReceivedSound";

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		static void RuntimeInitializeOnLoad()
		{
			MonobehaviourSingleton<Management>.inst.EmptyFunction();
		}

		private AudioSource errorAudio{ get; set; }

		//Unityの各種関数と開始順番を決めるManagerのRunlmeInitilaizeの違いについて
		//https://docs.unity3d.com/jp/current/ScriptReference/RuntimeInitializeOnLoadMethodAttribute.html
		protected override void RuntimeInitialize()
		{
			base.RuntimeInitialize();
			errorAudio = gameObject.AddComponent<AudioSource>();

			// Low priority spends less time per frame on asynchronous loading, so loads take
			// longer but frames stay smoother.
			Application.backgroundLoadingPriority = ThreadPriority.Low;
			Application.logMessageReceived += OnPlayErrorMessageReceivedSound;
		}

		private void OnApplicationFocus(bool focus){
			if( focus ){
				//アプリが復帰したらAppOpenイベントを記録する
				FirebaseManager.LogEventAppOpen();
			}
		}

		private void OnPlayErrorMessageReceivedSound( string condition, string stackTrace, LogType type )
		{
		}
	}
}
