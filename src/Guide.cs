using UnityEngine;
using System.Collections.Generic;
using Traps;

/// <summary>
/// Added to a guided trap: when the trap nears the player the run pauses except this trap, the
/// guide panel shows with its interaction area over the trap, and a touch on the trap resumes the
/// run. Each trap type is guided once until ResetGuides (a level chosen).
/// </summary>
public class Guide : MonoBehaviour
{
    private const float DISTANCE = 10f; // from the player to the trap's near edge

    private static readonly HashSet<System.Type> guided = new HashSet<System.Type>();

    private Trap trap;
    private bool shown;

    public static void ResetGuides()
    {
        guided.Clear();
    }

    private void Start()
    {
        trap = GetComponent<Trap>();
    }

    private void Update()
    {
        if (shown || Player.Instance == null || Player.Instance.health <= 0)
            return;
        if (guided.Contains(trap.GetType()))
        {
            Destroy(this);
            return;
        }
        if (trap.transform.position.x - trap.radius - Player.Instance.transform.position.x > DISTANCE)
            return;

        guided.Add(trap.GetType());
        shown = true;
        GameEvents.OnPause(true, trap.transform);
        GameEvents.TouchStart += OnTouchStart;

        LevelUIManager ui = LevelUIManager.Instance;
        ui.guidePanel.alpha = 1f;
        ui.guidePanel.gameObject.SetActive(true);
        ui.guideInteractionArea.position = Camera.main.WorldToScreenPoint(trap.transform.position);
    }

    private void OnTouchStart(Transform t, int touchId, int fingerId)
    {
        // The touched part may be a child of the trap (a platform, a coil).
        Transform p = t;
        while (p != null && p != trap.transform)
            p = p.parent;
        if (p == null)
            return;

        GameEvents.TouchStart -= OnTouchStart;
        LevelUIManager.Instance.guidePanel.gameObject.SetActive(false);
        GameEvents.OnPause(false, trap.transform);
        Destroy(this);
    }

    private void OnDestroy()
    {
        GameEvents.TouchStart -= OnTouchStart;
    }
}
