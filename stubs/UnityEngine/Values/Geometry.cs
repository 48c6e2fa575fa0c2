// Stand-in for Unity's UnityEngine.Rect, Bounds, Ray and JointLimits: plain geometric value types.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public Vector2 size { get { return new Vector2(width, height); } }
		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		/// <summary>
		/// Read-only in this stub, unlike Unity, where extents can be set.
		/// </summary>
		public Vector3 extents { get; }
		public Vector3 size { get { return extents * 2f; } }
		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 direction { get; }
	}

	public struct JointLimits
	{
		public float min, max;
	}
}
