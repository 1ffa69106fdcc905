/*
 * Cash reward; Case.Open sets count randomly within its cash range.
 */
using System;
using Traps;

[Serializable]
public class Cash : Item
{
    public int count;
}
