/*
 * Adds up the vertical travel of the first touch from when it begins to when it ends, and shows
 * the total in the Text on the same object when the touch ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeltaTouch : MonoBehaviour {

    private Text text;

    private Vector2 lastPos;

    private float delta;

	private void Start () {
        text = GetComponent<Text>();
	}
	
	private void Update () {

        if (Input.touchCount == 0) return;

        Touch t = Input.GetTouch(0);
        switch(t.phase)
        {
            case TouchPhase.Began:
                delta = 0;
                text.text = "0";
                lastPos = t.position;
                break;
            case TouchPhase.Moved:
                // Each step is scaled by frame time over touch time. A 16 ms frame against an 8 ms
                // touch interval doubles that step's distance.
                float k = (Time.deltaTime / t.deltaTime);
                delta += (t.deltaPosition * k).y;
                lastPos = t.position;
                break;
            case TouchPhase.Ended:
                text.text = delta.ToString();
                break;
        }
	}
}
