/*
 * Scene component that hands its inspector-set Picklock out as its Item.
 */
using UnityEngine;

public class PicklockPrefab : ItemPrefab
{
    public Picklock picklock;

    public override Item item
    {
        get { return picklock; }
    }
}
