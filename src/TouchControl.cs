using UnityEngine;
using Traps;

/// <summary>
/// Turns Input's touches into GameEvents.OnTouchStart/OnTouchEnd: a touch that begins on a trap
/// (or the part of it the trap listens for) or on a flying picklock starts it; an ended touch
/// ends it. While a guide pauses the run only its trap can be touched; a full pause takes none.
/// </summary>
public class TouchControl : MonoBehaviour
{
    private const float PICKLOCK_RADIUS = 3f;

    private bool paused;
    private Transform only;

    private void Start()
    {
        GameEvents.Pause += OnPause;
    }

    private void OnDestroy()
    {
        GameEvents.Pause -= OnPause;
    }

    private void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                Transform t = Find(touch.position);
                if (t != null)
                    GameEvents.OnTouchStart(t, i, touch.fingerId);
            }
            else if (touch.phase == TouchPhase.Ended)
                GameEvents.OnTouchEnd(i, touch.fingerId);
        }
    }

    // The nearest target on screen whose world radius, seen from the camera, holds the point.
    private Transform Find(Vector2 point)
    {
        Camera cam = Camera.main;
        Transform best = null;
        float bestDistance = float.MaxValue;
        foreach (Trap trap in FindObjectsOfType<Trap>())
        {
            if (paused && trap.transform != only)
                continue;
            foreach (Transform t in Targets(trap))
                Check(cam, t, trap.radius, point, ref best, ref bestDistance);
        }
        if (!paused)
            foreach (FlyingPicklock p in FindObjectsOfType<FlyingPicklock>())
                Check(cam, p.transform, PICKLOCK_RADIUS, point, ref best, ref bestDistance);
        return best;
    }

    // The transforms each trap compares in its OnTouchStart.
    private static Transform[] Targets(Trap trap)
    {
        if (trap is TeslaCoils)
            return new[] { ((TeslaCoils)trap).coil1.transform, ((TeslaCoils)trap).coil2.transform };
        if (trap is Spikes)
            return new[] { ((Spikes)trap).platform };
        if (trap is FireStrike)
            return new[] { ((FireStrike)trap).platform };
        if (trap is ChemicalStrike)
            return new[] { ((ChemicalStrike)trap).platform };
        if (trap is LightningStrike)
            return new[] { ((LightningStrike)trap).platform };
        return new[] { trap.transform };
    }

    private static void Check(Camera cam, Transform t, float radius, Vector2 point, ref Transform best, ref float bestDistance)
    {
        Vector3 p = t.position;
        Vector2 screen = cam.WorldToScreenPoint(p);
        float reach = ((Vector2)cam.WorldToScreenPoint(p + Vector3.right * radius) - screen).magnitude;
        float distance = (point - screen).magnitude;
        if (distance <= reach && distance < bestDistance)
        {
            best = t;
            bestDistance = distance;
        }
    }

    private void OnPause(bool pause, Transform t)
    {
        paused = pause;
        only = pause ? t : null;
    }
}
