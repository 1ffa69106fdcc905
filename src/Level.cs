/*
 * Drives one level entry in a menu list. Its index comes from its place among siblings, and toggle
 * changes report it to MenuUIManager. UpdateStats reads the saved status from SLManager to choose
 * a status sprite and label color.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour
{
    public const int LEVEL_COUNT = 10;
    public int id;
    public Toggle toggle;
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

    private void Start()
    {
        // The index follows hierarchy order, so reordering the entries changes which level each
        // one stands for.
        id = transform.GetSiblingIndex();
        // Fires on every value change, both on and off, including the off that SwitchOff sets.
        toggle.onValueChanged.AddListener((b) => { MenuUIManager.Instance.SelectLevel(this); } );
        // Each entry is at least a tenth of the screen height, e.g. 108 pixels on a 1080-pixel
        // screen.
        GetComponent<LayoutElement>().minHeight = Screen.height * 0.1f;
    }

    public void SwitchOff()
    {
        if (toggle.isOn)
        {
            // A ToggleGroup that forbids switching off would keep its last active toggle on, so
            // the flag is lifted only for this assignment.
            toggle.group.allowSwitchOff = true;
            toggle.isOn = false;
            toggle.group.allowSwitchOff = false;
        }
    }

    public void SetRecord(int zoneId)
    {
        string text = $"{LangManager.GetString("Record2")}: {SLManager.GetRecordDistance(zoneId, -1)}";
        transform.Find("Record").GetComponent<Text>().text = text;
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
                break;
        }
        if (status == Status.Locked)
        {
            label.color = lockedColor;
        }
        else
        {
            label.color = unlockedColor;
        }
    }

    public void UpdateStats(int zoneId)
    {
        SetStatus(SLManager.GetLevelStatus(zoneId, id, -1));
        // Only sibling index 9, the tenth entry, shows a record line.
        if (id == 9)
        {
            SetRecord(zoneId);
        }
    }
}
