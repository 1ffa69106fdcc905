/*
 * Shop button for stackable items, where a slider picks the quantity. Each change is reported to
 * the controller, which then resets the limits on the other buttons.
 */
using UnityEngine;

public class ShopButtonConsumable : ShopButton
{
    public UnityEngine.UI.Text countText;
    public UnityEngine.UI.Slider slider;

    protected override void Start()
    {
        base.Start();
        // The initial limit is the number of whole units the balance covers, e.g. 250 / 100 = 2;
        // later limits come from ShopController.
        slider.maxValue = ShopController.Instance.balance / price;
    }

    public void OnValueChanged()
    {
        count = (int)slider.value;
        countText.text = count.ToString();
        // Passing id lets the controller recompute every other button's limit while leaving this
        // one alone.
        ShopController.Instance.OnPaymentChange(id);
    }

    public override void SetMaxValue(int value)
    {
        slider.maxValue = value;
    }

    public override void ResetValue()
    {
        slider.value = 0;
    }
}
