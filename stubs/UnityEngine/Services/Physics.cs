// Stand-in for Unity's 2D and 3D physics queries, colliders, rigidbodies and layers. There is no simulation:
// the queries test rays and boxes against the world bounds of the colliders on active objects
// (bounds ignore rotation: an axis-aligned box from position, lossyScale, size and offset).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		// Unity's built-in layers, then the game's own from the first user layer (8).
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Hittable" };

		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }

		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] ?? "" : ""; }
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}

		internal static bool Has(int mask, GameObject go) { return (mask & (1 << go.layer)) != 0; }
		internal const int DefaultRaycastLayers = ~(1 << 2);
	}

	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Physics.AbsScale(size, transform.lossyScale)); } }
	}

	/// <summary>Forces are accepted and dropped: nothing moves by physics.</summary>
	public class Rigidbody2D : Component
	{
		public void AddForce(Vector2 force) { }
		public void AddForceAtPosition(Vector2 force, Vector2 position) { }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		/// <summary>The enabled 2D colliders on active objects whose bounds contain the point where the ray
		/// crosses their plane (z of their transform) within distance, nearest first.</summary>
		public static int GetRayIntersectionNonAlloc(Ray ray, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = LayerMask.DefaultRaycastLayers)
		{
			var found = new List<KeyValuePair<float, Collider2D>>();
			if (ray.direction.z != 0f)
				foreach (Collider2D col in Object.FindObjectsOfType<Collider2D>())
				{
					if (!col.enabled || !col.gameObject.activeInHierarchy || !LayerMask.Has(layerMask, col.gameObject)) continue;
					float t = (col.transform.position.z - ray.origin.z) / ray.direction.z;
					Vector3 p = ray.origin + ray.direction * t;
					Bounds b = col.bounds;
					if (t >= 0f && t <= distance && Math.Abs(p.x - b.center.x) <= b.extents.x && Math.Abs(p.y - b.center.y) <= b.extents.y)
						found.Add(new KeyValuePair<float, Collider2D>(t, col));
				}
			found.Sort((a, b) => a.Key.CompareTo(b.Key));
			int n = Math.Min(found.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = new RaycastHit2D { collider = found[i].Value };
			return n;
		}
	}

	public class Collider : Component
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Physics.AbsScale(size, transform.lossyScale)); } }
	}

	public class Rigidbody : Component { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			return Raycast(origin, direction, out RaycastHit hit, maxDistance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>The nearest collider on an active object in the mask whose bounds the ray enters within maxDistance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			float nearest = maxDistance;
			foreach (Collider col in Object.FindObjectsOfType<Collider>())
			{
				if (!col.gameObject.activeInHierarchy || !LayerMask.Has(layerMask, col.gameObject)) continue;
				Bounds b = col.bounds;
				float enter = 0f, exit = float.PositiveInfinity;
				if (Slab(origin.x, dir.x, b.center.x, b.extents.x, ref enter, ref exit) && Slab(origin.y, dir.y, b.center.y, b.extents.y, ref enter, ref exit)
					&& Slab(origin.z, dir.z, b.center.z, b.extents.z, ref enter, ref exit) && enter <= nearest)
				{
					nearest = enter;
					hitInfo = new RaycastHit { collider = col, point = origin + dir * enter };
				}
			}
			return hitInfo.collider != null;
		}

		// Narrows [enter, exit] to where the ray is inside the box along one axis; false when that is empty.
		static bool Slab(float o, float d, float c, float e, ref float enter, ref float exit)
		{
			if (d == 0f) return Math.Abs(o - c) <= e;
			float t1 = (c - e - o) / d, t2 = (c + e - o) / d;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}

		/// <summary>The colliders on active objects whose bounds overlap the box (orientation is not applied).</summary>
		public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation)
		{
			int n = 0;
			foreach (Collider col in Object.FindObjectsOfType<Collider>())
			{
				if (n == results.Length) break;
				Bounds b = col.bounds;
				if (col.gameObject.activeInHierarchy && Math.Abs(b.center.x - center.x) <= b.extents.x + halfExtents.x
					&& Math.Abs(b.center.y - center.y) <= b.extents.y + halfExtents.y && Math.Abs(b.center.z - center.z) <= b.extents.z + halfExtents.z)
					results[n++] = col;
			}
			return n;
		}

		internal static Vector3 AbsScale(Vector3 size, Vector3 scale)
		{
			return new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z));
		}
	}
}
