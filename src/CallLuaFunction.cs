/*
 * Runs an embedded Lua script once at startup, calls luaFunc with a message, and prints its first
 * result.
 */
using UnityEngine;
using LuaInterface;
using System.Text;

public class CallLuaFunction : MonoBehaviour
{
	string script =
	@"
            function luaFunc(message)
                print(message)
                return 42
            end
        ";

	void Start()
	{
		LuaState lua = new LuaState();
		lua.DoString(Encoding.ASCII.GetBytes(script));

		LuaFunction func = lua.GetFunction("luaFunc");
		object[] results = func.Call(new object[] { "I called a lua function!" } );
		// results[0] holds the script's return value, 42.
		print(results[0]);
		lua.Dispose();
	}

	void Update()
	{

	}
}
