/// <summary>
/// Pairs an NPC id with a reputation value, both exposed as settable properties.
/// </summary>
public class Reputation{
	public Reputation(string npcId, int reputation)
	{
		NpcId = npcId;
		Repuatation = reputation;
	}
	public string NpcId{set;get;}
	public int Repuatation{set;get;}
}
