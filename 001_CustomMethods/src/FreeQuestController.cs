/*
 * Lets the player fill up to four quest requirement slots with items from the shared inventory.
 * Init loads the quest and gives each slot's sprite a requirement id. Update then raycasts taps
 * from the UI camera, and SelectSlot either opens the inventory for an empty slot or returns the
 * placed item to the player. The items array and the slot sprites stay in step: SelectedItem takes
 * one unit from the player and fills both, and emptying a slot gives that unit back. Touch input
 * works only while isTouch is set, by Init or Show, and Hide clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeQuestController : MonoBehaviour {

    public List<GameObject> slots;

    /// <summary>
    /// Holds the item placed in each slot, indexed 0 to 3 as GetSlotIndex maps slot names; null
    /// means the slot is empty.
    /// </summary>
    private ItemProperty[] items;
    private PalaceQuestController palaceQuestController;
    private CommonInventoryController inventory;
    private QuestData quest;

    private bool isTouch = false;

    private RaycastHit hit;
    private Camera uiCamera;

	// Use this for initialization
	void Start ()
    {
        items = new ItemProperty[4];

        uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;

        inventory = GameObject.Find("ItemInventory").GetComponent<CommonInventoryController>();
    }

    // Update is called once per frame
    void Update() {
        // Taps are ignored until Init finds a quest or Show is called.
        if (isTouch == false)
            return;

        Ray ray = uiCamera.ScreenPointToRay(Input.mousePosition);

        // Selection fires when the primary button is released, and only a collider tagged Button
        // counts.
        if (Input.GetMouseButtonUp(0))
        {
            Debug.Log("MouseButtonUp");

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.collider.tag == "Button")
                    SelectSlot(hit.collider.gameObject);
            }
        }
    }

    public void Init(PalaceQuestController palaceQuestController, string questid)
    {
        this.palaceQuestController = palaceQuestController;
        quest = GameData.GetQuestData(questid);

        Debug.Log("quest id : " + (quest != null ? quest.id : null));

        if (quest != null) {
            SettingSprites();
            isTouch = true;
        }
        else
        {
            Debug.Log("quest is null");
        }
    }

    public void Show()
    {
        isTouch = true;
    }

    public void Hide()
    {
        isTouch = false;
    }

    private void SettingSprites()
    {
        Debug.Log("FreeQuestController SettingSprite ");
        Debug.Log("requirementItemCount " + quest.GetRequirementItems().Count);

        int i = 0;

        // The i-th requirement goes into slots[i], so the requirement count must not exceed the
        // length of the slots list.
        foreach (RequiermentItem requirement in quest.GetRequirementItems())
        {
            Debug.Log(requirement.id);
            UISprite sprite = slots[i].GetComponentInChildren<UISprite>();
            // The sprite object's name becomes the requirement id. SelectSlot later passes it to
            // inventory.Show and uses it to restore the requirement sprite.
            sprite.name = requirement.id;
            sprite.spriteName = GameData.GetJewelTypeID(requirement.id);
            i++;
        }
    }

    private void SelectSlot(GameObject go)
    {
        int index = GetSlotIndex(go.name);

        // For an empty slot, the inventory opens in quest mode. The callbacks are rebound on every
        // open so the chosen item comes back to this slot.
        if (items[index] == null)
        {
            palaceQuestController.ShowPopup();

            Debug.Log("type : " + go.GetComponentInChildren<UISprite>().name);
            inventory.OnItemSelected = SelectedItem;
            inventory.OnInventoryGoBack = NotSelectedItem;
            inventory.Show(CommonInventoryController.InventoryType.Quest, index, go.GetComponentInChildren<UISprite>().name);
        }
        else
        {
            // For a filled slot, the placed unit goes back to the player and the slot shows its
            // requirement sprite again.
            Player.GetPlayer().AddItem(items[index].ID, 1);

            UISprite sprite = slots[index].GetComponentInChildren<UISprite>();
            sprite.spriteName = GameData.GetJewelTypeID(sprite.name);
            items[index] = null;
            palaceQuestController.DeSelectItem();
        }
    }

    private int GetSlotIndex(string name)
    {
        // For example, "Slot_3" maps to 2, and any other name maps to slot 0.
        switch (name)
        {
            case "Slot_1":
                return 0;
            case "Slot_2":
                return 1;
            case "Slot_3":
                return 2;
            case "Slot_4":
                return 3;
            default:
                return 0;
        } 
    }

    /// <summary>
    /// A null selection leaves the popup open. Otherwise one unit moves from the player into slot
    /// index, and its icon replaces the requirement sprite.
    /// </summary>
    private void SelectedItem(ItemProperty itemProperty, int index, int place)
    {
        if (itemProperty != null)
        {
            items[index] = itemProperty;

            Player.GetPlayer().DeleteItem(itemProperty.ID, 1);
            DisplayItemIcon(itemProperty, index);
            palaceQuestController.ClosePopup();
        }
    }

    private void NotSelectedItem()
    {
        palaceQuestController.ClosePopup();
    }

    private void DisplayItemIcon(ItemProperty itemProperty, int index)
    {
        UISprite sprite = slots[index].GetComponentInChildren<UISprite>();
        sprite.spriteName = itemProperty.IconName;
    } 

    public ItemProperty[] GetItems()
    {
        return items;
    }

    /// <summary>
    /// Empties the slots without returning the items to the player or resetting the slot sprites.
    /// </summary>
    public void ClearItems()
    {
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = null;
        }
    }
}
