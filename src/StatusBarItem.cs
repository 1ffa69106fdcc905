/*
 * One status-bar icon for a timed ability. It copies the assigned ability onto its own object,
 * drains its fill image from full to empty over the ability's duration while active, and then
 * destroys itself. A pause stops the countdown, and on destruction it reports its id so the layout
 * can close the gap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StatusBarItem : MonoBehaviour {

    public int id;

    public Image icon;
    public Image fill;

    [HideInInspector]
    public RectTransform rect;

    public Ability ability;
    private float progress;

    private bool active;

    public void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

	public void Start () {

        // A new component of the same runtime type is added and set up from the assigned ability,
        // and the field then points at this copy.
        Ability a = gameObject.AddComponent(ability.GetType()) as Ability;
        a.Setup(ability);
        ability = a;

        GameEvents.Pause += OnPause;
        StartCoroutine("StartTimer");
	}

    public void OnDestroy()
    {
        GameEvents.Pause -= OnPause;
        // This is raised on every destruction, including when a newer item of a matching type
        // replaces this one.
        GameEvents.OnStatusBarRemoveItem(id);
    }
	
	private IEnumerator StartTimer()
    {
        while (true)
        {
            // Nothing advances until Activate is called or a pause event ends; until then the loop
            // only waits.
            if (!active)
            {
                yield return new WaitForEndOfFrame();
                continue;
            }

            // progress runs from 0 to past 1; a 4 s duration adds 0.25 per second.
            progress += Time.deltaTime / ability.duration;

            fill.fillAmount = Mathf.Lerp(1, 0, progress);

            if (progress > 1) break;

            yield return new WaitForEndOfFrame();
        }
        Destroy(gameObject);
    }

    private void OnPause(bool pause, Transform t)
    {
        active = !pause;
    }

    public void Activate()
    {
        active = true;
    }
}
