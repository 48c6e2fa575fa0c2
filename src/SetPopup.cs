/*
 * Settings popup that mirrors GameOption values into its sliders, toggles and language dropdown,
 * and writes user changes back. Awake records the first child's world position. OnEnable refreshes
 * the account label each time the popup is shown. Start fills the controls once, attaches
 * listeners, then deactivates the object so the popup starts hidden. OpenDefault and CloseDefalt
 * move the popup on and off screen, and OnClose also plays a close sound.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoMex;
using UnityEngine;
using UnityEngine.UI;

public class SetPopup : MonoBehaviour
{
	[SerializeField] private Slider backgroundSound;
	[SerializeField] private Slider soundEffect;
	
	[SerializeField] private ToggleGroup fps;
	
	[SerializeField] private Dropdown language;
	[SerializeField] private Toggle vibration;
	[SerializeField] private Toggle push;
	
	[SerializeField] private Toggle fastSnackUse;
	[SerializeField] private Toggle hideCatPopup;
	[SerializeField] private Toggle useEvent;
    [SerializeField] private Text idText;
	
	private Vector3 defaultOriginPos;
	private Toggle[] fpsToggles;
	
	private void Awake()
	{
		// Kept so CloseDefalt can move the popup back to where its first child sat at startup.
		defaultOriginPos = (transform.GetChild(0) as RectTransform).position;
	}
	
	private void OnEnable()
	{
		var email = ObscuredPrefs.GetString("email", string.Empty);
		var newEmail = ObscuredPrefs.GetString("new_email", string.Empty);
		if(string.IsNullOrEmpty(newEmail) == false && email != newEmail)
		{
			email = email + " -> " + newEmail;
		}
		
		if(string.IsNullOrEmpty(email) == false)
		{
			idText.text = email.ToUpperInvariant();
		}
		else
		{
			idText.text = string.Empty;
		}
	}

	private void Start()
	{
		backgroundSound.value = GameOption.BGMVol;
		soundEffect.value = GameOption.SEVol;
		// The frame-rate switch below assumes these come back in hierarchy order with the 15, 30
		// and 60 toggles first; any other stored rate leaves every toggle as it was.
		fpsToggles = fps.GetComponentsInChildren<Toggle>();
		switch(GameOption.targetFrameRate)
		{
			case 15:
				fpsToggles[0].isOn = true;
				break;
			case 30:
				fpsToggles[1].isOn = true;
				break;
			case 60:
				fpsToggles[2].isOn = true;
				break;
			default:
				Debug.LogError("??? Target Frame Rate - " + GameOption.targetFrameRate);
				break;
		}
		
		var localizedLanguageList = Define.localizedLanguageList;
		var options = new List<Dropdown.OptionData>();
		for(int i = 0; i < localizedLanguageList.Length; ++i)
		{
			options.Add(new Dropdown.OptionData(localizedLanguageList[i].ToString()));
		}
		// Option texts are the languages' enum names, which lets the dropdown listener parse the
		// caption back into a SystemLanguage.
		language.AddOptions(options);
		
		string currLanguage = GameOption.currLanguage.ToString();
		bool successToSetLanguage = false;
		for(int i = 0; i < options.Count; ++i)
		{
			if(options[i].text == currLanguage)
			{
				language.value = i;
				successToSetLanguage = true;
				break;
			}
		}
		
		// Selection falls back from the saved language to Korean, and then to the first option.
		if(successToSetLanguage == false)
		{
			currLanguage = SystemLanguage.Korean.ToString();
			for(int i = 0; i < options.Count; ++i)
			{
				if(options[i].text == currLanguage)
				{
					language.value = i;
					successToSetLanguage = true;
					break;
				}
			}
			
			if(successToSetLanguage == false)
			{
				language.value = 0;
			}
		}
		
		vibration.isOn = GameOption.vibration;
		push.isOn = GameOption.pushNotification;
		
		fastSnackUse.isOn = GameOption.fastSnackUse;
		hideCatPopup.isOn = GameOption.hideCatPopup;
		useEvent.isOn = GameOption.useEvent;
		
		// Listeners are attached only after all initial values are set, so filling the controls
		// does not write back into GameOption or refresh the string table.
		backgroundSound.onValueChanged.AddListener(val => GameOption.BGMVol = val);
		soundEffect.onValueChanged.AddListener(val => GameOption.SEVol = val);
		
		fpsToggles.ForEach(toggle =>
		{
			toggle.onValueChanged.AddListener(val =>
			{
				// The value argument is not read; the rate comes from the toggle's sibling index,
				// with 0, 1 or 2 mapping to 15, 30 or 60.
				switch(toggle.transform.GetSiblingIndex())
				{
					case 0:
						GameOption.targetFrameRate = 15;
						break;
					case 1:
						GameOption.targetFrameRate = 30;
						break;
					case 2:
						GameOption.targetFrameRate = 60;
						break;
					default:
						Debug.LogError("???");
						break;
				}
			});
		});
		
		language.onValueChanged.AddListener(val => 
		{
			// Enum.Parse throws if the caption is not a SystemLanguage name.
			GameOption.currLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), language.captionText.text);
			StringTableManager.inst.RefreshLanguage();
		});
		vibration.onValueChanged.AddListener(val => GameOption.vibration = val);
		push.onValueChanged.AddListener(val => GameOption.pushNotification = val);

		fastSnackUse.onValueChanged.AddListener(val => GameOption.fastSnackUse = val);
		hideCatPopup.onValueChanged.AddListener(val => GameOption.hideCatPopup = val);
		useEvent.onValueChanged.AddListener(val => 
		{
			GameOption.useEvent = val;
			CampManager.inst.UpdateCampObjects();
		});

		gameObject.SetActive(false);
	}
	
	public void OpenDefault()
	{
		(transform as RectTransform).anchoredPosition = Vector2.zero;
	}
	
	public void CloseDefalt()
	{
		(transform as RectTransform).position = defaultOriginPos;
		gameObject.SetActive(false);
	}
	
	public void OnClose()
	{
		CloseDefalt();
		MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
	}
}
