using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The progression lists' rows (quests, achievements, the cat book, masteries, help) with the button
/// each row is tapped through and what it calls, and the tutorial's finger.
/// </summary>
static partial class Prefabs
{
	static SceneRoot Row(Type type, string method)
	{
		return Auto(type, true, typeof(Image), typeof(Button)).Set("Button.m_OnClick", type.Name + "." + method);
	}

	static SceneRoot ProgressPrefab(string path)
	{
		switch (path)
		{
			case "QuestElement": return Row(typeof(QuestElement), "OnClick");
			case "BookElement": return Row(typeof(BookElement), "OnClick");
			case "MasteryDeveloperElement": return Row(typeof(MasteryDeveloperElement), "OnClick");
			case "HelpElement": return Row(typeof(HelpElement), "OnButtonClick").With(R("helpText", typeof(Text)));
			case "AchievementElement":
				return Auto(typeof(AchievementElement), true, typeof(LayoutElement)).With(R("rewardButton", typeof(Image), typeof(Button)).Set("Button.m_OnClick", "AchievementElement.OnButtonClick"));
			case "TouchGuide": return Auto(typeof(TouchGuide), true, typeof(RectTransform)).Set("TouchGuide.rectTransform", "");
		}
		return null;
	}
}
