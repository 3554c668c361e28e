/// <summary>
/// Splits an "X.Y.Z" version into three unsigned numbers. It returns false and logs an error unless
/// there are exactly three parts and the second and third parts are each one character. On failure
/// all outputs stay 0. Example: "2.3.7" gives 2, 3, 7, while "2.10.1" is rejected.
/// </summary>
public static class VersionHelper
{
    public static bool SplitVersionInfo(string version, out uint majorVersion, out uint minorVersion, out uint trivialVersion)
    {
        majorVersion = 0;
        minorVersion = 0;
        trivialVersion = 0;

        string[] splits = version.Split('.');
        if (splits.Length != 3)
        {
            DebugEx.LogError("Version is NOT in format as 'X.X.X'!");
            return false;
        }
        
        if (splits[1].Length != 1 || splits[2].Length != 1)
        {
            DebugEx.LogError("Minor version and trivial version should be both within [0, 9]!");
            return false;
        }

        majorVersion = System.Convert.ToUInt32(splits[0]);
        minorVersion = System.Convert.ToUInt32(splits[1]);
        trivialVersion = System.Convert.ToUInt32(splits[2]);

        return true;
    }
}
