/*
 * Scene component exposing one Item; on Start it replaces the item's name and description with
 * localized strings.
 */
using UnityEngine;

public abstract class ItemPrefab : MonoBehaviour
{
    public abstract Item item { get; }

    public virtual void Start()
    {
        item.name = LangManager.GetString(this.name);
        item.description = LangManager.GetString(this.name + "_Description");
    }
}
