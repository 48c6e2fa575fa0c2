using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example host: does Unity's part for the game in a console. It loads the first scene, runs
/// frames, and turns typed commands (one a line on standard input) into a person's touches and keys.
/// </summary>
static class Program
{
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	static int Main(string[] args)
	{
		int? relaunched = DeviceClock.Relaunch();
		if (relaunched != null) return relaunched.Value;
		DeviceClock.Follow();
		string data = "player-data";
		for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--data") data = args[i + 1];
		Directory.CreateDirectory(data);
		Application.persistentDataPath = Path.GetFullPath(data);

		Prefabs.Register();
		Scenes.Register();
		SceneManager.LoadScene(0);
		// The boot: until the first scene has handed over to Opening or Game, or for 15 s (the start-up alerts wait there,
		// the server's no answer among them at 10 s), then a second more.
		for (int i = 0; i < 15 / EngineHost.frameStep && SceneManager.GetActiveScene().buildIndex == 0 && !EngineHost.quitRequested; i++) EngineHost.Frame();
		EngineHost.Advance(1f);
		Console.WriteLine("scene " + SceneManager.GetActiveScene().name);

		string line;
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			try { Console.WriteLine(Run(line)); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			Console.Out.Flush();
		}
		if (!EngineHost.quitRequested) EngineHost.Quit();
		return 0;
	}

	static string Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string Rest(int from) { return string.Join(" ", w.Skip(from)); }
		float F(int i) { return float.Parse(w[i], inv); }
		switch (w[0])
		{
			case "tap": return Press(Find(w[1]), 0f, Vector2.zero);
			case "hold": return Press(Find(w[1]), F(2), Vector2.zero);
			case "drag": return Press(Find(w[1]), 0f, new Vector2(F(2), F(3)), w.Length > 5 ? new Vector2(F(4), F(5)) : (Vector2?)null);
			case "type":
				{
					InputField field = Find(w[1]).GetComponent<InputField>();
					if (field == null) return "error: " + w[1] + " is no input field";
					field.text = Rest(2);
					field.onEndEdit.Invoke(field.text);
					Frames(5);
					return "typed " + field.text;
				}
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Frames(5);
				return "key " + w[1] + Scene();
			case "wait":
				EngineHost.Advance(F(1));
				return "waited " + w[1] + Scene();
			case "show": return Show(w.Length > 1 ? Find(w[1]) : null).TrimEnd();
			case "db":
				{
					string uid = Firebase.Auth.FirebaseAuth.DefaultInstance.CurrentUser?.UserId;
					string path = w[1].Replace("{uid}", uid);
					if (w.Length > 2) { Firebase.Database.FirebaseDatabase.HostWrite(path, Rest(2)); Frames(5); }
					return Firebase.Database.FirebaseDatabase.HostRead(path);
				}
			case "quit":
				EngineHost.Quit();
				return "quit";
			default: return "error: unknown command " + w[0];
		}
	}

	static string Scene() { return " (scene " + SceneManager.GetActiveScene().name + ")"; }

	static void Frames(int n) { for (int i = 0; i < n && !EngineHost.quitRequested; i++) EngineHost.Frame(); }

	// ---- the active tree ----

	static IEnumerable<Transform> Roots()
	{
		return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct().OrderBy(t => t.GetSiblingIndex());
	}

	static IEnumerable<Transform> Walk(Transform t)
	{
		yield return t;
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf)
				foreach (Transform c in Walk(t.GetChild(i))) yield return c;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>The active object whose name or path ends with NAME (NAME#2 for the second one).</summary>
	static GameObject Find(string name)
	{
		int nth = 1, hash = name.LastIndexOf('#');
		if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
		Transform found = Roots().SelectMany(Walk).Where(t => { string p = PathOf(t); return p == name || p.EndsWith("/" + name); }).Skip(nth - 1).FirstOrDefault();
		if (found == null) throw new Exception("no active object " + name);
		return found.gameObject;
	}

	// ---- touches ----

	static T Handler<T>(GameObject go) where T : class
	{
		for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
			foreach (Component c in t.GetComponentsInChildren<Component>(true))
				if (c.transform == t && c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) return h;
		return null;
	}

	/// <summary>A press on the object (or from a screen point), held for some seconds and moved by a drag, then released, as on
	/// a phone: the pointer goes to the press point, and Unity's input module sends the pointer events to the UI object, or for
	/// a world object to the topmost UI raycast target covering it (a research's touch area), while the game's own input code
	/// finds it through the pointer.</summary>
	static string Press(GameObject go, float seconds, Vector2 drag, Vector2? from = null)
	{
		string path = PathOf(go.transform);
		// an object with a collider is in the world, even on a RectTransform (a boss saving a UI part)
		Collider2D col2 = go.GetComponent<Collider2D>();
		Collider col = go.GetComponent<Collider>();
		bool world = col2 != null || col != null;
		if (!world && (go.GetComponent<Graphic>() is Graphic g && !g.raycastTarget || !BlocksRaycasts(go.transform))) return "error: " + path + " takes no touches";
		if (!world && !(go.transform is RectTransform)) return "error: " + path + " is neither UI nor has a collider";
		GameObject ui = world ? null : go;
		Vector3 p = from != null ? (Vector3)from.Value : world ? Camera.main.WorldToScreenPoint(col2 != null ? col2.bounds.center : col.bounds.center)
			: (Vector3)RectTransformUtility.WorldToScreenPoint(EventCamera(go), go.transform.position);
		if (world)
		{
			var hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = p }, hits);
			if (hits.Count > 0) ui = hits[0].gameObject;
		}
		// Input takes the pointer at the next frame: a press at a new point waits for it, so that the handlers find the
		// pointer at the press point (the frames in all as many as before: one before a hold on UI, two in the world)
		bool moved = Input.mousePosition != p;
		Input.SetMouse(p, world);
		if (world || moved) Frames(1);
		var e = new PointerEventData(EventSystem.current) { position = p, pressPosition = p, pressEventCamera = ui == null ? null : EventCamera(ui) };
		var down = Handler<IPointerDownHandler>(ui);
		object press = (object)down ?? Handler<IPointerClickHandler>(ui);
		down?.OnPointerDown(e);
		if (world || !moved) Frames(1);
		EngineHost.Advance(seconds);
		if (drag != Vector2.zero)
		{
			var begin = Handler<IBeginDragHandler>(ui);
			var dragging = Handler<IDragHandler>(ui);
			var end = Handler<IEndDragHandler>(ui);
			begin?.OnBeginDrag(e);
			const int steps = 10;
			for (int i = 1; i <= steps; i++)
			{
				Vector3 at = p + (Vector3)(drag * i / steps);
				Input.SetMouse(at, world);
				e.position = at;
				dragging?.OnDrag(e);
				Frames(1);
			}
			end?.OnEndDrag(e);
		}
		Input.SetMouse(p + (Vector3)drag, false);
		(press as IPointerUpHandler)?.OnPointerUp(e);
		if (drag == Vector2.zero && press != null && press == Handler<IPointerClickHandler>(ui)) ((IPointerClickHandler)press).OnPointerClick(e);
		Frames(5);
		return (drag != Vector2.zero ? "dragged " : seconds > 0 ? "held " : "tapped ") + path + Scene();
	}

	/// <summary>No canvas group above the UI object lets touches through it (a hidden part of the screen).</summary>
	static bool BlocksRaycasts(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled && !g.blocksRaycasts) return false;
		return true;
	}

	/// <summary>The camera a UI object's canvas is seen through (none for an overlay).</summary>
	static Camera EventCamera(GameObject go)
	{
		Canvas canvas = go.GetComponentInParent<Canvas>();
		return canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
	}

	// ---- the screen in words ----

	static string Show(GameObject from)
	{
		var sb = new StringBuilder();
		components = UnityEngine.Object.FindObjectsOfType<Component>().ToLookup(c => c.transform);
		foreach (Transform t in from != null ? new[] { from.transform } : Roots()) Describe(t, 0, sb);
		return sb.Length == 0 ? "(nothing to show)" : sb.ToString();
	}

	static ILookup<Transform, Component> components;

	/// <summary>Writes the object and its active children when something in that subtree shows.</summary>
	static bool Describe(Transform t, int depth, StringBuilder sb)
	{
		var own = new List<string>();
		foreach (Component c in components[t])
		{
			if (c is Behaviour b && !b.enabled) continue;
			switch (c)
			{
				case Text x: if (x.text.Length > 0) own.Add("\"" + x.text.Replace("\n", "\\n") + "\""); break;
				case TextMesh x: if (x.text.Length > 0) own.Add("\"" + x.text.Replace("\n", "\\n") + "\""); break;
				case Button x: own.Add(x.interactable ? "[button]" : "[button, off]"); break;
				case Toggle x: own.Add(x.isOn ? "[x]" : "[ ]"); break;
				case Slider x: own.Add("[slider " + x.value.ToString("0.##", inv) + "]"); break;
				case InputField x: own.Add("[input \"" + x.text + "\"]"); break;
				case IPointerClickHandler _: own.Add("[tap]"); break;
			}
		}
		int at = sb.Length;
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		if (own.Count > 0) sb.Append(' ').Append(string.Join(" ", own));
		sb.Append('\n');
		bool shows = own.Count > 0;
		for (int i = 0; i < t.childCount; i++)
			if (t.GetChild(i).gameObject.activeSelf) shows |= Describe(t.GetChild(i), depth + 1, sb);
		if (!shows) sb.Length = at;
		return shows;
	}
}
