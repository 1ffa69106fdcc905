using System.Collections;
using UnityEngine;

// The menu camera and the menu's navigator: a chosen object opens its panel, the back button closes it.
public class CameraControl : MonoBehaviour
{
    public static CameraControl Instance { get; private set; }

    public Camera mainCamera;
    public MenuPlayerAnimationController player;
    public AudioSource audioSource;
    public AudioClip standUpSound, sitDownSound;
    [Range(0, 1)]
    public float zoom = 0.3f;

    private string opened;
    private Vector3 home;

    public void Awake()
    {
        Instance = this;
    }

    public void Start()
    {
        home = mainCamera.transform.position;
        MenuEvents.MenuSelected += OnMenuSelected;
        MenuEvents.MenuBack += OnMenuBack;
    }

    void OnMenuSelected(string s)
    {
        if (s == "MenuStartLevel")
        {
            LoadScreen.Show("Level");
            return;
        }
        if (s == "MenuOutfit")
        {
            opened = s;
            OutfitControl.Instance.Show(); // stands the player up and turns the highlight off itself
            return;
        }
        StartCoroutine(Open(s));
    }

    // A frame later, so that a panel opened by the menu's own Start (the map at the next zone) finds the scene started.
    IEnumerator Open(string s)
    {
        yield return null;
        if (!Toggle(s))
            yield break;

        opened = s;
        player.StandUp();
        MenuEvents.OnHighlightChange();
        GameObject[] targets = GameObject.FindGameObjectsWithTag(s);
        if (targets.Length > 0)
            MoveTo(Vector3.Lerp(home, targets[0].transform.position, zoom));
    }

    void OnMenuBack()
    {
        string s = opened;
        opened = null;
        if (s == "MenuOutfit")
        {
            OutfitControl.Instance.Hide();
            return;
        }
        if (!Toggle(s))
            return;

        player.SitDown();
        MenuEvents.OnHighlightChange();
        MoveTo(home);
    }

    // The panels' Show methods open what is closed and close what is open.
    bool Toggle(string s)
    {
        MenuUIManager menu = MenuUIManager.Instance;
        switch (s)
        {
            case "MenuMap": menu.ShowBlockMenu(); return true;
            case "MenuInventory": menu.ShowInventory(); return true;
            case "MenuShop": menu.ShowShop(); return true;
        }
        return false;
    }

    void MoveTo(Vector3 to)
    {
        StopAllCoroutines();
        StartCoroutine(Move(to));
    }

    IEnumerator Move(Vector3 to)
    {
        Transform cam = mainCamera.transform;
        Vector3 from = cam.position;
        for (float t = 0; t < 1; )
        {
            t += Time.deltaTime / 0.5f;
            cam.position = Vector3.Lerp(from, to, Mathf.SmoothStep(0, 1, t));
            yield return null;
        }
    }

    public void OnDestroy()
    {
        MenuEvents.MenuSelected -= OnMenuSelected;
        MenuEvents.MenuBack -= OnMenuBack;
        if (Instance == this)
            Instance = null;
    }
}
