/*
 * Flies a spinning pickup leftward from x 50 at a random height and awards one picklock when it is
 * touched. It is destroyed when touched or once it passes x -50, and speed events set its flight
 * speed.
 */
using UnityEngine;

public class FlyingPicklock : MonoBehaviour {
	new Transform transform;

	public Transform picklock;

	public int dir;
	public float speed;

	public void Awake() {
		transform = base.transform;

		// Random.Range(0, 2) with ints returns 0 or 1, which gives a clockwise or
		// counter-clockwise spin.
		dir = Random.Range(0, 2) == 0 ? 1 : -1;

		transform.position = new Vector3(50, Random.Range(0, 10), -6);

		GameEvents.TouchStart += OnTouchStart;
		GameEvents.IncreaseSpeed += OnIncreaseSpeed;
	}

	public void OnDestroy() {
		GameEvents.TouchStart -= OnTouchStart;
		GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
	}

	public void Update() {
		picklock.Rotate(Vector3.forward * dir * Time.deltaTime * 200);
		transform.Translate(Vector3.left * Time.deltaTime * speed, Space.World);

		if (transform.position.x < -50) {
			Destroy(gameObject);
		}
	}

	void OnTouchStart(Transform t, int touchId, int fingerId) {
		// Every instance receives every touch, so only the touched pickup reacts.
		if (!t.Equals(transform))
			return;

		// The counter is raised before the event, so listeners get the new total.
		EndlessGenerator.picklockCount++;

		GameEvents.OnPicklockTake(EndlessGenerator.picklockCount);

		SLManager.AddPicklocks(1);
		SLManager.AddCollectedPicklocks(1);

		Destroy(gameObject);
	}

	void OnIncreaseSpeed(float speed) {
		this.speed = speed;
	}
}
