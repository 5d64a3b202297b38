/*
 * Holds global static settings shared across the game (store target, friend-visit state, URLs,
 * credential strings) and helpers that rescale values laid out for a 640x960 base screen to the
 * current screen, with fixed factors for a 720x1280 screen.
 */
using UnityEngine;

public enum TargetStoreTypes
{
	APPSTORE,
	PLAYSTORE,
	YANDEX,
	WEBSITE,
	/// <summary>
	/// GOOGLEPLAY has the same underlying value as PLAYSTORE, so the two compare equal.
	/// </summary>
	GOOGLEPLAY = PLAYSTORE,
	TSTORE
};

public class GameConfig 
{
    public static bool loadingFriend = false;
    public static long friendIDToVisit = 0;
    public static string updateUrl = string.Empty;
    public static string reviewUrl = string.Empty;
    public static bool jalsatoSandBox = false;
    public static string jalsatoConsumerKey = string.Empty;
    public static string jalsatoConsumerSecret = string.Empty;
    public static string JALSATO_APP_ID = string.Empty;
    public static TargetStoreTypes currentStore = TargetStoreTypes.APPSTORE;

    public static bool showReviewBonusPopup = false;

	// iPhone4 screen
	public static int iphone4ScreenWidth = 640;
	public static int iphone4Screenheight = 960;
	
	// Legacy Resolution
	public static int baseScreenWidth = iphone4ScreenWidth;
	public static int baseScreenHeight = iphone4Screenheight;

	/// <summary>
	/// True only for exactly 640 wide by 1136 tall, so a 1136x640 landscape screen returns false.
	/// </summary>
	public static bool IsIPhone5()
	{
		if(Screen.height.Equals(1136))
		{
			if(Screen.width.Equals(640))
			{
				return true;
			}
		}
		
		return false;
	}
	
	//Convert a value to camera's width ( Old Resolution convert to New Resolution )
	public static float ConvertValueBySceenWidth(float input)
	{
		// A 720x1280 screen skips proportional scaling and uses a fixed 2.3, where the
		// proportional width factor would be 720/640 = 1.125.
		if(Screen.height.Equals(1280))
		{
			if(Screen.width.Equals(720))
			{
				float magnification = 2.3f;
				Debug.Log("Galaxy note 2 input : " + input * magnification);
				return input *= magnification;
			}
		}
		
		// The expression is evaluated in float, left to right. For example, input 100 on a
		// 1080-wide screen gives 100 * 1080 / 640 = 168.75.
		return input * Screen.width/baseScreenWidth;
	}
	
	//Convert a value to camera's height ( Old Resolution convert to New Resolution )
	public static float ConvertValueBySceenHeight(float input)
	{
		if(Screen.height.Equals(1280))
		{
			if(Screen.width.Equals(720))
			{
				float magnification = 2.5f;
				Debug.Log("Galaxy note 2 input : " + input * magnification);
				return input *= magnification;
			}
		}
	
		return input * Screen.height/baseScreenHeight;
	}
}
