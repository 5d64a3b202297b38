/*
 * Holds a lazily created singleton with a fixed list of eleven dock camera positions. The static
 * helpers return one position by index, or the first N positions, where N is the player's total
 * dock page count.
 */
using UnityEngine;
using System.Collections.Generic;

public class DockData
{
	static DockData instance;
	
	Vector3 movingPointOffset = new Vector3 (-9.01146f, 0f, -10.392331f);
	public List<Vector3> cameraMovingPoint ;

	public DockData()
	{
		cameraMovingPoint = new List<Vector3>();
		
		// All of the points share a height of 32.
		cameraMovingPoint.Add(new Vector3(-42,32,13));
		cameraMovingPoint.Add(new Vector3(-51.00565f,32,2.172041f));
		cameraMovingPoint.Add(new Vector3(-54.85467f,32,-10.37701f));
		cameraMovingPoint.Add(new Vector3(-63.80063f,32,-20.69378f));
		
		cameraMovingPoint.Add(new Vector3(-72.55007f,32,-30.78388f));
		cameraMovingPoint.Add(new Vector3(-81.43053f,32,-41.02509f));
		cameraMovingPoint.Add(new Vector3(-90.24547f,32,-51.19074f));
		
		cameraMovingPoint.Add(new Vector3(-99.06042f,32,-61.35639f));
		cameraMovingPoint.Add(new Vector3(-107.9409f,32,-71.59761f));
		cameraMovingPoint.Add(new Vector3(-116.7558f,32,-81.76327f));
		cameraMovingPoint.Add(new Vector3(-125.5053f,32,-91.85336f));

	}




	public static DockData GetInstance()
	{
		if (instance == null) {
			instance = new DockData();
		}
		return instance;
	}

	public static int GetTotalPage()
	{
		return Player.GetPlayer ().GetTotalDockPage ();
	}

	public static Vector3 GetCameraPosition(int index)
	{
		// The index must be from 0 to 10, or the list indexer throws.
		return GetInstance ().cameraMovingPoint [index];
	
	}

	public static List<Vector3> GetCameraPositions()
	{
		List<Vector3> list = new List<Vector3> ();

		// The player is asked for the page count on each pass, and a count above eleven throws
		// once i reaches 11.
		for (int i = 0; i < Player.GetPlayer().GetTotalDockPage(); i++) {
			list.Add(GetInstance().cameraMovingPoint[i]);		
		}
		return list;
	}

}
