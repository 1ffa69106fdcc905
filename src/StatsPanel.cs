/*
 * Fills an item details panel from a Slot. For wearables it shows the description, an optional
 * value and four resist values, with colored differences against a second slot. For other items it
 * shows just the description. The slot shown last is remembered for the trade and remove actions.
 * Each of those first shows a localized confirmation box, and only on confirmation passes the slot
 * to Inventory or MenuEvents, with a loot sound for trades.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsPanel : MonoBehaviour {

    public Text itemDescription;
    public Text itemValue;
    public Text itemPhysResist;
    public Text itemFireResist;
    public Text itemElectricalResist;
    public Text itemChemicalResist;
    public Text[] diffResist;
    public Slot slot;

    /// <summary>
    /// diffResist is indexed in the order physical, thermal, electrical, chemical, and each entry
    /// shows the first slot's resist minus the second slot's.
    /// </summary>
    public void DisplayWearableItem(Slot slot1, Slot slot2 = null)
    {
        if (slot1 == null)
            return;
        
        // The slot is kept for the trade and remove actions below.
        slot = slot1;
        Wearable wearable = slot1.item as Wearable;

        itemDescription.rectTransform.localPosition = Vector3.zero;
        itemDescription.text = wearable.description;

        // itemValue is optional, so panels without a value label still work.
        if (itemValue != null)
            itemValue.text = wearable.value.ToString();
            
        itemPhysResist.text = wearable.physicalResist.ToString();
        itemFireResist.text = wearable.thermalResist.ToString();
        itemElectricalResist.text = wearable.electricalResist.ToString();
        itemChemicalResist.text = wearable.chemicalResist.ToString();

        if (slot2 == null)
            return;
        
        Wearable comparedWearable = slot2.item as Wearable;

        var diffArray = new float[4];
        diffArray[0] = wearable.physicalResist - comparedWearable.physicalResist;
        diffArray[1] = wearable.thermalResist - comparedWearable.thermalResist;
        diffArray[2] = wearable.electricalResist - comparedWearable.electricalResist;
        diffArray[3] = wearable.chemicalResist - comparedWearable.chemicalResist;

        for (int i = 0; i < diffArray.Length; i++)
        {
            // Positive differences are shown in green with a plus sign; e.g. 12 against 8 shows
            // "+4".
            if (diffArray[i] > 0)
            {
				diffResist[i].text = "+" + diffArray[i].ToString();
				diffResist[i].color = Color.green;
				continue;
            }
            
			// Equal resists show "+0" in gray.
			if (diffArray[i] == 0)
			{
				diffResist[i].text = "+" + diffArray[i].ToString();
				diffResist[i].color = Color.gray;
				continue;
			}

            // Negative values carry their own minus sign from ToString; e.g. 5 against 7 shows
            // "-2" in red.
            diffResist[i].text = "" + diffArray[i].ToString();
            diffResist[i].color = Color.red;
        }
    }

    /// <summary>
    /// Shows only the description, which is taken from the item passed in rather than from the
    /// slot.
    /// </summary>
    public void DisplayConsumableItem(Slot slot, Item item)
    {
        this.slot = slot;
        itemDescription.text = item.description;
        itemDescription.rectTransform.localPosition = Vector3.zero;
    }

    public void DisplayPremiumWearableItem(Slot slot)
    {
        this.slot = slot;
        Wearable pwi = slot.item as Wearable;
        itemDescription.text = slot.item.description;
        itemDescription.rectTransform.localPosition = Vector3.zero;
        if (itemValue != null)
            itemValue.text = pwi.value.ToString();
    }

    public void ClearDifference()
    {
        for (int i = 0; i < diffResist.Length; i++)
        {
            diffResist[i].text = string.Empty;
        }
    }

    public void TradeItem()
    {
        // The callback reads the slot field when the box is confirmed, so it acts on whichever
        // slot was displayed last.
        UnityEngine.Events.UnityAction callback
            = delegate
            {
                Inventory.Instance.OnItemTraded(slot);
                MessageBox.Instance.audioSource.PlayOneShot(MessageBox.Instance.picklockLootSound);
            };

        var title = LangManager.GetString("MB_ItemTradeHeader");
        var message = LangManager.GetString("MB_ItemTradeMessage");

        MessageBox.Show(title, message, callback);
    }

    public void TradePremiumItem()
    {
        // Uses the same confirmation as TradeItem, but calls the premium trade handler and plays
        // the cash sound.
        UnityEngine.Events.UnityAction callback =
            delegate
            {
                Inventory.Instance.OnPremiumItemTraded(slot);
                MessageBox.Instance.audioSource.PlayOneShot(MessageBox.Instance.cashLootSound);
            };

        var title = LangManager.GetString("MB_ItemTradeHeader");
        var message = LangManager.GetString("MB_ItemTradeMessage");

        MessageBox.Show(title, message, callback);
    }

    public void RemoveItem()
    {
        // Removal is not done here; confirming raises MenuEvents.OnItemRemoved for the stored
        // slot.
        UnityEngine.Events.UnityAction callback =
            delegate
            {
                MenuEvents.OnItemRemoved(slot);
            };

        var title = LangManager.GetString("MB_ItemRemoveHeader");
        var message = LangManager.GetString("MB_ItemRemoveMessage");

        MessageBox.Show(title, message, callback);
    }
}
