using System;
using System.IO;
using MoonSharp.Interpreter;
using RENVIRA;
using Xunit;

// The Lua state and WELVANOEngine are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs Lua in LuaManager's state and reads the lines that the Lua side writes.
/// </summary>
static class Lua
{
	public static object[] Run(string chunk)
	{
		LuaManager.Init();
		return LuaManager.Lua.DoString(chunk);
	}

	/// <summary>
	/// Calls a Lua function given as source with .NET arguments, as the proxy calls the script.
	/// </summary>
	public static object[] Call(string function, params object[] args)
	{
		Run("test = " + function);
		return LuaManager.Lua.GetLuaFunction("test").Call(args);
	}

	public static string Error(string chunk)
	{
		return Assert.Throws<ScriptRuntimeException>(() => Run(chunk)).Message;
	}

	public static string[] Lines(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
	}
}
