/*
 * Stores mini-game gold and high score in PlayerPrefs. Gold is wrapped between two fixed strings
 * and Base64-encoded before saving, and GetGold reverses those steps to recover the number.
 */
using UnityEngine;

public class MiniGamePref {

	static private string key = "samh";
	static private string key2 = "harry";
	
	/*
	 * 게임 내부 골드 저장
	 */	 
	 
	public static void SaveGold(int gold)
	{
		
	
		string gold_log = key + gold.ToString() + key2;
		
		
		var bytes = System.Text.Encoding.UTF8.GetBytes(gold_log);
        string encodedString = System.Convert.ToBase64String(bytes);

		PlayerPrefs.SetString("mini_gold",encodedString);
	}
	
	public static int GetGold()
	{
		
		string log = PlayerPrefs.GetString("mini_gold");		
		
		// PlayerPrefs returns an empty string for a missing key, so a player with no saved gold
		// reads as 0.
		if(log == null || log.Equals(string.Empty))
		{
			return 0;	
		}
		
		byte[] log_byte = System.Convert.FromBase64String(log);
		string log_string = System.Text.Encoding.UTF8.GetString(log_byte);
		
		Debug.Log("pre replace : " + log_string);
		// Example: 150 is saved as the Base64 of "samh150harry". Splitting on 'h' gives "sam",
		// "150" and "arry", so index 1 holds the number.
		string[] split = log_string.Split('h');
		
		Debug.Log("after replace : " + split[1]);
		
		return int.Parse(split[1]);;
	}
	
	/*
	 * 미니게임 Score 저장
	 */
	 
	public static void SaveHighScore(int score)
	{
		PlayerPrefs.SetInt("mini_highscore",score);
	}
	
	
	public static int GetHighScore()
	{
		return PlayerPrefs.GetInt("mini_highscore");
	}
}
