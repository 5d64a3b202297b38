/*
 * Holds one friend entry for the friend lists: a player ID, display name, level, picture and
 * flags. The ID-based constructors mark the entry as a gamer, while the constructors that take
 * isGamer leave playerID at 0 and take a picture and an optional gid instead.
 */
using UnityEngine;

public class GameFriendInfo
{

    /// <summary>
    /// Stays 0 for entries built by the constructors that take isGamer; UserId and PlayerID both
    /// return this same value.
    /// </summary>
    protected long playerID = 0; 

    public string name = null; // 이름 
    public int level = 0; // 친구의 레벨 

    public ShipProperty shipProperty; 
    public bool isGamer; // 게이머 여부 
    public long time; 
    public long sweepTime = 0;

    public Texture2D image; // 이미지 
    public string gid;

    public GameFriendInfo(long playerID)
    {
        this.playerID = playerID;
        isGamer = true; 
    }

    public GameFriendInfo(long playerID, string name, int level)
    {
        this.playerID = playerID;
        Debug.Log("GameFriendInfo name : " + name);
        this.name = name;
        this.level = level;
        isGamer = true; 
    }

    public GameFriendInfo(bool isGamer, string name, Texture2D picture, int level)
    {
        this.isGamer = isGamer;
        this.name = name;
        this.level = level;
        this.image = picture;
    }

    public GameFriendInfo(bool isGamer, string name, Texture2D picture, int level, string gid)
    {
        this.isGamer = isGamer;
        this.name = name;
        this.level = level;
        this.image = picture;
        this.gid = gid;
    }

    /// <summary>
    /// Leaves level at 0 and image null, so the entry carries only a name and the gamer flag.
    /// </summary>
    public GameFriendInfo(bool isGamer, string name)
    {
        this.isGamer = isGamer;
        this.name = name;
        this.level = 0;
        this.image = null; 
    }

    public long UserId()
    {
        return playerID; 
    }

    public long PlayerID()
    {
        return playerID; 
    }

}
