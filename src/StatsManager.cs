/*
 * Shows the player's accumulated statistics in a set of Text fields, reading every value from
 * SLManager on start and whenever MenuEvents raises a stats update. A static Instance lets
 * RefreshTimer update the time label from elsewhere while this panel exists. On destroy, Instance
 * is cleared and both event handlers are removed. A highlight change toggles the border object.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsManager : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null while no panel exists.
	/// </summary>
	public static StatsManager Instance;

	public GameObject border;
	public Transform statValues;

	public Text progress;
	public Text time;
	public Text deathCount;
	public Text distance;
	public Text cleanDistance;
	public Text caseOpened;
	public Text picklocksReceived;
	public Text picklocksBroke;
	public Text itemsReceived;
	public Text itemsFound;
	public Text trapsDefused;
	public Text damageTaken;
	public Text crystalsCollected;
	public Text crystalsWasted;
	public Text lampBroke;

	private void Start () {
		Instance = this;
		DisplayStats();
		MenuEvents.HighlightChange += OnHighlightChange;
		MenuEvents.StatsUpdate += DisplayStats;
	}

	private void OnHighlightChange()
	{
		// Flips the border's current state, so two highlight changes restore it.
		border.SetActive(!border.activeSelf);
	}

	private void DisplayStats()
	{
		RefreshTimer(SLManager.GetTime());
		progress.text = string.Format("{0} %", SLManager.GetOverallProgress());
		deathCount.text = string.Format("{0}", SLManager.GetDeathCount());
		distance.text = string.Format("{0} m", SLManager.GetOverallDistance());
		cleanDistance.text = string.Format("{0} m", SLManager.GetDistanceWithoutDamage());
		caseOpened.text = string.Format("{0}", SLManager.GetOpenedChestsCount());
		picklocksReceived.text = string.Format("{0}", SLManager.GetCollectedPicklocksCount());
		picklocksBroke.text = string.Format("{0}", SLManager.GetBrokenPicklocksCount());
		itemsReceived.text = string.Format("{0}", SLManager.GetRecivedItems());
		// The found-items count is shown against a fixed total of 16.
		itemsFound.text = string.Format("{0} / 16", SLManager.GetOpenedItems());
		trapsDefused.text = string.Format("{0}", SLManager.GetDefusedTraps());
		damageTaken.text = string.Format("{0} %", SLManager.GetRecivedDamage());
		crystalsCollected.text = string.Format("{0}", SLManager.GetCollectedCrystals());
		crystalsWasted.text = string.Format("{0}", SLManager.GetSpentCrystals());
		lampBroke.text = string.Format("{0}", SLManager.GetBrokenLampCount());
	}

	public static void RefreshTimer(int t)
	{
		// Returns quietly when no panel is loaded or the time label is unassigned, so callers need
		// no check.
		if (Instance == null || Instance.time == null) return;
		// t / 60 and t % 60 fill the "Hour" and "Minute" labels, so 135 shows 2 and 15.
		Instance.time.text = string.Format("{0}{1} {2}{3}", t / 60, LangManager.GetString("Hour"), t % 60, LangManager.GetString("Minute"));
	}

	public void OnDestroy()
	{
		Instance = null;
		MenuEvents.StatsUpdate -= DisplayStats;
		MenuEvents.HighlightChange -= OnHighlightChange;
	}
}
