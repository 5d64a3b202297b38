/*
 * Serializable record of a friend link between two player IDs, with times, one player's ship,
 * level, name, guest ID and an acceptance flag.
 */
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

[NetSerializable]
/// <summary>フレンドデータ</summary> 
public class FriendRelation
{
	public long id		=  0;
	
	public long leftPlayerID	=  0;
	
	public long rightPlayerID	=  0;
	
	public long time		=  0;
	
	public ShipProperty shipProperty;
	
	public int playerLevel		=  0;
	
	public string playerName;

	/* ゲストID */
	public string gid;

	public bool accepted  = false;

	public long sweepTime	=  0;
}
