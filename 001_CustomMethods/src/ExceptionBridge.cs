/// <summary>
/// Holds a numeric error code and its text as two public fields, marked with the NetSerializable
/// attribute.
/// </summary>
[NetSerializable]
public class ExceptionBridge
{
    public int ErrorCode;
    public string ErrorString;
}
