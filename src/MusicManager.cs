/*
 * Plays one background clip per scene and fades AudioMixer volume parameters along an animation
 * curve. The static FadeIn and FadeOut run the fade coroutine on the current Instance, which
 * exists only between this object's Awake and its OnDestroy.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;

public class MusicManager : MonoBehaviour
{
    public const string SOUND = "SoundVol";
    public const string MUSIC = "MusicVol";
    public const string MASTER = "MasterVol";

    public static MusicManager Instance { get; private set; }
    public static int[] lastClips = new int[2];

    public AudioMixer mixer;
    public AudioSource source;
    public AudioClip[] music;
    public AnimationCurve curve;
    public bool playOnStart = true;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        int clip;
        if (music.Length == 1)
            clip = 0;
        else
        {
            // lastClips holds the two previous picks across scenes, and a draw is repeated only
            // when both match it, so no clip plays three times running. With {2,2}, a draw of 2 is
            // drawn again. The history starts at {0,0}, so when there are several clips, clip 0 is
            // never the first pick.
            do
            {
                clip = UnityEngine.Random.Range(0, music.Length);
            } while (lastClips[0] == lastClips[1] && clip == lastClips[0]);

            lastClips[0] = lastClips[1];
            lastClips[1] = clip;
        }

        source.clip = music[clip];
        if (playOnStart)
        {
            source.Play();
            FadeIn();
        }
    }

    private IEnumerator Volume(bool up, float time, string name)
    {
        if (!SLManager.GetSoundStatus() && !SLManager.GetMusicStatus())
            yield break;

        float t = 0;

        if (name == SOUND && !up)
        {
            float vol;
            mixer.GetFloat(SOUND, out vol);
            // A sound level already at -80 needs no fade-out.
            if (vol == -80)
                yield break;
        }

        if (up)
        {
            if (SLManager.GetSoundStatus())
                mixer.SetFloat(SOUND, 0);
            if (SLManager.GetMusicStatus())
                mixer.SetFloat(MUSIC, 0);
        }

        while (true)
        {
            // t reaches 1 after time seconds; at 60 fps and 0.6 s it grows by about 0.028 per
            // frame, so the loop lasts about 36 frames.
            t += Time.deltaTime / time;

            if (up)
                mixer.SetFloat(name, curve.Evaluate(t));
            else
                mixer.SetFloat(name, curve.Evaluate(1.0f - t));

            if (t > 1)
                break;

            yield return new WaitForEndOfFrame();
        }
    }

    public static void FadeIn(float time = 0.6f, string name = MASTER)
    {
        Instance.StartCoroutine(Instance.Volume(true, time, name));
    }

    public static void FadeOut(float time = 0.6f, string name = MASTER)
    {
        Instance.StartCoroutine(Instance.Volume(false, time, name));
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
