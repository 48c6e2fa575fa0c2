// Stand-in for Unity's Renderer, SpriteRenderer, MeshRenderer, ParticleSystemRenderer and TextMesh: nothing is drawn;
// they keep the state the game sets and reads (sprite, colour, sorting, enabled) and give bounds at the transform.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Renderer : Component
	{
		Material[] _materials;
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		// A renderer has at least one material; unknown ones are blank placeholders.
		public Material[] materials { get { return _materials ??= new[] { new Material { name = name } }; } }
		// World-space box: blank sprites and meshes have no extent, so an empty box at the transform's position.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
		public Color color { get; set; } = Color.white;
	}
}
