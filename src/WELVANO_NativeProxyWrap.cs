/*
 * Binds the static methods of WELVANO.NativeProxy to Lua as the library WELVANO.NativeProxy,
 * registered with the type itself and object as its base. Register must run on a Lua state before
 * scripts call these names. Each callback checks the stack's argument count before reading any
 * slot. It converts Lua numbers by casting to int or long and reads strings with GetLuaString,
 * then forwards them to the static method of the same name. Only SFfunc and LTfunc push a result
 * back, a boolean; the other methods return nothing to Lua.
 */
using System;
using UnityEngine;
using LuaInterface;

using ULUABase;

public class WELVANO_NativeProxyWrap
{
	public static void Register(IntPtr L)
	{
		LuaMethod[] regs = new LuaMethod[]
		{
			new LuaMethod("Sfunc", Sfunc),
			new LuaMethod("SendPluginEvent", SendPluginEvent),
			new LuaMethod("Nfunc", Nfunc),
			new LuaMethod("Bfunc", Bfunc),
			new LuaMethod("Efunc", Efunc),
			new LuaMethod("Dfunc", Dfunc),
			new LuaMethod("Ifunc", Ifunc),
			new LuaMethod("STfunc", STfunc),
			new LuaMethod("SFfunc", SFfunc),
			new LuaMethod("LTfunc", LTfunc),
			new LuaMethod("New", _CreateWELVANO_NativeProxy),
			new LuaMethod("GetClassType", GetClassType),
		};

		// No fields or properties of the type are exposed to Lua.
		LuaField[] fields = new LuaField[0];

		LuaScriptMgr.RegisterLib(L, "WELVANO.NativeProxy", typeof(WELVANO.NativeProxy), regs, fields, typeof(object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateWELVANO_NativeProxy(IntPtr L)
	{
		int count = LuaDLL.lua_gettop(L);

		// New accepts only an empty call; any argument raises a Lua error instead of building an
		// instance.
		if (count == 0)
		{
			WELVANO.NativeProxy obj = new WELVANO.NativeProxy();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}

		LuaDLL.luaL_error(L, "invalid arguments to method: WELVANO.NativeProxy.New");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	static Type classType = typeof(WELVANO.NativeProxy);

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Sfunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 6);
		// The cast truncates the Lua number toward zero, so 3.9 becomes 3 and -3.9 becomes -3; the
		// same holds for every int argument in this file.
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		int arg1 = (int)LuaScriptMgr.GetNumber(L, 2);
		int arg2 = (int)LuaScriptMgr.GetNumber(L, 3);
		int arg3 = (int)LuaScriptMgr.GetNumber(L, 4);
		int arg4 = (int)LuaScriptMgr.GetNumber(L, 5);
		string arg5 = LuaScriptMgr.GetLuaString(L, 6);
		WELVANO.NativeProxy.Sfunc(arg0, arg1, arg2, arg3, arg4, arg5);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendPluginEvent(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		WELVANO.NativeProxy.SendPluginEvent(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Nfunc(IntPtr L)
	{
		// Nfunc, Bfunc and Efunc take no arguments; the check runs before the call so that no
		// stray values are silently ignored.
		LuaScriptMgr.CheckArgsCount(L, 0);
		WELVANO.NativeProxy.Nfunc();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Bfunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		WELVANO.NativeProxy.Bfunc();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Efunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 0);
		WELVANO.NativeProxy.Efunc();
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Dfunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		WELVANO.NativeProxy.Dfunc(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Ifunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		WELVANO.NativeProxy.Ifunc(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int STfunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		// Casting to long keeps whole numbers beyond the int range, but a Lua number stored as a
		// double is exact only up to 2^53.
		long arg0 = (long)LuaScriptMgr.GetNumber(L, 1);
		WELVANO.NativeProxy.STfunc(arg0);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SFfunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		string arg0 = LuaScriptMgr.GetLuaString(L, 1);
		System.Boolean o = WELVANO.NativeProxy.SFfunc(arg0);
		// The boolean goes back onto the Lua stack, and returning 1 tells Lua that there is one
		// result to pick up.
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LTfunc(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		int arg0 = (int)LuaScriptMgr.GetNumber(L, 1);
		// Same shape as SFfunc, but the single argument is a number truncated to int rather than a
		// string.
		System.Boolean o = WELVANO.NativeProxy.LTfunc(arg0);
		LuaScriptMgr.Push(L, o);
		return 1;
	}

}
