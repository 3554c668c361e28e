/*
 * Forwards Unity lifecycle messages to Lua callbacks. The script at LuaScriptPathName must return
 * a function, and calling it must return a table of named callbacks. Each message calls its
 * callback only when the table had one. Initialization runs in Awake if the path is already set,
 * otherwise in Start. Unity sends OnEnable between Awake and Start, so a script set only after
 * Awake misses the first onEnable.
 */
using UnityEngine;
using LuaInterface;

public class LuaController : MonoBehaviour 
{
	public string LuaScriptPathName;
	
	/// <summary>
	/// Set by _Initialize; it lets Start skip a second initialization after Awake has done it.
	/// </summary>
	private bool _isInitialized = false;
	
	private LuaFunction _setGameObjectFunc;
	private LuaFunction _awakeFunc;
	private LuaFunction _startFunc;
	private LuaFunction _updateFunc;
	private LuaFunction _lateUpdateFunc;
	private LuaFunction _onEnableFunc;
	private LuaFunction _onDisableFunc;
	private LuaFunction _onDestroyFunc;
	/// <summary>
	/// Public and filled from the table, but never called inside this class.
	/// </summary>
	public LuaFunction onUpperMostFunc;
	public LuaFunction onPushedDownFunc;
	
	public void SetLuaScriptPathName(string path)
	{
		LuaScriptPathName = path;
	}
	
	void Awake () 
	{
		if(!string.IsNullOrEmpty(LuaScriptPathName))
		{
			_Initialize();
		}
		
		if(_awakeFunc!=null)
		{
			_awakeFunc.Call();
		}
	}
	
	void Start () 
	{	
		// Reached when Awake had no path, e.g. after SetLuaScriptPathName was called between Awake
		// and Start.
		if(!_isInitialized)
		{
			_Initialize();
		}
		
		if(_startFunc!=null)
		{
			_startFunc.Call();
		}
	}
	
	void Update()
	{	
		if(_updateFunc!=null)
		{
			_updateFunc.Call();
		}
	}
	
	void LateUpdate()
	{	
		if(_lateUpdateFunc!=null)
		{
			_lateUpdateFunc.Call();
		}
	}
	
	void OnEnable()
	{	
		if(_onEnableFunc!=null)
		{
			_onEnableFunc.Call();
		}
	}
	
	void OnDisable()
	{	
		if(_onDisableFunc!=null)
		{
			_onDisableFunc.Call();
		}
	}
	
	void OnDestroy()
	{
		if(_onDestroyFunc!=null)
		{
			_onDestroyFunc.Call();
		}
	}
	
	private void _Initialize()
	{
		var scriptClass = ULua.RequireLua(LuaScriptPathName);
		DebugEx.Assert(scriptClass!=null, string.Format("Lua controller file must return something! ({0})", LuaScriptPathName));
			
		var luaClass = scriptClass as LuaFunction;
		DebugEx.Assert(luaClass!=null, string.Format("Lua controller file must return a function! ({0})", LuaScriptPathName));
			
		var ret = luaClass.Call();
		DebugEx.Assert(ret.Length>0, string.Format("Lua controller class must return something! ({0})", LuaScriptPathName));
			
		// Only the first value returned by the script's function is used as the callback table.
		var functionTable = ret[0] as LuaTable;
		DebugEx.Assert(functionTable!=null, string.Format("Lua controller class must return a table! ({0})", LuaScriptPathName));
		
		// A key missing from the table casts to null, and the matching message is then skipped.
		_setGameObjectFunc = functionTable["setGameObject"] as LuaFunction;
		_awakeFunc = functionTable["awake"] as LuaFunction;
		_startFunc = functionTable["start"] as LuaFunction;
		_updateFunc = functionTable["update"] as LuaFunction;
		_lateUpdateFunc = functionTable["lateUpdate"] as LuaFunction;
		_onEnableFunc = functionTable["onEnable"] as LuaFunction;
		_onDisableFunc = functionTable["onDisable"] as LuaFunction;
		_onDestroyFunc = functionTable["onDestroy"] as LuaFunction;
		onUpperMostFunc = functionTable["onUpperMost"] as LuaFunction;
		onPushedDownFunc = functionTable["onPushedDown"] as LuaFunction;
		DebugEx.Assert(_setGameObjectFunc!=null);
		// setGameObject is the one required callback, and it receives this GameObject before awake
		// or start run.
		_setGameObjectFunc.Call(gameObject);
		
		_isInitialized = true;
	}
}
