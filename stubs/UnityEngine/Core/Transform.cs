// Stand-in for Unity's UnityEngine.Transform and RectTransform: place, rotation and scale relative to
// the parent, the parent/child tree with sibling order, and the world <-> local conversions. A
// RectTransform keeps Unity's anchor layout: anchoredPosition is the pivot's offset from the anchor
// point inside the parent's rect, and rect is sizeDelta plus the anchors' share of the parent size.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		internal Transform() { }

		internal virtual Vector3 GetLocalPosition() { return lp; }
		internal virtual void SetLocalPosition(Vector3 v) { lp = v; }

		public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// lossyScale here multiplies the local scales down the parent chain and ignores rotation,
		/// whereas Unity's also folds in the skew that a rotated child of a non-uniformly scaled
		/// parent gets.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + lr * Vector3.Scale(ls, p);
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public Transform parent { get { return parentT; } set { SetParent(value); } }

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = gameObject.activeInHierarchy;
			Detach();
			if (p == null) { GameObject.roots.Add(gameObject); gameObject.scene = SceneManagement.SceneManager.activeIndex; }
			else { parentT = p; p.children.Add(this); }
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (now && !was && !EngineHost.holding) Messages.Activate(gameObject);
			else if (was && !now) Messages.Deactivate(gameObject);
		}

		/// <summary>Takes this transform out of its parent's children (or out of the scene roots).</summary>
		internal void Detach()
		{
			if (parentT != null) parentT.children.Remove(this);
			else GameObject.roots.Remove(gameObject);
			parentT = null;
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException in this stub, where
		/// Unity throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>The descendant at a '/'-separated path of child names, active or not.</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public int GetSiblingIndex() { return parentT == null ? GameObject.roots.IndexOf(gameObject) : parentT.children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place among the scene roots in this stub, while Unity
			// also reorders root objects by sibling index.
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// <summary>Copies place, rotation and scale (and the rect layout between rect transforms).</summary>
		internal virtual void CopyFrom(Transform o)
		{
			lr = o.lr;
			ls = o.ls;
			lp = o.lp;
		}

		/// <summary>Hands parent, children and place over to the rect transform that replaces this one.</summary>
		internal void MoveInto(RectTransform rt)
		{
			rt.parentT = parentT;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = rt;
			rt.children = children;
			foreach (Transform c in children) c.parentT = rt;
			rt.lr = lr;
			rt.ls = ls;
			rt.localPosition = localPosition;
		}
	}

	public sealed class RectTransform : Transform
	{
		Vector2 anchored;
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition { get { return anchored; } set { anchored = value; } }
		public Vector3 anchoredPosition3D
		{
			get { return new Vector3(anchored.x, anchored.y, lp.z); }
			set { anchored = value; lp.z = value.z; }
		}

		/// <summary>The point in the parent's space that anchoredPosition is measured from.</summary>
		Vector2 AnchorPoint()
		{
			if (!(parentT is RectTransform p)) return Vector2.zero;
			Rect r = p.rect;
			Vector2 a = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
			return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 v = AnchorPoint() + anchored;
			return new Vector3(v.x, v.y, lp.z);
		}
		internal override void SetLocalPosition(Vector3 v)
		{
			anchored = (Vector2)v - AnchorPoint();
			lp.z = v.z;
		}

		public Rect rect
		{
			get
			{
				Vector2 parentSize = parentT is RectTransform p ? p.rect.size : Vector2.zero;
				Vector2 size = sizeDelta + Vector2.Scale(parentSize, anchorMax - anchorMin);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchored - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchored += Vector2.Scale(d, Vector2.one - pivot);
			}
		}
		public Vector2 offsetMax
		{
			get { return anchored + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchored += Vector2.Scale(d, pivot);
			}
		}

		internal override void CopyFrom(Transform o)
		{
			base.CopyFrom(o);
			if (!(o is RectTransform r)) return;
			anchorMin = r.anchorMin;
			anchorMax = r.anchorMax;
			pivot = r.pivot;
			sizeDelta = r.sizeDelta;
			anchored = r.anchored;
		}
	}
}
