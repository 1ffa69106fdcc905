/*
 * Each case opening shows the panel. After duration seconds, a roll against caseSafety decides
 * success, which goes to MenuEvents.OnCaseEndOpening. On failure the panel stays visible.
 */
using System.Collections;
using UnityEngine;

// The lock-picking try: a timer runs while its panel shows; the case's safety makes a broken picklock likelier.
public class PicklockTimer : MonoBehaviour
{
    public static PicklockTimer Instance { get; private set; }
    public static float caseSafety;

    public CanvasGroup canvasGroup;
    public float duration = 2f;

    public void Awake()
    {
        Instance = this;
        canvasGroup.alpha = 0;
    }

    public void Start()
    {
        MenuEvents.CaseStartOpening += OnCaseStartOpening;
    }

    public void OnDestroy()
    {
        MenuEvents.CaseStartOpening -= OnCaseStartOpening;
    }

    void OnCaseStartOpening()
    {
        StartCoroutine(Pick());
    }

    IEnumerator Pick()
    {
        canvasGroup.alpha = 1;
        yield return new WaitForSeconds(duration);
        // With caseSafety 0.3, about three rolls in ten fail; with 0, none fail.
        bool success = Random.Range(0f, 1f) >= caseSafety;
        if (success)
            canvasGroup.alpha = 0;
        MenuEvents.OnCaseEndOpening(success);
    }
}
