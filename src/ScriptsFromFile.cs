/*
 * Runs the assigned text asset once as UTF-8 Lua at startup, then disposes the state.
 */
using UnityEngine;
using LuaInterface;
using System.Text;

public class ScriptsFromFile : MonoBehaviour
{
	public TextAsset scriptFile;

	void Start()
	{
		LuaState lua = new LuaState();
        lua.DoString(Encoding.UTF8.GetBytes(scriptFile.text));
		lua.Dispose();
	}

	void Update()
	{

	}
}
