/*
 * A Text whose SetEllipsis call cuts the displayed string to fit the stored width at the current
 * font size, ending it with three dots. The width comes from the rect at start unless it is
 * already set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextOverflowEllipsis : Text {

    [HideInInspector]
    public float width;

    private int bestfit;

    private string _text;

    protected override void Start()
    {
        base.Start();
        if (width == 0)
            width = rectTransform.rect.width;
    }

    public void SetEllipsis()
    {
        _SetEllipsis();
    }

    private void _SetEllipsis()
    {
        int w = 0;
        string st = string.Empty;
        foreach (char c in text)
        {
            CharacterInfo info = new CharacterInfo();
            font.GetCharacterInfo(c, out info, fontSize);

            w += info.advance;

            if (w > width)
            {
                // Three kept characters are swapped for the dots, so fewer than three kept
                // characters leave only "...".
                st = st.Substring(0, Mathf.Max(0, st.Length - 3)) + "...";
                break;
            }
            // A string that fits is rebuilt unchanged.
            st += c;
        }

        text = st;
    }
}
