/// <summary>
/// Exposes the static methods of System.IO.Directory to Lua scripts as a library named
/// "System.IO.Directory". Register pairs each Lua-visible name with a static callback here, and all
/// of them share one shape: read arguments from the Lua stack starting at index 1, call the
/// matching Directory method, push any result, and return how many values were pushed. Methods that
/// accept several argument counts branch on lua_gettop, while single-form methods hand the expected
/// count to CheckArgsCount before reading anything. GetClassType reads the static classType field,
/// which is set by its initializer.
/// </summary>
public class System_IO_DirectoryWrap
{
    /// <summary>
    /// Lua never reaches this constructor, because the "New" entry is bound to a callback that only
    /// reports an error.
    /// </summary>
    public System_IO_DirectoryWrap()
    {
    }

    /// <summary>
    /// Must run against a live Lua state before scripts can call System.IO.Directory.*; after that,
    /// each call from Lua enters one of the static callbacks below.
    /// </summary>
    public static void Register(System.IntPtr L)
    {
        // Lua names match the C# method names one for one, except "New", which maps to
        // _CreateSystem_IO_Directory. "GetClassType" is a helper for this binding and not a
        // Directory method.
        ULUABase.LuaMethod[] methods = new ULUABase.LuaMethod[]
        {
            new ULUABase.LuaMethod("CreateDirectory", CreateDirectory),
            new ULUABase.LuaMethod("Delete", Delete),
            new ULUABase.LuaMethod("Exists", Exists),
            new ULUABase.LuaMethod("GetLastAccessTime", GetLastAccessTime),
            new ULUABase.LuaMethod("GetLastAccessTimeUtc", GetLastAccessTimeUtc),
            new ULUABase.LuaMethod("GetLastWriteTime", GetLastWriteTime),
            new ULUABase.LuaMethod("GetLastWriteTimeUtc", GetLastWriteTimeUtc),
            new ULUABase.LuaMethod("GetCreationTime", GetCreationTime),
            new ULUABase.LuaMethod("GetCreationTimeUtc", GetCreationTimeUtc),
            new ULUABase.LuaMethod("GetCurrentDirectory", GetCurrentDirectory),
            new ULUABase.LuaMethod("GetDirectories", GetDirectories),
            new ULUABase.LuaMethod("GetDirectoryRoot", GetDirectoryRoot),
            new ULUABase.LuaMethod("GetFiles", GetFiles),
            new ULUABase.LuaMethod("GetFileSystemEntries", GetFileSystemEntries),
            new ULUABase.LuaMethod("GetLogicalDrives", GetLogicalDrives),
            new ULUABase.LuaMethod("GetParent", GetParent),
            new ULUABase.LuaMethod("Move", Move),
            new ULUABase.LuaMethod("SetCreationTime", SetCreationTime),
            new ULUABase.LuaMethod("SetCreationTimeUtc", SetCreationTimeUtc),
            new ULUABase.LuaMethod("SetCurrentDirectory", SetCurrentDirectory),
            new ULUABase.LuaMethod("SetLastAccessTime", SetLastAccessTime),
            new ULUABase.LuaMethod("SetLastAccessTimeUtc", SetLastAccessTimeUtc),
            new ULUABase.LuaMethod("SetLastWriteTime", SetLastWriteTime),
            new ULUABase.LuaMethod("SetLastWriteTimeUtc", SetLastWriteTimeUtc),
            new ULUABase.LuaMethod("New", _CreateSystem_IO_Directory),
            new ULUABase.LuaMethod("GetClassType", GetClassType),
        };

        // The methods table is registered under the dotted name, so Lua code calls, for example,
        // System.IO.Directory.Exists(path).
        ULUABase.LuaScriptMgr.RegisterLib(L, "System.IO.Directory", methods);
    }

    /// <summary>
    /// MonoPInvokeCallback lets native Lua code call this static method through a delegate on
    /// ahead-of-time compiled runtimes. Every callback in this class carries it for the same
    /// reason.
    /// </summary>
    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int _CreateSystem_IO_Directory(System.IntPtr L)
    {
        // Directory is a static class, so calling New from Lua ends in a Lua error carrying this
        // message rather than in an object.
        LuaInterface.LuaDLL.luaL_error(L, "System.IO.Directory class does not have a constructor function");
        // Zero tells Lua that no values were pushed.
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetClassType(System.IntPtr L)
    {
        // Pushes the System.Type stored in classType, so Lua can get the reflected type of
        // Directory rather than this wrapper.
        ULUABase.LuaScriptMgr.Push(L, classType);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int CreateDirectory(System.IntPtr L)
    {
        // lua_gettop gives the number of arguments Lua passed, because the stack holds only those
        // arguments when the callback starts.
        int count = LuaInterface.LuaDLL.lua_gettop(L);

        if (count == 1)
        {
            // Only a one-argument call is accepted; Lua index 1 holds the path.
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            // Directory.CreateDirectory also succeeds when the directory already exists, and it
            // creates any missing parent directories on the way.
            System.IO.DirectoryInfo info = System.IO.Directory.CreateDirectory(path);
            // The DirectoryInfo goes to Lua as an object, so the script can call its members; the
            // return value of 1 reports that single pushed value.
            ULUABase.LuaScriptMgr.PushObject(L, info);
            return 1;
        }
        else
        {
            LuaInterface.LuaDLL.luaL_error(L, "invalid arguments to method: System.IO.Directory.CreateDirectory");
        }

        // Reached only after the error branch, and it reports no results.
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int Delete(System.IntPtr L)
    {
        // The argument count picks the overload. For example, Delete("logs") has a count of 1,
        // while Delete("logs", true) has a count of 2 and sets recursive to true.
        int count = LuaInterface.LuaDLL.lua_gettop(L);

        if (count == 1)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            // Without the recursive flag, Directory.Delete throws an IOException when the
            // directory is not empty.
            System.IO.Directory.Delete(path);
            return 0;
        }
        else if (count == 2)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            // Argument 2 is read as a boolean and passed straight to the recursive parameter. Any
            // count other than 1 or 2 falls through to the error branch.
            bool recursive = ULUABase.LuaScriptMgr.GetBoolean(L, 2);
            System.IO.Directory.Delete(path, recursive);
            return 0;
        }
        else
        {
            LuaInterface.LuaDLL.luaL_error(L, "invalid arguments to method: System.IO.Directory.Delete");
        }

        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int Exists(System.IntPtr L)
    {
        // Exists has a single form, so the count is handed to CheckArgsCount instead of being
        // branched on here.
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        // Directory.Exists returns false instead of throwing for a missing path or an invalid
        // path.
        bool result = System.IO.Directory.Exists(path);
        ULUABase.LuaScriptMgr.Push(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetLastAccessTime(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime result = System.IO.Directory.GetLastAccessTime(path);
        // DateTime results go through PushValue, while strings and booleans use Push. The four
        // timestamp getters that follow have the same shape and differ only in which Directory
        // method they call.
        ULUABase.LuaScriptMgr.PushValue(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetLastAccessTimeUtc(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        // The Utc variants return the same moment as the local ones, but expressed in UTC.
        System.DateTime result = System.IO.Directory.GetLastAccessTimeUtc(path);
        ULUABase.LuaScriptMgr.PushValue(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetLastWriteTime(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime result = System.IO.Directory.GetLastWriteTime(path);
        ULUABase.LuaScriptMgr.PushValue(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetLastWriteTimeUtc(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime result = System.IO.Directory.GetLastWriteTimeUtc(path);
        ULUABase.LuaScriptMgr.PushValue(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetCreationTime(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime result = System.IO.Directory.GetCreationTime(path);
        ULUABase.LuaScriptMgr.PushValue(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetCreationTimeUtc(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime result = System.IO.Directory.GetCreationTimeUtc(path);
        ULUABase.LuaScriptMgr.PushValue(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetCurrentDirectory(System.IntPtr L)
    {
        // The count of 0 means a call from Lua with any argument is refused before the process
        // working directory is read.
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 0);
        string result = System.IO.Directory.GetCurrentDirectory();
        ULUABase.LuaScriptMgr.Push(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetDirectories(System.IntPtr L)
    {
        // GetDirectories supports one, two or three arguments. A call with four arguments, or with
        // none, reaches luaL_error.
        int count = LuaInterface.LuaDLL.lua_gettop(L);

        if (count == 1)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string[] entries = System.IO.Directory.GetDirectories(path);
            // The string array is pushed as one value, so each form returns exactly 1 result.
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else if (count == 2)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            // The search pattern comes in as a plain string, such as "*.bak", and Directory
            // applies it to entry names.
            string searchPattern = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
            string[] entries = System.IO.Directory.GetDirectories(path, searchPattern);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else if (count == 3)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string searchPattern = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
            // The third argument must be a .NET SearchOption value already held by Lua, not a
            // plain number or string. GetNetObject fetches it by that type before the cast.
            System.IO.SearchOption searchOption = (System.IO.SearchOption)ULUABase.LuaScriptMgr.GetNetObject(L, 3, typeof(System.IO.SearchOption));
            // With SearchOption.AllDirectories, matching subdirectories are collected at every
            // depth, not just directly under path.
            string[] entries = System.IO.Directory.GetDirectories(path, searchPattern, searchOption);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else
        {
            LuaInterface.LuaDLL.luaL_error(L, "invalid arguments to method: System.IO.Directory.GetDirectories");
        }

        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetDirectoryRoot(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        // Directory.GetDirectoryRoot returns only the root part of the path, for example "C:\" for
        // "C:\data\logs".
        string result = System.IO.Directory.GetDirectoryRoot(path);
        ULUABase.LuaScriptMgr.Push(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetFiles(System.IntPtr L)
    {
        // GetFiles mirrors GetDirectories: the count selects the path, path-plus-pattern or
        // path-pattern-option overload, and each form pushes one array.
        int count = LuaInterface.LuaDLL.lua_gettop(L);

        if (count == 1)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string[] entries = System.IO.Directory.GetFiles(path);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else if (count == 2)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string searchPattern = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
            string[] entries = System.IO.Directory.GetFiles(path, searchPattern);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else if (count == 3)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string searchPattern = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
            // As in GetDirectories, the search option must come from Lua as a SearchOption object.
            System.IO.SearchOption searchOption = (System.IO.SearchOption)ULUABase.LuaScriptMgr.GetNetObject(L, 3, typeof(System.IO.SearchOption));
            string[] entries = System.IO.Directory.GetFiles(path, searchPattern, searchOption);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else
        {
            LuaInterface.LuaDLL.luaL_error(L, "invalid arguments to method: System.IO.Directory.GetFiles");
        }

        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetFileSystemEntries(System.IntPtr L)
    {
        // Unlike GetFiles and GetDirectories, only one or two arguments are bound here. A
        // three-argument call therefore reaches the error branch instead of selecting a search
        // option.
        int count = LuaInterface.LuaDLL.lua_gettop(L);

        if (count == 1)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string[] entries = System.IO.Directory.GetFileSystemEntries(path);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else if (count == 2)
        {
            string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
            string searchPattern = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
            // The result mixes files and directories that match the pattern.
            string[] entries = System.IO.Directory.GetFileSystemEntries(path, searchPattern);
            ULUABase.LuaScriptMgr.PushArray(L, entries);
            return 1;
        }
        else
        {
            LuaInterface.LuaDLL.luaL_error(L, "invalid arguments to method: System.IO.Directory.GetFileSystemEntries");
        }

        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetLogicalDrives(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 0);
        // Directory.GetLogicalDrives takes no input, so the only check is that Lua passed no
        // arguments.
        string[] result = System.IO.Directory.GetLogicalDrives();
        ULUABase.LuaScriptMgr.PushArray(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int GetParent(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        // For a root path such as "C:\", Directory.GetParent returns null, and that null is what
        // gets handed to PushObject.
        System.IO.DirectoryInfo result = System.IO.Directory.GetParent(path);
        ULUABase.LuaScriptMgr.PushObject(L, result);
        return 1;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int Move(System.IntPtr L)
    {
        // Both names are required. Move has no overload for other counts, so it uses
        // CheckArgsCount rather than a gettop branch.
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string sourceDirName = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        string destDirName = ULUABase.LuaScriptMgr.GetLuaString(L, 2);
        // Nothing is pushed, so the Lua call returns no values; failures surface as exceptions
        // thrown by Directory.Move.
        System.IO.Directory.Move(sourceDirName, destDirName);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetCreationTime(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        // The time argument must be a .NET DateTime object held by Lua, fetched by type and
        // unboxed with the cast. The other setters below read their time the same way.
        System.DateTime time = (System.DateTime)ULUABase.LuaScriptMgr.GetNetObject(L, 2, typeof(System.DateTime));
        System.IO.Directory.SetCreationTime(path, time);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetCreationTimeUtc(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime time = (System.DateTime)ULUABase.LuaScriptMgr.GetNetObject(L, 2, typeof(System.DateTime));
        // The Utc setter treats the given time as UTC, while SetCreationTime treats it as local
        // time.
        System.IO.Directory.SetCreationTimeUtc(path, time);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetCurrentDirectory(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 1);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        // SetCurrentDirectory changes the working directory for the whole process, so later
        // relative paths passed to any of these callbacks resolve against the new directory.
        System.IO.Directory.SetCurrentDirectory(path);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetLastAccessTime(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime time = (System.DateTime)ULUABase.LuaScriptMgr.GetNetObject(L, 2, typeof(System.DateTime));
        // The setters return 0 because they only have side effects and push nothing.
        System.IO.Directory.SetLastAccessTime(path, time);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetLastAccessTimeUtc(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime time = (System.DateTime)ULUABase.LuaScriptMgr.GetNetObject(L, 2, typeof(System.DateTime));
        System.IO.Directory.SetLastAccessTimeUtc(path, time);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetLastWriteTime(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime time = (System.DateTime)ULUABase.LuaScriptMgr.GetNetObject(L, 2, typeof(System.DateTime));
        System.IO.Directory.SetLastWriteTime(path, time);
        return 0;
    }

    [LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
    static int SetLastWriteTimeUtc(System.IntPtr L)
    {
        ULUABase.LuaScriptMgr.CheckArgsCount(L, 2);
        string path = ULUABase.LuaScriptMgr.GetLuaString(L, 1);
        System.DateTime time = (System.DateTime)ULUABase.LuaScriptMgr.GetNetObject(L, 2, typeof(System.DateTime));
        System.IO.Directory.SetLastWriteTimeUtc(path, time);
        return 0;
    }

    /// <summary>
    /// A static field initializer sets this, so it holds typeof(Directory) before GetClassType
    /// first reads it.
    /// </summary>
    static System.Type classType = typeof(System.IO.Directory);
}
