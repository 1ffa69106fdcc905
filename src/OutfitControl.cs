/*
 * Drives the outfit screen of the menu: Show fades to black, switches to the outfit camera and
 * slides the list and description in, and Hide reverses this. GetOutfits builds one toggle button
 * per distinct outfit. Each button's id is its index in buttons; selectedItemId and
 * outfittedItemId store these ids, and Outfit and TakeOffOutfit use them to index buttons.
 * Equipping goes through Inventory and the equipped id saved in SLManager, and the glow sprite and
 * streak particles take the equipped outfit's colors. ZoomIn and ZoomOut hand a UI callback to
 * outfitCameraControl and toggle that component.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class OutfitControl : MonoBehaviour 
{
	public static OutfitControl Instance { get; private set; }

	public List<OutfitPrefab> outfitPrefabs;

	public OutfitCameraControl outfitCameraControl;
	public OutfitButton prefab;
	public UnityEngine.UI.ToggleGroup group;

	public MenuPlayerAnimationController player;

	public GameObject zoomButton;

	public RectTransform description;

	public SpriteRenderer glow;
	public ParticleSystem streak;

	Color defaultGlowColor = new Color(0.3568628f, 0.3764706f, 0.3882353f);

	RectTransform transform;
	List<OutfitButton> buttons;

	int selectedItemId;
	/// <summary>
	/// Index of the button marked as equipped, or -1 when none is.
	/// </summary>
	int outfittedItemId = -1;

	private void Awake()
	{
		Instance = this;

		transform = GetComponent<RectTransform> ();

		outfitCameraControl.enabled = false;
		zoomButton.SetActive (false);

		// Entry 0 is skipped because GetOutfits puts its outfit first in the list. The other
		// entries get ids of 100 + index, so entry 3 gets 103.
		for (int i = 1; i < (outfitPrefabs.Count); i++) {
			outfitPrefabs [i].item.id = 100 + i;
			outfitPrefabs [i].Start ();
		}
	}

	public void Start()
	{
		description.pivot = new Vector2 (1, 0);
		description.localPosition = new Vector2 (0, Screen.height * 0.35f);
	}

	public void Show()
	{
		MenuUIManager menu = MenuUIManager.Instance;

		menu.activePanel = menu.outfitPanel;

		GetOutfits ();

		menu.headerText.text = LangManager.GetString ("Outfit");

		menu.SetFooterButton ("Equip", () => { Outfit (); });

		// Runs while the screen is black, so the camera switch and the panel moves are hidden
		// until the fade back in.
		UnityEngine.Events.UnityAction showOulfitActions = () => 
		{
			CameraControl.Instance.mainCamera.enabled = false;
			outfitCameraControl.SetActive (true);
			outfitCameraControl.ResetPosition ();

			transform.pivot = new Vector2 (0, 0);
			menu.StartCoroutine(MenuUIManager._Show (transform, new Vector3 (0, Screen.height * 0.1f), true));

			menu.ShowTopic (true);
			menu.SetBackButton (true, true, () => { Hide (); });
			menu.SetZoomButton (true, true, () => { ZoomIn (); });

			player.ForceStandUp ();

			description.pivot = Vector2.zero;
			menu.StartCoroutine (MenuUIManager._Show (description, new Vector2 (Screen.height * 0.1f, Screen.height * 0.35f), true));

			menu.crystalButton.interactable = false;
			menu.picklocksTradeButton.interactable = false;

			BlackPanel.FadeFromBlack (0.5f);
		};

		BlackPanel.FadeToBlack (0.5f, showOulfitActions);

		MenuEvents.OnHighlightChange ();

		TickerController.SetTooltipType (TickerController.TooltipType.Tooltip_Outfit, false);
		MenuUIManager.Instance.rewardedVideoButton.pivot = Vector2.right;
		MenuUIManager.Instance.StartCoroutine (MenuUIManager._Show (MenuUIManager.Instance.rewardedVideoButton, new Vector3 (Screen.width, Screen.height), false));
	}

	public void Hide()
	{		
		MenuUIManager menu = MenuUIManager.Instance;

		menu.activePanel = null;

		menu.ShowTopic (false);
		menu.SetBackButton (false, true, null);
		menu.footerButton.interactable = false;

		transform.pivot = new Vector2 (0, 1);
		menu.StartCoroutine(MenuUIManager._Show (transform, new Vector3 (0, Screen.height * 0.1f), false));

		description.pivot = Vector2.zero;
		menu.StartCoroutine (MenuUIManager._Show (description, new Vector2 (0, Screen.height * 0.35f), false));

		// The camera and player pose change back only after the fade to black finishes, and the
		// highlight refresh waits until the fade back in is done.
		UnityEngine.Events.UnityAction closeOulfitActions = () => 
		{
			CameraControl.Instance.mainCamera.enabled = true;
			outfitCameraControl.SetActive (false);
			menu.SetZoomButton (false, true, null);

			player.ForceSitDown ();

			menu.crystalButton.interactable = true;
			menu.picklocksTradeButton.interactable = true;

			BlackPanel.FadeFromBlack (0.5f, () => 
			{
				MenuEvents.OnHighlightChange();
			});
		};

		BlackPanel.FadeToBlack (0.5f, closeOulfitActions);

		TickerController.SetTooltipType (TickerController.TooltipType.Tooltip_Main);

		MenuUIManager.Instance.OnMenuBack ();
	}

	void GetOutfits()
	{		
		List<Outfit> allOutfit = new List<Outfit>() { outfitPrefabs [0].outfit };
		allOutfit.AddRange(SLManager.GetOutfitItems());

		// Merges the default outfit, the saved outfit items and the inventory outfits. GroupBy
		// keeps the first outfit seen for each Id, so an Id found in several sources appears once,
		// at its first position.
		var _groupped = allOutfit.Cast<IOutfit>().Concat (Inventory.Instance.GetDistinctOutfit ()).GroupBy(_w => _w.Id, (k, g) => g.First()).ToList();

		int count = 0;
		if (buttons == null) 
		{
			count = 0;
			buttons = new List<OutfitButton> ();
		}
		else
		{				
			count = buttons.Count;
			var needCount = _groupped.Count;
			// Existing buttons are reused and surplus ones are removed from the end. With 5
			// buttons and 3 outfits, the last button is removed twice.
			if (needCount < count)
			{
				for (int i = needCount; i < count; i++)
					RemoveItem (buttons.Last ());
			}
		}
			
		Transform container = group.transform;
		int equipedOutfitId = SLManager.GetEquipedOutfitItemId ();

		for(int i = 0; i < _groupped.Count; i++)
		{	
			IOutfit _o = _groupped [i];

			OutfitButton btn;

			// New buttons are made only past the reused ones. With 3 existing buttons and 5
			// outfits, buttons 3 and 4 are created with ids 3 and 4.
			if(i >= count)
			{
				btn = CreateButton (container);
				btn.id = i;
				buttons.Add (btn);
			}
			else
			{
				btn = buttons[i];
			}				

			// Assigning Outfit unticks the toggle and clears the mark, so the equipped outfit is
			// re-marked below.
			btn.Outfit = _o;

			if (equipedOutfitId != -1 && btn.Outfit.Id == equipedOutfitId) 
			{
				btn.SetMark (true);

				outfittedItemId = i;

				SetGlow (btn.glowColor, btn.streaksColor);
			}
		}

		// With nothing equipped, the glow falls back to the grey default and the streaks to black.
		if (equipedOutfitId == -1) 
		{
			SetGlow (defaultGlowColor, Color.black);
		}
	}

	OutfitButton CreateButton(Transform parent)
	{
		OutfitButton btn = Instantiate (prefab);
		// SetParent keeps the world transform, so the scale is reset to 1 to fit the container.
		btn.transform.SetParent (parent);
		btn.transform.localScale = Vector3.one;

		btn.toggle.group = group;
		// The listener fires on both ticking and unticking; OnSelectItem checks isOn itself.
		btn.toggle.onValueChanged.AddListener ((bool a) => { OnSelectItem (btn); });

		return btn;
	}

	void RemoveItem(OutfitButton item)
	{
		buttons.Remove (item);
		Destroy (item.gameObject);
	}

	public void OnSelectItem(OutfitButton btn)
	{		
		if (!btn.toggle.isOn) 
		{
			MenuUIManager.Instance.footerButton.interactable = false;
		} 
		else 
		{
			// The footer offers Unequip for the equipped button and Equip for any other.
			if (btn.id == outfittedItemId) 
			{
				MenuUIManager.Instance.SetFooterButton ("Unequip", () => { TakeOffOutfit (); });
			} 
			else 
			{
				MenuUIManager.Instance.SetFooterButton ("Equip", () => { Outfit(); });
			}

			selectedItemId = btn.id;
			MenuUIManager.Instance.footerButton.interactable = true;
		}
	}

	public void Outfit()
	{	
		// Relies on each button's id matching its index in buttons.
		OutfitButton btn = buttons[selectedItemId];

		for (int i = 0; i < buttons.Count; i++) 
		{
			if (buttons [i].id == outfittedItemId) 
			{
				buttons [i].SetMark (false);
			}
		}

		outfittedItemId = selectedItemId;

		Inventory.Instance.Outfit (btn.Outfit);
		// Selecting again after outfittedItemId changes switches the footer label to Unequip.
		OnSelectItem (btn);

		btn.SetMark (true);

		SetGlow (btn.glowColor, btn.streaksColor);

		SLManager.SetEquipedOutfitItem (btn.Outfit.Id);
	}

	public void TakeOffOutfit()
	{
		OutfitButton btn = buttons[selectedItemId];

		outfittedItemId = -1;

		Inventory.Instance.TakeOffOutfit ();
		OnSelectItem (btn);

		btn.SetMark (false);

		SetGlow (defaultGlowColor, Color.black);

		SLManager.SetEquipedOutfitItem (-1);
	}

	public void ZoomIn()
	{		
		MenuUIManager menu = MenuUIManager.Instance;

		UnityEngine.Events.UnityAction showHatAction = () => 
		{
			menu.SetBackButton (true, true, () => { ZoomOut (); });
				
			transform.pivot = Vector2.up;
			menu.StartCoroutine(MenuUIManager._Show (transform, new Vector3 (0, Screen.height * 0.1f), false));
			menu.ShowTopic (false);
			menu.SetZoomButton (false, true, null);

			description.pivot = Vector2.right;
			menu.StartCoroutine (MenuUIManager._Show (description, new Vector2 (0, Screen.height * 0.35f), false));
		};

		// The action is stored on the camera control, which is then enabled; this method does not
		// call it.
		outfitCameraControl.action = showHatAction;
		outfitCameraControl.enabled = true;

		TickerController.SetTooltipType (TickerController.TooltipType.Tooltip_Outfit);
	}

	public void ZoomOut()
	{
		MenuUIManager menu = MenuUIManager.Instance;

		UnityEngine.Events.UnityAction showMainUIAction = () => 
		{			
			transform.pivot = Vector2.zero;
			menu.StartCoroutine(MenuUIManager._Show (transform, new Vector3 (0, Screen.height * 0.1f), true));
			menu.ShowTopic (true);
			menu.SetZoomButton (true, true, null);

			description.pivot = Vector2.zero;
			menu.StartCoroutine (MenuUIManager._Show (description, new Vector2 (Screen.height * 0.1f, Screen.height * 0.35f), true));
		};

		menu.SetBackButton (true, true, () => { Hide (); });

		outfitCameraControl.action = showMainUIAction;
		outfitCameraControl.enabled = false;

		TickerController.SetTooltipType (TickerController.TooltipType.Tooltip_Outfit, false);
	}

	public void SetGlow(Color glowColor, Color streaksColor)
	{
		streak.startColor = streaksColor;

		// The coroutine runs on the menu manager, so it does not depend on this object being
		// active.
		MenuUIManager.Instance.StartCoroutine(SmoothColor(glowColor));
	}

	private IEnumerator SmoothColor(Color to)
	{
		float t = 0;
		Color from = glow.color;

		while(true)
		{			
			// t rises by 2 per second, so the fade lasts about half a second. SmoothStep clamps t
			// to 0..1, and the three-argument Color sets alpha to 1.
			t += Time.deltaTime * 2f;
			glow.color = new Color (Mathf.SmoothStep(from.r, to.r, t), Mathf.SmoothStep(from.g, to.g, t), Mathf.SmoothStep(from.b, to.b, t));

			yield return new WaitForEndOfFrame ();

			// The last frame is drawn with t above 1, which SmoothStep clamps, so the color lands
			// exactly on to.
			if (t > 1)
				break;
		}
	}

	public void OnDisable()
	{
		if (MenuUIManager.Instance != null) 
		{
			MenuUIManager.Instance.footerShadow.SetActive (true);
		}
	}

	public void OnEnable()
	{
		// The footer shadow is hidden while this panel is enabled and shown again when it is
		// disabled.
		if (MenuUIManager.Instance != null) 
		{
			MenuUIManager.Instance.footerShadow.SetActive (false);
		}
	}

	public  void OnDestroy()
	{
		Instance = null;
	}
}
