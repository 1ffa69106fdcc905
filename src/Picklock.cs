/*
 * Item carrying a picklock count, serializable so it can be set in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Picklock : Item
{
    public int count;
}
