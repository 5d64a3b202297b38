/*
 * Animates a ship selection screen: the camera fades in from a full overlay over one second,
 * leftShip loops along leftShipPath, middleShip shakes once and rightShip shakes in a loop.
 * GotoNext adds the fade overlay again and tweens its amount to zero over one second.
 */
using UnityEngine;

public class GatchaSelectController : MonoBehaviour
{
    public GameObject leftShip;
    public GameObject rightShip;
    public GameObject middleShip;

    void Start()
    {
        iTween.CameraFadeAdd();
        iTween.CameraFadeFrom(1.0f, 1.0f);

        iTween.MoveTo(leftShip, iTween.Hash("time", 2,
                                            "easeType", iTween.EaseType.easeInBounce,
                                            "path", iTweenPath.GetPath("leftShipPath"),
                                            "loopType", iTween.LoopType.loop));
        iTween.ShakePosition(middleShip, new Vector3(0.0f, 6f, 0.0f), 2f);

        iTween.ShakePosition(rightShip, iTween.Hash("time", 3, "amount", new Vector3(3.0f, 3.0f, 0.0f), "loopType", iTween.LoopType.loop));
    }

    void Update()
    {

    }

    void GotoNext()
    {
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(0.0f, 1.0f);
    }
}
