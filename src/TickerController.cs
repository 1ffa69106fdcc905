/*
 * Runs a scrolling tooltip ticker. At start it loads localized tooltips for each TooltipType,
 * spawns a row of ticker texts off the right edge, waits a second for best-fit font sizes, and
 * then chains the texts so each sits offset after the one before. Each frame only the first ticker
 * moves; the rest follow it, and when the first is fully off the left edge the array rotates so
 * that ticker becomes the last. A ticker crossing back inside the right edge gets a new random
 * tooltip of the current type. SetTooltipType switches the type and animates the right panel's
 * width.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TickerController : MonoBehaviour {

    public static TickerController Instance;
    public float speed;
    public float offset;

    public enum TooltipType
    {
        Tooltip_Main,
        Tooltip_Inventory,
        Tooltip_Outfit,
        Tooltip_Shop,
        Tooltip_Map,
    }
    private const float MOTION_SPEED = 2f;

    private RectTransform transform;
    public RectTransform leftPanel;
    public RectTransform rightPanel;

    public Ticker prefab;
    /// <summary>
    /// Kept in on-screen order: index 0 leads, and Shift moves the one that left the screen to the
    /// end.
    /// </summary>
    public Ticker[] items;

    public int textPrefabCount;

    /// <summary>
    /// Filled synchronously at the top of Start, before the first Update.
    /// </summary>
    private Dictionary<TooltipType, string[]> tooltips;
    private TooltipType type;
    /// <summary>
    /// Index of the tooltip shown last, so the same one is not drawn twice in a row.
    /// </summary>
    private int tooltipId;

    private void Awake()
    {
        Instance = this;

        transform = GetComponent<RectTransform>();
    }

    private IEnumerator Start()
    {
        tooltips = new Dictionary<TooltipType, string[]>()
        {
            { TooltipType.Tooltip_Main, LangManager.GetTooltips(TooltipType.Tooltip_Main) },
            { TooltipType.Tooltip_Inventory, LangManager.GetTooltips(TooltipType.Tooltip_Inventory) },
            { TooltipType.Tooltip_Outfit, LangManager.GetTooltips(TooltipType.Tooltip_Outfit) },
            { TooltipType.Tooltip_Shop, LangManager.GetTooltips(TooltipType.Tooltip_Shop) },
            { TooltipType.Tooltip_Map, LangManager.GetTooltips(TooltipType.Tooltip_Map) }
        };

        items = new Ticker[textPrefabCount];

        rightPanel.sizeDelta = Vector2.right * Screen.height * 0.1f;

        for (int i = 0; i < textPrefabCount; i++)
        {
            Ticker ticker = Instantiate(prefab);
            RectTransform r = ticker.transform;

            r.SetParent(transform);
            r.localScale = Vector3.one;
            r.offsetMin = new Vector2(r.offsetMin.x, 0);
            r.offsetMax = new Vector2(r.offsetMax.x, 0);

            r.anchoredPosition = new Vector3(Screen.width, 0);
            r.SetSiblingIndex(i);

            items[i] = ticker;
        }

        // Update is held off for one second so the texts can lay out and report their best-fit
        // sizes.
        enabled = false;

        yield return new WaitForSeconds(1);

        enabled = true;

        for (int i = 0; i < textPrefabCount; i++)
        {
            Ticker ticker = items[i];
            // The best-fit size becomes the fixed font size. Each later ticker is then placed
            // offset past the previous one's right end: offset 20, with the previous at 100 and
            // width 300, gives 420.
            ticker.tickerText.fontSize = ticker.tickerText.cachedTextGenerator.fontSizeUsedForBestFit;
            if(i > 0)
            {
                ticker.transform.anchoredPosition = new Vector3(offset + items[i - 1].transform.anchoredPosition.x + items[i - 1].transform.sizeDelta.x, 0);
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < textPrefabCount; i++)
        {
            Ticker t = items[i];
            RectTransform r = t.transform;
            bool teleported = false;

            // Records whether the ticker was past the right edge before this frame's placement.
            if (r.anchoredPosition.x > Screen.width)
            {
                teleported = true;
            }
            if (i > 0)
            {
                r.anchoredPosition = new Vector3(offset + items[i - 1].transform.anchoredPosition.x + items[i - 1].transform.sizeDelta.x, 0);
            }
            else
            {
                t.Move(speed);
            }
            // It only counts as arriving if this frame's placement brought it to or inside the
            // right edge, so new text is picked once, as it enters view.
            if (teleported)
            {
                if (r.anchoredPosition.x > Screen.width)
                {
                    teleported = false;
                }
            }
            if(teleported)
            {
                int tooltipId;
                do
                {
                    // Draws again while the index repeats the last shown one, unless the type has
                    // a single tooltip.
                    tooltipId = Random.Range(0, tooltips[type].Length);    
                }
                while (tooltips[type].Length > 1 && tooltipId == this.tooltipId);
                this.tooltipId = tooltipId;
                t.tickerText.text = tooltips[type][this.tooltipId];
            }
            // Once a ticker is fully past the left edge, the order rotates and the loop stops for
            // this frame.
            if (r.anchoredPosition.x < -r.rect.width)
            {
                Shift();
                break;
            }
        }
    }

    /// <summary>
    /// Moves the first ticker to the end one swap at a time, shifting the others forward. The next
    /// Update then places the moved ticker after the last one, off the right edge.
    /// </summary>
    private void Shift()
    {
        for(int i = 0; i < items.Length - 1; i++)
        {
            Ticker t = items[i];
            items[i] = items[i + 1];
            items[i + 1] = t;
        }
    }

    public static void SetTooltipType(TooltipType type, bool wide = true)
    {
        Instance.type = type;

        // The wide form sets the right panel to 10% of screen height, and the other form to 60% of
        // screen width. Each call starts its own animation from the current size.
        if(wide)
            Instance.StartCoroutine(Instance.Motion(Screen.height * 0.1f));
        else
            Instance.StartCoroutine(Instance.Motion(Screen.width * 0.6f));
    }

    private IEnumerator Motion(float x)
    {
        float t = 0;
        Vector2 from = rightPanel.sizeDelta;
        Vector2 to = new Vector2(x, from.y);

        while (true)
        {
            // A MOTION_SPEED of 2 makes the resize take about half a second, and height stays the
            // same since to.y equals from.y.
            t += Time.deltaTime * MOTION_SPEED;
            rightPanel.sizeDelta = new Vector2(Mathf.SmoothStep(from.x, to.x, t), Mathf.SmoothStep(from.y, to.y, t));
            if (t > 1) break;

            yield return new WaitForEndOfFrame();
        }

        yield break;
    }

    public void OnDestroy()
    {
        Instance = null;
    }
}
