using UnityEngine;

// Font sizes that follow the screen: smallSize is for the slots' count texts.
public static class FontSizeManager
{
    public static int smallSize
    {
        get { return Mathf.RoundToInt(Screen.height * 0.035f); }
    }
}
