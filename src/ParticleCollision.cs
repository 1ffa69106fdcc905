/*
 * Runs the trap's Damage coroutine while the player's hit box stays in this trigger. isActive
 * marks that the player is inside, so a pause stops the damage loop and unpausing starts a fresh
 * one.
 */
using UnityEngine;
using Traps;

public class ParticleCollision : MonoBehaviour {
	public Trap trap;

	Coroutine coroutine;

	bool isActive;

	void Start() {		
		GameEvents.Pause += OnPause;
		GameEvents.PlayerDead += OnPlayerDead;
	}

	public void OnDestroy() {
		GameEvents.Pause -= OnPause;
		GameEvents.PlayerDead -= OnPlayerDead;
	}

	void OnTriggerEnter(Collider other) {
		// No damage starts when GameEvents.OnPlayerEvasion() returns true.
		if (other.tag == "PlayerHitBox" && !GameEvents.OnPlayerEvasion()) {
			isActive = true;

			coroutine = StartCoroutine(trap.Damage());
		}
	}

	/// <summary>
	/// Leaving the trigger clears isActive, so later pause events leave damage alone.
	/// </summary>
	void OnTriggerExit(Collider other) {
		if (other.tag == "PlayerHitBox") {
			isActive = false;

			if (coroutine != null) {
				StopCoroutine(coroutine);
				coroutine = null;
			}
		}
	}

	void OnPlayerDead() {
		if (coroutine != null) {
			StopCoroutine(coroutine);
			coroutine = null;
		}
	}

	void OnPause(bool pause, Transform t) {
		if (isActive) {
			if (pause) {
				if (coroutine != null) {
					StopCoroutine(coroutine);
					coroutine = null;
				}
			} else {
				coroutine = StartCoroutine(trap.Damage());
			}
		}
	}
}
