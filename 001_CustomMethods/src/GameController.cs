/*
 * Static tuning values shared by other code: screen scale factors against a 640x960 reference,
 * ship and boss stats, and a fire-button flag.
 */
using UnityEngine;


public static class GameController {
	
	/// <summary>
	/// Static initializers run once, on first access, so these ratios do not follow later
	/// resolution changes.
	/// </summary>
	public static float WidthScale = Screen.width / 640f;
	public static float HeighScale = Screen.height / 960f;

	public static string Order = "bbbbb";
	public static float[] ShipHPs = {525f, 840f, 450f};
	public static float[] ShipAPs = {123f, 70f, 90f};
	public static float[] ShipReloads = {0.5f, 6f, 5f};
	public static float BossHP = 250f;
	public static float BossSpeed = 20f;
	public static float BossReload = 4.5f;
	public static float BossAP = 115f;

	public static bool fireButtonEnabled  = true;
}
