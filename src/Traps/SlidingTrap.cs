/*
 * Base for traps dragged by a finger. A touch on this transform stores its ids, and Update reads
 * that touch each frame and passes it to the subclass's BehaviourInTouch. On release with hide
 * set, a drag covering at least half the from-to distance disables the trap and runs Hide; a
 * shorter drag runs Return. from and to are set by subclasses.
 */
using UnityEngine;
using System.Collections;

namespace Traps {
	public abstract class SlidingTrap : Trap {
		protected const float DIST_TO_HIDE_PRCNT = 0.5f;

		public bool hide;

		protected float sensitivity;

		protected Vector3 from, to;

		public Transform sliding;
		protected bool disabled;

		public override void Awake() {
			base.Awake();
			isInteractable = false;
			// Screen DPI normalizes finger movement so dragging covers similar ground across
			// screens.
			sensitivity = Screen.dpi;
		}

		protected override void Start() {
			base.Start();
		}

		protected override void Update() {
			base.Update();
			// Skips frames where the stored index lies beyond the current touch count.
			if (!isInteractable || touchId == -1 || Input.touchCount == 0 || Input.touchCount <= touchId) {
				return;
			}
			Touch touch = Input.GetTouch(touchId);
			BehaviourInTouch(sliding, touch);
		}

		public override void OnTouchStart(Transform t, int touchId, int fingerId) {
			if ((transform != t) || disabled) {
				return ;
			}
			this.touchId = touchId;
			this.fingerId = fingerId;
			isInteractable = true;
		}

		public override void OnTouchEnd(int touchId, int fingerId) {
			if (this.touchId == -1 || !isInteractable || disabled ) {
				return;
			}

			if (this.fingerId == fingerId) {
				isInteractable = false;
				this.touchId = -1;
				this.fingerId = -1;
				if (hide) {
					float dist = Vector3.Distance(from, to);
					float sDist = Vector3.Distance(from, sliding.localPosition);
					// Example: with from and to 2 units apart, a drag of 1 hides the trap while
					// 0.9 snaps it back.
					if (sDist >= dist * DIST_TO_HIDE_PRCNT) {
						disabled = true;
						StartCoroutine(Hide(sliding));
					} else {
						StartCoroutine(Return(sliding));
					}
				}
			} else if (this.touchId > touchId) {
				this.touchId--;
			}
		}
		protected abstract void BehaviourInTouch(Transform t, Touch touch);
		protected abstract IEnumerator Hide(Transform t);
		protected abstract IEnumerator Return(Transform t);

		protected virtual void Resume() {
			StartCoroutine(Return(sliding));
		}
	}
}
