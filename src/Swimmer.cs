/*
 * Pushes a 2D rigidbody toward a random point around its parent. Every targetUpdateInterval
 * seconds of TimeManager time it picks a new offset inside a circle of the given radius.
 * FixedUpdate pushes toward the parent position plus that offset, passing the gap through
 * JUtility.Truncate with maxPower. A left click pushes the body away from the clicked world point.
 */
using UnityEngine;

using VelvoMex;

[RequireComponent(typeof(Rigidbody2D))]
public class Swimmer : MonoBehaviour {
	private float accumTime;

	public float maxPower = 10f;
	public float maxSpeed = 10f;
	public float targetUpdateInterval = 0.5f;
	public float radius = 100f;

	private Vector2 target = Vector2.zero;

	private Rigidbody2D rigid {
		get { return GetComponent<Rigidbody2D>(); }
	}

	void Update() {
		accumTime += TimeManager.inst.deltaTime;
		if(accumTime >= targetUpdateInterval) {
			// Subtracting the interval rather than zeroing keeps the leftover time, so the target
			// changes stay on schedule.
			accumTime -= targetUpdateInterval;
			target = Random.insideUnitCircle * radius;
		}

		if(Input.GetMouseButtonDown(0)) {
			Vector2 center = transform.position;
			Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			float force = 100;
			// Force falls off with distance: a click 2 units from the center gives 100 / 2 = 50.
			force /= Vector2.Distance(center, pos);
			rigid.AddForceAtPosition((center - pos).normalized * force, pos);
		}
	}

	void FixedUpdate() {
		rigid.AddForce( JUtility.Truncate(transform.parent.position.ToVector2() + target - transform.position.ToVector2(), maxPower) );
	}

	void OnDrawGizmos() {
		Gizmos.DrawWireSphere(transform.parent.position, radius);
		Gizmos.DrawSphere(transform.parent.position + target.ToVector3(), radius*0.1f);
	}
}
