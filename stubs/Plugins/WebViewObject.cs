// Stand-in for the unity-webview plug-in: no page is shown; the URL and visibility are kept, and the
// page's messages to the game arrive through CallFromJS.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> callback;
	public string url;
	public bool visibility;

	public void Init(Action<string> cb)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		this.url = url;
	}

	// Deliberately inert: there is no page to run script in or to lay out.
	public void EvaluateJS(string js)
	{
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
	}

	// A message from the page's script (Unity.call(msg) in unity-webview), given to the Init callback.
	public void CallFromJS(string message)
	{
		if (callback != null)
			callback(message);
	}
}
