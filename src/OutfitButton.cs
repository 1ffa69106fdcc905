/*
 * One toggle in the outfit list. Assigning Outfit copies the outfit's icon, mesh and colors,
 * unticks the toggle and clears the equipped mark, which SetMark sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitButton : MonoBehaviour 
{
	[HideInInspector]
	public int id;

	IOutfit outfit;

	[SerializeField]
	private Image icon;
	[SerializeField]
	private Image mark;

	public Toggle toggle;

	[HideInInspector]
	public RectTransform transform;

	[HideInInspector]
	public Mesh mesh;

	[HideInInspector]
	public Color glowColor;
	[HideInInspector]
	public Color streaksColor;

	private void Awake()
	{
		transform = GetComponent<RectTransform> ();
		// Width scales with screen height: at 1080 px tall, 1080 * 0.2 - 14 = 202.
		GetComponent<LayoutElement> ().minWidth = Screen.height * 0.2f - 14;
	}

	public IOutfit Outfit
	{
		get 
		{
			return outfit;
		}

		set
		{
			outfit = value;

			icon.sprite = value.Icon;

			mesh = value.Mesh;

			glowColor = value.GlowColor;

			streaksColor = value.StreaksColor;

			toggle.isOn = false;

			mark.enabled = false;
		}
	}

	public void SetMark(bool isOn)
	{
		mark.enabled = isOn;
	}
}
