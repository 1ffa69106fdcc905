using UnityEngine;

/// <summary>
/// The level's scrolling backdrop: it slides left at a share of the run's speed and wraps
/// around every `length` units. Play/Stop start and stop it; a pause holds it.
/// </summary>
public class Background : MonoBehaviour
{
    public float factor = 0.2f;
    public float length = 50f;

    private Vector3 origin;
    private float offset;
    private float speed;
    private bool playing = true;
    private bool paused;

    private void Awake()
    {
        origin = transform.localPosition;
    }

    private void Start()
    {
        GameEvents.Pause += OnPause;
        GameEvents.IncreaseSpeed += OnIncreaseSpeed;
    }

    private void OnDestroy()
    {
        GameEvents.Pause -= OnPause;
        GameEvents.IncreaseSpeed -= OnIncreaseSpeed;
    }

    private void Update()
    {
        if (!playing || paused)
            return;
        offset = (offset + Time.deltaTime * speed * factor) % length;
        transform.localPosition = origin + Vector3.left * offset;
    }

    public void Play()
    {
        playing = true;
    }

    public void Stop()
    {
        playing = false;
    }

    public void AttachToCamera()
    {
        transform.SetParent(Camera.main.transform);
    }

    private void OnPause(bool pause, Transform t)
    {
        paused = pause;
    }

    private void OnIncreaseSpeed(float speed)
    {
        this.speed = speed;
    }
}
