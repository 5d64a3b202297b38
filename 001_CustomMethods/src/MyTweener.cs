/*
 * Wraps iTween.PunchScale with an elastic punch of 0.2 on x and y over 0.9 seconds.
 */
using UnityEngine;
using System.Collections;

public class MyTweener
{
	public static void MainUIJutting(GameObject obj, GameObject target, string onComplete)
	{
		Hashtable hashtable = new Hashtable();
		
		hashtable.Add("amount",new Vector3(0.2f,0.2f,1f));
        hashtable.Add("time", 0.9f);
		hashtable.Add("easetype", "easeOutElastic");
		
		// The completion message is set only when a name is given; iTween then calls that method
		// by name on target.
		if(onComplete != null)
		{
			hashtable.Add("oncompletetarget",target);
			hashtable.Add("oncomplete", onComplete);
		}
		
		iTween.PunchScale(obj, hashtable);
	}
}
