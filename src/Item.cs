using UnityEngine;

/// <summary>
/// One entry of the item database. new Item() is the empty slot, with ID -1.
/// </summary>
public class Item
{
    public int ID = -1;
    public string Title;
    public bool Stackable;
    public int Defense;
    public int Vitality;
    public int Power;
    public Sprite Sprite;
}
