/*
 * Wire trap switched by tapping. After the base touch handling, isStopped decides whether the
 * electric collider, particle emission, hum volume and the green or red light are on. Resume turns
 * everything back on with a click, and Cooldown sends "Resume" when its timer ends.
 */
using UnityEngine;

namespace Traps {
	public class ElectricWire : PushTrap {
		const float DAMAGE_TICK = 0.1f;

		public ParticleSystem electric;
		public Collider electricCollider;

		public SpriteRenderer green;
		public SpriteRenderer red;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.ELECTRIC_WIRE_CHANCE;
			radius = TrapSettings.ELECTRIC_WIRE_RADIUS;
			damage = TrapSettings.ELECTRIC_WIRE_DAMAGE * LevelInfo.damageMultiplier;
		}

		protected override void Start() {
			base.Start();

			green.enabled = true;
			red.enabled = false;
		}

		public override void OnTouchStart(Transform t, int touchId, int fingerId) {
			base.OnTouchStart(t, touchId, fingerId);

			if (!isInteractable)
				return;

			// The electric collider stays on only while the wire is running.
			electricCollider.enabled = !isStopped;

			if (isStopped) {
				// EmissionModule is a struct handle, but setting enabled on it still writes
				// through to the particle system.
				var emission = electric.emission;
				emission.enabled = false;

				green.enabled = false;
				red.enabled = true;

				audios[1].volume = 0;
			} else {
				var emission = electric.emission;
				emission.enabled = true;

				green.enabled = true;
				red.enabled = false;

				audios[1].volume = 1;
			}

			audios[0].Play();
		}

		protected override void Resume() {
			base.Resume();

			// Resume restores the same state as a tap that leaves isStopped false.
			electricCollider.enabled = true;

			var emission = electric.emission;
			emission.enabled = true;
			audios[0].Play();
			audios[1].volume = 1;

			green.enabled = true;
			red.enabled = false;
		}

		protected override void OnPlayerDead() {
			base.OnPlayerDead();

			electricCollider.enabled = false;
		}

		protected override void OnStart() {
			enabled = true;

			GetComponent<Collider>().enabled = true;

			electricCollider.enabled = true;
			electric.Play();
		}

		protected override void OnStop() {
			enabled = false;

			electric.Pause();
		}
	}


}
