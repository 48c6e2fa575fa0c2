using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The shop's and the event shop's list elements: the sale mark is a localized picture, the
/// event price has an outline coloured by whether it is affordable.</summary>
static partial class Prefabs
{
	static SceneRoot ShopElement(string path)
	{
		SceneRoot r = Auto(Type.GetType(path + ", Assembly-CSharp"), true);
		return path == "EventElement" ? r.With(R("moneyPrice", typeof(Text), typeof(UnityEngine.UI.Extensions.NicerOutline)))
			: r.With(Set(R("saleImage", typeof(Image), typeof(UIImageLocalizer)), "Image.m_Sprite", "sale"));
	}
}
