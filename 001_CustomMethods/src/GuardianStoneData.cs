using UnityEngine;
using System.Collections;

[NetSerializable]
/// <summary>守護石ピースデータ</summary>
public class GuardianStonePieceData
{
	/*
	 * ID
	 * ="guardianstonepieceid" value="GS001-1"
	 */
	public string id;

	/*
	 * 名前
	 * ="guardianstonepiecename" value="fire_crystal"
	 */
	public string name;
}

[NetSerializable]
/// <summary>守護石データ</summary>
public class GuardianStoneData
{
	/*
	 * ID
	 * ="guardianstoneid" value="GS001"
	 */
	public string id;

	/*
	 * 子ピースのデータ
	 * ="guardianstonepieceid" value="GS001-1;GS001-2;GS001-3"
	 */
	public string pieceIDs;

	/*
	 * 名前
	 * ="guardianstonename" value="fire_crystal"
	 */
	public string name;

	/* 守護石データリスト */
	private static Hashtable guardianStones;

	/*ゲームデータ GuardianStoneData*/
	public GuardianStoneData ()
	{
		// Each new instance replaces the single static table shared by every instance.
		guardianStones = new Hashtable();
	}
}
