/*
 * Waits until the end of the first frame, optionally moves the object to a fixed local position or
 * to one scaled by screen size, and then deactivates it.
 */
using UnityEngine;
using System.Collections;

public class DisableAfterLoad : MonoBehaviour
{
    public bool resetPosition;
    public bool relativelyScreenSize;
    public Vector3 position = Vector3.zero;

	// Use this for initialization
	public IEnumerator Start ()
    {
        yield return new WaitForEndOfFrame();
        if (resetPosition)
        {
            if (relativelyScreenSize)
            {
                // Here position is a fraction of the screen: x of 0.5 on a 1920-wide screen gives
                // 960.
                transform.localPosition = new Vector3(Screen.width * position.x, Screen.height * position.y);
            }
            else
                transform.localPosition = position;
        }
        gameObject.SetActive(false);
	}
}
