/*
 * Scales the box to x by y when the scene starts, so two inspector values set the panel's size.
 */
using UnityEngine;



public class DialogController : MonoBehaviour {
    public GameObject box;
    public int x = 200;
    public int y = 200;


    void Start () {
        // Set panel size.
        box.transform.localScale = new Vector3(x, y, 1);
    }

    void Update () {

	}
}
