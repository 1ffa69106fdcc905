/*
 * Base class for all traps. Awake caches the transform, clears both touch ids to -1 and marks the
 * trap defused. Start subscribes to GameEvents and OnDestroy unsubscribes the same handlers. A
 * trap stays defused unless it damaged the player, and Update counts it once when it scrolls past
 * the left edge. Pause disables and mutes it unless the pause targets this trap, and the player's
 * death disables its collider.
 */
using UnityEngine;
using System.Collections;
using Traps;

namespace Traps {
	public abstract class Trap : MonoBehaviour {
		[HideInInspector]
		public int prefabId;

		[HideInInspector]
		public Transform transform;
		[HideInInspector]
		public float radius;
		[HideInInspector]
		public float chance;
		[HideInInspector]
		public float damage;
		public bool hasCooldown;
		public bool defused;

		public YAxis yAxis;
		public DamageType damageType;

		public AudioSource[] audios;

		protected bool isInteractable;
		protected int touchId;
		protected int fingerId;

		public virtual void Awake() {
			transform = base.transform;
			touchId = -1;
			fingerId = -1;
			defused = true;
		}

		protected virtual void Start() {
			GameEvents.TouchStart += OnTouchStart;
			GameEvents.TouchEnd += OnTouchEnd;
			GameEvents.Pause += OnPause;
			GameEvents.PlayerDead += OnPlayerDead;
			GameEvents.TrapsStart += OnStart;
			GameEvents.TrapsStop += OnStop;
		}

		protected virtual void OnDestroy() {
			GameEvents.TouchStart -= OnTouchStart;
			GameEvents.TouchEnd -= OnTouchEnd;
			GameEvents.Pause -= OnPause;
			GameEvents.PlayerDead -= OnPlayerDead;
			GameEvents.TrapsStart -= OnStart;
			GameEvents.TrapsStop -= OnStop;
		}

		public abstract void OnTouchStart(Transform t, int touchId, int fingerId);
		public abstract void OnTouchEnd(int touchId, int fingerId);

		protected abstract void OnStart();
		protected abstract void OnStop();

		protected virtual void Update() {
			if (defused) {
				// Example: with radius 2 the trap is counted at x ≤ -17. Clearing defused makes
				// sure it is counted only once.
				if (transform.position.x <= -15f - radius) {
					Player.trapsDefused++;
					defused = false;
				}
			}
		}

		protected virtual void OnPause(bool pause, Transform t) {
			// A pause that names this trap's transform leaves it running and audible.
			if ((t != null) && (transform == t)) {
				return;
			}
			this.enabled = !pause;
			for (int i = 0; i < this.audios.Length; i++) {
				this.audios[i].mute = pause;
			}
		}

		public virtual float GetDamage() {
			return damage;
		}

		/// <summary>
		/// The default does nothing but wait one frame.
		/// </summary>
		public virtual IEnumerator Damage() {
			yield return null;
		}

		protected virtual void OnPlayerDead() {
			GetComponent<Collider>().enabled = false;
		}

		public override string ToString() {
			return GetType().Name;
		}
	}
}
