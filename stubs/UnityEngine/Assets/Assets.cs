// Stand-in for Unity's asset types (Texture, Texture2D, Sprite, Material, AudioClip, TextAsset): nothing is drawn
// or heard, so each is a blank placeholder that carries a name and the settings the game reads back.
namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum NPOTSupport { None, Restricted, Full }

	public class Texture : Object
	{
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
	}

	public class Sprite : Object
	{
		Texture2D _texture;
		public Texture2D texture { get { return _texture ??= new Texture2D { name = name }; } }
		// A blank sprite has no pixels, so its bounds are empty.
		public Bounds bounds { get { return new Bounds(); } }
	}

	public class Material : Object
	{
		Texture _mainTexture;
		public Texture mainTexture { get { return _mainTexture ??= new Texture2D { name = name }; } }
		public Vector2 mainTextureOffset { get; set; }
		// Nothing is drawn, so shader properties are not kept.
		public void SetFloat(string property, float value) { }
	}

	public class AudioClip : Object
	{
		// Seconds; a blank clip lasts 0 unless the host gives it a length.
		public float length { get; set; }
	}

	public class TextAsset : Object
	{
		public TextAsset() : this(string.Empty) { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
}
