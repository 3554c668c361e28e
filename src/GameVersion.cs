/*
 * Reads the version text and turns its dotted major.minor.revision form into one comparable
 * integer code.
 */
using System;

public class GameVersion
{
    #region Constants
    public const string VERSION_FILE_PATH_NAME = "V";
    public const string FORCE_REINSTALL_VERSION_FILE_NAME = "VRI";
    #endregion  // Constants

    #region Properties

    public string VersionString { get; private set; }
    public int VersionCode { get; private set; }

    #endregion  // Properties

    #region Life Cycle

    /// <summary>
    /// Chains to the string constructor with the text loaded from the resource named by
    /// VERSION_FILE_PATH_NAME.
    /// </summary>
    public GameVersion() : this(AssetLoader.LoadText(VERSION_FILE_PATH_NAME))
    {
    }

    public GameVersion(string versionString)
    {
        DebugEx.Assert(!String.IsNullOrEmpty(versionString), @"V.txt is empty or does NOT exist!");

        VersionString = versionString;

        string[] fragments = VersionString.Split('.');
        int major = fragments.Length > 0 ? Convert.ToInt32(fragments[0]) : 0;
        int minor = fragments.Length > 1 ? Convert.ToInt32(fragments[1]) : 0;
        DebugEx.Assert(minor < 100);
        int revision = fragments.Length > 2 ? Convert.ToInt32(fragments[2]) : 0;
        DebugEx.Assert(revision < 100);
        // Example: "1.2.3" gives 10000 + 200 + 3 = 10203, and "2" gives 20000. Minor and revision
        // must stay below 100 so they cannot spill into the next field.
        VersionCode = major * 10000 + minor * 100 + revision;
    }

    #endregion  // Life Cycle
}
