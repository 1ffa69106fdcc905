/*
 * Turns the ColorCorrectionRamp on this object on or off to match the quality setting. It reads
 * the setting once at Start, follows each MenuEvents.QualityChange after that, and removes its
 * handler when destroyed.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Utils
{
    public class ColorCorrectionControl : MonoBehaviour
    {
        private ColorCorrectionRamp ccr;

        private void Start()
        {
            MenuEvents.QualityChange += OnQualityChange;
            ccr = GetComponent<ColorCorrectionRamp>();
            ccr.enabled = SLManager.GetQualityStatus();
        }

        private void OnDestroy()
        {
            MenuEvents.QualityChange -= OnQualityChange;
        }

        private void OnQualityChange(bool isOn)
        {
            ccr.enabled = isOn;
        }
    }
}
