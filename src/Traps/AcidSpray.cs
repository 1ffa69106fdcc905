/*
 * Acid spray closed by tapping its valve. The first tap that counts runs Shutdown, which turns the
 * valve from -90 to 90 degrees, lowers the emission rate to zero and fades the loop sound over
 * timeToShutdown seconds. Damage per 0.1 s tick scales with the current rate against the rate at
 * Start, so a half-closed valve still hurts. Higher game speed shortens the valve time from 1 s
 * toward 0.5 s.
 */
using UnityEngine;
using System.Collections;

namespace Traps {
	public class AcidSpray : PushTrap {
		const float MIN_VALVE_TIME = 0.5f;
		const float MAX_VALVE_TIME = 1.0f;

		const float DAMAGE_TICK = 0.1f;

		public ParticleSystem acid;
		public Transform valve;

		bool isShuttingDown;
		float timeToShutdown;

		float maxRate;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.ACID_SPRAY_CHANCE;
			radius = TrapSettings.ACID_SPRAY_RADIUS;
			damage = TrapSettings.ACID_SPRAY_DAMAGE * LevelInfo.damageMultiplier;
		}

		protected override void Start() {
			base.Start();

			timeToShutdown = MAX_VALVE_TIME;
			maxRate = acid.emissionRate;

			GameEvents.IncreaseSpeed += OnIncreaseSpeed;
		}

		public override void OnTouchStart(Transform t, int touchId, int fingerId) {
			base.OnTouchStart(t, touchId, fingerId);

			// isShuttingDown is only ever set to true, so the valve can close once per trap.
			if (!isInteractable || isShuttingDown)
				return;

			StartCoroutine(Shutdown());

			isShuttingDown = true;
			audios[1].Play();
		}

		IEnumerator Shutdown() {
			float t = 0;

			// The loop runs until t reaches 1.1 rather than 1, so the last frames settle with Lerp
			// clamped at its end values.
			while (t < 1.1f) {
				t += Time.deltaTime / timeToShutdown;

				acid.emissionRate = Mathf.Lerp(maxRate, 0, t);
				valve.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(-90, 90, t));

				audios[0].volume = Mathf.Lerp(1, 0, t);

				yield return new WaitForEndOfFrame();
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
		}

		void OnIncreaseSpeed(float speed) {
			// Speed 10 gives a 1 s shutdown, and speed 25 or more gives 0.5 s.
			float t = (speed - 10) / 15;

			timeToShutdown = Mathf.Lerp(MAX_VALVE_TIME, MIN_VALVE_TIME, t);
		}

		public override IEnumerator Damage() {
			while (enabled) {
				// At a rate of 0 the result is 0, so a closed valve deals no damage.
				float dmg = damage * acid.emissionRate / maxRate * DAMAGE_TICK;

				if (dmg > 0) {
					Player.Instance.TakeDamage(damageType, dmg, ref defused);
				}

				yield return new WaitForSeconds(DAMAGE_TICK);
			}
		}

		protected override void OnPlayerDead() {
			base.OnPlayerDead();

			acid.GetComponent<Collider>().enabled = false;
		}

		protected override void OnStart() {
			enabled = true;

			enabled = true;

			GetComponent<Collider>().enabled = true;

			acid.GetComponent<Collider>().enabled = true;
			acid.Play();
		}

		protected override void OnStop() {
			enabled = false;

			acid.Pause();
		}
	}
}
