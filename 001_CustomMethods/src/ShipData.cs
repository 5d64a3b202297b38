/*
 * Serializable ship definition that maps its grade and element strings to UI sprite and icon
 * names.
 */
using UnityEngine;

[NetSerializable]
public class ShipData {

	public string id;
	
	private string name;
	public string modelId;
	public string type;
	public string grade;
	public string element;
	public int level;
	public string skill1Id;
	public string skill2Id;


	public ShipData() {
	}

	public static ShipData Get(string id)
	{
		return GameData.GetShipData(id);
	}

	/// <summary>
	/// A grade that matches no case, including null, yields an empty string; GetRankTagSpriteName
	/// behaves the same way.
	/// </summary>
	public string GetRankSpriteName()
	{
		string iconName = string.Empty;
		switch(grade)
		{
			case "rare":
				iconName = "symbol_shipclass_004";
				break;
			case "magic":
				iconName = "symbol_shipclass_003";
				break;
			case "special":
				iconName = "symbol_shipclass_002";
				break;
			case "normal":
				iconName = "symbol_shipclass_001";
				break;
		}
		return iconName;
	}
	
	public string GetRankTagSpriteName()
	{
		string iconName = string.Empty;
		switch(grade)
		{
			case "rare":
				iconName = "symbol_rare";
				break;
			case "magic":
				iconName = "symbol_magic";
				break;
			case "special":
				iconName = "symbol_special";
				break;
			case "normal":
				iconName = "symbol_normal";
				break;
		}
		return iconName;
	}
	
	public string GetListRankPath()
	{
		// A null grade concatenates as empty, giving "list_".
		return "list_" + grade;
	}
	
	/// <summary>
	/// Elements outside the four cases, and null, fall back to "f". For example, element "water"
	/// turns modelId "s01" into "s01_w".
	/// </summary>
	public string GetIconName()
	{
		string elementTail = "f";
		switch(element)
		{
		case "earth":
			elementTail = "e";
			break;
		case "fire":
			elementTail = "f";
			break;
		case "lightning":
			elementTail = "l";
			break;
		case "water":
			elementTail = "w";
			break;
		}
		
		return this.modelId + "_" + elementTail;
	}
}
