using UnityEngine;
using TMPro;

/// <summary>
/// A popup number; the spawner sets its fields, and it shows them on its first frame.
/// </summary>
public class floatingNumbers : MonoBehaviour
{
    public int damageNumber;
    public string optionalText;
    public TextMeshProUGUI displayNumber;

    void Start()
    {
        displayNumber.text = damageNumber + optionalText;
    }
}
