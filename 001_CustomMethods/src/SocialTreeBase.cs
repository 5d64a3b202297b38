/*
 * Makes sure the scene shows the model for the current social tree grade. If no object named
 * SocialTree_<grade> exists, it clears the children of SocialTree/Tree and instantiates the
 * grade's model there at local origin. It names the new object so later calls find it and skip the
 * rebuild. A subclass must set currentSocialTree before calling.
 */
using System;
using UnityEngine;

public class SocialTreeBase
{
	protected SocialTreeData currentSocialTree;
	
	protected void InstantiateTreePrefab ()
	{
		Debug.Log ("Find SocialTree_" + currentSocialTree.grade);
		GameObject found = GameObject.Find ("SocialTree_" + currentSocialTree.grade);
		if (found == null) {
			Debug.Log ("Not Found SocialTree_" + currentSocialTree.grade);
			GameObject parent = GameObject.Find ("SocialTree").transform.FindChild ("Tree").gameObject;
			foreach (Transform child in parent.transform) {
				UnityEngine.Object.Destroy (child.gameObject);
			}
			
			GameObject objSlot = ResourceManager.InstantiatePrefab (ResourceManager.ResourceType.SOCIALTREE, currentSocialTree.modelID);
			objSlot.name = "SocialTree_" + currentSocialTree.grade;
			objSlot.transform.parent = parent.transform;
			objSlot.transform.localPosition = Vector3.zero;
		} else {
			Debug.Log ("Found SocialTree_" + currentSocialTree.grade);
		}
	}
}
