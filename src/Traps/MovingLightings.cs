/*
 * Two lightning bolts that move as mirror images. lighting1 bounces vertically within ±7, and
 * lighting2 always sits at its negative. Speed events set the movement speed directly. Damage is a
 * flat damage * 0.1 every 0.1 s while the trap is enabled.
 */
using UnityEngine;
using System.Collections;

namespace Traps {
	public class MovingLightings : PushTrap {
		const float MOVE_SPEED = 5;

		const float MOVEMENT_TRASHHOLD = 7;

		const float DAMAGE_TICK = 0.1f;

		public Transform lighting1;
		public Transform lighting2;

		public Collider col1;
		public Collider col2;

		public ParticleSystem particle1;
		public ParticleSystem particle2;

		int dir;
		float moveSpeed;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.MOVING_LIGHTINGS_CHANCE;
			radius = TrapSettings.MOVING_LIGHTINGS_RADIUS;
			damage = TrapSettings.MOVING_LIGHTINGS_DAMAGE * LevelInfo.damageMultiplier;
		}

		protected override void Start() {
			base.Start();

			// (-1)^0 or (-1)^1 gives a starting direction of 1 or -1.
			dir = (int)Mathf.Pow(-1, Random.Range(0, 2));
			moveSpeed = MOVE_SPEED;

			lighting1.localPosition = new Vector3(0, Random.Range(-MOVEMENT_TRASHHOLD, MOVEMENT_TRASHHOLD));
			// Negating lighting1's position keeps the pair symmetric around the trap's centre.
			lighting2.localPosition = -lighting1.localPosition;

			GameEvents.IncreaseSpeed += OnIncreaseSpeed;
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
		}

		protected override void Update() {
			base.Update();

			if (isStopped)
				return;

			Vector3 movement = Vector3.up * dir * moveSpeed * Time.deltaTime; 
			
			lighting1.localPosition += movement;
			lighting2.localPosition = -lighting1.localPosition;

			// On an overshoot the direction flips and the step is undone: y 6.9 plus 0.2 becomes
			// 7.1, which goes back to 6.9 and then heads down.
			if (Mathf.Abs(lighting1.localPosition.y) > MOVEMENT_TRASHHOLD) {
				dir *= -1;
				lighting1.localPosition -= movement;
				lighting2.localPosition = -lighting1.localPosition;
			}
		}

		void OnIncreaseSpeed(float speed) {
			moveSpeed = speed;
		}

		public override IEnumerator Damage() {
			while (enabled) {
				float dmg = damage * DAMAGE_TICK;

				if (dmg > 0) {
					Player.Instance.TakeDamage(damageType, dmg, ref defused);
				}

				yield return new WaitForSeconds(DAMAGE_TICK);
			}
		}

		protected override void OnPlayerDead() {
			base.OnPlayerDead();

			col1.enabled = false;
			col2.enabled = false;

			particle1.Pause();
			particle2.Pause();
		}

		protected override void OnStart() {
			enabled = true;

			GetComponent<Collider>().enabled = true;

			col1.enabled = true;
			col2.enabled = true;

			particle1.Play();
			particle2.Play();

			// isStopped is cleared last, after colliders and particles are back on.
			isStopped = false;
		}

		protected override void OnStop() {
			enabled = false;

			isStopped = true;

			particle1.Pause();
			particle2.Pause();
		}
	}
}
