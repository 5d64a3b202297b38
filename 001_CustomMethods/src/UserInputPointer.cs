/*
 * Turns left mouse presses into raycasts against the scene. Update latches button edges every
 * frame, and FixedUpdate consumes them, raising OnUserInputHitting on each fixed step while the
 * button is held and OnUserInputHit once on release. Before each world ray, a ray through uiCamera
 * is cast, and any hit there cancels the input so clicks on interface elements do not reach the
 * world. The static Pause flag clears all state and suppresses both events.
 */
using UnityEngine;

/*
	UserInput.cs v0.1
	Sept 21, 2013
	This class can be used to handle raycast hits from mouse inputs. 
	eg.     
	userInputPointer.OnUserInputHit += UserInputToMove;
			userInputPointer.mainCamera = mainCamera; 
			userInputPointer.uiCamera = GameObject.Find("UICamera").camera; 
 */
public class UserInputPointer : MonoBehaviour
{
    public static bool Pause { get; set; }

    Vector3 mousePosition;
    Vector3 worldPosition;

    public Camera mainCamera = null;
    public Camera uiCamera = null;

    /// <summary>
    /// mouseDown spans the whole press, while the two latches hold single-frame edges until the
    /// next fixed step reads them.
    /// </summary>
    bool mouseDown = false;
    bool mouseDownLatched = false;
    bool mouseUpLatched = false;

    public event UserInputHitDelegate OnUserInputHit;
    public event UserInputHitDelegate OnUserInputHitting;

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        // Edges are latched here because FixedUpdate may run zero or several times per frame and
        // would miss a one-frame GetMouseButtonDown or GetMouseButtonUp.
        if (Input.GetMouseButtonDown(0))
            mouseDownLatched = true;
        if (Input.GetMouseButtonUp(0))
            mouseUpLatched = true;
    }

    public void ResetState()
    {
        mouseDown = false;
        mouseDownLatched = false;
        mouseUpLatched = false;
    }

	void FixedUpdate()
	{
		if (Pause)
		{
            ResetState();
            return;
		}

        // Copy then clear the latches so each edge is handled by exactly one fixed step.
        bool pressed = mouseDownLatched;
        bool released = mouseUpLatched;
        mouseDownLatched = false;
        mouseUpLatched = false;

        //mouse down holding
        if (pressed)
            mouseDown = true;

        if (mouseDown)
        {
            mousePosition = Input.mousePosition;
            
            if (uiCamera)
            {
                Ray ray1 = uiCamera.ScreenPointToRay(mousePosition);
                // Uses the default layer mask, so colliders on the Ignore Raycast layer, such as
                // primitive VisualField triggers, do not count as interface hits.
                if (Physics.Raycast(ray1))
                {
                    Debug.Log("Mouse down blocked by GUI");
                    // The release latch was already cleared above, so a press cancelled here
                    // raises neither event.
                    mouseDown = false;
                    return;
                }
            }
            else
            {
                Debug.Log("No UICamera found.");
            }

            Ray ray = mainCamera.ScreenPointToRay(mousePosition);

            Debug.DrawRay(mainCamera.transform.position, ray.direction, Color.yellow, 5.0f);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
            {
                if(OnUserInputHitting != null)
                    OnUserInputHitting(hit);
            }
        }

        //mouse up
        if (mouseDown && released)
        {
            // Reached in the same step as the held branch, so a press and release caught together
            // give one OnUserInputHitting and then one OnUserInputHit.
            mouseDown = false;
            mousePosition = Input.mousePosition;
            
            if (uiCamera)
            {
                Ray ray1 = uiCamera.ScreenPointToRay(mousePosition);
                if (Physics.Raycast(ray1))
                {
                    Debug.Log("Mouse up blocked by GUI");
                    // mouseDown is already false, so a release over the interface ends the press
                    // without raising OnUserInputHit.
                    return;
                }
            }

            Ray ray = mainCamera.ScreenPointToRay(mousePosition);

            Debug.DrawRay(mainCamera.transform.position, ray.direction, Color.yellow, 5.0f);

            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity))
            {
                if(OnUserInputHit != null)
                    OnUserInputHit(hit);
            }
        }
	}
}
