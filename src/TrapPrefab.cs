/*
 * Extends Prefab precaching to find the Trap component, stamp it with this prefab's id and call
 * its Awake directly, so its transform and touch fields are set up at precache time. The
 * parameterless overload uses whatever id is already stored.
 */
using UnityEngine;

[System.Serializable]
public class TrapPrefab : Prefab {
	public Traps.Trap trap { get; set; }

	public override void Precache() {
		base.Precache();
		trap = gameObject.GetComponent<Traps.Trap>();
		trap.prefabId = id;
		trap.Awake();
	}

	public override void Precache(int id) {
		base.Precache(id);
		trap = gameObject.GetComponent<Traps.Trap>();
		trap.prefabId = id;
		trap.Awake();
	}
}
