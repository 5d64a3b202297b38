/// <summary>
/// Plain per-grade tree data record, tagged for network serialization, with a static lookup.
/// </summary>
[NetSerializable]
public class SocialTreeData 
{
    public int id;
	public int grade;
	public string modelID;
	public int requirementSP;
	public int fruitMaxGrade;
	public int fruitMaxNumber;

	public SocialTreeData()
	{
	}

	/// <summary>
	/// Delegates to GameData; nothing is cached here.
	/// </summary>
	public static SocialTreeData Get(int grade) 
    {
		return GameData.GetSocialTreeData (grade);
	}
}
