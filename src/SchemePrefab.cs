/*
 * Hands its Scheme out as the Item; Start runs only the base localization.
 */
using UnityEngine;

public class SchemePrefab : ItemPrefab
{
    public Scheme scheme;

    public override Item item
    {
        get { return scheme; }
    }

    public override void Start()
    {
        base.Start();
    }
}
