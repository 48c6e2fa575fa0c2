using System.Collections.Generic;
using UnityEngine;
using VelvoMex;

/// <summary>
/// Finds the sprite atlases, which are prefabs under Resources named as in AtlasNames. Atlases
/// asked for with cache set are kept here after the first load.
/// </summary>
public static class AtlasManager
{
	static readonly Dictionary<string, Object> cached = new Dictionary<string, Object>();

	public static SpriteAtlas Get(string name, bool cache = false)
	{
		return Load<SpriteAtlas>(name, cache);
	}

	/// <summary>
	/// The icon atlas of each kind of reward item.
	/// </summary>
	public static SpriteAtlas Get(ItemKind kind, bool cache = false)
	{
		switch (kind)
		{
			case ItemKind.Money: return Get(AtlasNames.MONEY, cache);
			case ItemKind.Interior: return Get(AtlasNames.INTERIOR_ICON, cache);
			case ItemKind.Snack: return Get(AtlasNames.BUFF, cache);
			case ItemKind.Totem: return Get(AtlasNames.TOTEM, cache);
			default: return Get(AtlasNames.ITEM_ICON, cache);
		}
	}

	public static SpriteAtlasGroup GetGroup(string name, bool cache = false)
	{
		return Load<SpriteAtlasGroup>(name, cache);
	}

	/// <summary>
	/// The atlas of the current language, named by the first two letters of the language, e.g.
	/// "Language/KoLanguageAtlas".
	/// </summary>
	public static SpriteAtlas GetLanguageAtlas()
	{
		return Get(string.Format(AtlasNames.LANGUAGE_FORMAT, GameOption.currLanguage.ToString().Substring(0, 2)), true);
	}

	static T Load<T>(string name, bool cache) where T : Object
	{
		Object atlas;
		if (cached.TryGetValue(name, out atlas))
			return (T)atlas;

		T loaded = Resources.Load<T>(name);
		if (loaded == null)
			Logger.LogError("Atlas not found: " + name);
		else if (cache)
			cached.Add(name, loaded);
		return loaded;
	}
}
