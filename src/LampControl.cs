/*
 * Each click swaps the lit and unlit objects, plays a switch sound and sets the ambient light
 * brighter when lit and dimmer when not.
 */
using UnityEngine;

public class LampControl : MonoBehaviour
{
    public GameObject light, nolight, broken;
    public StatsManager stats;
    private int counter;
    public AudioSource audioSource;
    public AudioClip switchSound;
    public AudioClip explSound;

    public void OnMouseDown()
    {
        light.SetActive(!light.activeSelf);
        nolight.SetActive(!nolight.activeSelf);

        // Every click counts, whether it turns the lamp on or off, so the lamp breaks on the first
        // switch-on once 20 clicks are reached.
        ++counter;
        audioSource.PlayOneShot(switchSound);

        if (light.activeSelf)
        {
            if (counter >= 20)
            {
                broken.SetActive(true);
                light.SetActive(false);
                // With the collider off no further clicks arrive, so the break is recorded only
                // once.
                GetComponent<Collider>().enabled = false;
                SLManager.AddBrokenLampCount(1);
                stats.lampBroke.text = SLManager.GetBrokenLampCount().ToString();
                audioSource.PlayOneShot(explSound);
            }
            else
                RenderSettings.ambientIntensity = 0.85f;
        }
        else
            RenderSettings.ambientIntensity = 0.3f;
    }
}
