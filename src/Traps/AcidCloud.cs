/*
 * Acid cloud the player clears by swiping. Each touch movement lowers the particle emission rate,
 * and damage and volume scale with the rate left compared with maxRate, taken at Start. Hide and
 * Return do nothing, so the cloud never moves away. OnStart and OnStop switch the emitter and
 * colliders on and off.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Traps {
	public class AcidCloud : SlidingTrap {

		const float DAMAGE_TICK = 0.1f;

		public ParticleSystem acid;

		float maxRate;
		float speed;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.ACID_CLOUD_CHANCE;
			radius = TrapSettings.ACID_CLOUD_RADIUS;
			damage = TrapSettings.ACID_CLOUD_DAMAGE * LevelInfo.damageMultiplier;
		}

		protected override void Start() {
			base.Start();

			maxRate = acid.emissionRate;
			speed = 10;

			GameEvents.IncreaseSpeed += OnIncreaseSpeed;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
		}

		protected override void Update() {
			base.Update();

			audios[0].volume = Mathf.Lerp(0, 1, acid.emissionRate / maxRate);
		}

		protected override void BehaviourInTouch(Transform sliding, Touch touch) {
			// coef rescales the touch movement from the touch's frame time to this frame's. A zero
			// touch deltaTime gives NaN or infinity, so coef falls back to 1.
			float coef = Time.deltaTime / touch.deltaTime;
			coef = Single.IsNaN(coef) || Single.IsInfinity(coef) ? 1 : coef;

			float delta = (touch.deltaPosition * coef).magnitude * 0.3f;

			// Faster game speed clears more per swipe: delta 3, sensitivity 1 and speed 10 remove
			// 30 from the rate.
			acid.emissionRate -= Mathf.Abs(delta / sensitivity * speed);
			// The clamp keeps damage and volume from going negative.
			if (acid.emissionRate < 0) {
				acid.emissionRate = 0;
			}
		}

		protected override IEnumerator Hide(Transform sliding) {
			yield break;
		}

		protected override IEnumerator Return(Transform sliding) {
			yield break;
		}

		public override IEnumerator Damage() {
			while (enabled) {
				// Damage per 0.1 s tick is proportional to the emission left: damage 10 at half
				// rate gives 10 * 0.5 * 0.1 = 0.5 per tick. A cleared cloud gives 0 and skips
				// TakeDamage.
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

		void OnIncreaseSpeed(float _speed) {
			speed = _speed;
		}

		protected override void OnStart() {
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
