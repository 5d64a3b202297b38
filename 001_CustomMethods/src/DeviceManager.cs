/*
 * Holds per-axis ratios of a 480 by 800 reference resolution to the current screen resolution,
 * computed once when the type initializes.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour
{
    static Vector2 DefaultResolution = new Vector2(480, 800);
    static Vector2 CurrentResolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
    static float ScreenWidthRatio = DefaultResolution.x/CurrentResolution.x;
    static float ScreenHeightRatio = DefaultResolution.y/CurrentResolution.y;
}
