/*
 * Keeps one persistent object that listens for the Escape key, which Unity also raises for the
 * Android back button, and answers it with a localized quit confirmation dialog.
 */
using UnityEngine;
/// <summary>
/// 싱글턴 오브젝트로 항상 떠 있는 게임오브젝트  
/// </summary>
public class GlobalUtilManager : MonoBehaviour
{
	private static GlobalUtilManager instance;

	public GlobalUtilManager()
	{
	}

	public static GlobalUtilManager Instance
	{
		get
		{
			// Creates the host GameObject on first access; Awake then keeps it alive across scene
			// loads.
			if (instance == null)
			{
				var obj = new GameObject("GlobalUtilManager");
				instance = obj.AddComponent<GlobalUtilManager>();
			}
			return instance;
		}
	}

	public void Create()
	{

	}

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

	private void Start ()
    {
	
	}
	
	private void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("Escape!!!!!!!!!!");
            NativeCodeCommunicator.Instance.ShowAlert(NativeCodeCommunicator.AlertDialogType.APPLICATION_QUIT, L.GetAlertTitle(), L.GetApplicationQuitMessage(), L.GetAlertYes(), L.GetAlertNo());
        }
	}
}
