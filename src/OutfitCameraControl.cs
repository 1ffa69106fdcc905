/*
 * Orbits the camera around the player for outfit inspection. Enabling eases it 2 units forward,
 * disabling eases its rotation to zero and its position back to the start, and in between a
 * one-finger drag turns it. canInspect blocks dragging during zooms, and action runs before
 * zooming in or after zooming out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;

public class OutfitCameraControl : MonoBehaviour
{
    private Transform transform;
    public Transform player, glow;
    private Vector3 startPosition;
    public UnityAction action;
    private bool canInspect;
    private ParticleSystem ps;
    private float speed;
    private float x, y, _z;

    private void Awake()
    {
        transform = base.transform;
        startPosition = transform.position;
        _z = transform.position.z;
        // Drag speed scales with screen density: at 320 dpi speed is 32, so a 10 px drag in a 0.02
        // s frame turns the camera 6.4 degrees.
        speed = Screen.dpi / 10;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    private void Update()
    {
        if (Input.touchCount == 0 || !canInspect)
            return;

        Touch touch = Input.GetTouch(0);

        x = transform.eulerAngles.y + touch.deltaPosition.x * Time.deltaTime * speed;
        // Pitch is kept in y rather than read back, because eulerAngles reports -20 as 340 and the
        // clamp needs signed values.
        y -= touch.deltaPosition.y * Time.deltaTime * speed;
        y = Mathf.Clamp(y, -20, 20);
        transform.eulerAngles = new Vector3(y, x, 0);

        // With no rotation, this places the camera at the player's x, the start height and world z
        // -5.
        Vector3 fromRotation = transform.rotation * new Vector3(0, (startPosition.y - player.position.y), -5 - player.position.z);
        transform.position = fromRotation + player.position;
    }

    public void ResetPosition()
    {
        transform.position = startPosition;
        transform.rotation = Quaternion.identity;
    }

    public void OnEnable()
    {
        // Coroutines stop when their object goes inactive, so the zoom runs on MenuUIManager
        // instead.
        MenuUIManager.Instance.StartCoroutine(Zoom(true));
    }

    public void OnDisable()
    {
        MenuUIManager.Instance.StartCoroutine(Zoom(false));
    }

    private IEnumerator Zoom(bool _in)
    {
        canInspect = false;

        float t = 0;

        Vector3 fromRot = transform.eulerAngles;
        Vector3 toRot = Vector3.zero;

        Vector3 fromPos = transform.position;
        Vector3 toPos = startPosition;

        // Angles come back in the range 0..360, so y 350 eases to 360 and turns 10 degrees instead
        // of 350.
        if (transform.eulerAngles.y > 180)
            toRot = Vector3.up * 360;
        if (transform.eulerAngles.x > 180)
            toRot += Vector3.right * 360;

        if (_in)
        {
            toPos = startPosition + Vector3.forward * 2;
            if (action != null)
                action();
        }

        while (true)
        {
            t += Time.deltaTime * 2;
            if (_in)
                transform.position = new Vector3(Mathf.SmoothStep(fromPos.x, toPos.x, t),
                    Mathf.SmoothStep(fromPos.y, toPos.y, t), Mathf.SmoothStep(fromPos.z, toPos.z, t));
            else
            {
                transform.eulerAngles = new Vector3(Mathf.SmoothStep(fromRot.x, toRot.x, t),
                    Mathf.SmoothStep(fromRot.y, toRot.y, t), Mathf.SmoothStep(fromRot.z, toRot.z, t));
                transform.position = transform.rotation * new Vector3(0, (startPosition.y - player.position.y),
                    Mathf.SmoothStep(-5, startPosition.z, t) - player.position.z) + player.position;
            }
            if (t > 1)
                break;
            yield return new WaitForEndOfFrame();
        }

        if (!_in && action != null)
            action();

        canInspect = true;
    }
}
