// Stands in for Standard Assets' image effects (UnityStandardAssets.ImageEffects): the colour-ramp camera effect keeps its ramp; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : UnityEngine.MonoBehaviour { }

    public class ColorCorrectionRamp : ImageEffectBase
    {
        public UnityEngine.Texture textureRamp;
    }
}
