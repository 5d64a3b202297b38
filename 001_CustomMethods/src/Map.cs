/*
 * Plain data holders for map screens. They describe maps, collectible map items with a collected
 * flag, protection stones that group their pieces, and required item id and count pairs; RareItem
 * adds nothing to MapItem.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>地図用クラス</summary>
public class Map
{
	public string id;
	public string name;
	public string description;
}

/// <summary>地図用クラス</summary>
public class MapItem
{
	private string	name;
	
	private string 	discription;
	
	private bool	isCollected;

	public MapItem()
	{
	}

	public string Name
	{
		get { return this.name; }
		set { this.name = value; }
	}

	public string Discription
	{
		get { return this.discription; }
		set { this.discription = value; }
	}

	public bool IsCollected
	{
		get { return this.isCollected; }
		set { this.isCollected = value; }
	}
}

/// <summary>守護地のかけら用クラス</summary>
public class ProtectionPiece
{
	public string id;
	public string name;
	public string description;
}

/// <summary>守護地の石用クラス</summary>
public class ProtectionStone
{
	public string id;
	/// <summary>
	/// The list is not created here, so it stays null until assigned.
	/// </summary>
	public List<ProtectionPiece> pieces;
	public string name;
	public string description;
}
	
/// <summary>レアアイテム用クラス</summary>
public class RareItem : MapItem
{
}

/// <summary>要求アイテム用クラス</summary>
public class RequiermentItem
{
	public string id;
	public int number;
}
