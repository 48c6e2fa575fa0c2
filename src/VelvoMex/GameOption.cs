/*
 * Keeps the game's user settings as static properties stored in PlayerPrefs, except that volumes
 * go through DataStore while the application is playing. Each getter reads its key with a default,
 * and each setter writes the key. Some setters also apply the change at once: language refreshes
 * localized text and images, master and BGM volume ask the SoundManager singleton to update the
 * current BGM, and frame rate updates Application.targetFrameRate. ResetOptions restores a subset
 * of the settings through the same setters.
 */
using Meow.Network;
using UnityEngine;

namespace VelvoMex
{
    public static class GameOption
    {
        // PlayerPrefs Key
        private const string PREFS_KEY_LANG = "Language";
        private const string PREFS_KEY_MASTER_VOL = "Master Volume"; // 마스터 볼륨
        private const string PREFS_KEY_BGM_VOL = "BGM Volume";  // 배경음 볼륨
        private const string PREFS_KEY_SE_VOL = "Sound Effect Volume"; // 효과음 볼륨


        /// <summary>
        /// 현재시스템언어(지원하는 언어는 JData.SupportedLanguages에 정의됨)
        /// </summary>
        public static SystemLanguage currLanguage
        {
            get
            {
                // With no stored value the default is the device language when
                // GameUtils.isLocalizedCurrSystemLanguage holds, otherwise Korean; the enum is
                // stored as its int value.
                return (SystemLanguage)PlayerPrefs.GetInt(PREFS_KEY_LANG, (int)(GameUtils.isLocalizedCurrSystemLanguage ? Application.systemLanguage : SystemLanguage.Korean));
            }
            set
            {
                // An unsupported language is ignored silently, so the stored value and the
                // displayed strings stay unchanged.
                if (GameUtils.IsLocalized(value) == false) return;
                PlayerPrefs.SetInt(PREFS_KEY_LANG, (int)value);
                RefreshStrings();
            }
        }

        /// <summary>
        /// 마스터 음량
        /// </summary>
        public static float masterVol
        {
            get
            {
                return GetPrefsVolume(PREFS_KEY_MASTER_VOL, 1);
            }
            set
            {
                SetPrefsVolume(PREFS_KEY_MASTER_VOL, value);
                // SoundManager is touched only in play mode, so setting a volume from editor code
                // never reaches the singleton.
                if (Application.isPlaying)
                    MonobehaviourSingleton<SoundManager>.inst.ModifyCurrentBGMVolume();
            }
        }

        /// <summary>
        /// BGM 볼륨
        /// </summary>
        public static float BGMVol
        {
            get
            {
                return GetPrefsVolume(PREFS_KEY_BGM_VOL, 1);
            }
            set
            {
                SetPrefsVolume(PREFS_KEY_BGM_VOL, value);
                if (Application.isPlaying)
                    MonobehaviourSingleton<SoundManager>.inst.ModifyCurrentBGMVolume();
            }
        }

        /// <summary>
        /// 효과음 볼륨
        /// </summary>
        public static float SEVol
        {
            get
            {
                return GetPrefsVolume(PREFS_KEY_SE_VOL, 1);
            }
            set
            {
                // Unlike the master and BGM setters, nothing is notified here; the value is only
                // stored.
                SetPrefsVolume(PREFS_KEY_SE_VOL, value);
            }
        }

        /// <summary>
        /// 타겟 프레임레이트
        /// </summary>
        public static int targetFrameRate
        {
            get
            {
                // The getter only reads the stored value, 30 if none; Application.targetFrameRate
                // changes only through the setter.
                return PlayerPrefs.GetInt("TargetFrameRate", 30);
            }
            set
            {
                Application.targetFrameRate = value;
                PlayerPrefs.SetInt("TargetFrameRate", value);
            }
        }

        /// <summary>
        /// 진동 사용 유무
        /// </summary>
        public static bool vibration
        {
            get
            {
                // Booleans are stored as 1 or 0 and the getter tests for 1, so any other stored
                // integer reads as false.
                return PlayerPrefs.GetInt("Vibration", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("Vibration", value ? 1 : 0);
            }
        }

        /// <summary>
        /// 푸시 알림 사용 유무
        /// </summary>
        public static bool pushNotification
        {
            get
            {
                return PlayerPrefs.GetInt("PushNotification", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("PushNotification", value ? 1 : 0);
            }
        }

        /// <summary>
        /// 건너뛰기 버튼 사용 유무
        /// </summary>
        public static bool fastSnackUse
        {
            get
            {
                return PlayerPrefs.GetInt("FastSnackUse", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("FastSnackUse", value ? 1 : 0);
            }
        }

        public static bool hideCatPopup
        {
            get
            {
                return PlayerPrefs.GetInt("HideCatPopup", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("HideCatPopup", value ? 1 : 0);
            }
        }
        
        public static bool useEvent
        {
            get
            {
                return PlayerPrefs.GetInt("UseEvent", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("UseEvent", value ? 1 : 0);
            }
        }

        /// <summary>
        /// 볼륨값 정규화해서 읽어옴(DataStore에 백업/PlayerPrefs에서 읽어옴)
        /// </summary>
        /// <param name="defaultVol">값이 존재하지 않을 경우 사용할 기본값(0~1사이여야한다)</param>
        /// <returns>0 <= return <= 1</returns>
        static float GetPrefsVolume(string key, float defaultVol)
        {
            // Reads from DataStore in play mode and from PlayerPrefs otherwise. Only the default
            // is clamped here, so a default of 1.5 becomes 1 while a stored value is returned as
            // read.
            return Application.isPlaying ? DataStore.GetFloat(key, Mathf.Clamp01(defaultVol)) : PlayerPrefs.GetFloat(key, Mathf.Clamp01(defaultVol));
        }

        /// <summary>
        /// 볼륨값 정규화해서 저장함(DataStore에 백업/PlayerPrefs에 저장)
        /// </summary>
        static void SetPrefsVolume(string key, float vol)
        {
            // Clamps on both paths, so saving 1.2 stores 1 and saving -0.3 stores 0.
            if (Application.isPlaying)
                DataStore.SetFloat(key, Mathf.Clamp01(vol));
            else
                PlayerPrefs.SetFloat(key, Mathf.Clamp01(vol));
        }

        /// <summary>
        /// 옵션 리셋
        /// </summary>
        public static void ResetOptions()
        {
            // Because the property setters are used, in play mode SoundManager is notified twice,
            // once for master and once for BGM. Language, frame rate, hideCatPopup and useEvent
            // are not reset.
            masterVol = 1;
            BGMVol = 1;
            SEVol = 1;
            vibration = false;
            pushNotification = true;
            fastSnackUse = false;
        }

        
        public static void RefreshStrings()
        {
            // FindObjectsOfType returns only active loaded objects, so localizers on inactive
            // objects are not refreshed here.
            var localizers = GameObject.FindObjectsOfType<UITextLocalizer>();
            foreach (var localizer in localizers)
                localizer.RefreshText();
            var imageloca = GameObject.FindObjectsOfType<UIImageLocalizer>();
            foreach (var localizer in imageloca)
                localizer.RefreshImage();
        }
    }
}
