static class Prefabs
{
	public static void Register()
	{
		UnityEngine.Resources.prefabProvider = (p, t) => { System.Console.Error.WriteLine("PREFAB " + p + " " + t); return null; };
	}
}
