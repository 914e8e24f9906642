// Stand-in for the Lua bridge framework (namespace LuaInterface), which is not here: the members that
// the bindings call, over the MoonSharp state that ULUABase.LuaScriptMgr owns.
using System;
using MoonSharp.Interpreter;
using ULUABase;

namespace LuaInterface
{
	/// <summary>
	/// A C# function that Lua calls. Its arguments are the stack of L; it returns how many of the values
	/// it pushed last go back to Lua.
	/// </summary>
	public delegate int LuaCSFunction(IntPtr L);

	/// <summary>
	/// Marks a method handed to Lua as a callback.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public enum LuaTypes
	{
		LUA_TNIL = 0,
		LUA_TBOOLEAN = 1,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
		LUA_TTABLE = 5,
		LUA_TFUNCTION = 6,
		LUA_TUSERDATA = 7,
		LUA_TTHREAD = 8,
	}

	public static class LuaDLL
	{
		/// <summary>
		/// The number of values on the stack: the call's arguments, trailing nils included, and what
		/// has been pushed since.
		/// </summary>
		public static int lua_gettop(IntPtr L)
		{
			return LuaScriptMgr.Stack(L).Count;
		}

		/// <summary>
		/// Raises a Lua error; it does not return.
		/// </summary>
		public static void luaL_error(IntPtr L, string message)
		{
			throw new ScriptRuntimeException(message);
		}

		public static LuaTypes lua_type(IntPtr L, int index)
		{
			switch (LuaScriptMgr.Arg(L, index).Type)
			{
				case DataType.Boolean: return LuaTypes.LUA_TBOOLEAN;
				case DataType.Number: return LuaTypes.LUA_TNUMBER;
				case DataType.String: return LuaTypes.LUA_TSTRING;
				case DataType.Table: return LuaTypes.LUA_TTABLE;
				case DataType.Function:
				case DataType.ClrFunction: return LuaTypes.LUA_TFUNCTION;
				case DataType.UserData: return LuaTypes.LUA_TUSERDATA;
				case DataType.Thread: return LuaTypes.LUA_TTHREAD;
				default: return LuaTypes.LUA_TNIL;
			}
		}
	}

	/// <summary>
	/// A Lua function held from C#.
	/// </summary>
	public class LuaFunction
	{
		readonly LuaScriptMgr owner;
		readonly DynValue function;

		internal LuaFunction(LuaScriptMgr owner, DynValue function)
		{
			this.owner = owner;
			this.function = function;
		}

		/// <summary>
		/// Each argument goes to Lua as PushVarObject sends it; the results come back as GetVarObject
		/// reads them.
		/// </summary>
		public object[] Call(params object[] args)
		{
			return owner.Call(function, args);
		}
	}
}
