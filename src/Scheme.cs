/*
 * Consumable blueprint item with a chance value and a count. The copy constructor duplicates its
 * shop data but not its count.
 */
using UnityEngine;

[System.Serializable]
public class Scheme : Item, IConsumable
{
    #region Variables
    public float chance;
    public int _count;
    #endregion

    public Scheme(Scheme item)
    {
        id = item.id;
        name = item.name;
        description = item.description;
        icon = item.icon;
        price = item.price;
        chance = item.chance;
    }

    #region Properties
    public int count
    {
        get { return _count; }
        set { _count = value; }
    }
    #endregion


    void Start()
    {
    }
}
