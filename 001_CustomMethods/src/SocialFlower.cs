/*
 * Network-serializable record of a flower between two players, with an acceptance flag, time and
 * world position.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

[NetSerializable]
public class SocialFlower : System.Object 
{
	public long id;
	public long leftPlayerID;
	public long rightPlayerID;
	public long time;
	public bool accepted;
	public float x;
	public float y;
	public float z;

	public Vector3 GetPosition()
	{
		return new Vector3(x, y, z);
	}
}
