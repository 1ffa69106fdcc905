/*
 * Tilting cistern: an upward drag rotates the tank toward 0 degrees, and releasing it swings the
 * tank back to 45. Update maps the angle to the emission rate, with full flow at 45 and none at 0,
 * and that rate drives both damage and volume. The particles are moved to acidOrigin every frame.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Traps {
	public class ChemicalCistern : SlidingUpDownTrap {
		const float DAMAGE_TICK = 0.1f;

		public ParticleSystem acid;
		public Collider acidCollider;
		public Transform acidOrigin;

		float maxRate;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.CHEMICAL_CISTERN_CHANCE;
			radius = TrapSettings.CHEMICAL_CISTERN_RADIUS;
			damage = TrapSettings.CHEMICAL_CISTERN_DAMAGE * LevelInfo.damageMultiplier;
		}

		protected override void Start() {
			base.Start();

			maxRate = acid.emissionRate;
			// min is 45 and max is 0, so Return goes back to 45, which means full flow.
			trashhold = new Trashhold(45, 0);
		}

		protected override void Update() {
			base.Update();

			// DeltaAngle(45, 0) is -45, and DeltaAngle(z, 0) is -z, so the ratio works out to z /
			// 45.
			float totalAngle = Mathf.DeltaAngle(trashhold.min, trashhold.max);
			float currentAngle = Mathf.DeltaAngle(sliding.localRotation.eulerAngles.z, trashhold.max);

			// z 45 gives the full maxRate, and z 22.5 gives half the rate, rounded to a whole
			// number.
			acid.emissionRate = Mathf.Round(Mathf.Lerp(0, maxRate, currentAngle / totalAngle));
			acid.transform.position = acidOrigin.position;

			audios[0].volume = Mathf.Lerp(0, 1, acid.emissionRate / maxRate);
		}

		protected override void BehaviourInTouch(Transform sliding, Touch touch) {
			Vector3 angles = sliding.localRotation.eulerAngles;

			float coef = Time.deltaTime / touch.deltaTime;
			coef = Single.IsNaN(coef) || Single.IsInfinity(coef) ? 1 : coef;

			float speed = touch.deltaPosition.y * coef;
			// The vertical drag is scaled by trashhold.Length over sensitivity, doubled; a
			// positive y drag lowers z.
			float deltaZ = speed * trashhold.Length / sensitivity * 2f;

			// eulerAngles.z lies in 0..360, and the clamp keeps the tank within 0..45.
			float z = Mathf.Clamp(angles.z - deltaZ, 0, 45);

			if (!audios[1].isPlaying) {
				// The creak plays only when the tank moves more than half a degree and the sound
				// is not already playing.
				if (Mathf.Abs(sliding.localRotation.eulerAngles.z - z) > 1f / 2) {
					audios[1].Play();
				}
			}

			sliding.localRotation = Quaternion.Euler(0, 0, z);
		}

		public override void OnTouchEnd(int touchId, int fingerId) {
			// A touchId of -1 means no finger holds the tank.
			if (this.touchId == -1 || !isInteractable)
				return;

			if (this.fingerId == fingerId) {
				isInteractable = false;
				this.touchId = -1;
				this.fingerId = -1;

				StartCoroutine(Return(sliding));

				if (!audios[1].isPlaying) {
					audios[1].Play();
				}
			} else if (this.touchId > touchId) {
				this.touchId--;
			}
		}

		protected override IEnumerator Return(Transform sliding) {
			float t = 0;

			float from = sliding.localRotation.eulerAngles.z;
			float to = trashhold.min;

			// Mathf.Lerp clamps t, so running to 1.1 ends with the tank at exactly `to`.
			while (t < 1.1f) {
				t += Time.deltaTime * MOVE_SPEED;

				sliding.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(from, to, t));

				yield return new WaitForEndOfFrame();
			}
		}

		public override IEnumerator Damage() {
			while (enabled) {
				// At z 0 the rate is 0, so a levelled tank deals no damage.
				float dmg = damage * acid.emissionRate / maxRate * DAMAGE_TICK;

				if (dmg > 0) {
					Player.Instance.TakeDamage(damageType, dmg, ref defused);
				}

				yield return new WaitForSeconds(DAMAGE_TICK);
			}
		}

		protected override void OnPlayerDead() {
			base.OnPlayerDead();

			acidCollider.enabled = false;
		}

		protected override void OnStart() {
			enabled = true;

			GetComponent<Collider>().enabled = true;

			acidCollider.enabled = true;
			acid.Play();
		}

		protected override void OnStop() {
			enabled = false;

			acid.Pause();
		}
	}

}
