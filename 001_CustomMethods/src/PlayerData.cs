/*
 * Serializable player record; Get looks one up by id through GameData.
 */
using UnityEngine;

[NetSerializable]
public class PlayerData
{
	public long id;
	public int level;
	public int xp;
	public int energy;
	
	public PlayerData() {
	}
	
	public static PlayerData Get(long id)
	{
		return GameData.GetPlayerData(id);
	}
}
