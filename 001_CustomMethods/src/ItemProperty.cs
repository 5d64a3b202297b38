/*
 * Pairs a held count with an ItemData and exposes that data's fields as properties. The setters
 * write to the referenced ItemData object, not a copy, so every holder of that same object sees
 * the change. Name and Description are read through ItemData, which resolves them by id.
 */
using UnityEngine;

public class ItemProperty
{
    //アイテムマスターデータ
    ItemData itemData;

	//アイテム所持数
	public int number;

	//Constructor
	public ItemProperty(ItemData itemData)
	{
		this.itemData = itemData;
		// The one-argument form assumes a count of 1. The other form stores the count as given
		// without checks, so zero or negative counts are kept.
		number = 1;
	}
	public ItemProperty(ItemData itemData, int number)
	{
		this.itemData = itemData;
		this.number = number;
	}

    /*getter setter*/
    public string ID {
        // A null itemData makes every property throw NullReferenceException.
        get { return itemData.id;}
        set { itemData.id = value;}
    }
    public string Name {
	    get { return itemData.Name;}
    }
    public string Description {
	    get { return itemData.Description;}
    }
    public int MaxBundle {
        get { return itemData.maxBundle;}
        set { itemData.maxBundle = value;}
    }
    public float CoolTime {
        get { return itemData.coolTime;}
        set { itemData.coolTime = value;}
    }
    public int Level {
        get { return itemData.level;}
        set { itemData.level = value;}
    }
    public int Val{
        get { return itemData.val;}
        set { itemData.val = value;}
    }
    public string IconName{
        get { return itemData.iconName;}
        set { itemData.iconName = value;}
    }
    public string Type{
        get { return itemData.type;}
        set { itemData.type = value;}
    }
    public string ShipRank {
        get { return itemData.shipRank;}
        set { itemData.shipRank = value;}
    }
    public string JewelType {
        get { return itemData.jewelType;}
        set { itemData.jewelType = value;}
    }
    public int JewelRank{
        get { return itemData.jewelRank;}
        set { itemData.jewelRank = value;}
    }
    public string SkillId{
        get { return itemData.skillId;}
        set { itemData.skillId = value;}
    }

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
