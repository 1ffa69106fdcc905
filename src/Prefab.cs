/*
 * Pairs a serialized GameObject with a cached Transform and an integer id; Precache must run
 * before transform is read, and its overload also sets the id.
 */
using UnityEngine;

[System.Serializable]
public class Prefab {
	public Transform transform { get; set; }
	public GameObject gameObject;

	public int id;
	
	public virtual void Precache() {
		transform = gameObject.transform;
	}

	public virtual void Precache(int id) {
		transform = gameObject.transform;
		this.id = id;
	}
}
