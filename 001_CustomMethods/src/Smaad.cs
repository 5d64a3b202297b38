/*
 * Exposes natively linked functions as public static methods, each passing its arguments straight
 * through to one native function and returning its string result where there is one.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Smaad
{
    /// <summary>
    /// __Internal binds to functions linked into the app binary itself, as on iOS, so each call
    /// needs the native side built into the player.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _Init();
    [DllImport("__Internal")]
    private static extern string _InitWithFlag(bool flag);
    [DllImport("__Internal")]
    private static extern void _SetRedirectUrl(string key, string url, string appid, string appleStoreId);
    [DllImport("__Internal")]
    private static extern void _SetRedirectScheme(string key, string scheme, string appid, string appleStoreId);
    [DllImport("__Internal")]
    private static extern void _doConv(string key);
    [DllImport("__Internal")]
    private static extern void _doConvWithAlert(string key, string title, string message);
    [DllImport("__Internal")]
    private static extern void _ReportLTV1();
    [DllImport("__Internal")]
    private static extern void _ReportLTV2();
    [DllImport("__Internal")]
    private static extern void _ReportWithdrawal();


    /// <summary>
    /// Each wrapper adds no checks; arguments, including nulls, reach the native code unchanged.
    /// </summary>
    public static string Init() { return _Init(); }
    public static string InitWithFlag(bool flag) { return _InitWithFlag(flag); }
    public static void SetRedirectUrl(string key, string url, string appid, string appleStoreId) { _SetRedirectUrl(key, url, appid, appleStoreId); }
    public static void SetRedirectScheme(string key, string scheme, string appid, string appleStoreId) { _SetRedirectScheme(key, scheme, appid, appleStoreId); }
    /// <summary>
    /// The public names differ in case from the native entry points, which keep the lowercase do
    /// prefix.
    /// </summary>
    public static void DoConv(string key) { _doConv(key); }
    public static void DoConvWithAlert(string key, string title, string message) { _doConvWithAlert(key, title, message); }
    public static void ReportLTV1() { _ReportLTV1(); }
    public static void ReportLTV2() { _ReportLTV2(); }
    public static void ReportWithdrawal() { _ReportWithdrawal(); }
}
