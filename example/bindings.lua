-- Run by the example after Enable, in the same Lua state: a script using the bindings.
local Log = ULUABase.Debugger.Log
local Directory = System.IO.Directory

local dir = Directory.GetCurrentDirectory()
Log("directory {0} exists: {1}, entries: {2}", dir, Directory.Exists(dir), Directory.GetFileSystemEntries(dir).Length)

-- A RegisterValue watching its own updateInterval, read through the watch and through its FieldInfo.
local rv = RegisterValue.New()
rv.updateInterval = 2
Log("watching: {0}", rv:Init(rv, nil, "updateInterval", "rv", 2))
Log("{0}.{1} = {2}, through FieldInfo {3}", rv.instanceName, rv.fieldName, rv:GetValue()[0], rv.fieldInfo:GetValue(rv))

WELVANO.NativeProxy.SendPluginEvent(7)
Log("LTfunc answered {0}", WELVANO.NativeProxy.LTfunc(1))

-- With the log server stand-in running, WELVANO_SERVER=http://127.0.0.1:8080/ sends a log line to it.
local server = os.getenv("WELVANO_SERVER")
if server then
	WELVANO.Client.SendLogToServer(server, "hello from the example")
	Log("sent a log line to {0}", server)
end
