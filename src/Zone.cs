/*
 * A zone entry in a menu list. It takes its id from its position among its siblings, and shows a
 * lock or star sprite and a label color from the zone status saved in SLManager. Its toggle opens
 * the level panel through the menu. SwitchOff can clear the toggle even though its group normally
 * keeps one on.
 */
using UnityEngine;
using UnityEngine.UI;

public class Zone : MonoBehaviour {

    public int id;

    public int levelCount;

    [HideInInspector]
    public Toggle toggle;
    [HideInInspector]
    public RectTransform transform;

    public Image statusMark;
    public Sprite locked;
    public Sprite unlocked;
    public Sprite stars1;
    public Sprite stars2;
    public Sprite stars3;
    public Sprite stars4;
    public Sprite stars5;
    public Text label;

    public Color lockedColor;
    public Color unlockedColor = Color.white;

    public void Awake()
    {
        transform = GetComponent<RectTransform>();
    }

	public void Start () {

        // The id is the sibling index, so reordering the entries changes which saved zone each one
        // shows.
        id = transform.GetSiblingIndex();
        toggle = GetComponent<Toggle>();

        UpdateStats();

        MenuUIManager menu = GameObject.Find("UICanvas").GetComponent<MenuUIManager>();
        // This fires for both on and off changes, and the new value is ignored.
        toggle.onValueChanged.AddListener((a) =>
        {
            menu.ShowLevelPanel(this);
        });

        // Each entry's minimum height is 10% of screen height.
        GetComponent<LayoutElement>().minHeight = Screen.height * 0.1f;
    }
	
    public void SwitchOff()
    {
        if (!toggle.isOn) return;
        // Switch-off is allowed only for this one change, since otherwise the group keeps the
        // toggle on; it is restored right after.
        toggle.group.allowSwitchOff = true;
        toggle.isOn = false;
        toggle.group.allowSwitchOff = false;
    }

    public void SetStatus(Status status)
    {
        switch (status)
        {
            case Status.Locked:
                statusMark.sprite = locked;
                break;
            case Status.Unlocked:
                statusMark.sprite = unlocked;
                break;
            case Status.Star1:
                statusMark.sprite = stars1;
                break;
            case Status.Star2:
                statusMark.sprite = stars2;
                break;
            case Status.Star3:
                statusMark.sprite = stars3;
                break;
            case Status.Star4:
                statusMark.sprite = stars4;
                break;
            case Status.Star5:
                statusMark.sprite = stars5;
                // A status outside these cases leaves the sprite as it was.
                break;
        }

        // Any status other than Locked, the star levels included, gets the unlocked label color.
        if (status == Status.Locked) label.color = lockedColor;
        else
            label.color = unlockedColor;
    }

    public void UpdateStats()
    {
        SetStatus(SLManager.GetZoneStatus(id));
    }
}
