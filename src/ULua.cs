using System.Collections.Generic;
using LuaInterface;

/// <summary>
/// The game's Lua state, and RequireLua, which Lua calls too: it runs the Lua script at a path once
/// and keeps its first result, as require does.
/// </summary>
public static class ULua
{
    private static LuaState _luaState;
    private static readonly Dictionary<string, object> _results = new Dictionary<string, object>();

    /// <summary>
    /// A new state starts with no script loaded.
    /// </summary>
    public static LuaState LuaState
    {
        get { return _luaState; }
        set
        {
            _luaState = value;
            _results.Clear();
        }
    }

    [NLua.LuaMember]
    public static object RequireLua(string path)
    {
        object result;
        if (!_results.TryGetValue(path, out result))
        {
            var results = _luaState.DoString(AssetLoader.LoadText(path), path);
            result = results != null && results.Length > 0 ? results[0] : null;
            _results[path] = result;
        }
        return result;
    }
}
