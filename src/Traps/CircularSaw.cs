/*
 * Spinning saw whose slot randomly faces down or up. Start sets the slide range to radius on that
 * side, and Update spins the blade and fades its sound as it slides away from centre. On Normal
 * difficulty, tapping a disabled saw restarts Hide, which first sends "StartCooldown" to this
 * GameObject.
 */
using UnityEngine;
using System.Collections;

namespace Traps {
	public class CircularSaw : SlidingUpDownTrap {
		const float ROTATE_SPEED = 600;

		public Transform slot;

		bool isStopped;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.CIRCULAR_SAW_CHANCE;
			radius = TrapSettings.CIRCULAR_SAW_RADIUS;
			damage = TrapSettings.CIRCULAR_SAW_DAMAGE * LevelInfo.damageMultiplier;

			// Random.Range(0, 2) with ints gives 0 or 1, one of two YAxis values.
			yAxis = (YAxis)Random.Range(0, 2);
		}

		protected override void Start() {
			base.Start();

			sliding.Rotate(Vector3.forward, Random.Range(0f, 360f));

			from = sliding.localPosition;

			if (yAxis == YAxis.Bottom) {
				// A saw facing the bottom slides between -radius and 0; otherwise it slides
				// between 0 and radius with the slot turned 180 degrees.
				trashhold = new Trashhold(-radius, 0);
				to = new Vector3(0, trashhold.min);
				slot.rotation = Quaternion.identity;
			} else {
				trashhold = new Trashhold(0, radius);
				to = new Vector3(0, trashhold.max);
				slot.rotation = Quaternion.Euler(0, 0, 180);
			}
		}

		protected override void Update() {
			base.Update();

			if (isStopped)
				return;

			sliding.Rotate(Vector3.forward, Time.deltaTime * ROTATE_SPEED);

			// Volume is 1 at y 0 and 0 at |y| = radius: with radius 2 and y -1 it is 0.5.
			audios[0].volume = Mathf.Lerp(1, 0, Mathf.Abs(sliding.localPosition.y) / radius);
		}

		public override void OnTouchStart(Transform t, int touchId, int fingerId) {
			base.OnTouchStart(t, touchId, fingerId);

			if (transform == t && disabled && SLManager.GetDifficulty() == Difficulty.Normal) {
				// Running coroutines are stopped so the new Hide doesn't compete with them.
				StopAllCoroutines();

				StartCoroutine(Hide(sliding));
			}
		}

		protected override IEnumerator Hide(Transform sliding) {
			// A Cooldown component on this object receives this, and sends "Resume" back when its
			// timer ends.
			SendMessage("StartCooldown");

			yield return StartCoroutine(base.Hide(sliding));
		}

		protected override void OnPlayerDead() {
			base.OnPlayerDead();

			sliding.GetComponent<Collider>().enabled = false;
		}

		protected override void OnStart() {
			enabled = true;
			isStopped = false;

			GetComponent<Collider>().enabled = true;
			sliding.GetComponent<Collider>().enabled = true;
		}

		protected override void OnStop() {
			enabled = false;
			isStopped = true;
		}
	}
}
