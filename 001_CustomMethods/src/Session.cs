/*
 * Serializable holder of a session's ID, key and sequence number; ID and key are settable, while
 * Sequence only has a getter.
 */
using System.Xml.Serialization;

[NetSerializable]
public class Session
{
	private string _id;
	private string sessionKey;
	private int sequence;
	public Session()
	{
	}
	public string ID
	{
		get { return _id; }
		set { _id = value; }
	}
	public string SessionKey
	{
		get { return sessionKey; }
		set { sessionKey = value; }
	}
	
	public int Sequence
	{
	    get
	    {
	        return sequence;
	    }
	}
	
}
