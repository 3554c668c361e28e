using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using GameServer;
using UnityEngine;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the example host does: the engine stand-in's frames, the entrance scene, the
/// game-server stand-in on its loopback ports. The console (Debug.Log and Lua's print) is kept in
/// Log.
/// </summary>
public static class Harness
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-client-tests-" + Environment.ProcessId);
    private static readonly StringWriter _log = new StringWriter();
    // Its writes lock the writer itself, so Log reads under the same lock.
    private static readonly TextWriter _writer = TextWriter.Synchronized(_log);

    [ModuleInitializer]
    internal static void Initialize()
    {
        Directory.CreateDirectory(DataPath);
        EngineHost.PersistentDataPath = DataPath;
        Console.SetOut(_writer);
    }

    public static string Log
    {
        get { lock (_writer) { return _log.ToString(); } }
    }

    /// <summary>
    /// A fresh world: no objects, no singletons, an empty log and, unless kept, an empty data
    /// folder.
    /// </summary>
    public static void ResetWorld(bool keepData = false)
    {
        if (!keepData)
        {
            Directory.Delete(DataPath, true);
            Directory.CreateDirectory(DataPath);
        }
        EngineHost.Reset();
        AndroidDevice.Reset();
        Singleton<ChannelSdkInterface>.Release();
        Singleton<InitializationSystem>.Release();
        Singleton<UabManager>.Release();
        Singleton<NetworkSystem>.Release();
        Singleton<InputSystem>.Release();
        Singleton<QualitySystem>.Release();
        Singleton<ConfigSystem>.Release();
        lock (_writer) { _log.GetStringBuilder().Clear(); }
    }

    public static Server StartServer(Action<ServerSettings> change = null)
    {
        var settings = new ServerSettings();
        if (change != null)
        {
            change(settings);
        }
        var server = new Server(settings);
        server.Start();
        return server;
    }

    /// <summary>
    /// Loads the entrance scene of the example host and runs frames until the login scene is added
    /// or until stops.
    /// </summary>
    public static bool StartGame(Func<bool> until = null)
    {
        Program.RegisterScenes();
        Application.LoadLevel(0);
        return RunUntil(until ?? InLoginScene);
    }

    public static bool InLoginScene()
    {
        return Application.loadedLevelName == "10_Login_Scene";
    }

    /// <summary>
    /// Runs frames of `seconds` game time until the condition holds, letting real time pass for
    /// sockets and HTTP; false when it does not hold within `realSeconds`.
    /// </summary>
    public static bool RunUntil(Func<bool> condition, float seconds = 0.1f, double realSeconds = 20)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > realSeconds)
            {
                return false;
            }
            EngineHost.Frame(seconds);
            Thread.Sleep(2);
        }
        return true;
    }

    public static void Frames(int count, float seconds = 0.1f)
    {
        for (int i = 0; i < count; ++i)
        {
            EngineHost.Frame(seconds);
        }
    }
}
