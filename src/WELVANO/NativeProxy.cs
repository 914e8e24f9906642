/*
 * Declares the plugin's entry points as P/Invoke externs; each call goes straight into the native
 * library, and Lua reaches them through the NativeProxy binding that LuaManager registers.
 */
using System.Runtime.InteropServices;

namespace WELVANO
{
	/// <summary>
	/// The calls into the game's native plugin. The names are the plugin's own.
	/// </summary>
	public class NativeProxy
	{
		/// <summary>
		/// The runtime adds the platform's prefix and extension when it searches for this library.
		/// </summary>
		const string Plugin = "welvano";

		[DllImport(Plugin)] public static extern void Sfunc(int a, int b, int c, int d, int e, string s);
		[DllImport(Plugin)] public static extern void SendPluginEvent(int a);
		[DllImport(Plugin)] public static extern void Nfunc();
		[DllImport(Plugin)] public static extern void Bfunc();
		[DllImport(Plugin)] public static extern void Efunc();
		[DllImport(Plugin)] public static extern void Dfunc(string s);
		[DllImport(Plugin)] public static extern void Ifunc(string s);
		[DllImport(Plugin)] public static extern void STfunc(long t);
		[DllImport(Plugin)] public static extern bool SFfunc(string s);
		[DllImport(Plugin)] public static extern bool LTfunc(int a);
	}
}
