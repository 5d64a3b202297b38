using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Thin static wrapper over native functions linked into the iOS player. Each public method passes
/// its arguments straight through, with no checks or conversion.
/// </summary>
public class AdTracking
{
    /// <summary>
    /// "__Internal" binds to symbols linked statically into the app binary. These calls resolve
    /// only in an iOS build and fail when called anywhere else, including the editor.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _InitWithAccessCode(string code);

    /// <summary>
    /// 初回起動時の計測
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _Virgin(string key, string code, string scheme);

    /// <summary>
    /// 起動にともなう計測
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _Send(string key, string func, string eventType, string eventCode, string memberId);

    /// <summary>
    /// IDトラッキング、ハッシュ化処理処理
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _SetConfig(string deviceId, bool ishash);

    /// <summary>
    /// 広告を流す際に、すでにその先の広告キャンペーンに到達したかを計測
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _Track(string code, string scheme);

    /// <summary>
    /// アクションイベントによる計測
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _EventActionCode(string code, string actionCode);

    /// <summary>
    /// アクションイベントによる計測会員ID付き
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _EventActionCodeMemverId(string code, string actionCode, string memberId);

    /// <summary>
    /// 注文・コース購入（段階別）
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _AddCourse(string code, string courseCode, string memberId);

    /// <summary>
    /// 注文・コース購入（段階別）
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _ChangeCourse(string code, string courseCode, string memberId);

    /// <summary>
    /// 注文・コース購入（段階別）
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _RemoveCourse(string code, string courseCode, string memberId);

    /// <summary>
    /// Scheme計測(独自計測の場合)
    /// </summary>
    [DllImport("__Internal")]
    private static extern void _Exec(string func, string code, string eventType, string eventCode, string memberId, string scheme);


    /// <summary>
    /// "ADFmioで解析処理を行う同一性が確実な値"を取得
    /// 取得順：
    /// 1) OpenUIDD
    /// 2) UDID
    /// 3) UUID
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _GetId();

    /// <summary>
    /// MACアドレスを取得
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _GetMacAddress();

    /// <summary>
    /// UDIDの取得（ハッシュ化の場合）
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _GetUDID();

    /// <summary>
    /// UUIDを取得（ハッシュ化の場合）
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _GetUUID();

    /// <summary>
    /// OpenUUIDを取得（ハッシュ化の場合）
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _GetOpenUDID();


    /// <summary>
    /// iOSのみ 計測プロジェクトコードを指定して 計測設定を行います。
    /// </summary>
    /// <param name="code">プロジェクトコード</param>
    public static string InitWithAccessCode(string code)
    {
        return _InitWithAccessCode(code);
    }

    /// <summary>
    /// 初回起動時の計測
    /// </summary>
    /// <param name="key">Trackingなどでとれるクエリキー</param>
    /// <param name="code">Eコード</param>
    /// <param name="scheme">受け取った変数の値</param>
    public static void Virgin(string key, string code, string scheme)
    {
        _Virgin(key, code, scheme);
    }

    /// <summary>
    /// IDトラッキング、ハッシュ化処理
    /// </summary>
    public static void SetConfig(string deviceId, bool ishash)
    {
        _SetConfig(deviceId, ishash);
    }

    /// <summary>
    /// 広告を流す際に、すでにその先の広告キャンペーンに到達したかを計測
    /// </summary>
    /// <param name="code">Tのプロジェクトコード</param>
    /// <param name="scheme">独自計測の際にscheme指定の場合はschemeが確定しない時点で計測を行うのでnullを渡す。独自計測の際に、直接渡したい場合は値を入れる</param>
    public static void Track(string code, string scheme)
    {
        // A null scheme is passed through unchanged. Per the doc comment above, null is expected
        // when the scheme is not yet known at measurement time.
        _Track(code, scheme);
    }
}
