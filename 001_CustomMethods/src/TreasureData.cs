/// <summary>
/// Serializable treasure definition holding model, gold, three item ids and open time; lookup goes
/// through GameData.
/// </summary>
[NetSerializable]
public class TreasureData
{
	public string id;
	public string modelId;
	public int gp;
	public string item1;
	public string item2;
	public string item3;
	public bool lightCrystal;
	public float timeToOpen;

	public static TreasureData GetTreasureData (string treasureId)
	{
		return GameData.GetTreasureData (treasureId);
	}
}
