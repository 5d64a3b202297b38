/// <summary>
/// Adds an isFromMe flag, set at construction, to GameFriendInfo's id, name and level.
/// </summary>
public class WaitingFriendInfo : GameFriendInfo
{
    public bool isFromMe;

    public WaitingFriendInfo(int id, string name, int level, bool isFromMe)
        : base(id, name, level)
    {
        this.isFromMe = isFromMe;
    }
}
