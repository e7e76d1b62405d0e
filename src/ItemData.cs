/*
 * Drives one inventory icon's pointer events: a click spawns a Prompt for the item, entering
 * spawns a ToolTip and leaving destroys it, and dragging moves the icon until release snaps it
 * back to the slot recorded in slot. Icons under a shopUI are marked as shop icons at Start and
 * ignore dragging.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemData : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{

    public Item item;
    public int amount;
    public bool isEquiped;
    /// <summary>
    /// Index into Inventory.slots; OnEndDrag always returns the icon to this slot.
    /// </summary>
    public int slot;

    private ToolTip tooltip;

    private Transform originalParent;
    private Inventory inv;

    private Vector2 offset;

    private Prompt prompt;

    private bool isShop;

    // Start is called before the first frame update
    void Start()
    {
        inv = Inventory.inv;
        tooltip = Inventory.inv.toolTip.GetComponent<ToolTip>();
        // Decided once at Start from whether any parent has a shopUI.
        if(GetComponentInParent<shopUI>() != null) { isShop = true; }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        GameObject activePrompt = Instantiate(Inventory.inv.inventoryPrompt, transform.position, Quaternion.Euler(Vector3.zero));
        prompt = activePrompt.GetComponentInChildren<Prompt>();
        prompt.Activate(item, isShop);
        sfxController.sfxCon.SwitchTrack(11, 0.73f);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if(!isShop)
        {
            if (item != null)
            {
                // The offset keeps the grabbed point under the pointer instead of jumping the
                // icon's centre to it.
                offset = eventData.position - new Vector2(transform.position.x, transform.position.y);
                originalParent = transform.parent;
                // Reparents to the slot's parent so the icon is no longer inside the slot while it
                // moves.
                transform.SetParent(transform.parent.parent);
                transform.position = eventData.position - offset;
                // Lets pointer raycasts pass through the icon during the drag; OnEndDrag turns
                // them back on.
                GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isShop)
        {
            if (item != null)
            {
                transform.position = eventData.position - offset;
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!isShop)
        {
            transform.SetParent(inv.slots[slot].transform);
            transform.position = inv.slots[slot].transform.position;
            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A new tooltip is spawned on each pointer enter. Exit removes it again.
        GameObject activeTooltip = Instantiate(Inventory.inv.toolTip, transform.position, Quaternion.Euler(Vector3.zero));
        tooltip = activeTooltip.GetComponentInChildren<ToolTip>();
        tooltip.Activate(item);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (tooltip != null) { Destroy(tooltip.transform.parent.gameObject); }
    }
}
