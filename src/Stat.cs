/*
 * Stat is a serializable min/max/value triple with a zero default and a copy constructor, and
 * Resistance tags one with a DamageType.
 */
using UnityEngine;
using Traps;

[System.Serializable]
public class Resistance : Stat {
	public DamageType type;
}

[System.Serializable]
public class Stat {
	public float min;
	public float max;
	public float value;

	public Stat() {
		min = 0f;
		max = 0f;
		value = 0f;
	}

	public Stat(Stat s ) {
		min = s.min;
		max = s.max;
		value = s.value;
	}
}
