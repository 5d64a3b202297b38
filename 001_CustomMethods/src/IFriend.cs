/*
 * Base component for friend entries that subclasses fill through SettingInfo and Refresh.
 */
using UnityEngine;

public class IFriend : MonoBehaviour {


	public delegate void VoidDelegate(string type );
	public VoidDelegate OnValueChange;

	protected GameFriendInfo info;

	public virtual void SettingInfo( GameFriendInfo info){}

	public virtual void Refresh(){}

}
