// Stand-in for LuaInterface's LuaState: an NLua state whose print goes to UnityEngine.Debug.Log.
using NLua;

namespace LuaInterface
{
    public class LuaState : Lua
    {
        public LuaState()
        {
            State.Encoding = System.Text.Encoding.UTF8;
            // The C library's print writes to the C stdout; this one joins its arguments as Lua's does.
            RegisterFunction("print", typeof(UnityEngine.Debug).GetMethod("Log", new[] { typeof(object) }));
            DoString(@"
                local log = print
                function print(...)
                    local parts = {}
                    for i = 1, select('#', ...) do
                        parts[i] = tostring((select(i, ...)))
                    end
                    log(table.concat(parts, '\t'))
                end", "print");
        }
    }
}
