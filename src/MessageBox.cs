/*
 * Shows one shared modal dialog through static Show overloads: a plain notice, a yes/no question,
 * a loot notice for an item, and two layouts with a checkbox. Each overload switches the five
 * child groups on or off by position, fills the texts, rebinds the button callbacks and activates
 * the box. Awake registers the single instance and OnDestroy clears it, so Show works only while a
 * MessageBox exists in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageBox : MonoBehaviour
{
	public static MessageBox Instance { get; private set; }

	/// <summary>
	/// Child groups that SetObjectsActive switches on or off; their order must match the five flags
	/// every Show passes.
	/// </summary>
	public GameObject[] children;

	public Text headerText;
	public Text bodyText;

	public Text itemText;

	public Text headerText2;
	public Text bodyText2;

	public Image itemImage;

	public Button buttonYes;
	public Button buttonOk;
	public Button buttonNo;

	public Toggle toggle;

	public AudioSource audioSource;
	public AudioClip wearableLootSound;
	public AudioClip picklockLootSound;
	public AudioClip cashLootSound;

	private void Awake()
	{
		Instance = this;
	}

	public static void Show(string caption, string message, UnityEngine.Events.UnityAction action)
	{
		Instance.SetObjectsActive(true, false, true, false, false);

		Instance.headerText.text = caption;
		Instance.bodyText.text = message;

		// All overloads share these buttons, so old listeners are cleared first; otherwise
		// callbacks from earlier dialogs would also fire.
		Instance.buttonOk.onClick.RemoveAllListeners();
		Instance.buttonOk.onClick.AddListener(() => 
		{
			if (action != null)
				action();			
		});

		Instance.gameObject.SetActive(true);
	}

	public static void Show(string caption, string message, UnityEngine.Events.UnityAction actionYes, UnityEngine.Events.UnityAction actionNo)
	{
		Instance.SetObjectsActive(true, true, false, false, false);

		Instance.buttonYes.onClick.RemoveAllListeners();
		Instance.buttonYes.onClick.AddListener(() => 
		{
			if (actionYes != null)
				actionYes();

			Instance.Hide();
		});

		Instance.buttonNo.onClick.RemoveAllListeners();
		Instance.buttonNo.onClick.AddListener(() => 
		{
			if (actionNo != null)
				actionNo();			
		});

		Instance.headerText.text = caption;
		Instance.bodyText.text = message;

		Instance.gameObject.SetActive(true);
	}

	public static void Show(string caption, string message)
	{
		Instance.SetObjectsActive(true, false, true, false, false);

		Instance.headerText.text = caption;
		Instance.bodyText.text = message;

		Instance.gameObject.SetActive(true);

		Instance.buttonOk.onClick.RemoveAllListeners ();
		Instance.buttonOk.onClick.AddListener(() => 
		{
			Instance.Hide();
		});
	}

	public static void Show(Item item, UnityEngine.Events.UnityAction action = null)
	{
		Instance.gameObject.SetActive (true);
		Instance.SetObjectsActive (false, false, true, true, false);

		Instance.itemImage.sprite = item.icon;
		// Matches on the runtime type's full name, so only these exact classes in the global
		// namespace hit a case. Any other item keeps whatever itemText held before, and only the
		// first three cases play a sound.
		switch (item.GetType ().ToString ())
		{
			case "Wearable":
				Instance.itemText.text = item.name;
				Instance.audioSource.PlayOneShot (Instance.wearableLootSound);
				break;

			case "Picklock":
				Instance.itemText.text = LangManager.GetString ("Picklocks") + ": " + ((Picklock)item).count;
				Instance.audioSource.PlayOneShot (Instance.picklockLootSound);
				break;

			case "Cash":
				Instance.itemText.text = LangManager.GetString ("Crystals") + ": " + ((Cash)item).count;
				Instance.audioSource.PlayOneShot (Instance.cashLootSound);
				break;

			case "Consumable":
				Instance.itemText.text = item.name;
				break;

			case "Scheme":
				Instance.itemText.text = item.name;
				break;
		}

		Instance.buttonOk.onClick.RemoveAllListeners();
		Instance.buttonOk.onClick.AddListener(() =>
		{
			if (action != null)
				action ();			

			Instance.Hide ();			
		});
	}

	public static void Show(string caption, string message, UnityEngine.Events.UnityAction actionYes, UnityEngine.Events.UnityAction actionIsOn, bool isOnActionOnYes)
	{
		Instance.SetObjectsActive(false, true, false, false, true);

		Instance.buttonYes.onClick.RemoveAllListeners();
		Instance.buttonYes.onClick.AddListener(() => 
		{
			if (actionYes != null)
				actionYes();

			// On Yes, actionIsOn runs when isOnActionOnYes is set, whatever the toggle shows; on
			// No, it runs only when the toggle is ticked.
			if (isOnActionOnYes && actionIsOn != null)
				actionIsOn();

			Instance.Hide();
		});

		Instance.buttonNo.onClick.RemoveAllListeners();
		Instance.buttonNo.onClick.AddListener(() => 
		{
			if (Instance.toggle.isOn && actionIsOn != null)
				actionIsOn();			
		});

		Instance.headerText2.text = caption;
		Instance.bodyText2.text = message;

		Instance.gameObject.SetActive(true);
	}

	public static void Show(string caption, string message, UnityEngine.Events.UnityAction action, bool checkbox)
	{
		Instance.SetObjectsActive (false, false, true, false, true);

		Instance.buttonOk.onClick.RemoveAllListeners ();
		Instance.buttonOk.onClick.AddListener (() => 
		{
			// The callback fires only if the toggle is ticked, and the box hides either way.
			if (Instance.toggle.isOn && action != null)
				action();

			Instance.Hide ();
		});

		Instance.headerText2.text = caption;
		Instance.bodyText2.text = message;

		Instance.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only deactivates the object; the listeners stay bound until the next Show replaces them.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void SetObjectsActive(params bool[] active)
	{
		// Indexes active by child position, so active needs at least as many entries as there are
		// children or this throws.
		for(int i = 0; i < children.Length; i++)
		{
			children[i].SetActive (active [i]);
		}
	}

	public void OnDestroy()
	{
		Instance = null;
	}
}
