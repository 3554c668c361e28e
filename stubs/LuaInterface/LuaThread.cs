// Stand-in for LuaInterface's LuaThread: a Lua coroutine over a function, run with Lua's coroutine library.
using NLua;
using NLua.Exceptions;

namespace LuaInterface
{
    public class LuaThread
    {
        private LuaState _state;
        private object _coroutine;

        public LuaThread(LuaState state, LuaFunction func)
        {
            _state = state;
            _coroutine = _CoroutineFunction("create").Call(func)[0];
        }

        public void Start()
        {
            Resume();
        }

        public void Resume()
        {
            var results = _CoroutineFunction("resume").Call(_coroutine);
            if (!(bool)results[0])
            {
                throw new LuaScriptException(results[1] as string, "LuaThread");
            }
        }

        public bool IsDead()
        {
            return (string)_CoroutineFunction("status").Call(_coroutine)[0] == "dead";
        }

        private LuaFunction _CoroutineFunction(string name)
        {
            return _state.GetFunction("coroutine." + name);
        }
    }
}
