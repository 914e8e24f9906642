// Stand-in for the Lua bridge framework (namespace ULUABase), which is not here: the registration
// records and the debugger that the bindings use.
using System;
using LuaInterface;

namespace ULUABase
{
	public class LuaMethod
	{
		public string name;
		public LuaCSFunction func;

		public LuaMethod(string name, LuaCSFunction func)
		{
			this.name = name;
			this.func = func;
		}
	}

	/// <summary>
	/// A field of a registered type. A null setter makes it read-only for Lua.
	/// </summary>
	public class LuaField
	{
		public string name;
		public LuaCSFunction getter;
		public LuaCSFunction setter;

		public LuaField(string name, LuaCSFunction getter, LuaCSFunction setter)
		{
			this.name = name;
			this.getter = getter;
			this.setter = setter;
		}
	}

	/// <summary>
	/// Stands in for the engine's log: each message, formatted with its arguments, is one line on the
	/// console.
	/// </summary>
	public static class Debugger
	{
		public static void Log(string message, params object[] args)
		{
			Console.WriteLine(string.Format(message, args));
		}

		public static void LogWarning(string message, params object[] args)
		{
			Console.WriteLine("Warning: " + string.Format(message, args));
		}

		public static void LogError(string message, params object[] args)
		{
			Console.WriteLine("Error: " + string.Format(message, args));
		}
	}
}
