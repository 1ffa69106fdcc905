/*
 * Shows or hides this object's Image on quality changes, listening to MenuEvents in scene index 0
 * and to GameEvents in any other scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShadowControl : MonoBehaviour
{
    Image shadow;

    void Start()
    {
        shadow = GetComponent<Image>();
        if (Application.loadedLevel == 0)
        {
            MenuEvents.QualityChange += OnQualityChange;
        }
        else
        {
            GameEvents.QualityChange += OnQualityChange;
        }
    }

    void OnDestroy()
    {
        // Removing the handler from both events is harmless, because removing a handler that was
        // never added leaves an event unchanged.
        MenuEvents.QualityChange -= OnQualityChange;
        GameEvents.QualityChange -= OnQualityChange;
    }

    void OnQualityChange(bool isOn)
    {
        shadow.enabled = isOn;
    }
}
