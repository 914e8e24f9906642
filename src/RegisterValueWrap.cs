/*
 * Exposes RegisterValue to Lua through the ULUABase binding layer. Register hands the binding a
 * table of callable methods and a table of fields under the Lua name RegisterValue, and each field
 * is paired with a getter and a setter. Every callback receives the Lua state, reads its arguments
 * by stack index, converts them to .NET values and returns how many results it pushed. Field
 * accessors find the target object at stack slot 1, while setters read the new value from slot 3
 * and push nothing.
 */
using System;
using UnityEngine;
using LuaInterface;

public class RegisterValueWrap
{
	public static void Register(IntPtr L)
	{
		// These names are what Lua code calls on a RegisterValue; New maps to
		// _CreateRegisterValue, the constructor binding.
		ULUABase.LuaMethod[] regs = new ULUABase.LuaMethod[]
		{
			new ULUABase.LuaMethod("Init", Init),
			new ULUABase.LuaMethod("GetValue", GetValue),
			new ULUABase.LuaMethod("New", _CreateRegisterValue),
			new ULUABase.LuaMethod("GetClassType", GetClassType),
		};
		
		// Each entry pairs a Lua field name with the getter and setter below; the null setter
		// leaves SupportedTypes read-only from Lua.
		ULUABase.LuaField[] fields = new ULUABase.LuaField[]
		{
			new ULUABase.LuaField("typeName", get_typeName, set_typeName),
			new ULUABase.LuaField("fieldName", get_fieldName, set_fieldName),
			new ULUABase.LuaField("instanceName", get_instanceName, set_instanceName),
			new ULUABase.LuaField("instance", get_instance, set_instance),
			new ULUABase.LuaField("isMono", get_isMono, set_isMono),
			new ULUABase.LuaField("fieldInfo", get_fieldInfo, set_fieldInfo),
			new ULUABase.LuaField("updateInterval", get_updateInterval, set_updateInterval),
			new ULUABase.LuaField("updateCurrent", get_updateCurrent, set_updateCurrent),
			new ULUABase.LuaField("SupportedTypes", get_SupportedTypes, null),
		};
		
		// Registers under the Lua name RegisterValue, with System.Object given as the base type.
		ULUABase.LuaScriptMgr.RegisterLib(L, "RegisterValue", typeof(RegisterValue), regs, fields, typeof(System.Object));
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateRegisterValue(IntPtr L)
	{
		// lua_gettop gives the number of values on the stack, so only a call with no arguments
		// creates an object.
		int count = LuaDLL.lua_gettop(L);
		
		if (count == 0)
		{
			RegisterValue obj = new RegisterValue();
			ULUABase.LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else
		{
			// Any argument is rejected: a RegisterValue is built with its parameterless
			// constructor and configured afterwards through Init.
			LuaDLL.luaL_error(L, "invalid arguments to method: RegisterValue.New");
		}
		
		return 0;
	}
	
	/// <summary>
	/// Cached once so GetClassType can push it without a typeof on every call.
	/// </summary>
	static Type classType = typeof(RegisterValue);
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		ULUABase.LuaScriptMgr.Push(L, classType);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_typeName(IntPtr L)
	{
		// Slot 1 holds the Lua value being indexed, and GetLuaObject maps it back to the .NET
		// object it stands for.
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			// A table at slot 1 means the field was looked up on a plain Lua table, so the message
			// reports an unknown member; any other type is reported as indexing nil.
			if (types == LuaTypes.LUA_TTABLE)
			{
				// In standard Lua, luaL_error does not return to its caller, which keeps the
				// dereference below off the null path; every other accessor repeats this check
				// with its own field name.
				LuaDLL.luaL_error(L, "unknown member name typeName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index typeName on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.Push(L, obj.typeName);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_fieldName(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name fieldName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index fieldName on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.Push(L, obj.fieldName);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_instanceName(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name instanceName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index instanceName on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.Push(L, obj.instanceName);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_instance(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name instance");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index instance on a nil value");
			}
		}
		
		// instance and fieldInfo are reference objects, so they go through PushObject rather than
		// the typed Push used for strings, numbers and bools.
		ULUABase.LuaScriptMgr.PushObject(L, obj.instance);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_isMono(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name isMono");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index isMono on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.Push(L, obj.isMono);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_fieldInfo(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name fieldInfo");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index fieldInfo on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.PushObject(L, obj.fieldInfo);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_updateInterval(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name updateInterval");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index updateInterval on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.Push(L, obj.updateInterval);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_updateCurrent(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name updateCurrent");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index updateCurrent on a nil value");
			}
		}
		
		ULUABase.LuaScriptMgr.Push(L, obj.updateCurrent);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int get_SupportedTypes(IntPtr L)
	{
		// SupportedTypes is static, so unlike the other getters this one ignores slot 1 and needs
		// no null check.
		ULUABase.LuaScriptMgr.PushObject(L, RegisterValue.SupportedTypes);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_typeName(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name typeName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index typeName on a nil value");
			}
		}
		
		// In an assignment, slot 2 holds the field name and slot 3 the new value; setters return 0
		// because they push nothing.
		obj.typeName = ULUABase.LuaScriptMgr.GetString(L, 3);
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_fieldName(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name fieldName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index fieldName on a nil value");
			}
		}
		
		obj.fieldName = ULUABase.LuaScriptMgr.GetString(L, 3);
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_instanceName(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name instanceName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index instanceName on a nil value");
			}
		}
		
		obj.instanceName = ULUABase.LuaScriptMgr.GetString(L, 3);
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_instance(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name instance");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index instance on a nil value");
			}
		}
		
		// GetNetObject converts slot 3 with System.WeakReference as the expected type, and the
		// result is then cast to that type.
		obj.instance=(System.WeakReference)ULUABase.LuaScriptMgr.GetNetObject(L, 3, typeof(System.WeakReference));
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_isMono(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name isMono");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index isMono on a nil value");
			}
		}
		
		obj.isMono = ULUABase.LuaScriptMgr.GetBoolean(L, 3);
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_fieldInfo(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name fieldInfo");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index fieldInfo on a nil value");
			}
		}
		
		obj.fieldInfo = (System.Reflection.FieldInfo)ULUABase.LuaScriptMgr.GetNetObject(L, 3, typeof(System.Reflection.FieldInfo));
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_updateInterval(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name updateInterval");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index updateInterval on a nil value");
			}
		}
		
		// GetNumber's result is narrowed to float to match the field, so digits beyond float
		// precision are lost.
		obj.updateInterval=(float)ULUABase.LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int set_updateCurrent(IntPtr L)
	{
		object o = ULUABase.LuaScriptMgr.GetLuaObject(L, 1);
		RegisterValue obj = (RegisterValue)o;
		
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);
			
			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name updateCurrent");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index updateCurrent on a nil value");
			}
		}
		
		obj.updateCurrent=(float)ULUABase.LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int Init(IntPtr L)
	{
		// Expects exactly six stack values: the RegisterValue itself, then the five arguments of
		// RegisterValue.Init.
		ULUABase.LuaScriptMgr.CheckArgsCount(L, 6);
		RegisterValue obj = (RegisterValue)ULUABase.LuaScriptMgr.GetNetObjectSelf(L, 1, "RegisterValue");
		// Slots 2 to 6 map to the object, the Type, the field name, the instance name and the
		// update interval, the same order the proxy uses when it calls Init from C#.
		System.Object arg0 = ULUABase.LuaScriptMgr.GetVarObject(L, 2);
		System.Type arg1=ULUABase.LuaScriptMgr.GetTypeObject(L, 3);
		System.String arg2=ULUABase.LuaScriptMgr.GetLuaString(L, 4);
		System.String arg3=ULUABase.LuaScriptMgr.GetLuaString(L, 5);
		System.Single arg4=(float)ULUABase.LuaScriptMgr.GetNumber(L, 6);
		System.Boolean o = obj.Init(arg0,arg1,arg2,arg3,arg4);
		// Pushes Init's success flag as a Lua boolean.
		ULUABase.LuaScriptMgr.Push(L, o);
		return 1;
	}
	
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	static int GetValue(IntPtr L)
	{
		// Only the receiver is allowed; GetValue takes no further arguments.
		ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
		RegisterValue obj = (RegisterValue)ULUABase.LuaScriptMgr.GetNetObjectSelf(L, 1, "RegisterValue");
		System.Object[] objs = obj.GetValue();
		// The whole object array goes back as one Lua array value, so the callback reports one
		// result whatever its length.
		ULUABase.LuaScriptMgr.PushArray(L, objs);
		return 1;
	}
}
