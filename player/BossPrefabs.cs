using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// What the boss prefabs hold beyond the common cat (Prefabs.Cat): the parts each boss class finds
/// by child index or component, the arrays it steps through, and the patterns set in its inspector.
/// </summary>
static partial class Prefabs
{
	static SceneRoot Boss(Type type, SceneRoot r)
	{
		switch (type.Name)
		{
			case "BossMatryoshka":
				// two shells, each a head (holding its model) and a body
				foreach (string shell in new[] { "child1", "child2" })
					r.children.Add(R(shell).With(R("head").With(Changer("headModel", false)), R("body").With(Changer("bodyModel", false))));
				break;
			case "BossNinja":
				Changers(r, "BossNinja.childs", 3);
				break;
			case "BossTiger":
				// the rice cake thrown from the UI to the tiger's mouth
				r.children.Add(R("ui", typeof(RectTransform)).With(Changer("moveImage", true)));
				r.Set("BossTiger.moveImage", "ui/moveImage");
				break;
			case "BossSpihinx":
				// the question's bubble, shown while it is asked
				r.children.Add(R("quiz").With(Words("text")));
				r.Set("text", "quiz/text");
				break;
			case "BossCatRobot":
				// the head (its model first) and the loop it flies, as key points
				r.children.Add(R("head", typeof(Animator)).With(R("headModel")));
				r.children.Add(R("keyPointRoot").With(new[] { (0f, 0f), (4f, 4f), (0f, 8f), (-4f, 4f) }
					.Select(p => R("point", typeof(Transform)).Set("Transform.lp", new Vector3(p.Item1, p.Item2, 0f))).ToArray()));
				break;
			case "BossThreeCat":
				// three cats, each with its picture, bounce and HP bar
				r.children.AddRange(Enumerable.Range(0, 3).Select(i => R("childs" + i).With(Changer("face" + i, false, 10),
					R("touchAni" + i, typeof(ResearchTouchAnimation)), R("hpBar" + i, typeof(Slider)))));
				r.Set("BossThreeCat.childs", Enumerable.Range(0, 3).Select(i => "childs" + i).ToArray());
				break;
			case "BossSinger":
				// a song a level: four, five and six notes; the notes and timing circles, and four sung bubbles
				r.children.Add(Words("text"));
				r.children.Add(R("noteRoot").With(Enumerable.Range(0, 6).Select(i => R("note" + i, typeof(SpriteRenderer))).ToArray()));
				r.children.RemoveAll(c => c.name == "timingObject");
				r.children.Add(Changer("timingObject", false).With(Enumerable.Range(0, 6).Select(i => R("circle" + i, typeof(SpriteRenderer))).ToArray()));
				r.children.Add(R("rhythmRoot").With(Enumerable.Range(0, 4).Select(i => R("rhythm" + i, typeof(SpriteRenderer)).With(R("word", typeof(SpriteRenderer)))).ToArray()));
				for (int level = 1; level <= 3; level++)
					r.Set("level" + level + "Pattern", new[] { new BossSinger.Pattern { noteInfo = Enumerable.Range(0, level + 3)
						.Select(i => new BossSinger.Pattern.Note { timming = 0.5f * (i + 1), banbak = i % 2 == 1 }).ToArray() } });
				break;
			case "BossTrain":
				// two runs of the rail across the screen, the wheels and the cats that may ride
				r.children.Add(R("train").With(R("wheels0"), R("wheels1"), R("cats0"), R("cats1")));
				r.Set("BossTrain.wheels", new[] { "train/wheels0", "train/wheels1" }, "BossTrain.cats", new[] { "train/cats0", "train/cats1" },
					"BossTrain.patterns", new[] { new BossTrain.Pattern { startPos = new Vector2(-8f, -2f), endPos = new Vector2(8f, -2f) },
						new BossTrain.Pattern { startPos = new Vector2(8f, 2f), endPos = new Vector2(-8f, -3f) } });
				break;
		}
		return r;
	}

	/// <summary>An array field of n SpriteChangers, children named after the field.</summary>
	static void Changers(SceneRoot r, string field, int n)
	{
		string name = field.Substring(field.IndexOf('.') + 1);
		r.children.AddRange(Enumerable.Range(0, n).Select(i => Changer(name + i, false)));
		r.Set(field, Enumerable.Range(0, n).Select(i => name + i).ToArray());
	}

	static SceneRoot Changer(string name, bool ui, int frames) { return Changer(name, ui).Set("sprites", Frames(name, frames)); }

	/// <summary>Words shown in the world (TextMesh) with the renderer that sorts them.</summary>
	static SceneRoot Words(string name) { return R(name, typeof(TextMesh), typeof(MeshRenderer)); }
}
