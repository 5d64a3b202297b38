/*
 * Issues HTTP GET requests through Unity's WWW and hands the finished request to exactly one of
 * two callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GKRTermsHTTP : MonoBehaviour {

	private void Start() {
	}

	private void Update() {
	}

	public WWW HttpGet(Action<WWW> onSuccess, Action<WWW> onFailure, string url)
	{
		var www = new WWW(url);
		StartCoroutine(WaitForRequest(www, onSuccess, onFailure));
		return www;
	}

	private IEnumerator WaitForRequest(WWW www, Action<WWW> onSuccess, Action<WWW> onFailure)
	{
		// Yielding the WWW suspends the coroutine until the download finishes, so error is only
		// inspected once the request has completed.
		yield return www;
		
		if(www.error == null)
			onSuccess(www);
		else
			onFailure(www);
	}
}
