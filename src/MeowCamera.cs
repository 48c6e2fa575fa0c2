/*
 * Caches the main camera on Awake and exposes its position statically, either as a 2D point at
 * fixed depth -10 or in full 3D.
 */
using UnityEngine;

public class MeowCamera : MonoBehaviour
{
	public static Camera cam;

	public static Vector2 camPosition
	{
		get { return cam.transform.position; }
		set { cam.transform.position = new Vector3(value.x, value.y, -10f); }
	}

	public static Vector3 camPosition3D
	{
		get { return cam.transform.position; }
		set { cam.transform.position = value; }
	}

	void Awake()
	{
		cam = Camera.main;
	}
}
