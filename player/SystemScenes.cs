using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Game scene's system parts (the menu's settings, backup, restore, community and quit buttons, the
/// restore panel, the photo mode) and what their buttons call.
/// </summary>
static partial class Scenes
{
	/// <summary>The menu with its system buttons, the restore panel (saved hidden) and the settings' close button.</summary>
	static SceneRoot WithSystem(this SceneRoot menu)
	{
		Type button = typeof(Button);
		menu.children.Find(c => c.name == "setPopup").With(R("closeButton", button));
		return menu.With(R("setButton", button), R("backupButton", button), R("loadDataButton", button), R("communityButton", button), R("quitButton", button),
			R("LoadDataUI", typeof(LoadDataUI)).Off().With(R("inputField", typeof(InputField)), R("sendButton", button)));
	}

	/// <summary>The photo mode: the camera button, and the screen-wide tap area with its picture, saved switched off.</summary>
	static SceneRoot PhotoMode()
	{
		return R("UILock", typeof(UILock), typeof(NativeShare)).With(R("button", typeof(Image), typeof(Button)),
			R("background", typeof(Image)).Set("Image.on", false), R("cameraImage", typeof(Image)).Set("Image.on", false));
	}

	static void BindSystem()
	{
		MenuUI menu = UI.inst.transform.root.GetComponentInChildren<MenuUI>(true);
		On(menu, "setButton", menu.OnSetMenu);
		On(menu, "backupButton", menu.OnBackup);
		LoadDataUI load = menu.GetComponentInChildren<LoadDataUI>(true);
		On(menu, "loadDataButton", load.OnActive);
		On(load, "sendButton", load.OnSend);
		load.GetComponentInChildren<InputField>(true).onEndEdit.AddListener(code => load.OnEndEdit());
		On(menu, "communityButton", UI.inst.OnNoticeAndQuestion);
		On(menu, "quitButton", menu.OnQuit);
		SetPopup set = menu.GetComponentInChildren<SetPopup>(true);
		On(set, "closeButton", set.OnClose);
		ToggleGroup fps = set.GetComponentInChildren<ToggleGroup>(true);
		foreach (Toggle t in fps.GetComponentsInChildren<Toggle>(true)) fps.RegisterToggle(t); // the frame rates' saved group
		On(UnityEngine.Object.FindObjectOfType<ShopUI>(), "scroll/dataRoot/Free/facebookButton", UI.inst.OnFaceBook);
		UILock photo = UnityEngine.Object.FindObjectOfType<UILock>();
		On(photo, "button", () => photo.OnClick(true));
	}
}
