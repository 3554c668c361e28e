#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using LuaInterface;

public static class LuaCreator
{
    public static LuaState CreateLuaState()
    {
		var ls = new LuaState();
		LuaRegistrationHelper.TaggedStaticMethods(ls, typeof(ULua));
		
		ULua.LuaState = ls;
		
		#if UNITY_EDITOR
			ls["_EDITOR_PLATFORM_"] = true;
		#else
			ls["_MOBILE_PLATFORM_"] = true;
		#endif
		
		ULua.RequireLua("defs");
		ULua.RequireLua("initialize");
		
		return ls;
    }
}
