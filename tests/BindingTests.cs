/*
 * Each test hands Lua source to the Lua helper; most checks are asserts inside that source, and
 * the C# side checks only what the script leaves behind: field values, the native log or error
 * text.
 */
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

/// <summary>
/// Lua code in LuaManager's state calling the bindings.
/// </summary>
public class BindingTests
{
	class Holder
	{
		public const int Answer = 42;
		/// <summary>
		/// The test below sets this to "changed" and never restores it, so it stays changed for
		/// later tests in the same process.
		/// </summary>
		public static string label = "static";
		public string name = "first";
	}

	/// <summary>
	/// On Unix, Environment.SetEnvironmentVariable changes only the runtime's own copy, so this
	/// goes through the C library, where the native plugin can see the variable; it needs glibc.
	/// </summary>
	[DllImport("libc.so.6")]
	static extern int setenv(string name, string value, int overwrite);

	[Fact]
	public void DirectoryBindingWorksOnAFolder()
	{
		string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(root);
		// Only a.txt matches the '*.txt' pattern below, so GetFiles must return exactly one path;
		// b.log is the file it must leave out.
		File.WriteAllText(Path.Combine(root, "a.txt"), "");
		File.WriteAllText(Path.Combine(root, "b.log"), "");
		// The root sits in a Lua long string so its characters need no escaping; arrays come back
		// indexed from 0, and the final recursive delete removes the folder only when every assert
		// before it has passed.
		Lua.Run(@"
			local D, root = System.IO.Directory, [[" + root + @"]]
			D.CreateDirectory(root .. '/sub')
			local files = D.GetFiles(root, '*.txt')
			assert(files.Length == 1 and files[0] == root .. '/a.txt')
			D.Move(root .. '/sub', root .. '/moved')
			assert(D.Exists(root .. '/moved') and not D.Exists(root .. '/sub'))
			local t = D.GetLastWriteTime(root .. '/moved')
			D.SetLastWriteTime(root, t)
			assert(D.GetLastWriteTime(root) == t)
			D.Delete(root, true)
			assert(not D.Exists(root))");
		Assert.Contains("constructor", Lua.Error("System.IO.Directory.New()"));
	}

	[Fact]
	public void DebuggerLogFormatsItsArguments()
	{
		Assert.Equal(new[] { "a and 2" }, Lua.Lines(() => Lua.Run("ULUABase.Debugger.Log('{0} and {1}', 'a', 2)")));
		Assert.Contains("constructor", Lua.Error("ULUABase.Debugger.New()"));
	}

	[Fact]
	public void RegisterValueWatchesAFieldOfAnObjectLuaHolds()
	{
		// typeName is 'RegisterValue' because the class has no namespace; GetValue reads the field
		// afresh on each call, so after target.updateInterval = 3 it returns 3.
		Lua.Run(@"
			local target = RegisterValue.New()
			target.updateInterval = 1.5
			local rv = RegisterValue.New()
			assert(rv:Init(target, nil, 'updateInterval', 'target', 0.25))
			assert(rv.typeName == 'RegisterValue' and rv.fieldName == 'updateInterval' and rv.instanceName == 'target' and rv.updateInterval == 0.25)
			assert(rv:GetValue()[0] == 1.5)
			target.updateInterval = 3
			assert(rv:GetValue()[0] == 3)
			rv.typeName = 'renamed'
			assert(rv.typeName == 'renamed')
			local types = RegisterValue.SupportedTypes
			assert(types.Length == 4 and tostring(types[0]) == 'System.Single' and tostring(types[3]) == 'UnityEngine.Vector3')");
	}

	[Fact]
	public void RegisterValueRefusesWhatItCannotWatch()
	{
		// Reading typeName on the library table itself calls the instance getter with the table as
		// self, which fails with the message matched here.
		Lua.Run(@"
			local rv = RegisterValue.New()
			assert(rv:Init(rv, nil, 'missing', nil, 1) == false)
			assert(rv:Init(rv, nil, 'typeName', nil, 1) == false)
			assert(not pcall(RegisterValue.New, 1))
			assert(not pcall(function() RegisterValue.SupportedTypes = nil end))
			local ok, err = pcall(function() return RegisterValue.typeName end)
			assert(err:find('unknown member name typeName', 1, true))");
	}

	[Fact]
	public void FieldInfoBindingReadsAndWritesFields()
	{
		Holder h = new Holder();
		Lua.Call(@"function(name, label, answer, h)
			assert(tostring(name.FieldType) == 'System.String' and not name.IsStatic and label.IsStatic)
			assert(name:GetValue(h) == 'first' and label:GetValue(nil) == 'static')
			name:SetValue(h, 'second')
			label:SetValue(nil, 'changed')
			assert(name:GetValueDirect(h) == 'second')
			name:SetValueDirect(h, 'third')
			assert(answer:GetRawConstantValue() == 42)
		end", typeof(Holder).GetField("name"), typeof(Holder).GetField("label"), typeof(Holder).GetField("Answer"), h);
		Assert.Equal("third", h.name);
		Assert.Equal("changed", Holder.label);
	}

	[Fact]
	public void FieldInfoBindingRejectsWrongCalls()
	{
		Lua.Call(@"function(name, h)
			assert(not pcall(name.SetValue, name, h))
			assert(not pcall(name.GetRawConstantValue, name))
			assert(not pcall(System.Reflection.FieldInfo.New))
		end", typeof(Holder).GetField("name"), new Holder());
	}

	[Fact]
	public void NativeProxyCallsReachThePlugin()
	{
		string log = Path.GetTempFileName();
		setenv("WELVANO_NATIVE_LOG", log, 1);
		Lua.Run(@"
			local N = WELVANO.NativeProxy
			N.Sfunc(3.9, -3.9, 0, 1, 2, 'x') N.SendPluginEvent(5) N.Nfunc() N.Bfunc() N.Efunc()
			N.Dfunc('d') N.Ifunc('i') N.STfunc(3000000000)
			assert(N.SFfunc('s') == true and N.LTfunc(4) == true)
			assert(N.New() ~= nil)
			assert(not pcall(N.New, 1) and not pcall(N.Nfunc, 1) and not pcall(N.Sfunc, 1, 2))");
		// The plugin writes one line per call, in order; 3.9 and -3.9 arrive as 3 and -3,
		// truncated toward zero, and 3000000000 is past int's range, matching STfunc's long
		// parameter.
		Assert.Equal(new[] { "Sfunc 3 -3 0 1 2 x", "SendPluginEvent 5", "Nfunc", "Bfunc", "Efunc", "Dfunc d", "Ifunc i", "STfunc 3000000000", "SFfunc s", "LTfunc 4" }, File.ReadAllLines(log));
	}

	[Fact]
	public void BindingErrorsBecomeLuaErrors()
	{
		// Exists gets a trailing nil that still counts as an argument; Init on isMono gives rv a
		// fieldInfo, so the last line reaches FieldType's missing setter instead of indexing nil.
		Lua.Run(@"
			local function fails(pattern, f, ...)
				local ok, err = pcall(f, ...)
				assert(not ok and err:find(pattern, 1, true), tostring(err))
			end
			local rv = RegisterValue.New()
			rv:Init(rv, nil, 'isMono', nil, 1)
			fails('expected 1 arguments, got 2', System.IO.Directory.Exists, 'a', nil)
			fails('RegisterValue expected as self', RegisterValue.GetValue, nil)
			fails('Could not find', System.IO.Directory.Delete, '/no/such/folder')
			fails('Unable to cast', RegisterValue.GetValue, RegisterValue.SupportedTypes)
			fails('outside the array', function() return RegisterValue.SupportedTypes[4] end)
			fails('cannot access field nothing', function() return rv.nothing end)
			fails('cannot assign member SupportedTypes', function() rv.SupportedTypes = nil end)
			fails('cannot assign member FieldType', function() rv.fieldInfo.FieldType = nil end)");
	}
}
