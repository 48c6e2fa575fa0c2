// Stand-in for Unity's UnityEngine.Space: whether a transform value is in world or local (self) coordinates.
namespace UnityEngine
{
	public enum Space { World, Self }
}
