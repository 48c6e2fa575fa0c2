// Stand-in for Unity's Animator: no clips are played (Play does nothing); it keeps its parameter values and
// lists as parameters the names that have been set so far.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimatorControllerParameter
	{
		public string name { get; set; }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public AnimatorControllerParameter[] parameters
		{
			get { return values.Keys.Select(k => new AnimatorControllerParameter { name = k }).ToArray(); }
		}

		public void Play(string stateName) { }
		// A trigger is consumed by a transition; with no controller it stays set.
		public void SetTrigger(string name) { values[name] = true; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public float GetFloat(string name) { return values.TryGetValue(name, out object v) && v is float f ? f : 0f; }
	}
}
