/*
 * Moves the object back and forth along axis in local space, up to length on either side of its
 * starting local position, at speed units per second when axis has unit length. randomStartPos
 * scatters the first position along that range. Motion pauses and resumes on the static GameEvents
 * trap events, which only toggle enabled, and OnDestroy removes the handlers.
 */
using UnityEngine;

public class PistonMotion : MonoBehaviour
{

    Transform transform;

    public Vector3 axis = Vector3.up;
    public bool randomStartPos = false;
    public int direction = 1;
    public int speed = 5;
    public float length = 3f;

    private Vector3 startPos;

    void Start()
    {
        transform = base.transform;
        startPos = transform.localPosition;
        if (randomStartPos)
        {
            transform.localPosition = startPos + axis * Random.Range(-length, length);
        }
        GameEvents.TrapsStart += OnStart;
        GameEvents.TrapsStop += OnStop;
    }

    void OnDestroy()
    {
        GameEvents.TrapsStart -= OnStart;
        GameEvents.TrapsStop -= OnStop;
    }

    void Update()
    {
        // Direction flips once the offset reaches length, and ClampMagnitude caps the new offset.
        // With length 3, speed 5 and a 0.02 s frame, an offset of 2.95 steps to 3.05 and is
        // clamped to 3; the next frame flips direction and moves back to 2.9.
        if (Vector3.Distance(transform.localPosition, startPos) >= length) { direction *= -1; }
        Vector3 targetPos = transform.localPosition + axis * speed * Time.deltaTime * direction;
        transform.localPosition = startPos + Vector3.ClampMagnitude(targetPos - startPos, length);
    }

    void OnStart()
    {
        enabled = true;
    }

    void OnStop()
    {
        enabled = false;
    }
}
