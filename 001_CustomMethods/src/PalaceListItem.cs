/*
 * Builds one palace list row for a region. CreateItem instantiates the row prefab, attaches this
 * component, fills its count label and adds a guardian stone model under it. It then hooks the row
 * into the scroll panel so the row can be dragged. UpdateListItem refreshes the stone pieces and
 * the count label.
 */
using UnityEngine;

public class PalaceListItem : MonoBehaviour {

    private GuardianStoneController guardianStoneController;
    private UILabel[] labels;
    private string regionid;
    private float pieceScale;

    private Vector3 targetScale = new Vector3(2.0f, 2.0f, 2.0f);

	public static GameObject CreateItem(string regionid, float scale, UIDraggablePanel draggablePanel)
	{
        GameObject item = ResourceManager.InstantiatePrefab(ResourceManager.ResourceType.PALACE, "QuestListItem");
		PalaceListItem listItem = item.AddComponent<PalaceListItem>();
        // Init must run before CreateGuardianPieces, because that method reads regionid and
        // pieceScale.
        listItem.Init(regionid, scale);
        listItem.CreateGuardianPieces();

        UIDragPanelContents contents = item.GetComponentInChildren<UIDragPanelContents>();
        contents.draggablePanel = draggablePanel;        
		return item;
	}

    public void Init(string regionid, float scale)
    {
        this.regionid = regionid;
        this.pieceScale = scale;

        labels = gameObject.GetComponentsInChildren<UILabel>();
        SettingCountLabel();
    }

    public void CreateGuardianPieces()
    {
        GameObject guardianStoneObject = GuardianStoneController.CreateObject(regionid);
        guardianStoneObject.transform.parent = gameObject.transform;
        // The stone sits 50 units above the row centre at z = -20 and is scaled uniformly by
        // pieceScale, which the palace list sets to 0.5.
        guardianStoneObject.transform.localPosition = new Vector3(0, 50, -20);
        guardianStoneObject.transform.localScale = new Vector3(pieceScale, pieceScale, pieceScale);

        guardianStoneController = guardianStoneObject.GetComponent<GuardianStoneController>();
    }

    public void UpdateListItem()
    {
        guardianStoneController.UpdateGuardianStonePieces();
        SettingCountLabel();
    }

    private void SettingCountLabel()
    {
        foreach (UILabel label in labels) {
            switch (label.name) {
                case "LbCount":
                    label.transform.localScale = new Vector3(28, 28, 1);
                    // Shows the player's stones for the region over the region's total piece
                    // count, for example 3 / 8.
                    label.text = Player.GetPlayer().GetRegionGuardianStone(regionid) + " / " + GameData.GetRegionMapData(regionid).GetGuardianPieceCount();
                    break;
            }
        }
    }
}
