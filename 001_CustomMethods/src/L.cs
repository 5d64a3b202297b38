using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// L.cs 의 약자.
/// 스트링 데이터 및 다국어 처리를 위한 클래스 입니다.
/// </summary>
public class L
{
    #region constructor
    public L() { }
    #endregion
    /// <summary>
    /// Init only acts once. Later calls are ignored even when they pass a different locale.
    /// </summary>
    private static bool initialized = false;
    public static Dictionary<string, string> currentLocaleTable;
    public static string locale = "jp";
    


    public static void Init(string locale)
    {
        if (!initialized)
        {
            // L.locale comes from the Localization object, while the table is chosen by the
            // argument. Callers should pass the same code.
            L.locale = GetLanguageCode();
            L.currentLocaleTable = GameData.GetLocaleData(locale).table;
            initialized = true;
        }
    }

    /// <summary>
    /// Searches the scene for an object named "Localization" on every call. It throws if that
    /// object or its Localization component is missing.
    /// </summary>
    public static string GetLanguageCode()
    {
        return GameObject.Find("Localization").GetComponent<Localization>().startingLanguage;
    }

    /// <summary>
    /// Only "kr" yields Korean. "jp" and any unknown code both get Japanese, and every Get* text
    /// method below follows the same rule.
    /// </summary>
    public static string GetMiniGameGuideText()
    {
        switch (L.GetLanguageCode())
        {
			case "jp" :
				return GameText.guideTextJp;
            case "kr":

                return GameText.guideTextKr;
            default:
                return GameText.guideTextJp;
        }
    }

    public static string GetMiniGameAlertText()
    {
        switch (L.GetLanguageCode())
        {
			case "jp" :
				return GameText.guideAlertJp;
			case "kr":
                return GameText.guideAlertKr;
            default:
                return GameText.guideAlertJp;
        }
    }

    public static string GetMiniGameOverText()
    {
        switch (L.GetLanguageCode())
        {
			case "jp" :
				return GameText.gameOverJp;
			case "kr":
                return GameText.gameOverKr;
            default:
                return GameText.gameOverJp;
        }
    }

    public static string GetReturnToUserText1()
    {
        switch (L.GetLanguageCode())
        {
            case "jp":
                return GameText.returnToUser1Jp;
            case "kr":
                return GameText.returnToUser1Kr;
            default:
                return GameText.returnToUser1Jp;
        }
    }

    public static string GetReturnToUserText2()
    {
        switch (L.GetLanguageCode())
        {
            case "jp":
                return GameText.returnToUser2Jp;
            case "kr":
                return GameText.returnToUser2Kr;
            default:
                return GameText.returnToUser2Jp;
        }
    }

    public static string GetReturnToUserText3()
    {
        switch (L.GetLanguageCode())
        {
            case "jp":
                return GameText.returnToUser3Jp;
            case "kr":
                return GameText.returnToUser3Kr;
            default:
                return GameText.returnToUser3Jp;
        }
    }

    /// <summary>
    /// Gets the stage name.
    /// </summary>
    /// <returns>The stage name.</returns>
    /// <param name="stageID">Stage I.</param>
    public static string StageName(string stageID)
    {
        // Key form is "stage.<id>.name". A missing key is returned as the raw key text by T.
        return L.T("stage."+stageID+".name");
    }

    /// <summary>
    /// Gets the ship name.
    /// </summary>
    /// <returns>The ship name.</returns>
    /// <param name="shipID">Ship I.</param>
    public static string ShipName(string shipID)
    {
        return L.T("ship."+shipID+".name");
    }

    /// <summary>
    /// 상점 NPC 다국어
    /// </summary>
    /// <returns></returns>
    public static string NPCShop()
    {
        return L.T("msg.shop.npc.1");
    }

    /// <summary>
    /// 궁전 NPC 다국어
    /// </summary>
    /// <returns></returns>
    public static string NPCPalace()
    {
        return L.T("msg.palace.npc.1");
    }

    /// <summary>
    /// 가챠 제목 다국어
    /// </summary>
    /// <returns></returns>
    public static string GachaNotice()
    {
        return L.T("msg.gocha.notice.1");
    }

    /// <summary>
    /// 가챠 개요
    /// </summary>
    /// <returns></returns>
    public static string GachaWarning()
    {
        return L.T("msg.gacha.warning.desc");
    }

    /// <summary>
    /// Gets the shortage popup message.
    /// </summary>
    /// <returns>The shortage popup message.</returns>
    public static string PopupGPShortage()
    {
        return L.T("popup.general.gold");
    }

    public static string PopupSPShortage()
    {
        return L.T("popup.general.sp");
    }

    public static string PopupMCShortage()
    {
        return L.T("popup.general.galreviacoin");
    }

    /// <summary>
    /// Popups ms.
    /// </summary>
    /// <returns>The ms.</returns>
    public static string PopupMCMore()
    {
        return L.T("popup.general.galreviacoin.more");
    }

    public static string PopupAddFriend()
    {
        return L.T("popup.friend.addfriend");
    }

    public static string PopupDeleteFriend()
    {
        return L.T("popup.friend.deletefriend");
    }
    /// <summary>
    /// Gets the popup message.
    /// 파라메터 값에 따라 String의 값이 변동
    /// </summary>
    /// <returns>The popup message.</returns>
    public static string Popup(params string[] values)
    {
        // Joins values with dots, so Popup("general", "gold") looks up "popup.general.gold". With
        // no values the key is "popup.".
        Debug.Log(L.T("popup." + String.Join(".", values)));
        return L.T("popup." + String.Join(".", values));
    }

    /// <summary>
    /// {0} , {1} 로 된 string 텍스트 send를 values 에 대입해 주는 함수 
    /// </summary>
    /// <param name="text"></param>
    /// <param name="values"></param>
    /// <returns></returns>
    public static string Replace(string text, params string[] values)
    {
        // Substitutes in index order, so Replace("{0} got {1}", "A", "3") gives "A got 3".
        // Placeholders past values.Length stay as they are. A value that itself contains a later
        // placeholder such as "{1}" is also replaced.
        for (var i = 0; i < values.Length; i++)
        {
            text = text.Replace("{" + i + "}", values[i]);
        }
        return text;
    }

    /// <summary>
    /// Gets the item name.
    /// </summary>
    /// <returns>The item name.</returns>
    /// <param name="id">Identifier.</param>
    public static string ItemName(string id)
    {
        return L.T("item." + id + ".name");
    }

    /// <summary>
    /// Gets the item desc.
    /// </summary>
    /// <returns>The item desc.</returns>
    /// <param name="id">Identifier.</param>
    public static string ItemDesc(string id)
    {
        return L.T("item." + id + ".desc");
    }

    /// <summary>
    /// Gets the skill name.
    /// </summary>
    /// <returns>The skill name.</returns>
    /// <param name="id">Identifier.</param>
    public static string SkillName(string id)
    {
        return L.T("skill." + id + ".name");
    }

    /// <summary>
    /// Gets the skill desc.
    /// </summary>
    /// <returns>The skill desc.</returns>
    /// <param name="id">Identifier.</param>
    public static string SkillDesc(string id)
    {
        return L.T("skill." + id + ".desc");
    }

    /// <summary>
    /// Gets the monster name.
    /// </summary>
    /// <returns>The monster name.</returns>
    /// <param name="id">Identifier.</param>
    public static string MonsterName(string id,string element)
    {
        // Key form is "monster.<id>_<element>.name", so id "5" and element "fire" give
        // "monster.5_fire.name".
        return L.T("monster." + id +"_"+ element+ ".name");
    }

    /// <summary>
    /// Gets the monster desc.
    /// </summary>
    /// <returns>The monster desc.</returns>
    /// <param name="id">Identifier.</param>
    public static string MonsterDesc(string id,string element)
    {
        return L.T("monster." + id +"_"+element+ ".desc");
    }

    /// <summary>
    /// Gets the quest name.
    /// </summary>
    /// <returns>The quest name.</returns>
    /// <param name="id">Identifier.</param>
    public static string QuestName(string id)
    {
        return L.T("msg.quest." + id + ".name");
    }   
	
	public static string RandomQuestName(string regionID)
	{
		// An "f" follows the region ID, so region "3" looks up "msg.quest.quest_3f.name".
		return L.T("msg.quest.quest_" + regionID + "f.name");
	}   

    /// <summary>
    /// Ts the specified key.
    /// 
    /// </summary>
    /// <returns>The t.</returns>
    /// <param name="key">Key.</param>
    public static string T(string key)
    {
        // Init must run first; otherwise currentLocaleTable is null and ContainsKey throws. A
        // missing key shows the key text itself instead of failing.
        object result = key;
        if (L.currentLocaleTable.ContainsKey(key))
        {
            result = L.currentLocaleTable[key]; 
        }

        // Every "$" turns into a line break, so a translated string cannot show a literal dollar
        // sign.
        return  ((string)result).Replace("$", "\n");
    }

	/// <summary>
	/// Gets the alert title.
	/// </summary>
	/// <returns>The alert title.</returns>
	public static string GetAlertTitle()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.alertTitleJp;
			case "kr":
				return GameText.alertTitleKr;
			default:
				return GameText.alertTitleJp;
		}
	}

	/// <summary>
	/// Gets the review message.
	/// </summary>
	/// <returns>The review message.</returns>
	public static string GetReviewMessage()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.reviewMessageJp;
			case "kr":
				return GameText.reviewMessageKr;
			default:
				return GameText.reviewMessageJp;
		}
	}

	/// <summary>
	/// Gets the alert yes.
	/// </summary>
	/// <returns>The alert yes.</returns>
	public static string GetAlertYes()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.alertYesJp;
			case "kr":
				return GameText.alertYesKr;
			default:
				return GameText.alertYesJp;
		}
	}
	
	/// <summary>
	/// Gets the alert no.
	/// </summary>
	/// <returns>The alert no.</returns>
	public static string GetAlertNo()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.alertNoJp;
			case "kr":
				return GameText.alertNoKr;
			default:
				return GameText.alertNoJp;
		}
	}

	/// <summary>
	/// Gets the alert confirm.
	/// </summary>
	/// <returns>The alert confirm.</returns>
	public static string GetAlertConfirm()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.alertConfirmJp;
			case "kr":
				return GameText.alertConfirmKr;
			default:
				return GameText.alertConfirmJp;
		}
	}
	
	/// <summary>
	/// Gets the reward message.
	/// </summary>
	/// <returns>The reward message.</returns>
	public static string GetRewardMessage()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.rewardMessageJp;
			case "kr":
				return GameText.rewardMessageKr;
			default:
				return GameText.rewardMessageJp;
		}
	}

	/// <summary>
	/// Gets the application quit message.
	/// </summary>
	/// <returns>The application quit message.</returns>
	public static string GetApplicationQuitMessage()
	{
		switch (L.GetLanguageCode())
		{
			case "jp":
				return GameText.applicationQuitMessageJp;
			case "kr":
				return GameText.applicationQuitMessageKr;
			default:
				return GameText.applicationQuitMessageJp;
		}
	}
}
