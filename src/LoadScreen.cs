/*
 * Fades the screen between scenes. Show plays FadeIn and fades the music out, and LoadLevelAsync
 * saves the game and loads the stored scene once Google Play services are loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScreen : MonoBehaviour
{
    public static LoadScreen Instance { get; private set; }
    private static bool start = true;

    private Animator animator;
    private string levelName;

    public void Awake()
    {
        Instance = this;
        animator = this.GetComponent<Animator>();
        animator.SetBool("Start", start);
    }

    public void Start()
    {
        if (!start)
            Instance.animator.Play("FadeOut");
    }

    public static void Show(string levelName)
    {
        Instance.gameObject.SetActive(true);
        Instance.levelName = levelName;
        Instance.animator.Play("FadeIn");
        MusicManager.FadeOut();
    }

    public void LoadLevelAsync()
    {
        if (!GooglePlayServicesManager.IsLoaded)
        {
            // The method registers itself as the waiting callback and returns, leaving the load to
            // that callback.
            GooglePlayServicesManager.waitForLoadingCallback = LoadLevelAsync;
            return;
        }
        else
            GooglePlayServicesManager.SaveGame();
        SceneManager.LoadSceneAsync(levelName);
        // start is static, so LoadScreen objects in later scenes see false and play FadeOut when
        // they start.
        start = false;
    }
}
