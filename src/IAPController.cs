using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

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
        Store.Buy("remove_ads", PurchaseResults);
    }
    /// <summary>
    /// Hides the removal panel on success. Either way, the status text is shown with the result.
    /// </summary>
    public void PurchaseResults(bool completed)
    {
        UIManager.uiMan.statusText.SetActive(true);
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
