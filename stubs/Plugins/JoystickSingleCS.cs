// Stand-in for the joystick plug-in: the game only names the type of a field it never uses.
using UnityEngine;

public class JoystickSingleCS : MonoBehaviour
{
}
