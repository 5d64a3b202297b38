/*
 * Logs the property's HP, then sends CompleteEnchant to the target view controller.
 */
using UnityEngine;

public class EnchantManager  {	
	public EnchantManager(){

	}
	public static void Enchant(EnchantViewController target, ShipProperty property, string itemID){
	
		Debug.Log("enchantItem.EnchantStat " + (float)property.HP);
		target.SendMessage("CompleteEnchant");
	}
}
