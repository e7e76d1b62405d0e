/*
 * Stores the item ID that ItemSetup hands a pickup.
 */
using UnityEngine;

public class itemPickup : MonoBehaviour
{
    public int itemID;

    public void ItemSetup(int id)
    {
        itemID = id;
    }
}
