// The host's part of the engine, no more: it builds what the entrance scene holds, registers the
// scenes that the code loads, sets the screen and the data folder, runs frames on the clock and
// hands typed lines to the game as the device's input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Matched against each loaded scene's name to tell when the login scene is up; until then, or
    /// until a device dialog opens, typed lines wait.
    /// </summary>
    private const string LOGIN_SCENE_NAME = "10_Login_Scene";
    /// <summary>
    /// A line is taken on the eleventh ready pass after the last one, as the check is
    /// ++settledFrames &gt; 10; with 15 ms sleeps that is at least about 165 ms.
    /// </summary>
    private const int SETTLE_FRAMES = 10;

    public static void Main(string[] args)
    {
        EngineHost.SetScreen(960, 640);
        // The environment variable wins; otherwise the relative default is resolved against the
        // current working directory.
        var dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("EXAMPLE_DATA_PATH") ?? "example/data");
        EngineHost.PersistentDataPath = dataPath;

        // Registered before Application.LoadLevel(0) below, so loading index 0 finds the entrance
        // builder.
        RegisterScenes();

        bool loginSceneLoaded = false;
        EngineHost.SceneLoaded = (index, name) =>
        {
            Console.WriteLine("[host] scene loaded: " + index + " " + name);
            // The |= keeps the flag true once set, so loading another scene afterwards does not
            // hold input back again.
            loginSceneLoaded |= name == LOGIN_SCENE_NAME;
        };

        var lines = new BlockingCollection<string>();
        // ReadLine blocks, so it runs on its own thread and frames keep going; CompleteAdding at
        // end of input lets the loop see IsCompleted.
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        // A background thread does not keep the process alive, so Main can return while it is
        // still blocked in ReadLine.
        reader.IsBackground = true;
        reader.Start();

        Application.LoadLevel(0);
        // Last printed text per entrance label; a label is printed only when its text changes.
        var shown = new string[3];
        int settledFrames = 0;
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!EngineHost.QuitRequested)
        {
            // Each frame gets the real seconds since the previous one.
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.Frame((float)(now - last));
            last = now;

            // Labels stays null until loading scene 0 runs its builder.
            for (int i = 0; Labels != null && i < Labels.Length; ++i)
            {
                if (Labels[i] && Labels[i].text != shown[i])
                {
                    shown[i] = Labels[i].text;
                    Console.WriteLine("[screen] " + Labels[i].name + ": " + shown[i]);
                }
            }

            // A typed line is taken once the game has had a few frames to answer the last one.
            string command;
            // The && short-circuits, so settledFrames only counts passes where the game is ready;
            // it also keeps counting while no line is queued, so a line typed later is taken at
            // once.
            bool ready = (loginSceneLoaded || AndroidDevice.OpenDialog != null) && ++settledFrames > SETTLE_FRAMES;
            if (ready && lines.TryTake(out command))
            {
                RunCommand(command);
                settledFrames = 0;
            }
            else if (ready && lines.IsCompleted)
            {
                Console.WriteLine("[host] end of input");
                return;
            }
            Thread.Sleep(15);
        }
        Console.WriteLine("[host] Application.Quit");
    }

    /// <summary>
    /// The loading screen's tooltip, current version and latest version labels.
    /// </summary>
    public static UILabel[] Labels;

    public static void RegisterScenes()
    {
        EngineHost.RegisterScene(0, "0_Entrance_Scene", () => Labels = BuildEntranceScene());
        EngineHost.RegisterScene(1, LOGIN_SCENE_NAME, () => { });
    }

    /// <summary>
    /// Scene 0: SceneControl with GameEntranceController, then the loading screen with its
    /// InitializationController pointing at its panels and labels. Returns the labels.
    /// </summary>
    private static UILabel[] BuildEntranceScene()
    {
        var sceneControl = new GameObject("SceneControl");
        sceneControl.SetActive(false);
        // The object is inactive while the component is added, so under Unity's rules its Awake
        // waits for SetActive(true) and sees UiFont already set.
        sceneControl.AddComponent<GameEntranceController>().UiFont = new Font();
        sceneControl.SetActive(true);

        var screen = new GameObject("Initialization");
        var controller = screen.AddComponent<InitializationController>();
        controller.PanelSplash2 = Child(screen, "Panel_Splash2");
        controller.PanelInitialization = Child(screen, "Panel_Initialization");
        Child(controller.PanelInitialization, "Texture_LogoLME").AddComponent<UITexture>();
        controller.LabelTooptip = Child(controller.PanelInitialization, "Label_Tooltip").AddComponent<UILabel>();
        controller.LabelCurrentVersion = Child(controller.PanelInitialization, "Label_CurrentVersion").AddComponent<UILabel>();
        controller.LabelLatestVersion = Child(controller.PanelInitialization, "Label_LatestVersion").AddComponent<UILabel>();
        return new[] { controller.LabelTooptip, controller.LabelCurrentVersion, controller.LabelLatestVersion };
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    private static void RunCommand(string command)
    {
        Console.WriteLine("> " + command);
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        switch (words[0])
        {
            case "back":
                EngineHost.KeyUp(KeyCode.Escape);
                break;
            case "tap":
                // The press gets one 0.05 s frame of its own before the release, so it is seen
                // down before up.
                UICamera.Press(Point(words, 1));
                EngineHost.Frame(0.05f);
                UICamera.Release();
                break;
            case "drag":
                UICamera.Press(Point(words, 1));
                EngineHost.Frame(0.05f);
                UICamera.Move(Point(words, 3));
                EngineHost.Frame(0.05f);
                UICamera.Release();
                break;
            case "pause":
                EngineHost.Pause(true);
                break;
            case "resume":
                EngineHost.Pause(false);
                break;
            case "0":
            case "1":
                // PressDialogButton does nothing when no dialog is open.
                AndroidDevice.PressDialogButton(int.Parse(words[0]));
                break;
            default:
                Console.WriteLine("[host] commands: back, tap X Y, drag X1 Y1 X2 Y2, pause, resume, 1 (OK), 0 (Cancel)");
                break;
        }
    }

    private static Vector2 Point(string[] words, int index)
    {
        return new Vector2(float.Parse(words[index]), float.Parse(words[index + 1]));
    }
}
