using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a child of the prompt prefab and asks what to do with the clicked item.
/// </summary>
public class Prompt : MonoBehaviour
{
    public void Activate(Item item, bool isShop)
    {
        if (isShop) { GetComponent<Text>().text = "Buy " + item.Title + "?"; }
        else { GetComponent<Text>().text = "Use " + item.Title + "?"; }
    }
}
