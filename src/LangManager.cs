/*
 * Loads a translation table, picked by the static language field, from a Resources text asset into
 * a static dictionary. Objects tagged Lang carry a key as their text and receive its value, and
 * GetString and GetTooltips read the same table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LangManager : MonoBehaviour
{
    public static SystemLanguage language = SystemLanguage.Russian;
    private static Dictionary<string, string> langStore;

    public void Awake()
    {
        // The table is static, so only the first Awake parses it; a later change to language needs
        // an explicit Load.
        if (langStore == null)
            Load();

        TranslateObjectsInScene();
    }

    public static void TranslateObjectsInScene()
    {
        foreach (var t in GameObject.FindGameObjectsWithTag("Lang"))
        {
            Text text = t.GetComponent<Text>();
            if (langStore.ContainsKey(text.text))
                text.text = langStore[text.text];
        }
    }

    #region STATIC AREA

    public static void Load()
    {
        langStore = new Dictionary<string, string>();
        TextAsset asset = null;
        switch (language)
        {
            case SystemLanguage.Russian: asset = Resources.Load("russian") as TextAsset; break;
            default: asset = Resources.Load("english") as TextAsset; break;
        }

        // Lines have the form 'key & value', so '#Exit & Quit\ngame' gives key '#Exit' and a
        // two-line value. A line without '&' throws, and so does a repeated key.
        var rows = asset.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var row in rows)
        {
            var cells = row.Split(new char[] { '&' });
            var left = cells[0].Trim();
            var right = cells[1].Trim().Replace("\\n", "\n");
            langStore.Add(left, right);
        }
    }

    public static string GetString(string key)
    {
        key = "#" + key;
        if (langStore != null)
        {
            if (langStore.ContainsKey(key))
                return langStore[key];
            else
                return "STRING_NOT_FOUND";
        }
        else
            return "LangManager not initialized";
    }

    public static string[] GetTooltips(TickerController.TooltipType type)
    {
        int count = 0;
        // Keys must run from _0 without gaps: if _0, _1 and _3 exist, only two tooltips are
        // returned.
        while (langStore.ContainsKey("#" + type + "_" + count))
            ++count;

        string[] tooltips = new string[count];
        for (int i = 0; i < count; ++i)
            tooltips[i] = GetString(type + "_" + i);

        return tooltips;
    }

    #endregion STATIC AREA
}
