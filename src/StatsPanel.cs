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

    public void DisplayWearableItem(Slot slot1, Slot slot2 = null)
    {
        if (slot1 == null)
            return;
        
        slot = slot1;
        Wearable _slotItem1 = slot1.item as Wearable;

        itemDescription.rectTransform.localPosition = Vector3.zero;
        itemDescription.text = _slotItem1.description;

        if (itemValue != null)
            itemValue.text = _slotItem1.value.ToString();
            
        itemPhysResist.text = _slotItem1.physicalResist.ToString();
        itemFireResist.text = _slotItem1.thermalResist.ToString();
        itemElectricalResist.text = _slotItem1.electricalResist.ToString();
        itemChemicalResist.text = _slotItem1.chemicalResist.ToString();

        if (slot2 == null)
            return;
        
        Wearable _slotItem2 = slot2.item as Wearable;

        var diffArray = new float[4];
        diffArray[0] = _slotItem1.physicalResist - _slotItem2.physicalResist;
        diffArray[1] = _slotItem1.thermalResist - _slotItem2.thermalResist;
        diffArray[2] = _slotItem1.electricalResist - _slotItem2.electricalResist;
        diffArray[3] = _slotItem1.chemicalResist - _slotItem2.chemicalResist;

        Color GREEN = Color.green;
        Color RED = Color.red;
		Color GRAY = Color.gray;

        for (int i = 0; i < diffArray.Length; i++)
        {
            if (diffArray[i] > 0)
            {
				diffResist[i].text = "+" + diffArray[i].ToString();
				diffResist[i].color = GREEN;
				continue;
            }
            
			if (diffArray[i] == 0)
			{
				diffResist[i].text = "+" + diffArray[i].ToString();
				diffResist[i].color = GRAY;
				continue;
			}

            diffResist[i].text = "" + diffArray[i].ToString();
            diffResist[i].color = RED;
        }
    }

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
