/*
 * A float range used as clamp limits for sliding traps. Length is the absolute span, and Contains
 * tests inclusively, assuming min ≤ max.
 */
using UnityEngine;

namespace Traps {
	public struct Trashhold {
		public float min;
		public float max;

		public Trashhold(float min, float max) {
			this.min = min;
			this.max = max;
		}

		public float Length {
			get {
				return Mathf.Abs(max - min);
			}
		}

		public bool Contains(float y) {
			return y >= min && y <= max;
		}

		/// <summary>
		/// Tests whether angle lies on the arc from min up to max, across the 360 wrap. Example:
		/// min 350, max 10: the range is 20. Angle 0 gives offset 10 and is inside, while angle 180
		/// gives offset 190 and is outside.
		/// </summary>
		public bool ContainsAngle(float angle) {
			float range = Mathf.DeltaAngle(min, max);
			float offset = Mathf.DeltaAngle(angle, max);
			if (range < 0f)
				range += 360f;
			if (offset < 0f)
				offset += 360f;
			return offset <= range;
		}

		public override string ToString() {
			return string.Format("({0}, {1})", min, max);
		}
	}
}
