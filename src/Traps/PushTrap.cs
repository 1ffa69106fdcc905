/*
 * Touch handling for traps stopped by tapping or holding. For Tap, a trap with cooldown is stopped
 * and sent StartCooldown, but on Hard difficulty an already stopped trap ignores further taps.
 * Without cooldown, each tap toggles it. For Hold, the trap stays stopped until the same finger
 * lifts. Resume clears the stop.
 */
using UnityEngine;

namespace Traps {
	public abstract class PushTrap : Trap {
		public enum PushType {
			Tap,
			Hold
		}
		public PushType pushType;

		protected bool isStopped;

		public override void OnTouchStart(Transform t, int touchId, int fingerId) {
			if (transform != t)
				return;
			this.touchId = touchId;
			this.fingerId = fingerId;
			isInteractable = true;
			if (pushType == PushType.Tap) {
				if (hasCooldown)
				{
					if (SLManager.GetDifficulty() == Difficulty.Hard && isStopped)
					{
						return; //no resume on Hard mode
					}
					isStopped = true;
					SendMessage("StartCooldown");
				}
				else
					isStopped = !isStopped;
			} else
				isStopped = true;
		}

		public override void OnTouchEnd(int touchId, int fingerId) {
			if (this.touchId == -1 || !isInteractable)
				return;

			if (this.fingerId == fingerId) {
				isInteractable = false;
				this.touchId = -1;
				this.fingerId = -1;
				if (pushType == PushType.Hold) {
					isStopped = false;
				}
			} else if (this.touchId > touchId) {
				this.touchId--;
			}
		}

		protected virtual void Resume() {
			isStopped = false;
		}
	}
}
