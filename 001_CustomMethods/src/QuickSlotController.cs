/*
 * Lets the player fill or clear four battle quick slots from the shared item inventory. Show draws
 * the slot icons and opens the panel. A slot button opens the battle inventory for that slot, with
 * BattleItemSelected and BattleItemNotSelected as callbacks, and disables this panel's colliders
 * meanwhile. Slot changes go to the server first and touch the local player data and icons only
 * when the call succeeds.
 */
using UnityEngine;


public class QuickSlotController : MonoBehaviour
{
    public UISprite[] slotIcons;

    private CommonInventoryController quickInventory;

    private System.Action closeDelegate;

    private Camera guiCamera;

    private RaycastHit hit;

    private bool isPopup;

    private UILabel[] slotLabels;

    // Use this for initialization
    void Awake()
    {
        Debug.Log("Awake QuickSlotController");
        // Both lookups need a UICamera-tagged object and an ItemInventory object with a
        // CommonInventoryController already in the scene.
        guiCamera = GameObject.FindGameObjectWithTag( "UICamera" ).camera;
        quickInventory = GameObject.Find( "ItemInventory" ).GetComponent<CommonInventoryController>();
        SetButtonDelegates();
    }

    void OnDestroy()
    {

    }


    // Update is called once per frame
    void Update()
    {
        if ( true == isPopup )
            return;
    }


    void SetButtonDelegates()
    {
        UIEventListener[] buttons = gameObject.GetComponentsInChildren<UIEventListener>( true );

        foreach ( UIEventListener button in buttons ) {
            button.onClick += ButtonDelegate;
        }
    }


    void ButtonDelegate( GameObject obj )
    {
        if ( obj ) {
            int index = 0;

            SoundManager.PlayUISfx( "1_1" );
            // Names other than the four slots and BtnBack leave index at 0.
            switch ( obj.transform.parent.name ) {
                case "BtnBack" :
                    Hide();
                    Debug.Log( "BtnBack" );
                    // BtnBack returns here so the inventory is not opened.
                    return;

                case "BtnSlot1" :
                    index = 0;
                    Debug.Log( "Slot1" );
                    break;

                case "BtnSlot2" :
                    index = 1;
                    Debug.Log( "Slot2" );
                    break;

                case "BtnSlot3" :
                    index = 2;
                    Debug.Log( "Slot3" );
                    break;

                case "BtnSlot4" :
                    index = 3;
                    Debug.Log( "Slot4" );
                    break;
            }
            isPopup = true;

            // The callbacks are assigned on every open, replacing whatever handlers the inventory
            // held before.
            quickInventory.OnItemSelected = BattleItemSelected;
            quickInventory.OnInventoryGoBack = BattleItemNotSelected;
            quickInventory.Show( CommonInventoryController.InventoryType.Battle, index );

            // Every collider under this panel, Back included, stays off until
            // BattleItemNotSelected turns them on.
            EnableButton( this.gameObject, false );

        }
    }


    private void EnableButton( GameObject obj, bool enable )
    {
        // Includes inactive children, so hidden buttons are switched too.
        BoxCollider[] buttons = obj.GetComponentsInChildren<BoxCollider>( true );

        foreach ( BoxCollider button in buttons ) {

            button.enabled = enable;
        }
    }


    void DeSelectItem( int index )
    {
        Player.GetPlayer().UnEquipQuickSlot( index );
        DisplayItemIcons();
        quickInventory.Refresh();
    }

    void BattleItemSelected( ItemProperty itemProperty, int index, int place )
    {

        // A null item means the slot is to be emptied, which the server must confirm before the
        // local slot is cleared.
        if ( itemProperty == null ) {

            NetworkManager.CallWithLoadingProgress<bool>( ( bool success ) => {
                Debug.Log( "success : " + success );
                if ( success ) {
                    Player.GetPlayer().UnEquipQuickSlot( index );
                    DisplayItemIcons();
                    quickInventory.Refresh();
                }
            }, "MydockService.unEquipQuickSlot", index );

            return;
        }



        Debug.Log( "item id " + itemProperty.ID);
        Debug.Log( "item number " + itemProperty.number );
        Debug.Log( "quickslotindex " + index);
        Debug.Log( "inventoryindex " + place );

        Debug.Log( "QuicSlotController itemProperty  : " + itemProperty.Name );




        // On success, the item leaves the inventory, the slot's old entry is cleared, and the new
        // one is stored with its number. On failure, nothing local changes.
        NetworkManager.CallWithLoadingProgress<bool>( ( bool success ) => {
            Debug.Log( "success : " + success );
            if ( success ) {

                Player.GetPlayer().DeleteItem( itemProperty );

                Player.GetPlayer().UnEquipQuickSlot( index );  // 이전 아이템 삭제	
                Player.GetPlayer().AddQuickSlot( itemProperty.ID, index, itemProperty.number );

                DisplayItemIcons();
                quickInventory.Refresh();
            }
        }, "MydockService.setQuickSlot", itemProperty.ID, itemProperty.number, index, place );


    }

    void BattleItemNotSelected()
    {
        Debug.Log( "back" );
        EnableButton( this.gameObject, true );
    }


    void DisplayItemIcons()
    {
        // Expects at least four entries in slotIcons, each with a sibling named Label.
        for ( int i = 0 ; i < 4 ; i++ ) {

            string itemID = Player.GetPlayer().GetQuickSlot( i );

            if ( itemID != null ) {

                Debug.Log( "itemid : " + itemID );

                slotIcons[i].gameObject.SetActive( true );
                UILabel count = slotIcons[i].transform.parent.FindChild( "Label" ).GetComponent<UILabel>();

                // Counts below 2 show no number, so a single item shows only its icon, while a
                // count of 3 shows 3.
                if ( Player.GetPlayer().GetQuickSlotCount( i ) < 2 ) {
                    count.text = string.Empty;
                }
                else
                    count.text = Player.GetPlayer().GetQuickSlotCount( i ).ToString();

                Debug.Log( slotIcons[i].transform.parent.name );

                ItemData data = ItemData.Get( itemID );

                slotIcons[i].spriteName = data.iconName;
            }
            else {
                // An empty slot hides its icon and clears its count.
                Debug.Log( "itemid is null" );
                UILabel count = slotIcons[i].transform.parent.FindChild( "Label" ).GetComponent<UILabel>();
                count.text = string.Empty;

                slotIcons[i].gameObject.SetActive( false );
            }
        }
    }

    public void Show( System.Action closeDelegate )
    {
        // Hide calls this delegate, so Show must run before Hide.
        this.closeDelegate = closeDelegate;
        DisplayItemIcons();
        gameObject.SetActive( true );
    }

    public void Hide()
    {
        gameObject.SetActive( false );
        closeDelegate();
    }

}
