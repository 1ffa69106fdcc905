/*
 * Shop button for single-purchase items, where a toggle marks the item for buying. Toggling it on
 * is refused when the remaining balance cannot cover one unit.
 */
using UnityEngine;

public class ShopButtonWearable : ShopButton
{
    public UnityEngine.UI.Toggle toggle;
    public bool available;

    protected override void Start()
    {
        base.Start();

        // Integer division gives true only when the balance covers at least one price; e.g. 90 /
        // 100 = 0, so the item is unavailable.
        available = ShopController.Instance.balance / price >= 1;
    }

    public void OnValueChanged(bool isOn)
    {
        // Turning on an unaffordable item is undone, and setting isOn back makes the toggle report
        // the change again as off.
        if (isOn && !available)
        {
            toggle.isOn = false;
            return;
        }

        // The count is only 0 or 1, so this button adds at most one price to the payment.
        count = isOn ? 1 : 0;
        ShopController.Instance.OnPaymentChange(id);
    }

    public override void SetMaxValue(int value)
    {
        available = value >= 1;
    }    

    public override void ResetValue()
    {
        toggle.isOn = false;
    }
}
