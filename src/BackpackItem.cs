/*
 * One backpack slot that holds its item and ability and shows the icon, a count and a radial
 * cooldown fill. Cooldown progress advances in a coroutine that runs on Player.Instance, and only
 * while the game is unpaused. The fill is redrawn, and a finished cooldown is cleared, only when
 * the Pause event fires with pause set to true. The slot subscribes to GameEvents.Pause in Start
 * and unsubscribes in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackpackItem : MonoBehaviour
{
    /// <summary>
    /// Hides Component.transform with the RectTransform that Awake caches.
    /// </summary>
    [HideInInspector]
    public RectTransform transform;
    [HideInInspector]
    public Item item;
    [HideInInspector]
    public Ability ability;
    [HideInInspector]
    public int abilityIndex;
    [HideInInspector]
    public BackpackControl backpack;
    public Image icon;
    public Image fill;
    public Text count;
    public Toggle toggle;

    float progress;
    public bool onCooldown;
    private Coroutine coroutine;

    public void OnDestroy()
    {
        GameEvents.Pause -= OnPause;
    }

    public void Awake()
    {
        transform = GetComponent<RectTransform>();
    }

    public void Start()
    {
        // Width scales with screen height: a 1080-pixel screen gives 1080 * 0.2 - 14 = 202.
        GetComponent<LayoutElement>().minWidth = Screen.height * 0.2f - 14;
        GameEvents.Pause += OnPause;
    }

    public void Use()
    {
        if (item is Consumable)
        {
            var c = item as Consumable;
            c.count--;
            // At zero, the item leaves Inventory.backpack, but the slot stays until a pause finds
            // its cooldown finished.
            if (c.count == 0)
                Inventory.backpack.Remove(item);
            count.text = c.count.ToString();
        }

        StartCooldown();
    }

    /// <summary>
    /// Also called directly by BackpackControl for shared cooldowns; zeroing progress restarts a
    /// cooldown already under way.
    /// </summary>
    public void StartCooldown()
    {
        fill.fillAmount = 1;
        onCooldown = true;
        progress = 0f;
    }

    private void OnPause(bool pause, Transform t)
    {
        if (pause)
        {
            if (coroutine != null && Player.Instance != null)
                Player.Instance.StopCoroutine(coroutine);

            if (onCooldown)
            {
                fill.fillAmount = 1 - progress;
                // Progress is exactly 1 only after the clamp in Cooldown, so that is the finished
                // state.
                if (progress == 1)
                {
                    onCooldown = false;
                    if (item is Consumable && (item as Consumable).count == 0)
                        backpack.RemoveItem(this);
                }
            }
        }
        else if (Player.Instance != null && onCooldown)
        {
            coroutine = Player.Instance.StartCoroutine( Cooldown() );
        }
    }

    IEnumerator Cooldown()
    {
        while (true)
        {
            // For example, a 5-second cooldown at 60 frames per second adds about 0.0033 per
            // frame, which takes roughly 300 frames.
            progress += Time.deltaTime / ability.cooldown;

            if (progress > 1)
            {
                progress = 1;
                break;
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
