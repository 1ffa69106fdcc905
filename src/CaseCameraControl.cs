/*
 * Moves the case chamber camera forward from its starting position for lock-picking, then back to
 * that position to show what the case held. Awake stores the start position; CameraIn and
 * CameraOut each run Move, which eases the camera over `duration` seconds and then calls its
 * callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

// The case chamber's camera: moves in to the case for lock-picking and back out to show what it held.
public class CaseCameraControl : MonoBehaviour
{
    public bool cameraIn;
    public float distance = 1.5f;
    public float duration = 0.5f;

    private Vector3 home;

    public void Awake()
    {
        home = transform.position;
    }

    public void OnDisable()
    {
        // Stopping the moves before snapping home keeps a pending callback from firing after a
        // disable.
        StopAllCoroutines();
        transform.position = home;
        cameraIn = false;
    }

    public void CameraIn()
    {
        // The target lies `distance` units along the camera's facing direction from home.
        StartCoroutine(Move(home + transform.rotation * Vector3.forward * distance, () =>
        {
            cameraIn = true;
            MenuEvents.OnCaseStartOpening();
        }));
    }

    public void CameraOut(Item item, UnityAction done)
    {
        // Cleared before the move starts, so the flag is already false while the camera travels
        // out.
        cameraIn = false;
        StartCoroutine(Move(home, () => MessageBox.Show(item, done)));
    }

    IEnumerator Move(Vector3 to, UnityAction then)
    {
        Vector3 from = transform.position;
        for (float t = 0; t < 1; )
        {
            // With duration 0.5, t reaches 1 after about half a second; SmoothStep clamps t, so
            // the last frame lands exactly on `to` before `then` runs.
            t += Time.deltaTime / duration;
            transform.position = Vector3.Lerp(from, to, Mathf.SmoothStep(0, 1, t));
            yield return null;
        }
        then();
    }
}
