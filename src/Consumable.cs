/*
 * Item that wraps an Ability and carries a stack count.
 */
using System;

[Serializable]
public class Consumable : Item, IConsumable
{
    private int _count;
    public Ability ability;

    public Consumable()
    {
        
    }
    /// <summary>
    /// count is not copied, so a copy starts at 0, and the Ability reference is shared.
    /// </summary>
    public Consumable(Consumable item)
    {
        id = item.id;
        name = item.name;
        description = item.description;
        icon = item.icon;
        price = item.price;
        ability = item.ability;
    }

    public int count
    {
        get { return _count; }
        set { _count = value; }
    }
}
