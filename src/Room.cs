/*
 * Wraps a room GameObject as a Prefab, switching its child lights by the saved quality setting,
 * while Move slides it left along world x at ms units per second, independent of frame rate.
 */
using UnityEngine;

[System.Serializable]
public class Room : Prefab {

	public Room(GameObject g) {
		gameObject = g;
		transform = g.transform;
		Light[] lights = g.GetComponentsInChildren<Light>();
		for (int i = 0; i < lights.Length; i++)
			lights[i].enabled = SLManager.GetQualityStatus();
	}

	public void Move(float ms) {
		transform.Translate(Vector3.left * Time.deltaTime * ms, Space.World);
	}
}
