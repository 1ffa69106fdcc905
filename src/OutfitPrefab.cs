/*
 * Scene component that hands its inspector-set Outfit out as its Item.
 */
using UnityEngine;

public class OutfitPrefab : ItemPrefab
{
    public Outfit outfit;

    public override Item item
    {
        get { return outfit; }
    }
}
