using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A prefab button's saved listener (the stand-in's events keep only runtime ones): put beside a Button
/// with the name of the method it calls. Each copy of the prefab wakes and hands its button the call, to
/// the nearest component up the tree that has that public method without arguments.
/// </summary>
class ButtonCall : MonoBehaviour
{
	public string method;

	void Awake()
	{
		GetComponent<Button>().onClick.AddListener(() =>
		{
			for (Transform t = transform; t != null; t = t.parent)
				foreach (MonoBehaviour c in t.GetComponentsInChildren<MonoBehaviour>(true))
				{
					if (c.transform != t) continue;
					MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, new System.Type[0], null);
					if (m != null) { m.Invoke(c, null); return; }
				}
		});
	}
}
