/*
 * Types strings into the Text on the same object one character every 0.1 s, holds each full string
 * for 2 s before the next, and calls an optional callback when all are done. At start, after the
 * first frame ends, it copies the best-fit font size from another Text and replaces the strings
 * with one localized entry.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Typewriter : MonoBehaviour {

    private const float SYMBOL_TIME = 0.1f;
    private const float TEXT_TIME = 2;

    public Text textForBestFit;
    private Text graphic;
    public string[] text;

	private IEnumerator Start()
    {
        graphic = GetComponent<Text>();
        yield return new WaitForEndOfFrame();
        // The wait comes first so the reference text has been laid out before its best-fit size is
        // read.
        graphic.fontSize = textForBestFit.cachedTextGenerator.fontSizeUsedForBestFit;
        text = new string[] { LangManager.GetString("Letter") };
    }

    private IEnumerator Type(System.Action action)
    {
        int i = 0;
        while(i < text.Length)
        {
            string currentText = text[i];
            int symbolId = 0;
            while(symbolId < currentText.Length)
            {
                symbolId++;
                // symbolId goes up before the substring is taken, so one character shows at once.
                // A 5-character string takes 0.5 s plus the 2 s hold.
                graphic.text = currentText.Substring(0, symbolId);
                yield return new WaitForSeconds(SYMBOL_TIME);
            }
            yield return new WaitForSeconds(TEXT_TIME);
            i++;
        }

        // action may be null, and it runs after the final hold.
        if (action != null) action();
    }

    public void StartType(System.Action action)
    {
        StartCoroutine(Type(action));
    }
}
