// Stand-in for Unity's UnityEngine.Camera and Gizmos: an orthographic camera that renders nothing but converts
// between screen, viewport and world points from its transform, orthographicSize and the Screen's aspect.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float nearClipPlane = 0.3f;

		/// <summary>Half the view's height in world units.</summary>
		public float orthographicSize { get; set; } = 5f;
		float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>The first enabled camera tagged "MainCamera", else any camera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera cam = go.GetComponent<Camera>();
					if (cam != null && cam.enabled) return cam;
				}
				return FindObjectOfType<Camera>();
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 local = new Vector3((v.x * 2f - 1f) * orthographicSize * aspect, (v.y * 2f - 1f) * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		}

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Quaternion q = transform.rotation;
			Vector3 d = world - transform.position;
			float vx = Vector3.Dot(d, q * Vector3.right) / (2f * orthographicSize * aspect) + 0.5f;
			float vy = Vector3.Dot(d, q * Vector3.up) / (2f * orthographicSize) + 0.5f;
			return new Vector3(vx * Screen.width, vy * Screen.height, Vector3.Dot(d, q * Vector3.forward));
		}

		/// <summary>Starts on the near plane at that screen point and looks where the camera looks.</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward);
		}
	}

	/// <summary>Nothing is drawn.</summary>
	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
