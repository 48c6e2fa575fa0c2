using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the prefabs under Resources hold, as the stand-in builds them in place of the missing files
/// (Resources.prefabProvider, asked once per path): the pooled objects, the stray cat, the bosses and
/// rare cats by their cat keys, the camps, the furniture, the cat animations, and the sprite atlases
/// with blank sprites named as the code looks them up, drawn from the databases when first asked for.
/// A path not described here is a blank prefab.
/// </summary>
static partial class Prefabs
{
	/// <summary>Blank frames of a SpriteChanger or an animation atlas: the animations show frames 0 to 5.</summary>
	const int FRAMES = 6;

	/// <summary>Furniture spots of a camp and totem spots of its item point (ItemDatabase.slotCost has 7 steps).</summary>
	const int CAMP_POINTS = 8, TOTEM_POINTS = 7;

	/// <summary>The atlases each cat animation reads from its cat's "Cat/&lt;key&gt;AtlasGroup"; a part without a
	/// capital is "&lt;Anim&gt;_&lt;part&gt;".</summary>
	static readonly Dictionary<string, string[]> animationAtlases = (
		"Sleep:body Meatloafing:body,ear,head Kkukkuk:body,hand Grooming:body,head,arm GroomingSit:body,head,arm " +
		"Stand:body Scratching:body,tail,left_hand,right_hand Rolling:body,head,right_arm Playing:body Swipe:body,arm " +
		"Magic:body,arm,head Floundering:body,tail,leg Overturn:body PillowSleep:body,head,arm HammockLife:arm,body,head,tail " +
		"BatSet:BatIdle_body,BatIdle_eye,BatIdle_fly,BatIdle_tail,BatTwinkle_body,BatTwinkle_eye,BatTwinkle_fly,BatTwinkle_tail " +
		"Comment:arm,body,ear,tail PirateSleep:Pirate_Sleep_body PirateRolling:Pirate_Rolling_body BossIdle:BossIdle_body " +
		"Manekineko:body,arm,face Matryoshka:head,body MovingHead:body,head Singer:body,arm,head,mouth,guitar Tiger:body " +
		"ThreeCat:red,green,blue Train:body,arm Dancer:body,stick,arm,janggu MovingArm:body,head,default_arm,hand " +
		"Exorcist:body,eye Whisper:body ThiefCat:Thief_body SnowTiger:Shudder_body Ninja:BossIdle_body Mole:BossIdle_body " +
		"Spihinx:BossIdle_body Slime:BossIdle_body Effect:BossIdle_body")
		.Split(' ').Select(e => e.Split(':')).ToDictionary(e => e[0],
			e => e[1].Split(',').Select(p => char.IsUpper(p[0]) ? p : e[0] + "_" + p).ToArray());

	public static void Register()
	{
		Resources.prefabProvider = Provide;
	}

	static SceneRoot Provide(string path, Type type)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		if (path == CatScheduleManager.STRAY_CAT_PREFAB) return Cat(typeof(StrayCat));
		// the databases load after the start-up alerts (System/DialogBox) may be asked for
		if (IDatabase<CatDatabase>.inst?.cats.ContainsKey(path) == true) return Cat(path);
		if (path.EndsWith("_CampManager")) return Camp();
		if (path.StartsWith("Interior/")) return Furniture(name.Substring(0, name.Length - "Interior".Length));
		if (path.StartsWith("Animation/UIAnimation/")) return Animation(name.Substring(0, name.Length - "UIAnimation".Length), true);
		if (name.EndsWith("Animation") && animationAtlases.ContainsKey(name.Substring(0, name.Length - "Animation".Length)))
			return Animation(name.Substring(0, name.Length - "Animation".Length), false);
		if (type == typeof(SpriteAtlasGroup)) return AtlasGroup(path, name);
		if (type == typeof(SpriteAtlas)) return Atlas(name, SpriteNames(path));
		if (ProgressPrefab(path) is SceneRoot progress) return progress;
		switch (path)
		{
			case "FunnyCat": return R("FunnyCat", typeof(FunnyCat), typeof(BoxCollider2D));
			// a quest row is a button that opens its detail
			case "QuestElement": return Auto(typeof(QuestElement), true, typeof(Button)).Set("Button.m_OnClick", "QuestElement.OnClick");
			// the dialog's button template: the label Init writes
			case "System/DialogBox": return R("DialogBox", typeof(DialogBox)).With(R("_prefab", typeof(Image), typeof(Button)).With(R("label", typeof(Text))));
			// the camp panels' tiles, each a button; a toy's tile chooses it, its own button buys or raises it
			case "InteriorElement": return Row(typeof(InteriorElement), "OnClick").With(R("priceLabel", typeof(Text), typeof(UnityEngine.UI.Extensions.NicerOutline)));
			case "SnackElement": case "GoodsElement": case "TotemElement": return Row(Type.GetType(path + ", Assembly-CSharp"), "OnClick");
			case "ToyElement": return Row(typeof(ToyElement), "OnChange").With(R("button", typeof(Image), typeof(Button)).Set("Button.m_OnClick", "ToyElement.OnTryUpgrade"));
			case "Shadow": return R("Shadow", typeof(SpriteRenderer));
			// exp and money written in glyphs, a sprite a character
			case "ExpMoneyViewer": return R(path, typeof(ExpMoneyViewer)).With(Glyphs("expLabel"), Glyphs("moneyLabel"));
			// a bundle is picked up by a drag over its collider; it rises and falls as it flies out
			case "MoneyBundle":
				return R(path, typeof(MoneyBundle), typeof(SpriteRenderer), typeof(BoxCollider2D))
					.Set("spriteRenderer", "", "curve", new AnimationCurve(new Keyframe(0f, 1f, -1f, -1f), new Keyframe(1f, 0f, -1f, -1f)));
			// a buff icon's tip is keyed by its picture's name; the progress shows over it
			case "BuffElement": return R(path, typeof(BuffElement), typeof(Image)).Set("image", "").With(R("progressImage", typeof(Image)));
			case "ItemMoveAnimation":
			case "UIItemMoveAnimation":
				return Set(path == "UIItemMoveAnimation" ? Auto(typeof(UIItemMoveAnimation), true, typeof(RectTransform)) : Auto(typeof(ItemMoveAnimation), false),
					"timeCurve", Flat(), "scaleCurve", Flat());
			case "StarEffect": case "StarEffect2": case "StarEffect_Small": case "TouchEffect": case "WaterEffect": case "FertilizerEffect":
				// a one-shot effect that goes back to the pool when it has played
				return Set(R(path, typeof(ParticleSystem), typeof(ReturnedParticle)), "ParticleSystem.loop", false, "ReturnedParticle.particles", "");
			case "ShopElement": case "ShopElementExtend": case "EventElement": return ShopElement(path);
			case "PuzzlePiece": return R(path, typeof(PuzzlePieceInfo), typeof(Image)).With(R("Image", typeof(Image)), R("Text", typeof(Text)));
			// the plant's looks from empty to bloom (FlowerStep 0 to 4)
			case "CatnipPoint": return Set(R(path, typeof(CatnipPoint), typeof(Image)), "plantSprites", Frames("plant", 5));
			case "FlowerpotInfo": return R(path, typeof(FlowerpotInfo), typeof(RectTransform));
		}
		// a harvest shows the reward's icon, named as the reward
		if (path.StartsWith("CatnipRewards/")) return R(name, typeof(RectTransform)).With(Set(R("icon", typeof(Image)), "Image.m_Sprite", name));
		// a toy's frame is a SpriteChanger on an Image
		return path == "ToyElement" ? Auto(typeof(ToyElement), true) : null;
	}

	// ---- building blocks ----

	static SceneRoot R(string name, params Type[] components) { return new SceneRoot { name = name, components = components }; }

	static SceneRoot With(this SceneRoot r, params SceneRoot[] children) { r.children.AddRange(children); return r; }

	/// <summary>Children in place of any of the same names.</summary>
	static SceneRoot Put(this SceneRoot r, params SceneRoot[] children)
	{
		r.children.RemoveAll(c => children.Any(n => n.name == c.name));
		return r.With(children);
	}

	/// <summary>The elements of an array field of the root's first component, as children named after it.</summary>
	static SceneRoot Array(this SceneRoot r, string field, params SceneRoot[] elements)
	{
		r.counts[r.components[0].Name + "." + field] = elements.Length;
		for (int i = 0; i < elements.Length; i++) elements[i].name = field + i;
		return r.Put(elements);
	}

	static SceneRoot Off(this SceneRoot r) { r.active = false; return r; }

	/// <summary>On the layer the bosses' own ray casts look for.</summary>
	static SceneRoot Hit(this SceneRoot r) { r.layer = hittable; return r; }

	/// <summary>Field values: pairs of "field" (of the root's first component) or "Type.field", and value.</summary>
	static SceneRoot Set(this SceneRoot r, params object[] pairs)
	{
		for (int i = 0; i < pairs.Length; i += 2)
		{
			string key = (string)pairs[i];
			r.values[key.Contains('.') ? key : r.components[0].Name + "." + key] = pairs[i + 1];
		}
		return r;
	}

	/// <summary>A curve holding 1 over [0, 1]: a rate or scale that runs the item-move animations to their end.</summary>
	static AnimationCurve Flat() { return new AnimationCurve(new Keyframe(0f, 1f, 0f, 0f), new Keyframe(1f, 1f, 0f, 0f)); }

	static string[] Frames(string name, int count = FRAMES) { return Enumerable.Range(0, count).Select(i => name + "_" + i).ToArray(); }

	/// <summary>A SpriteChanger object: its frames and the renderer it changes (an Image in the UI).</summary>
	static SceneRoot Changer(string name, bool ui)
	{
		return R(name, typeof(SpriteChanger), ui ? typeof(Image) : typeof(SpriteRenderer)).Set("sprites", Frames(name));
	}

	const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>An object carrying the type, with a child for each SpriteChanger, ParticleSystem and SpriteMask
	/// field its classes save (each element of such an array in the table below), named after the field
	/// so the filling links it, carrying the renderer the game reads beside it.</summary>
	static SceneRoot Auto(Type type, bool ui, params Type[] more)
	{
		var r = R(type.Name, new[] { type }.Concat(more).ToArray());
		for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(Declared))
			{
				if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				int n = f.FieldType.IsArray ? arrays.GetValueOrDefault(t.Name + "." + f.Name) : 1;
				if (f.FieldType.IsArray && n > 0) r.counts[t.Name + "." + f.Name] = n;
				for (int i = 0; i < n; i++)
				{
					string name = f.FieldType.IsArray ? f.Name + i : f.Name;
					if (e == typeof(SpriteChanger)) r.children.Add(Changer(name, ui));
					// a particle system draws with its renderer, a mask with a sprite renderer
					else if (e == typeof(ParticleSystem)) r.children.Add(R(name, e, typeof(ParticleSystemRenderer)));
					else if (e == typeof(SpriteMask)) r.children.Add(R(name, e, typeof(SpriteRenderer)));
				}
			}
		return r;
	}

	/// <summary>Elements of the array fields that the cat animations index ("Class.field").</summary>
	static readonly Dictionary<string, int> arrays = new Dictionary<string, int> { ["NinjaAnimation.childs"] = 3,
		["ThreeCatAnimation.childs"] = 3, ["ExorcistAnimation.wisp"] = 3, ["WhisperAnimation.childs"] = 3, ["MovingArmAnimation.armParticles"] = 2 };

	// ---- cats ----

	/// <summary>The visiting cats: the root takes the taps (collider) and bounces (touch animation) and the
	/// body shows the picture. A boss or rare cat key gives its class: Boss_X is BossX (Boss_Unknown
	/// UnknownBoss); a rare cat with buff ratios gives those buffs (BuffRareCat), else coins (MoneyRareCat).</summary>
	static SceneRoot Cat(string key)
	{
		if (key.StartsWith("Boss_"))
			return Cat(Type.GetType("Boss" + key.Substring(5) + ", Assembly-CSharp") ?? typeof(UnknownBoss));
		var info = IDatabase<RareCatDatabase>.inst.info[key];
		var buffs = new[] { (BuffKind.ExpUp, info.buffExpUpRatio), (BuffKind.CoinUp, info.buffCoinUpRatio), (BuffKind.FurUp, info.buffFurUpRatio) }
			.Where(b => b.Item2 > 0).Select(b => b.Item1).ToArray();
		SceneRoot r = Auto(buffs.Length > 0 ? typeof(BuffRareCat) : typeof(MoneyRareCat), false, typeof(BoxCollider2D), typeof(SpriteRenderer))
			.Set("RareCat.spriteRenderer", "");
		return buffs.Length > 0 ? r.Set("buffList", buffs) : r.Set("moneyKind", MoneyKind.coin);
	}

	static SceneRoot Cat(Type type)
	{
		SceneRoot r = Auto(type, false, typeof(Rigidbody2D), typeof(ResearchTouchAnimation), typeof(BoxCollider2D));
		r.children.RemoveAll(c => c.name == "spriteChanger");
		r.children.Insert(0, Changer("body", false));
		return MoreBoss(type, Boss(type, r.Set("StrayCat.body", "body", "StrayCat.spriteChanger", "body", "StrayCat.rigid2D", "", "StrayCat.touchAni", "",
			"ResearchTouchAnimation.target", "body")));
	}

	static readonly int hittable = LayerMask.NameToLayer("Hittable");

	/// <summary>The bosses BossPrefabs.cs leaves: the parts each one's code reaches, steps through and waits on.</summary>
	static SceneRoot MoreBoss(Type type, SceneRoot r)
	{
		switch (type.Name)
		{
			case nameof(BossCatRobot2):
				return r.Put(R("defaultArm").With(Changer("arm", false)))
					.Array("moveableArms", R("", typeof(Animator)), R("", typeof(Animator)))
					.Array("armParticles", R("", typeof(ParticleSystem)), R("", typeof(ParticleSystem)))
					.Array("armPaths", Way("", 3f), Way("", 2f));
			case nameof(BossBitCoin): return r.Put(R("particle", typeof(ParticleSystem)).Set("ParticleSystem.loop", false));
			case nameof(BossExorcist):
				// a wisp's sibling index is its index, so they sit alone under one parent; each shows when it comes, to be tapped away
				var wisps = R("wisps").With(Enumerable.Range(0, 5).Select(i => R("wisp" + i, typeof(SpriteChanger), typeof(SpriteRenderer), typeof(BoxCollider2D))
					.Set("sprites", Frames("wisp" + i)).Hit().Off()).ToArray());
				return r.Put(wisps).Set("wisp", Enumerable.Range(0, 5).Select(i => "wisps/wisp" + i).ToArray());
			case nameof(BossSnowTiger): return r.Array("_campfire", Enumerable.Range(0, 3).Select(i => R("").With(Changer("fire", false))).ToArray());
			case nameof(BossWhisper):
				// the ten rows it lays its look-alikes in (a unit apart, the first lowest) fit on the screen
				return r.Put(R("childRoot").Set("Transform.lp", new Vector3(0f, 3.3f, 0f), "Transform.ls", new Vector3(0.8f, 0.8f, 1f))
						.With(Enumerable.Range(0, 10).Select(i => R("whisper" + i, typeof(SpriteRenderer), typeof(BoxCollider2D)).Hit()).ToArray()))
					.Set("sprites", Frames("whisper", 2));
			case nameof(BossSlime):
				// the most a research can split into: 2^splitCount at the top level (4)
				return r.Put(R("slimePools").With(Enumerable.Range(0, 16).Select(i => R("slime" + i, typeof(MiniSlime)).Off()).ToArray()));
			case nameof(BossBartender):
				var slots = Enumerable.Range(0, 6);
				return r.Put(R("ui", typeof(RectTransform)).With(
						R("recipeRoot", typeof(RectTransform)).With(slots.Select(i => R("recipe" + i, typeof(Image))).ToArray()),
						R("materialRoot", typeof(GridLayoutGroup)).With(slots.Select(i => R(i.ToString(), typeof(RectTransform)).With(R("image", typeof(Image)))).ToArray()),
						R("touchGuidePos", typeof(RectTransform))),
					R("glass", typeof(SpriteRenderer)).With(slots.Select(i => R("material" + i).Off()).ToArray()))
					.Set("ui", "ui", "recipeRoot", "ui/recipeRoot", "materialRoot", "ui/materialRoot", "touchGuidePos", "ui/touchGuidePos")
					.Array("moveTargets", R(""), R(""));
			case nameof(BossDancer):
				// as the singer's stage; each note shows one of the four words of the language atlas
				string[] words = { "boss_dung", "boss_gi", "boss_duct", "boss_kung" };
				r.Put(Words("text"), R("slider", typeof(Slider)), R("noteRoot").With(Enumerable.Range(0, 6).Select(i => R("note" + i, typeof(SpriteRenderer))).ToArray()),
					Changer("timingObject", false).With(Enumerable.Range(0, 6).Select(i => R("circle" + i, typeof(SpriteRenderer))).ToArray()),
					R("rhythmRoot").With(Enumerable.Range(0, 4).Select(i => R("rhythm" + i, typeof(SpriteRenderer)).With(R("word", typeof(SpriteRenderer)))).ToArray()));
				for (int level = 1; level <= 3; level++)
					r.Set("level" + level + "Pattern", new[] { new BossDancer.Pattern { noteInfo = Enumerable.Range(0, level + 3)
						.Select(i => new BossDancer.Pattern.Note { timming = 0.5f * (i + 1), banbak = i % 2 == 1, spriteName = words[i % 4] }).ToArray() } });
				return r;
		}
		return r;
	}

	/// <summary>A closed way of four points around the centre, for the paths the bosses fly.</summary>
	static SceneRoot Way(string name, float size)
	{
		return R(name).With(new[] { (-size, 0f), (0f, size), (size, 0f), (0f, -size) }
			.Select(p => R("point", typeof(Transform)).Set("Transform.lp", new Vector3(p.Item1, p.Item2, 0f))).ToArray());
	}

	// ---- camp ----

	/// <summary>A base camp: its ground (first child, scaled to the screen) with the furniture spots laid
	/// out in two columns, the rare cat's way in (a loop of points a little above the middle, so that the coins it throws, which land
	/// around the middle, stay under the top of their arc), the totem spots and the camp effect.</summary>
	static SceneRoot Camp()
	{
		var ground = R("ground");
		for (int i = 0; i < CAMP_POINTS; i++)
			ground.children.Add(R("point" + i, typeof(CampPoint), typeof(BoxCollider2D), typeof(Rigidbody2D)).Set("col2D", "", "rigid2D", "", "Transform.lp", new Vector3(i % 2 == 0 ? -1.5f : 1.5f, 2.5f - i / 2 * 1.7f, 0f)));
		var way = R("movePointRoot");
		foreach (float x in new[] { -2f, 0f, 2f }) way.children.Add(R("movePoint", typeof(Transform)).Set("Transform.lp", new Vector3(x, 0f, 0f)));
		var totems = R("itemPoint", typeof(ItemPoint));
		for (int i = 0; i < TOTEM_POINTS; i++) totems.children.Add(R("totem" + i, typeof(CampTotem)));
		return R("CampManager", typeof(CampManager)).With(ground, R("_rareRegenPoint", typeof(CatRegenPoint)).Set("Transform.lp", new Vector3(0f, 1f, 0f)).With(way), totems,
			R("CampParticlePlayer", typeof(CampParticlePlayer)));
	}

	/// <summary>Names every cat animation that needs no particular furniture; each furniture offers them on
	/// each of its seats (several on the kinds for many cats; a particular one adds its own cat's, the pirate's,
	/// since any cat may sit there) and has the pieces ("body", "head"...) the animations move.</summary>
	static readonly string[] commonAnimations = { "Sleep", "Meatloafing", "Kkukkuk", "Grooming", "GroomingSit", "Stand", "Scratching",
		"Rolling", "Playing", "Magic", "Floundering", "Overturn", "PillowSleep", "HammockLife", "Comment" };

	static SceneRoot Furniture(string key)
	{
		var info = IDatabase<ItemDatabase>.inst.GetInteriorInfo(key);
		bool particular = info.kind == InteriorKind.Particular;
		string[] names = particular ? IDatabase<CatDatabase>.inst.catAnimations[info.kindData[0]].Concat(commonAnimations).ToArray() : commonAnimations;
		var seat = names.Select(n => new CatAnimationInfo { name = n, probability = 1f }).ToArray();
		int seats = info.kind == InteriorKind.Cats ? 3 : 1;
		var r = R(key + "Interior", typeof(Interior)).Set("_placeCatCount", seats);
		for (int i = 0; i < Interior.ANIMATION_INFO_COUNT; i++) r.Set("animationInfo" + (i == 0 ? "" : i.ToString()), i < seats ? seat : new CatAnimationInfo[0]);
		foreach (string piece in new[] { "body", "head", "piece", "cloth", "monitor" }) r.children.Add(Changer(piece, false));
		return r;
	}

	static SceneRoot Animation(string anim, bool ui)
	{
		var r = Auto(Type.GetType(anim + "Animation, Assembly-CSharp"), ui);
		if (ui) r.components = r.components.Append(typeof(RectTransform)).ToArray();
		switch (anim)
		{
			// dolls whose first child is the head, its changer before the body's
			case "Matryoshka": return r.Array("childs", R("").With(Changer("head", ui), Changer("body", ui)), R("").With(Changer("head", ui), Changer("body", ui))).Set("curve", Flat());
			case "Slime": return r.Array("childs", Changer("", ui), Changer("", ui));
			case "MovingHead": return r.Put(Way("keyPointRoot", 3f));
			case "MovingArm": return r.Array("moveableArms", R("").With(Changer("arm", ui)), R("").With(Changer("arm", ui))).Array("armPaths", Way("", 3f), Way("", 2f));
		}
		return r;
	}

	// ---- atlases ----

	/// <summary>A MeowText with a renderer for each character of the longest number it shows.</summary>
	static SceneRoot Glyphs(string name) { return R(name, typeof(MeowText)).Array("sprites", Enumerable.Range(0, 8).Select(i => R("", typeof(SpriteRenderer))).ToArray()); }

	static SceneRoot Atlas(string name, IEnumerable<string> sprites)
	{
		return R(name, typeof(SpriteAtlas)).Set("_atlasName", name, "_sprites", sprites.Distinct().ToArray());
	}

	/// <summary>The small and big cat pictures, one atlas a grade ("&lt;cat&gt;_Small02"/"_Big02"); a cat's own
	/// atlases, one a part of each animation it plays (and "Buff" for a rare cat).</summary>
	static SceneRoot AtlasGroup(string path, string name)
	{
		var cats = IDatabase<CatDatabase>.inst.cats.Values;
		var group = R(name, typeof(SpriteAtlasGroup));
		if (name == AtlasNames.BIG_CAT_ATLAS_GROUP || name == AtlasNames.SMALL_CAT_ATLAS_GROUP)
		{
			string suffix = name == AtlasNames.BIG_CAT_ATLAS_GROUP ? "_Big02" : "_Small02";
			foreach (CatGrade grade in Enum.GetValues(typeof(CatGrade)))
				if (grade != CatGrade.Cnt) group.children.Add(Atlas(grade.ToString(), cats.Where(c => c.grade == grade).Select(c => c.key + suffix)));
		}
		else if (path.StartsWith("Cat/") && name.EndsWith("AtlasGroup"))
		{
			string key = name.Substring(0, name.Length - "AtlasGroup".Length);
			var atlases = IDatabase<CatDatabase>.inst.catAnimations[key].Where(animationAtlases.ContainsKey).SelectMany(a => animationAtlases[a]).ToList();
			if (IDatabase<CatDatabase>.inst.cats[key].grade == CatGrade.Rare) atlases.Add("Buff");
			foreach (string atlas in atlases.Distinct()) group.children.Add(Atlas(atlas, Frames(atlas)));
		}
		return group;
	}

	/// <summary>The sprite names inside each single atlas, as the code asks for them (data.md §3).</summary>
	static IEnumerable<string> SpriteNames(string path)
	{
		var items = IDatabase<ItemDatabase>.inst;
		IEnumerable<string> snacks = Enum.GetNames(typeof(SnackKind)), money = Enum.GetNames(typeof(MoneyKind));
		switch (path)
		{
			case AtlasNames.MONEY: return money.Append("cash");
			case AtlasNames.BUFF: return snacks.Concat(Enum.GetNames(typeof(BuffKind)).Select(b => "Buff_" + b)).Concat(items.goods.Select(g => g.key));
			case AtlasNames.INTERIOR_ICON: return items.interior.Select(i => i.key);
			case AtlasNames.TOY: return items.toy.Select(t => t.key);
			case AtlasNames.TOTEM: return items.totem.Select(t => t.key);
			case AtlasNames.SHOP_ICON: return Shop(items).Select(s => s.sprite);
			case AtlasNames.MASTERY: return Enum.GetNames(typeof(MasteryKind));
			// digits, the point and the metric suffixes of GameUtils.NumberToUnitString
			case AtlasNames.GLYPH: return Enumerable.Range(0, 10).Select(i => i.ToString()).Concat(new[] { "dot", "k", "M", "G", "T", "P", "E" });
			case AtlasNames.MINIGAME: return IDatabase<AreaDatabase>.inst.areaInfo.Values.Where(a => a.kind == AreaKind.MiniGame).Select(a => a.key);
			case AtlasNames.UNLOCK_ICON:
				return IDatabase<UnlockDatabase>.inst.unlockInfo.Values.Select(u => u.unlockMessageValue).Where(v => !string.IsNullOrEmpty(v))
					.Concat(Enum.GetNames(typeof(UnlockMessage))).Append(Define.CATNIP);
			case AtlasNames.ITEM_ICON:
				return snacks.Concat(money).Concat(money.Select(m => "icon_" + m)).Concat(new[] { "Fertilizer", "new_cat" })
					.Concat(items.toy.Select(t => t.key)).Concat(items.goods.Select(g => g.key)).Concat(items.totem.Select(t => t.key))
					.Concat(Shop(items).SelectMany(s => s.item ?? new string[0]))
					.Concat(IDatabase<QuestDatabase>.inst.mainQuest.Values.Concat(IDatabase<QuestDatabase>.inst.normalQuest.Values).SelectMany(q => q.rewardKeys ?? new string[0]))
					.Concat(IDatabase<SupportDatabase>.inst.supportBoxes.Keys);
		}
		if (path.StartsWith(AtlasNames.GUIDE_PATH))
			return IDatabase<GuideDatabase>.inst.info.Values.Where(g => path == AtlasNames.GUIDE_PATH + g.key).SelectMany(g => g.sprites ?? new string[0]);
		if (path.StartsWith("Language/")) return new[] { "boss_dung", "boss_gi", "boss_duct", "boss_kung" };
		return new string[0];
	}

	static IEnumerable<ItemDatabase.ShopInfo> Shop(ItemDatabase items)
	{
		return items.specialPackage.Concat(items.jelly).Concat(items.exchange).Concat(items.goodsSet).Concat(items.etc);
	}
}
