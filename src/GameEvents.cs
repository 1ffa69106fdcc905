/*
 * Static event hub that lets gameplay objects signal damage, death, speed, touches, pause and trap
 * state without holding references to each other. Each On method raises its event only when the
 * event has subscribers. The two Func events turn a missing handler into a default result. Awake
 * clears every event except PlayerTakeDamage, so handlers belonging to objects from an earlier
 * scene do not stay attached.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour
{
    /// <summary>
    /// When several handlers are attached, invoking a Func event returns only the last handler's
    /// value.
    /// </summary>
    public static event System.Func<Traps.DamageType, float, float> PlayerTakeDamage;
    public static event System.Action PlayerDead;

    public static event System.Action<float> IncreaseSpeed;
    public static event System.Action<int> PicklockTake;
    public static event System.Action<int> DistanceChange;
    public static event System.Action<bool, Transform> Pause;
    public static event System.Action<bool> QualityChange;
    public static event System.Action<int> StatusBarRemoveItem;
    public static event System.Func<bool> PlayerEvasion;
    public static event System.Action TrapsStop;
    public static event System.Action TrapsStart;
    public static event System.Action PlayerRevived;

    public static event System.Action<Transform, int, int> TouchStart;
    public static event System.Action<int, int> TouchEnd;

    /// <summary>
    /// Assigning null is allowed only inside the declaring class; any subscription made before this
    /// Awake runs is discarded.
    /// </summary>
    void Awake()
    {
        Pause = null;
        TouchStart = null;
        TouchEnd = null;
        PlayerDead = null;
        IncreaseSpeed = null;
        PicklockTake = null;
        DistanceChange = null;
        QualityChange = null;
        StatusBarRemoveItem = null;
        PlayerEvasion = null;
        TrapsStop = null;
        TrapsStart = null;
        PlayerRevived = null;
    }

    /// <summary>
    /// t is optional and reaches handlers as null when omitted.
    /// </summary>
    public static void OnPause(bool pause, Transform t = null)
    {
        if (Pause != null)
            Pause(pause, t);
    }
    public static void OnTouchStart(Transform g, int touchId, int fingerId)
    {
        if (TouchStart != null)
            TouchStart(g, touchId, fingerId);
    }
    public static void OnTouchEnd(int touchId, int fingerId)
    {
        if (TouchEnd != null)
            TouchEnd(touchId, fingerId);
    }
    public static void OnPlayerDead()
    {
        if (PlayerDead != null)
            PlayerDead();
    }
    /// <summary>
    /// With no subscriber the damage comes back unchanged. The ref parameter is only read, so with
    /// damage 10 and a handler returning 4 the call returns 4 while the caller's variable stays 10.
    /// </summary>
    public static float OnPlayerTakeDamage(Traps.DamageType type, ref float damage)
    {
        return PlayerTakeDamage != null ? PlayerTakeDamage(type, damage) : damage;
    }
    public static bool OnPlayerEvasion()
    {
        // Evasion is false unless a handler exists and returns true.
        return PlayerEvasion != null && PlayerEvasion();
    }
    public static void OnIncreaseSpeed(float speed)
    {
        if (IncreaseSpeed != null)
            IncreaseSpeed(speed);
    }
    public static void OnPicklockTake(int count)
    {
        if (PicklockTake != null)
            PicklockTake(count);
    }
    public static void OnDistanceChange(int distance)
    {
        if (DistanceChange != null)
            DistanceChange(distance);
    }
    public static void OnQualityChange(bool isOn)
    {
        if (QualityChange != null)
            QualityChange(isOn);
    }
    public static void OnStatusBarRemoveItem(int id)
    {
        if (StatusBarRemoveItem != null)
            StatusBarRemoveItem(id);
    }
    public static void OnTrapsStop()
    {
        if (TrapsStop != null)
            TrapsStop();
    }
    public static void OnTrapsStart()
    {
        if (TrapsStart != null)
            TrapsStart();
    }
    public static void OnPlayerRevived()
    {
        if (PlayerRevived != null)
            PlayerRevived();
    }
}
