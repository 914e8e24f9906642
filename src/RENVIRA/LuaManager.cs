using System.Collections.Generic;
using System.IO;
using LuaInterface;
using ULUABase;

namespace RENVIRA
{
    /// <summary>
    /// The one Lua state behind WELVANOEngineProxy: the six bindings and the script whose API
    /// functions the proxy calls.
    /// </summary>
    static class LuaManager
    {
        /// <summary>
        /// Null until Init has succeeded.
        /// </summary>
        public static LuaScriptMgr Lua = null;

        public static Dictionary<string, LuaFunction> LuaFunc = new Dictionary<string, LuaFunction>();

        public static void Init()
        {
            if (Lua != null) return;
            LuaScriptMgr lua = new LuaScriptMgr();
            RegisterValueWrap.Register(lua.L);
            System_IO_DirectoryWrap.Register(lua.L);
            System_Reflection_FieldInfoWrap.Register(lua.L);
            ULUABase_DebuggerWrap.Register(lua.L);
            WELVANO_ClientWrap.Register(lua.L);
            WELVANO_NativeProxyWrap.Register(lua.L);
            using (StreamReader script = new StreamReader(typeof(LuaManager).Assembly.GetManifestResourceStream("WELVANOEngineProxy.lua")))
            {
                lua.DoString(script.ReadToEnd());
            }
            foreach (string name in new string[] { "APIInit", "APIPushSample", "APIPopSample", "APILogValue", "APILogValueV", "APIRegister" })
            {
                LuaFunc[name] = lua.GetLuaFunction(name);
            }
            Lua = lua;
        }
    }
}
