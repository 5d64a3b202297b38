/*
 * Plain public-field holder for a supporter's identity, cost, level, ship data id and friend info.
 */
using UnityEngine;

public class Supporter
{
    public string id;
    public string name;
    public long playerID;
    public int cost;
    public int level;
    public string type;
    public string shipDataID;
    public GameFriendInfo freindInfo;


    public Supporter()
	{
    }
}
