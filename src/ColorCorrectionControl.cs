/*
 * Picks a color-correction ramp and a fog color for the current level and zone at start. After
 * that, it turns the ramp effect and the directional light on or off whenever the quality setting
 * changes.
 */
using UnityEngine;

public class ColorCorrectionControl : MonoBehaviour {

    private UnityStandardAssets.ImageEffects.ColorCorrectionRamp ccr;
    private Light dirLight;

    public Texture[] textures;
    public Color[] fogColors;

	private void Start () {
        ccr = GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionRamp>();
        dirLight = GameObject.Find("Directional light").GetComponent<Light>();

        // This gives a column from 0 to 2 within the zone's three ramps. Levels up to 8 divide by
        // 3 (7 gives 2), and higher levels wrap with modulo (10 gives 1).
        int col = LevelInfo.level <= 8 ? LevelInfo.level / 3 : LevelInfo.level % 3;

        // textures holds three ramps per zone, so zone 2 with column 1 selects index 7.
        int id = (int)LevelInfo.zone * 3 + col; 
        ccr.textureRamp = textures[id];
        RenderSettings.fog = true;
        RenderSettings.fogColor = fogColors[(int)LevelInfo.zone];

        GameEvents.QualityChange += OnQualityChange;
	}

    private void OnDestroy()
    {
        GameEvents.QualityChange -= OnQualityChange;
    }

    private void OnQualityChange(bool isOn)
    {
        ccr.enabled = isOn;
        dirLight.enabled = isOn;
    }
}
