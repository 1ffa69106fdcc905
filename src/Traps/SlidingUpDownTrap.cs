/*
 * Moves the sliding part along local y with the finger, clamped to trashhold. Hide and Return lerp
 * it to the to or from position in about a third of a second, and Return re-enables touches when
 * done.
 */
using UnityEngine;
using System.Collections;

namespace Traps {
	public abstract class SlidingUpDownTrap : SlidingTrap {
		protected const float MOVE_SPEED = 3f;

		protected Trashhold trashhold;
		private float dt; //frame delta time

		public override void Awake() {
			base.Awake();
		}

		protected override void BehaviourInTouch(Transform sliding, Touch touch) {
			Vector3 prevPos = sliding.localPosition;

			// Scales the touch movement by the ratio of frame time to touch time.
			float currentDt = Time.deltaTime / touch.deltaTime;
			if (float.IsNaN(currentDt) || float.IsInfinity(currentDt))
			{
				//dt unchanged
				currentDt = dt == 0 ? 0.5f : dt; //if we got stucked on first frame
												//delta time can be NaN or Infinity 
												//if damn Steam Input doesn't send deltatime to BE
			}	else
			{
				dt = currentDt;
			}

			float deltaY = touch.deltaPosition.y * currentDt;
			
			// Example: a 40-pixel move with trashhold length 2 at 160 dpi gives 40·2/160·2.5 =
			// 1.25 units.
			float dp = deltaY * trashhold.Length / sensitivity * 2.5f;

			prevPos.y = Mathf.Clamp(prevPos.y + dp,
				trashhold.min,
				trashhold.max);
			sliding.localPosition = prevPos;
		}

		protected override IEnumerator Hide(Transform sliding) {
			float t = 0f;
			Vector3 from = sliding.localPosition;
			Vector3 to = this.to;
			while (t < 1.1f) {
				// At MOVE_SPEED 3, t passes 1 after about 0.33 s; the loop runs to 1.1 so the last
				// frame sits exactly on the target.
				t += Time.deltaTime * MOVE_SPEED;
				sliding.localPosition = Vector3.Lerp(from, to, t);
				yield return new WaitForEndOfFrame();
			}
		}

		protected override IEnumerator Return(Transform sliding) {
			float t = 0f;
			Vector3 from = sliding.localPosition;
			Vector3 to = this.from;
			while (t < 1.1f) {
				t += Time.deltaTime * MOVE_SPEED;
				sliding.localPosition = Vector3.Lerp(from, to, t);
				yield return new WaitForEndOfFrame();
			}
			disabled = false;
		}
	}
}
