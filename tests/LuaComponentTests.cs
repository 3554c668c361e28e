using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The Lua components on a GameObject while frames run; Lua's print goes to the log.
/// </summary>
public class LuaComponentTests
{
    [Fact]
    public void CallLuaFunctionAndScriptsFromFileRunTheirLua()
    {
        Harness.ResetWorld();
        var go = new GameObject("lua");
        go.AddComponent<CallLuaFunction>();
        go.AddComponent<ScriptsFromFile>().scriptFile = new TextAsset("print('from file', 6 * 7, '文件')");
        Harness.Frames(1);
        Assert.Contains("I called a lua function!\n42\n", Harness.Log);
        Assert.Contains("from file\t42\t文件\n", Harness.Log);
    }

    [Fact]
    public void LuaCoroutinesPrintsAFibonacciNumberEachSecondOfGameTime()
    {
        Harness.ResetWorld();
        new GameObject("co").AddComponent<LuaCoroutines>();
        Harness.Frames(4, 0.5f);
        Assert.EndsWith("Coroutine started\n0\n1\n", Harness.Log);
        Harness.Frames(12, 1.0f);
        Assert.EndsWith("\n1\n1\n2\n3\n5\n8\n13\n21\n34\n55\nCoroutine ended\nCoroutine has exited.\n", Harness.Log);
        Assert.DoesNotContain("Error", Harness.Log);
    }

    [Fact]
    public void LuaControllerForwardsTheHooksOfItsScript()
    {
        Harness.ResetWorld();
        LuaCreator.CreateLuaState();
        var late = new GameObject("late");
        late.AddComponent<LuaController>().SetLuaScriptPathName("common/game_controller");
        Harness.Frames(2);
        late.SetActive(false);
        late.SetActive(true);
        Object.Destroy(late);
        Assert.Equal(
            "game_controller.setGameObject\tlate (UnityEngine.GameObject)\ngame_controller.start\ngame_controller.update\ngame_controller.lateUpdate\n" +
            "game_controller.onDisable\ngame_controller.onEnable\ngame_controller.onDisable\ngame_controller.onDestroy\n",
            Hooks());

        Harness.ResetWorld();
        LuaCreator.CreateLuaState();
        var early = new GameObject("early");
        early.SetActive(false);
        early.AddComponent<LuaController>().LuaScriptPathName = "common/game_controller";
        early.SetActive(true);
        Assert.Equal("game_controller.setGameObject\tearly (UnityEngine.GameObject)\ngame_controller.awake\ngame_controller.onEnable\n", Hooks());
    }

    /// <summary>The log without the object's hash code that Lua prints after its name.</summary>
    private static string Hooks()
    {
        return Regex.Replace(Harness.Log, @"\): \d+", ")");
    }
}
