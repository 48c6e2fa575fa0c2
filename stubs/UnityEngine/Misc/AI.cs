// Stand-in for Unity's UnityEngine.AI navigation queries: no navigation mesh is ever baked here, so sampling finds
// nothing; the built-in area names keep their indices.
namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static int GetAreaFromName(string areaName)
		{
			switch (areaName)
			{
				case "Walkable": return 0;
				case "Not Walkable": return 1;
				case "Jump": return 2;
				default: return -1;
			}
		}

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = default(NavMeshHit);
			return false;
		}
	}
}
