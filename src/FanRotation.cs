/*
 * Spins the object about a world-space axis at speed degrees per second, with the sign of dir
 * choosing the sense of turn. The static GameEvents trap events only switch enabled, which stops
 * or restarts Update, and OnDestroy removes those handlers.
 */
using UnityEngine;

public class FanRotation : MonoBehaviour
{

    Transform fan;
    public Vector3 axis = Vector3.forward;
    public float speed = 500f;
    public int dir = 1;
    public bool randomDir = true;

    void Start()
    {
        fan = transform;
        if (randomDir)
        {
            // Integer Random.Range excludes its maximum, so this yields 0 or 1, mapped evenly to 1
            // or -1.
            dir = Random.Range(0, 2) == 0 ? 1 : -1;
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
        fan.Rotate(axis * dir, Time.deltaTime * speed, Space.World);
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
