/*
 * Ticks once a second for a fruit sitting under a slot object: it reads that slot's elapsed time
 * from the social tree and asks the tree to grade the fruit up once the time reaches the fruit's
 * maximum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SocialFruit : MonoBehaviour 
{
	public SocialFruitData socialFruit;
	public int currentSlot;
	float maxTime;

	public void Init(SocialFruitData data)
	{
		socialFruit = data;
		StartCoroutine(StartTime());
	}

	/// <summary>
	/// Maps the parent names Slot_1 to Slot_4 onto 1 to 4; any other name keeps the previous value,
	/// which starts at 0.
	/// </summary>
	public int CurrentSlot()
	{
		switch(gameObject.transform.parent.name)
		{
			case "Slot_1":
				currentSlot = 1;
			break;
			case "Slot_2":
				currentSlot = 2;
			break;
			case "Slot_3":
				currentSlot = 3;
			break;
			case "Slot_4":
				currentSlot = 4;
			break;
		}
		return currentSlot;
	}

	IEnumerator StartTime()
	{
		while(true)
		{
			yield return new WaitForSeconds(1.0f);
			CheckGradeUp();
		}
	}

	void CheckGradeUp()
	{
		int slot = CurrentSlot();
		float time = SocialTreeManager.SocialTree().GetTime(slot);
		// A maxTime of 0 means the limit has not been fetched yet; after a grade-up it is fetched
		// again so the next grade's limit applies.
		if (maxTime == 0)
		{
			maxTime = SocialTreeManager.SocialTree().GetFruitMaxTime(slot);
		}
		if (time >= maxTime)
		{
			SocialTreeManager.SocialTree().GradeUpFruit(slot);
			maxTime = SocialTreeManager.SocialTree().GetFruitMaxTime(slot);
		}
	}
}
