using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// この ClassはAStoreで駆動します。
/// </summary>
public class Reward {

    /// <summary>
    /// wall初期化をします。   
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _InitWithProxySetDelegate();
    /// <summary>
    /// wall初期化をします。
    /// </summary>
    public static string InitWithProxySetDelegate() { return _InitWithProxySetDelegate(); }
}
