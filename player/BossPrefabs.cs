using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the boss prefabs hold beyond the common cat (Prefabs.Cat): the parts each boss class finds
/// by child index or component, and the arrays it steps through.
/// </summary>
static partial class Prefabs
{
	static SceneRoot Boss(Type type, SceneRoot r)
	{
		switch (type.Name)
		{
		}
		return r;
	}
}
