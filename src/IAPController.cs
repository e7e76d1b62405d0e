using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class IAPController : MonoBehaviour
{

    public Button adRemoveButton;

    public bool adsRemoved;

    public GameObject adRemovePanel;
    /// <summary>
    /// adsRemoved is only a serialized field here and is not read from storage.
    /// </summary>
    private void Awake() //checks if ads are already removed and takes down the ad revove button
    {
        if(adsRemoved)
        {
            adRemovePanel.SetActive(false);
        }
    }
    public void AdRemoveOnClick()
    {
    }
    /// <summary>
    /// Hides the removal panel on success. Either way, only the status text is changed, without
    /// activating it.
    /// </summary>
    public void PurchaseResults(bool completed)
    {
        if (completed)
        {
            adsRemoved = true;
            adRemovePanel.SetActive(false);
            UIManager.uiMan.statusValue.text = "purchase complete!";
        }
        else
        {
            UIManager.uiMan.statusValue.text = "purchase failed";
        }
    }
}
