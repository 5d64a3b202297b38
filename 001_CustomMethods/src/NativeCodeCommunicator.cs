/*
 * Bridges to native Android code for alert dialogs and one-time alarms. A lazily created singleton
 * persists across scene loads. Awake builds the two Java objects from the current Unity activity,
 * ShowAlert forwards the dialog type as an int, and Callback_AlertWindow acts on a numeric tag
 * string sent back to this object.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class NativeCodeCommunicator : MonoBehaviour {
    /// <summary>
    /// ShowAlert casts these values to int, so their order fixes the numbers 0 to 3 that the Java
    /// side receives.
    /// </summary>
    public enum AlertDialogType
    {
        NONE,
        REVIEW_QUESTION,
        REVIEW_REWARD_CONFIRM,
        APPLICATION_QUIT,
    };
	
	public AndroidJavaObject activityAlarm;
	public AndroidJavaObject activityMain;
	
	[DllImport ("__Internal", EntryPoint="_showAlert")]
	static extern void _showAlert(int tag, string title, string message, string btn1_str, string btn2_str);
	
	
	private static NativeCodeCommunicator instance;
	/// <summary>
	/// Creates a GameObject carrying this component on first access. AddComponent runs Awake at
	/// once, which marks the object to survive scene loads and creates the Java objects.
	/// </summary>
	public static NativeCodeCommunicator Instance
	{
		get
		{
			if (instance == null)
			{
			    instance = (new GameObject("NativeCodeCommunicator")).AddComponent<NativeCodeCommunicator>();
			}
			
			return instance;
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
       	Debug.Log("NativeCodeCommunicator Awake()"); 
		
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");  
		
		activityAlarm = new AndroidJavaObject("com.jalsato.NativeCodeCommunicator.Alarm", new object[1] { activityContext });
		activityMain = new AndroidJavaObject("com.jalsato.NativeCodeCommunicator.AlertDialogCommunicator", new object[1] { activityContext });
		
     	Debug.Log("NativeCodeCommunicator Awake() Android Initionalize.." + activityMain);
	}
	
	public void ShowAlert(AlertDialogType alertType, string title, string message, string btn1_str, string btn2_str)
    {
		Debug.Log("ShowAlert : " + alertType + " , " +GameConfig.reviewUrl);
		
		// A review prompt is skipped when GameConfig has no review URL.
		if(alertType == AlertDialogType.REVIEW_QUESTION && GameConfig.reviewUrl.Equals(string.Empty))
		{
			return;
		}
		
		
		activityMain.Call("showAlert", (int)alertType, title, message, btn1_str, btn2_str);
    }
	
	/// <summary>
	/// Tags 1, 2 and 3 match REVIEW_QUESTION, REVIEW_REWARD_CONFIRM and APPLICATION_QUIT. Tag 1
	/// grants the review bonus, opens the review URL and shows the confirmation alert, 2 only logs,
	/// and 3 quits. Other numbers do nothing, and int.Parse throws on a non-numeric tag.
	/// </summary>
	void Callback_AlertWindow(string tag)
	{
		int index = int.Parse(tag);
		
		Debug.Log("Callback_AlertWindow : " + tag);
		
		if(index == 1)
		{
            
			Player.GetPlayer().AddBonus("review");
			
			Application.OpenURL (GameConfig.reviewUrl);
            Debug.Log("reward gotoReview.....");
			
            Instance.ShowAlert(AlertDialogType.REVIEW_REWARD_CONFIRM, L.GetAlertTitle(), L.T("event.review.finished"), L.GetAlertConfirm(), "");             
			
		}
		else if(index == 2)
        {

            Debug.Log("review reward ok.....");
        
		}
		else if(index == 3)
        {
            Application.Quit();
        }
		
	}
	public void AddNotificationAndroidWithDate(int id, string message, int time)
	{
	    Debug.Log("AddNOtificationAndroidWithDate : " + id + " time : " + time + " message "  + message);	
		
	    // id, message and time go unchanged to the Java setOneTimeAlarm method on the object Awake
	    // created.
	    activityAlarm.Call("setOneTimeAlarm", id, message, time );
	}
}
