/*
 * Exposes the status text and dash button through a static handle set in Awake.
 */
using UnityEngine;
using TMPro;

public class UIManager : MonoBehaviour
{
    public static UIManager uiMan;
    public GameObject statusText;
    public TextMeshProUGUI statusValue;
    public GameObject dashButton;

    void Awake()
    {
        uiMan = this;
    }
}
