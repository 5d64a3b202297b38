/*
 * Shows or hides a selection object for a button. SetState stores Select or Normal and applies it;
 * pressing always shows the object, and releasing applies the stored state again. isUnLock returns
 * true only in the Select state.
 */
using UnityEngine;

public class WorldButton : MonoBehaviour {

    public GameObject objSelect;

    public enum ButtonState { Select, Normal }


    /// <summary>
    /// Defaults to Select, the enum's first member, until SetState is called.
    /// </summary>
    ButtonState currentState;

    void Awake()
    {
    }

    public void SetState(ButtonState state)
    {
        currentState = state;

        ChangeState();
    }

    void ChangeState()
    {
        switch (currentState)
        {
            case ButtonState.Normal: objSelect.active = false; break;
            case ButtonState.Select: objSelect.active = true; break;
        }
    }

    public bool isUnLock()
    {
        if (currentState == ButtonState.Select)
        {
            return true;
        }
        return false;
    }

    public void OnPressed()
    {
        objSelect.active = true;
        Debug.Log("OnPressed");
    }

    public void OnReleased()
    {
        ChangeState();
        Debug.Log("OnReleased");
    }
}
