using UnityEngine;

[NetSerializable]
/// <summary>地域マップ情報</summary>
public class RegionMapData
{
	/*
	 * 地域MAPのID
	 * ="regionid" value="FR"
	 */
	public string id;

	/*
	 * 地域名
	 * ="regionname" value="炎の地域"
	 */
	public string name;
	
	/*
	 * 守護星
	 * ="regionguardianstoneid" value="G001"
	 */
	public string guardianStoneID;

	/*
	 * 配下ステージ
	 * ="regionstageid" value="FR001,FR001-B,FR001-H,FR002,FR002-B,FR002-H,FR003,FR003-H"
	 */
	public string stageIDs;

	/*
	 * 必要結晶数
	 * ="requirementcrystal" value="80"
	 */
	public int requirementCrystal; // 必要結晶数

	/** 配下ステージのIDを取得する */
	public string[] GetStageIDs()
	{
		// For "FR001,FR001-B" this gives two ids. An empty string gives one empty id, so the count
		// is 1, and a null value throws.
		string[] ret = stageIDs.Split(',');
		return ret;
	}
	
	/** 配下ステージの数を返す */
	public int GetStageCount()
	{
		return GetStageIDs().Length;
	}

	/** MAP選択画面の画像パスを生成して返す */
	public string GetTitleImageName()
	{
		// An id of "FR" gives "FR/title_FR".
		return id + "/title_" + this.id;
	}
	
	/** MAP選択画面からリンクが飛んでいるMAP詳細画面の名前 */
	public string GetMapImageName()
	{
		return id + "/map_" + this.id;
	}

	public int GetGuardianPieceCount()
	{
		return GameData.GetQuestCount(id);
	}
}
