/*
 * Bridges NGUI touch events to handlers in a Lua table named inputSystem. The constructor looks up
 * and caches five functions once, and each Handle method calls its function with data from
 * UICamera.currentTouch. The Lua script must have created that table before the singleton is first
 * built.
 */
using UnityEngine;
using LuaInterface;

public class InputSystem : Singleton<InputSystem>
{
	#region Field
	private LuaFunction _handlePressedEventFunc;
	private LuaFunction _handleSlideStartEventFunc;
	private LuaFunction _handleSlideProcessEventFunc;
	private LuaFunction _handleSlideEndEventFunc;
	private LuaFunction _handleUIPressedEventFunc;
	#endregion

	#region Constructor
	public InputSystem()
	{
		LuaTable table = Game.Instance.luaState["inputSystem"] as LuaTable;
		// If a lookup fails, the matching field is null, and calling its Handle method later
		// throws a NullReferenceException.
		DebugEx.Assert(table != null);
		this._handlePressedEventFunc = table["handlePressedEvent"] as LuaFunction;
		DebugEx.Assert(this._handlePressedEventFunc != null);
		this._handleSlideStartEventFunc = table["handleSlideStart"] as LuaFunction;
		DebugEx.Assert(this._handleSlideStartEventFunc != null);
        this._handleSlideProcessEventFunc = table["handleSlideProcess"] as LuaFunction;
		DebugEx.Assert(this._handleSlideProcessEventFunc != null);
		this._handleSlideEndEventFunc = table["handleSlideEnd"] as LuaFunction;
		DebugEx.Assert(this._handleSlideEndEventFunc != null);
		this._handleUIPressedEventFunc = table["handleUIPressedEvent"] as LuaFunction;
		DebugEx.Assert(this._handleUIPressedEventFunc != null);
	}
	#endregion

	#region Interface
	public void HandlePressed()
	{
		this._handlePressedEventFunc.Call(UICamera.currentTouch.pos);
	}

	public void HandleSlideStart()
	{
		this._handleSlideStartEventFunc.Call(UICamera.currentTouch.pos);
	}

	public void HandleSlideProcess()
	{
		// Slide process and slide end pass the position, the total movement since the touch began
		// and the movement since the last update.
		this._handleSlideProcessEventFunc.Call(UICamera.currentTouch.pos, UICamera.currentTouch.totalDelta, UICamera.currentTouch.delta);
	}

	public void HandleSlideEnd()
	{
		this._handleSlideEndEventFunc.Call(UICamera.currentTouch.pos, UICamera.currentTouch.totalDelta, UICamera.currentTouch.delta);
	}

	public void HandleUIPressed(Vector2 pos)
	{
		// Takes the position from the caller instead of from the current touch.
		this._handleUIPressedEventFunc.Call(pos);
	}
	#endregion
}
