/*
 * Binds an Ability component on the same object to its consumable, copying the name, description
 * and icon across.
 */
using Traps;
using UnityEngine;

public class ConsumablePrefab : ItemPrefab
{
    public Consumable consumable;

    public override Item item
    {
        get { return consumable; }
    }
    public override void Start()
    {
        base.Start();
        // Without an Ability component, consumable.ability keeps its serialized value.
        var ability = GetComponent<Ability>();
        if (ability != null)
        {
            consumable.ability = ability;
            ability.name = consumable.name;
            ability.description = consumable.description;
            ability.icon = consumable.icon;
        }
    }
}
