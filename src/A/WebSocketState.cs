/*
 * Two enums: HHV names message kinds valued zero to six, and DOV is byte-backed with values 0, 1,
 * 2, 8, 9 and 10.
 */
namespace A
{
    public enum HHV
    {
        KeepAlive = 0,
        Data = 1,
        Multiple = 2,
        Result = 3,
        Failure = 4,
        MethodCall = 5,
        Progress = 6
    }

    public enum DOV : byte
    {
        I = 0,
        Z = 1,
        BV = 2,
        VV = 8,
        NV = 9,
        FV = 10
    }
}
