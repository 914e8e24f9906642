/*
 * Exposes WELVANO.Client to Lua by registering four callbacks under the library name
 * "WELVANO.Client". Lua code creates instances through New with three strings, calls
 * SendLogToServer with two strings and no instance, and calls SendFile on an instance that New
 * produced. Every callback reads its arguments by stack position starting at 1.
 */
using System;
using ULUABase;
using LuaInterface;

/// <summary>
/// Lua binding for WELVANO.Client, registered as the Lua library "WELVANO.Client". Each callback returns
/// how many values it left on the Lua stack.
/// </summary>
public class WELVANO_ClientWrap
{
    public static void Register(IntPtr L) {
        LuaMethod[] methods = new LuaMethod[]
        {
            new LuaMethod("SendLogToServer", SendLogToServer),
            new LuaMethod("SendFile", SendFile),
            new LuaMethod("New", _CreateWELVANO_Client),
            new LuaMethod("GetClassType", GetClassType),
        };

        // The field list is empty, so Lua sees no fields or properties of the client.
        LuaField[] fields = new LuaField[]
        {
        };

        // System.Object is passed as the base type here.
        LuaScriptMgr.RegisterLib(L, "WELVANO.Client", typeof(WELVANO.Client), methods, fields, typeof(Object));
    }

    //---------------------------------------------------------------------------------------

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int _CreateWELVANO_Client(IntPtr L)
    {
        // The stack top equals the argument count; for example, New("a", "b", "c") gives 3.
        int count = LuaDLL.lua_gettop(L);

        // Any other count, such as 0 or 4, raises a Lua error instead of constructing a client.
        if (count == 3)
        {
            // Stack positions 1, 2 and 3 map to the constructor's arguments in order.
            System.String arg0 = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            System.String arg1 = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
            System.String arg2 = ULUABase.LuaScriptMgr.GetLuaString(L, 3);
            WELVANO.Client obj = new WELVANO.Client(arg0, arg1, arg2);
            ULUABase.LuaScriptMgr.PushObject(L, obj);
            return 1;
        }
        else
        {
            LuaDLL.luaL_error(L, "invalid arguments to method: WELVANO.Client.New");
            return 0;
        }
    }


    //---------------------------------------------------------------------------------------
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int GetClassType(IntPtr L)
    {
        // Pushes the static classType field declared at the bottom of the class.
        ULUABase.LuaScriptMgr.Push(L, classType);
        return 1;
    }

    //---------------------------------------------------------------------------------------
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int SendLogToServer(IntPtr L)
    {
        // This call needs no instance, so Lua uses dot syntax and passes exactly two arguments.
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        System.String arg0 = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.String arg1 = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
        WELVANO.Client.SendLogToServer(arg0, arg1);
        return 0;
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static int SendFile(IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        // Argument 1 must be a WELVANO.Client pushed earlier by New, which is why SendFile is called
        // with colon syntax from Lua.
        WELVANO.Client obj = (WELVANO.Client)ULUABase.LuaScriptMgr.GetNetObjectSelf(L, 1, "WELVANO.Client");
        obj.SendFile();
        return 0;
    }
    /// <summary>
    /// GetClassType returns this value.
    /// </summary>
    static Type classType = typeof(WELVANO.Client);
}
