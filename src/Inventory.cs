/*
 * Keeps a fixed 12-slot inventory as two parallel lists: items holds each slot's Item and slots
 * holds its UI object, both indexed by slot number. AddItem and RemoveItem fetch items from the
 * ItemDatabase on the same GameObject and keep the list, the icon object and its amount text in
 * step. EquipItem toggles an "E" marker in that same text and applies or removes the item's stats
 * on the player. Start must run first, since it sets the static inv that ItemData and
 * gameEventManager read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Start; other scripts reach the inventory only through it.
    /// </summary>
    public static Inventory inv;

    private GameObject inventoryPanel;
    private GameObject slotPanel;
    private ItemDatabase database;
    public GameObject inventorySlot;
    public GameObject inventoryItem;
    public GameObject inventoryPrompt;

    private Animator anim;
    private bool invToggle;
    /// <summary>
    /// Holds the ID of the most recent equip, or -1 after an unequip; several items can still carry
    /// the "E" marker at once.
    /// </summary>
    public int prevEquipItemID;
    

    public GameObject toolTip;

    public int slotAmount;
    public List<Item> items = new List<Item>();
    public List<GameObject> slots = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        inv = this;
        database = GetComponent<ItemDatabase>();

        // Overrides any inspector value, so both lists always hold 12 entries.
        slotAmount = 12;

        inventoryPanel = GameObject.Find("Inventory Panel");
        slotPanel = inventoryPanel.transform.Find("Slot Panel").gameObject;
        for (int i = 0; i < slotAmount; i++)
        {
            // Each slot starts with a fresh Item; the rest of the class treats an Item with ID -1
            // as an empty slot.
            items.Add(new Item());
            slots.Add(Instantiate(inventorySlot));
            // The Slot id matches the list index, which ItemData.slot also uses to find its home
            // slot.
            slots[i].GetComponent<Slot>().id = i;
            slots[i].transform.SetParent(slotPanel.transform);
            slots[i].transform.localScale = new Vector3(1f, 1f, 1f);
        }

        anim = GetComponent<Animator>();
    }

    public void AddItem(int id)
    {
        Item itemToAdd = database.FetchItemByID(id); // item in the list of database.item
        // A stackable item already held grows its first matching slot; anything else, including a
        // second copy of a non-stackable item, takes the first empty slot.
        if (itemToAdd.Stackable && CheckIfItemIsInInventory(itemToAdd))
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ID == id)
                {
                    // The slot's first child is the icon and the icon's first child is its amount
                    // text. Example: adding stackable ID 4 twice leaves one slot with amount 2 and
                    // text "2".
                    ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>();
                    data.amount++;
                    data.transform.GetChild(0).GetComponent<Text>().text = data.amount.ToString();
                    break;
                }
            }
        }
        else
        {
            // If no slot has ID -1 the loop ends and the item is not added.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].ID == -1)
                {
                    items[i] = itemToAdd;
                    GameObject itemObject = Instantiate(inventoryItem);
                    itemObject.GetComponent<ItemData>().item = itemToAdd;
                    itemObject.GetComponent<ItemData>().amount = 1;
                    itemObject.GetComponent<ItemData>().slot = i;

                    itemObject.transform.SetParent(slots[i].transform);
                    itemObject.GetComponent<Image>().sprite = itemToAdd.Sprite;
                    itemObject.transform.position = Vector2.zero;
                    itemObject.transform.localPosition = new Vector3(0f, 0f);
                    itemObject.name = itemToAdd.Title;
                    itemObject.transform.localScale = new Vector3(1f, 1f, 1f);

                    break;
                }
            }
        }
    }
    public bool CheckIfItemIsInInventory(Item item)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == item.ID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes one unit from the first slot with this ID; at 0 the slot is reset to a new Item and
    /// its icon destroyed. An ID not held does nothing.
    /// </summary>
    public void RemoveItem(int id)
    {
        Item itemToRemove = database.FetchItemByID(id); // item in the list of database.item
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == id)
            {
                ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>();
                data.amount--;
                data.transform.GetChild(0).GetComponent<Text>().text = data.amount.ToString();
                if (data.amount == 0)
                {
                    data.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                    items[i] = new Item();
                    Destroy(slots[i].GetComponentInChildren<ItemData>().gameObject); // removes one item bouceup this deletes the icon
                }
                break;
            }
        }
    }
    /// <summary>
    /// Equipped state lives only in the amount text: true when the first slot with this ID shows
    /// "E", false otherwise or when the ID is not held.
    /// </summary>
    public bool EquipmentCheck(int id)
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == id)
            {
                ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>(); //has to be child 0 for amount text to correct
                if (data.transform.GetChild(0).GetComponent<Text>().text == "E")
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Toggles equip on the first slot with this ID. Equipping adds Defense to armor, Power to
    /// damageBonus and Vitality to both max and current health; unequipping subtracts them.
    /// </summary>
    public void EquipItem(int id)
    {
        Item itemToEquip = database.FetchItemByID(id); // item in the list of database.item
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i].ID == id)
            {
                ItemData data = slots[i].transform.GetChild(0).GetComponent<ItemData>(); //has to be child 0 for amount text to correct
                if (!EquipmentCheck(id))
                {
                    data.transform.GetChild(0).GetComponent<Text>().text = "E";
                    prevEquipItemID = id; // remembers the last equipped item
                    playerStats.pStats.armor += itemToEquip.Defense; // adds value iof equippeditems to player damage reduction
                    playerHealthController.hp.playerMaxHealth += itemToEquip.Vitality;
                    playerHealthController.hp.playerCurrentHealth += itemToEquip.Vitality;
                    playerStats.pStats.damageBonus += itemToEquip.Power; // bonus damage added
                }
                else
                {
                    data.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                    prevEquipItemID = -1; // nothing equipped
                    playerStats.pStats.armor -= itemToEquip.Defense;
                    playerHealthController.hp.playerMaxHealth -= itemToEquip.Vitality;
                    playerStats.pStats.damageBonus -= itemToEquip.Power;
                    // Current health drops only if it stays above 0. Example: current 5 with
                    // Vitality 10 leaves current at 5 while max drops by 10.
                    if (playerHealthController.hp.playerCurrentHealth - itemToEquip.Vitality > 0)
                    {
                        playerHealthController.hp.playerCurrentHealth -= itemToEquip.Vitality;
                    }
                }
                break;
            }
        }
    }
    public void InventoryToggle()
    {
        if (!invToggle)
        {
            anim.Play("inventoryOpen");
            invToggle = true;
        }
        else
        {
            anim.Play("inventoryClose");
            // Closing also destroys the parent of one ToolTip found in the scene, so an open
            // tooltip does not outlive the panel.
            if (FindObjectOfType<ToolTip>() != null)
            {
                Destroy(FindObjectOfType<ToolTip>().transform.parent.gameObject);
            }
            invToggle = false;
        }
    }
}
