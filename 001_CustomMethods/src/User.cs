/// <summary>
/// Serializable user account holding an id, name and player id, with only the name exposed.
/// </summary>
[NetSerializable]
public class User 
{
	private long id;
	private string name;
	private long playerID;
	
	public User() {
	}
	
	public string Name
	{
		get{ return name; }
		set{ name = value; }
	}
}
