/*
 * Scene component that hands its inspector-set PremiumCase out as its Item.
 */
using UnityEngine;

public class PremiumCasePrefab : ItemPrefab
{
    public PremiumCase _case;

    public override Item item
    {
        get { return _case; }
    }
}
