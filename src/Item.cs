/*
 * Common fields carried by every shop and inventory item: identity, display text, icon and price.
 */
using UnityEngine;

/*************************************
 * 
 * Base Class for items.
 * 
 *************************************/
public abstract class Item
{
    public int id;
    public string name;
    public string description;
    public Sprite icon;
    public int price;
}
