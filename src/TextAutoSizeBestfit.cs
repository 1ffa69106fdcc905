/*
 * A Text that, after each layout pass in which its rect width differs from the stored width,
 * measures the current text at the best-fit font size. It builds a copy cut at that width with a
 * trailing ellipsis and keeps it in a private field.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextAutoSizeBestfit : Text {

    [HideInInspector]
    public float width;

    private int bestfit;

    private string _text;

    protected override void Start()
    {
        base.Start();
        // Width defaults to the rect width at start when it has not already been set.
        if (width == 0)
            width = rectTransform.rect.width;
    }

    public override void LayoutComplete()
    {
        base.LayoutComplete();

        // Skips the work while the rect still has the stored width.
        if (rectTransform.rect.width == width) return;

        bestfit = cachedTextGenerator.fontSizeUsedForBestFit;

        _text = text;

        int w = 0;
        string st = string.Empty;
        foreach (char c in _text)
        {
            CharacterInfo info = new CharacterInfo();
            font.GetCharacterInfo(c, out info, cachedTextGenerator.fontSizeUsedForBestFit);

            w += info.advance;

            // Once the summed advances pass width, the last three kept characters give way to
            // "...". "Lantern" with room for five characters becomes "La...".
            if (w > width)
            {
                st = st.Substring(0, Mathf.Max(0, st.Length - 3)) + "...";
                break;
            }
            st += c;
        }

        _text = st;
    }
}
