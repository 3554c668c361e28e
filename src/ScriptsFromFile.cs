using UnityEngine;
using LuaInterface;
using System.Text;

public class ScriptsFromFile : MonoBehaviour
{
	public TextAsset scriptFile;

	void Start()
	{
		LuaState lua = new LuaState();
        // ASCII encoding turns any non-ASCII character in the asset into '?' before running.
        lua.DoString(Encoding.ASCII.GetBytes(scriptFile.text));
	}

	void Update()
	{

	}
}
