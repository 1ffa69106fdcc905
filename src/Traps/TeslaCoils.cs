/*
 * Two-finger trap: each coil must be held by its own finger. Touching a coil disables its collider
 * and records the finger, and with both coils held the main collider turns off, the lightning
 * stops and the sound goes silent. Releasing either finger re-enables that coil and brings the
 * main collider, lightning and sound back. The base touch handlers are not called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Traps {
	public class TeslaCoils : PushTrap {
		const float DAMAGE_TICK = 0.1f;

		public Collider coil1;
		public Collider coil2;

		public ParticleSystem lighting;

		public Collider coll;

		int fingerId2;

		public override void Awake() {
			base.Awake();

			chance = TrapSettings.TESLA_COILS_CHANCE;
			radius = TrapSettings.TESLA_COILS_RADIUS;
			damage = TrapSettings.TESLA_COILS_DAMAGE * LevelInfo.damageMultiplier;
		}

		public override void OnTouchStart(Transform t, int touchId, int fingerId) {
			if (t == coil1.transform) {
				coil1.enabled = false;
				// coil1's finger is kept in the inherited fingerId and coil2's in fingerId2.
				this.fingerId = fingerId;
			} else if (t == coil2.transform) {
				coil2.enabled = false;
				fingerId2 = fingerId;
			} else return;

			// A coil's disabled collider marks it as held.
			if (!coil1.enabled && !coil2.enabled) {
				coll.enabled = false;
				lighting.Stop();

				audios[0].volume = 0;
			}
		}

		public override void OnTouchEnd(int touchId, int fingerId) {
			if (fingerId == this.fingerId) {
				coil1.enabled = true;
				this.fingerId = -1;
			} else if (fingerId == fingerId2) {
				coil2.enabled = true;
				fingerId2 = -1;
			} else return;

			// Restoring happens only once, on the first release after both coils were held.
			if (!coll.enabled) {
				coll.enabled = true;
				lighting.Play();

				audios[0].volume = 1;
			}
		}

		public void OnTriggerEnter(Collider col) {
			// Lightning replays only while the main collider is on, so an entry with both coils
			// held shows nothing.
			if (col.tag == "PlayerHitBox" && coll.enabled) {
				lighting.Play ();
			}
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

		/// <summary>
		/// Disabling both coils as well blocks touches from switching the trap again after death.
		/// </summary>
		protected override void OnPlayerDead() {
			coil1.enabled = false;
			coil2.enabled = false;
			coll.enabled = false;
		}

		protected override void OnStart() {
			enabled = true;

			coil1.enabled = true;
			coil2.enabled = true;
			coll.enabled = true;

			lighting.Play();
		}

		protected override void OnStop() {
			enabled = false;

			lighting.Pause();
		}
	}
}
