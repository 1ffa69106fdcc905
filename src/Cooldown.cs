/*
 * Shows a pooled fill timer over a trap during its cooldown, then sends "Resume" to this
 * GameObject when the time runs out. StartCooldown takes an Image from PoolContainer and starts
 * _Cooldown. Update keeps the image over the trap. The image goes back to the pool when the
 * coroutine finishes or in OnDestroy. Pause events toggle enabled, and speed events set the length
 * of the next cooldown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Traps;

public class Cooldown : MonoBehaviour {
	const float MIN_COOLDOWN = 0.75f;
	const float MAX_COOLDOWN = 1.5f;

	public Trap trap;

	public GameObject timerPrefab;

	Image timer;

	float cooldown;

	Coroutine coroutine;

	public void Start() {
		// A trap without a cooldown disables this component, so StartCooldown returns at once and
		// no event handlers are registered.
		if (!trap.hasCooldown) {
			enabled = false;
			return;
		}

		cooldown = MAX_COOLDOWN;

		GameEvents.Pause += OnPause;
		GameEvents.IncreaseSpeed += OnIncreaseSpeed;
	}

	public void OnDestroy() {
		GameEvents.Pause -= OnPause;
		GameEvents.IncreaseSpeed -= OnIncreaseSpeed;

		if (timer != null) {
			PoolContainer.ReturnTimerPrefab(timer);
			timer = null;
		}
	}

	public void Update() {
		if (timer == null)
			return;
		
		// Only x follows the trap; y keeps the height set in StartCooldown.
		Vector2 pos = Camera.main.WorldToScreenPoint(trap.transform.position);
		pos.y = timer.rectTransform.localPosition.y;

		timer.rectTransform.localPosition = pos;
	}

	public void StartCooldown() {
		if (!enabled)
			return;

		// Restarting during a cooldown stops the running coroutine and returns its image before a
		// new one is taken.
		if (coroutine != null) {
			StopCoroutine(coroutine);
			PoolContainer.ReturnTimerPrefab(timer);
		}

		timer = PoolContainer.GetTimerPrefab();
		timer.rectTransform.localPosition = Camera.main.WorldToScreenPoint(trap.transform.position);
		timer.enabled = true;
		timer.fillAmount = 1;

		coroutine = StartCoroutine(_Cooldown(cooldown));
	}

	IEnumerator _Cooldown(float time) {
		float t = 0;

		while (true) {
			// While paused the loop waits without advancing t, so the timer freezes.
			if (!enabled) {
				yield return new WaitForEndOfFrame();
				continue;
			}

			// t grows by deltaTime/time: with time 1.5 it passes 1 after about 1.5 s of unpaused
			// frames, as fillAmount falls from 1 to 0.
			t += Time.deltaTime * (1 / time);

			timer.fillAmount = 1 - t;

			if (t > 1)
				break;

			yield return new WaitForEndOfFrame();
		}

		coroutine = null;

		PoolContainer.ReturnTimerPrefab(timer);
		timer = null;

		SendMessage("Resume");
	}

	void OnPause(bool pause, Transform t) {
		enabled = !pause;
	}

	void OnIncreaseSpeed(float speed) {
		// Speed 10 gives 0 and a 1.5 s cooldown, and speed 25 gives 1 and 0.75 s; Mathf.Lerp
		// clamps anything outside that range.
		float time = (speed - 10) / 15;
		cooldown = Mathf.Lerp(MAX_COOLDOWN, MIN_COOLDOWN, time);
	}
}
