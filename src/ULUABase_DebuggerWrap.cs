/*
 * Exposes the static logging calls of ULUABase.Debugger to Lua as the library ULUABase.Debugger,
 * so Register must run on a Lua state before scripts use these names. Each logging callback takes
 * the message from stack slot 1 and gathers every later slot into an object array passed along
 * with it.
 */
using System;
using UnityEngine;
using LuaInterface;

using ULUABase;

public class ULUABase_DebuggerWrap
{
	public static void Register(IntPtr L)
	{
		LuaMethod[] regs = new LuaMethod[]
		{
			new LuaMethod("Log", Log),
			new LuaMethod("LogWarning", LogWarning),
			new LuaMethod("LogError", LogError),
			new LuaMethod("New", _CreateULUABase_Debugger),
			new LuaMethod("GetClassType", GetClassType),
		};

		LuaScriptMgr.RegisterLib(L, "ULUABase.Debugger", regs);
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateULUABase_Debugger(IntPtr L)
	{
		// Lua scripts cannot construct this class: luaL_error raises a Lua error and does not
		// return normally, so the return below is not reached.
		LuaDLL.luaL_error(L, "ULUABase.Debugger class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	static Type classType = typeof(ULUABase.Debugger);

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Log(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		// count - 1 is how many values follow the message; for Log("x", 1, 2) count is 3, so two
		// objects are read starting at slot 2.
		object[] objs1 = LuaScriptMgr.GetParamsObject(L, 2, count - 1);
		ULUABase.Debugger.Log(arg0, objs1);
		// Returning 0 tells Lua that nothing was pushed as a result.
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LogWarning(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		object[] objs1 = LuaScriptMgr.GetParamsObject(L, 2, count - 1);
		ULUABase.Debugger.LogWarning(arg0, objs1);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LogError(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		object[] objs1 = LuaScriptMgr.GetParamsObject(L, 2, count - 1);
		ULUABase.Debugger.LogError(arg0, objs1);
		return 0;
	}
}
