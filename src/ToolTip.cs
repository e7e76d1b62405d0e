using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a child of the tooltip prefab and shows an item's title and stats in its Text.
/// </summary>
public class ToolTip : MonoBehaviour
{
    public void Activate(Item item)
    {
        GetComponent<Text>().text = item.Title + "\nDefense: " + item.Defense + "\nVitality: " + item.Vitality + "\nPower: " + item.Power;
    }
}
