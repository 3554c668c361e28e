/*
 * Tests typed config values stored through PlayerPrefs, the quality level that is applied and
 * brought back, string tables read from Resources or from a pack file under the data path, and
 * version and checksum parsing. Each test begins with Harness.ResetWorld; passing true is used
 * where the test then expects values saved before the reset to be read back by fresh instances.
 * FreshStrings exists only to empty the static string table before a pack is read.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Config and quality over PlayerPrefs, and the data read from Resources or from a pack.
/// </summary>
public class DataTests
{
    [Fact]
    public void ConfigValuesAreTypedAndSurviveAReload()
    {
        Harness.ResetWorld();
        var config = new ConfigSystem();
        // Unset items give an empty string, or else the default passed in: -1 for the int and true
        // for the bool.
        Assert.Equal("", config.GetString(ConfigItem.Account_ChannelUID));
        Assert.Equal(-1, config.GetInt(ConfigItem.Effect_QualityLevel, -1));
        Assert.True(config.GetBool(ConfigItem.Effect_EnableAudio, true));
        config.SetString(ConfigItem.Account_ChannelUID, "u 1");
        config.SetInt(ConfigItem.Effect_QualityLevel, 1);
        config.SetBool(ConfigItem.Effect_EnableAudio, false);
        config.SetFloat(ConfigItem.Effect_BgMusicVolume, 0.25f);
        Assert.DoesNotContain("Error", Harness.Log);

        Harness.ResetWorld(true);
        // A new instance after the reset, so the values below have to come from storage and not
        // from the old object.
        config = new ConfigSystem();
        Assert.Equal("u 1", config.GetString(ConfigItem.Account_ChannelUID));
        Assert.Equal(1, config.GetInt(ConfigItem.Effect_QualityLevel));
        Assert.False(config.GetBool(ConfigItem.Effect_EnableAudio, true));
        // The bool is stored as the int 0 under the item's own name, so the default 9 is not
        // returned.
        Assert.Equal(0, PlayerPrefs.GetInt("Effect_EnableAudio", 9));
        Assert.Equal(0.25f, config.GetFloat(ConfigItem.Effect_BgMusicVolume));
        Assert.DoesNotContain("Error", Harness.Log);

        // Reading a bool item as an int, and writing the Dummy item, are each expected to log one
        // assertion failure: splitting on the message gives three pieces, so two hits.
        config.GetInt(ConfigItem.Effect_EnableAudio);
        config.SetString(ConfigItem.Dummy, "x");
        Assert.Equal(2, Harness.Log.Split("Error: Assertion failed!").Length - 1);
    }

    [Fact]
    public void QualityLevelIsAppliedStoredAndUsedAtTheNextStart()
    {
        Harness.ResetWorld();
        // Cleared first so that the 30 checked below must come from the QualitySystem constructor.
        Application.targetFrameRate = -1;
        var quality = new QualitySystem();
        // The default High level is expected to give 30 frames per second and engine quality index
        // 1.
        Assert.Equal(QualityLevel.High, quality.CurrentQualityLevel);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(1, QualitySettings.GetQualityLevel());

        quality.SetQualityLevel(QualityLevel.Low);
        // Count is not a real level: an error is logged and Low, engine index 0, stays in force.
        quality.SetQualityLevel(QualityLevel.Count);
        Assert.Contains("Error: Quality level is not supported!", Harness.Log);
        Assert.Equal(QualityLevel.Low, quality.CurrentQualityLevel);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        Harness.ResetWorld(true);
        // A fresh instance after a reset that keeps saved data starts at the stored Low level.
        Assert.Equal(QualityLevel.Low, new QualitySystem().CurrentQualityLevel);
    }

    [Fact]
    public void StringsVersionAndChannelAreReadFromResources()
    {
        Harness.ResetWorld();
        StringsData.Initialize();
        Assert.Equal("正在连接服务器", StringsData.InitializationSystem.GetValue("ConnectingServer"));
        Assert.Equal("资源更新失败，请检查网络后重新启动游戏。", StringsData.NetworkSystem.GetValue("UpdateUabFailed"));
        // A key that does not exist reads as "N/A" rather than null.
        Assert.Equal("N/A", StringsData.NetworkSystem.GetValue("Nope"));
        Assert.Equal(10000, new GameVersion().VersionCode);
        var channel = new ChannelInfo();
        Assert.Equal(100, channel.ChannelId);
        Assert.Equal("http://127.0.0.1:18080/", channel.EntranceBaseUrl);
        Assert.Equal("com.lorrerel.lme.dev", channel.BundleId);
    }

    [Fact]
    public void StringsFromAPackSplitOnTabsAndMissingCategoriesAreEmpty()
    {
        Harness.ResetWorld();
        // The table is static, so earlier tests' categories are dropped and the pack below becomes
        // the only source.
        FreshStrings.Clear();
        var pack = Path.Combine(Harness.DataPath, "U", "Strings.uab");
        Directory.CreateDirectory(Path.GetDirectoryName(pack));
        // A category line, then tab-separated entries: A's value is expected as "one\ntwo\tx", so
        // the empty fields after the key are skipped, "[]" becomes a line break and a later tab
        // stays in the value; B's line gives "".
        File.WriteAllText(pack, "InitializationSystem\n\tA\t\t\tone[]two\tx\n\n\t\tB\t\n");
        StringsData.Initialize();
        var strings = StringsData.InitializationSystem;
        var network = StringsData.NetworkSystem;
        // The categories taken before the pack is deleted are checked after initialising again, so
        // they are expected to keep the pack's values.
        File.Delete(pack);
        StringsData.Initialize();
        Assert.Equal("one\ntwo\tx", strings.GetValue("A"));
        Assert.Equal("", strings.GetValue("B"));
        Assert.Empty(network);
        // The pack has no NetworkSystem category, so that category is empty and an error names it,
        // with no assertion failure.
        Assert.Contains("Error: Strings category \"NetworkSystem\" is NOT existed!", Harness.Log);
        Assert.DoesNotContain("Assertion", Harness.Log);
    }

    [Fact]
    public void VersionsAndChecksumsFollowTheirFormats()
    {
        // Major, minor and trivial are weighted 10000, 100 and 1: "1.2.3" gives 10203, and a bare
        // "2" counts as 20000.
        Assert.Equal(10203, new GameVersion("1.2.3").VersionCode);
        Assert.Equal(20000, new GameVersion("2").VersionCode);
        uint major, minor, trivial;
        Assert.True(VersionHelper.SplitVersionInfo("12.3.4", out major, out minor, out trivial));
        Assert.Equal(new uint[] { 12, 3, 4 }, new[] { major, minor, trivial });
        // A minor part of 10 is rejected while a major part of 12 is accepted, and a rejected
        // string leaves all three outs at 0.
        Assert.False(VersionHelper.SplitVersionInfo("1.10.2", out major, out minor, out trivial));
        Assert.Equal(new uint[] { 0, 0, 0 }, new[] { major, minor, trivial });
        Assert.False(VersionHelper.SplitVersionInfo("1.2", out major, out minor, out trivial));
        // The lowercase hex MD5 digest of "abc".
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5Sum.Calc("abc"));
    }

    /// <summary>The string table is static: start from no categories.</summary>
    private class FreshStrings : StringsData
    {
        public static void Clear()
        {
            // _data is the shared static table, reachable here only through the subclass.
            _data.Clear();
        }
    }
}
