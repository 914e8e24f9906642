// Stand-in for the Lua bridge framework's LuaScriptMgr, which is not here: one MoonSharp script, the
// registration of C# functions and types, and the stack calls that the bindings make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using LuaInterface;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Loaders;
using MoonSharp.Interpreter.Platforms;

namespace ULUABase
{
	public class LuaScriptMgr
	{
		/// <summary>
		/// What RegisterLib registered for a type: its methods and fields, and the type to look in next.
		/// </summary>
		class Lib
		{
			public Dictionary<string, DynValue> methods = new Dictionary<string, DynValue>();
			public Dictionary<string, LuaField> fields = new Dictionary<string, LuaField>();
			public Type baseType;
		}

		/// <summary>
		/// How Lua sees a .NET object: an array by index from 0 and Length, any other object through the
		/// library registered for its type.
		/// </summary>
		class ObjectDescriptor : IUserDataDescriptor
		{
			readonly LuaScriptMgr owner;

			public ObjectDescriptor(LuaScriptMgr owner)
			{
				this.owner = owner;
			}

			public string Name { get { return "object"; } }
			public Type Type { get { return typeof(object); } }

			public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
			{
				Array array = obj as Array;
				if (array != null && index.Type == DataType.Number)
				{
					if (index.Number < 0 || index.Number >= array.Length) throw new ScriptRuntimeException("index " + index.Number + " is outside the array");
					return owner.ToLua(array.GetValue((int)index.Number));
				}
				if (array != null && index.String == "Length") return DynValue.NewNumber(array.Length);
				return owner.GetMember(obj.GetType(), owner.ToLua(obj), index.String);
			}

			public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing)
			{
				owner.SetMember(obj.GetType(), owner.ToLua(obj), index.String, value);
				return true;
			}

			public string AsString(object obj)
			{
				return obj.ToString();
			}

			public DynValue MetaIndex(Script script, object obj, string metaname)
			{
				return null;
			}

			public bool IsTypeCompatible(Type type, object obj)
			{
				return type.IsInstanceOfType(obj);
			}
		}

		/// <summary>
		/// Names this state to the static calls.
		/// </summary>
		public readonly IntPtr L;

		readonly Script lua = new Script();
		readonly ObjectDescriptor descriptor;
		readonly Dictionary<Type, Lib> libs = new Dictionary<Type, Lib>();
		/// <summary>
		/// One stack for each C# function that Lua is running, the innermost on top.
		/// </summary>
		readonly Stack<List<DynValue>> stacks = new Stack<List<DynValue>>();

		static LuaScriptMgr()
		{
			// MoonSharp takes the UnityEngine stand-in for the engine: it would print an error while it
			// sets up its engine's file loader, and send Lua's print nowhere. It is set up for .NET instead.
			TextWriter console = Console.Out;
			Console.SetOut(TextWriter.Null);
			Script.GlobalOptions.Platform = new DotNetCorePlatformAccessor();
			Console.SetOut(console);
			Script.DefaultOptions.ScriptLoader = new FileSystemScriptLoader();
		}

		public LuaScriptMgr()
		{
			descriptor = new ObjectDescriptor(this);
			L = GCHandle.ToIntPtr(GCHandle.Alloc(this));
		}

		public object[] DoString(string chunk)
		{
			return Results(lua.DoString(chunk));
		}

		public object[] DoFile(string fileName)
		{
			return Results(lua.DoFile(fileName));
		}

		/// <summary>
		/// The global Lua function of that name, or null.
		/// </summary>
		public LuaFunction GetLuaFunction(string name)
		{
			DynValue function = lua.Globals.Get(name);
			return function.Type == DataType.Function ? new LuaFunction(this, function) : null;
		}

		internal object[] Call(DynValue function, object[] args)
		{
			return Results(lua.Call(function, Array.ConvertAll(args, ToLua)));
		}

		static object[] Results(DynValue result)
		{
			if (result.Type == DataType.Tuple) return Array.ConvertAll(result.Tuple, ToNet);
			return result.IsVoid() ? new object[0] : new object[] { ToNet(result) };
		}

		static LuaScriptMgr Of(IntPtr L)
		{
			return (LuaScriptMgr)GCHandle.FromIntPtr(L).Target;
		}

		internal static List<DynValue> Stack(IntPtr L)
		{
			return Of(L).stacks.Peek();
		}

		/// <summary>
		/// Slot i of the stack, counted from 1; nil past its top.
		/// </summary>
		internal static DynValue Arg(IntPtr L, int i)
		{
			List<DynValue> stack = Stack(L);
			return i >= 1 && i <= stack.Count ? stack[i - 1] : DynValue.Nil;
		}

		/// <summary>
		/// Runs a C# function on a stack of the call's arguments. A .NET exception it throws becomes a
		/// Lua error with its message.
		/// </summary>
		DynValue Invoke(LuaCSFunction function, IList<DynValue> args)
		{
			List<DynValue> stack = new List<DynValue>(args);
			stacks.Push(stack);
			try
			{
				int n = function(L);
				return n == 0 ? DynValue.Void : DynValue.NewTuple(stack.GetRange(stack.Count - n, n).ToArray());
			}
			catch (Exception e) when (!(e is InterpreterException))
			{
				throw new ScriptRuntimeException(e.Message);
			}
			finally
			{
				stacks.Pop();
			}
		}

		DynValue Callback(LuaCSFunction function)
		{
			return DynValue.NewCallback((context, args) => Invoke(function, args.GetArray()));
		}

		/// <summary>
		/// A method by name, or a field read through its getter with self in slot 1 and the key in
		/// slot 2; null when neither the type's library nor its base types' have the name.
		/// </summary>
		DynValue GetMember(Type type, DynValue self, string name)
		{
			for (Lib lib = Find(type); lib != null && name != null; libs.TryGetValue(lib.baseType, out lib))
			{
				DynValue method;
				LuaField field;
				if (lib.methods.TryGetValue(name, out method)) return method;
				if (lib.fields.TryGetValue(name, out field)) return Invoke(field.getter, new DynValue[] { self, DynValue.NewString(name) }).ToScalar();
			}
			return null;
		}

		/// <summary>
		/// Writes a field through its setter, the new value in slot 3. A field with no setter, or an
		/// unknown name, is a Lua error.
		/// </summary>
		void SetMember(Type type, DynValue self, string name, DynValue value)
		{
			for (Lib lib = Find(type); lib != null && name != null; libs.TryGetValue(lib.baseType, out lib))
			{
				LuaField field;
				if (lib.fields.TryGetValue(name, out field) && field.setter != null)
				{
					Invoke(field.setter, new DynValue[] { self, DynValue.NewString(name), value });
					return;
				}
			}
			throw new ScriptRuntimeException("cannot assign member " + name);
		}

		/// <summary>
		/// The library of type or of the nearest type it derives from.
		/// </summary>
		Lib Find(Type type)
		{
			Lib lib = null;
			while (type != null && !libs.TryGetValue(type, out lib)) type = type.BaseType;
			return lib;
		}

		/// <summary>
		/// The nested global tables of a dotted name, with the functions put in the last one.
		/// </summary>
		Table Library(string name, LuaMethod[] methods)
		{
			Table table = lua.Globals;
			foreach (string part in name.Split('.'))
			{
				DynValue next = table.RawGet(part);
				if (next == null)
				{
					next = DynValue.NewTable(lua);
					table.Set(part, next);
				}
				table = next.Table;
			}
			foreach (LuaMethod method in methods) table.Set(method.name, Callback(method.func));
			return table;
		}

		public static void RegisterLib(IntPtr L, string libName, LuaMethod[] methods)
		{
			Of(L).Library(libName, methods);
		}

		/// <summary>
		/// Also makes objects of type reach the methods and fields. Reading or assigning a field name on
		/// the library table itself calls the getter or setter with the table in slot 1.
		/// </summary>
		public static void RegisterLib(IntPtr L, string libName, Type type, LuaMethod[] methods, LuaField[] fields, Type baseType)
		{
			LuaScriptMgr mgr = Of(L);
			Lib lib = new Lib { baseType = baseType };
			foreach (LuaMethod method in methods) lib.methods[method.name] = mgr.Callback(method.func);
			foreach (LuaField field in fields) lib.fields[field.name] = field;
			mgr.libs[type] = lib;

			Table table = mgr.Library(libName, methods);
			table.MetaTable = new Table(mgr.lua);
			table.MetaTable.Set("__index", DynValue.NewCallback((context, args) => mgr.GetMember(type, args[0], args[1].String) ?? DynValue.Nil));
			table.MetaTable.Set("__newindex", DynValue.NewCallback((context, args) =>
			{
				mgr.SetMember(type, args[0], args[1].String, args[2]);
				return DynValue.Void;
			}));
		}

		DynValue ToLua(object o)
		{
			if (o == null) return DynValue.Nil;
			if (o is string) return DynValue.NewString((string)o);
			if (o is bool) return DynValue.NewBoolean((bool)o);
			TypeCode code = Convert.GetTypeCode(o);
			if (!(o is Enum) && code >= TypeCode.SByte && code <= TypeCode.Decimal) return DynValue.NewNumber(Convert.ToDouble(o));
			return UserData.Create(o, descriptor);
		}

		static object ToNet(DynValue v)
		{
			switch (v.Type)
			{
				case DataType.Boolean: return v.Boolean;
				case DataType.Number: return v.Number;
				case DataType.String: return v.String;
				case DataType.UserData: return v.UserData.Object;
				default: return null;
			}
		}

		/// <summary>
		/// A string, bool, number, enum or Type, as PushVarObject sends it.
		/// </summary>
		public static void Push(IntPtr L, object o)
		{
			PushVarObject(L, o);
		}

		/// <summary>
		/// A string, number or bool as a Lua value, null as nil, anything else as the object.
		/// </summary>
		public static void PushVarObject(IntPtr L, object o)
		{
			Stack(L).Add(Of(L).ToLua(o));
		}

		/// <summary>
		/// Any object as the object itself, null as nil.
		/// </summary>
		public static void PushObject(IntPtr L, object o)
		{
			Stack(L).Add(o == null ? DynValue.Nil : UserData.Create(o, Of(L).descriptor));
		}

		public static void PushValue(IntPtr L, object o)
		{
			PushObject(L, o);
		}

		/// <summary>
		/// The whole array as one value.
		/// </summary>
		public static void PushArray(IntPtr L, Array array)
		{
			PushObject(L, array);
		}

		/// <summary>
		/// A string, a number as its text, nil as null.
		/// </summary>
		public static string GetLuaString(IntPtr L, int i)
		{
			return Arg(L, i).CastToString();
		}

		public static string GetString(IntPtr L, int i)
		{
			return GetLuaString(L, i);
		}

		public static double GetNumber(IntPtr L, int i)
		{
			double? n = Arg(L, i).CastToNumber();
			if (n == null) throw new ScriptRuntimeException("number expected at argument " + i);
			return n.Value;
		}

		/// <summary>
		/// Lua's truth: only nil and false are false.
		/// </summary>
		public static bool GetBoolean(IntPtr L, int i)
		{
			return Arg(L, i).CastToBool();
		}

		/// <summary>
		/// The .NET object in slot i, else null.
		/// </summary>
		public static object GetLuaObject(IntPtr L, int i)
		{
			DynValue v = Arg(L, i);
			return v.Type == DataType.UserData ? v.UserData.Object : null;
		}

		/// <summary>
		/// nil as null, a bool, a number as double, a string, or the .NET object.
		/// </summary>
		public static object GetVarObject(IntPtr L, int i)
		{
			return ToNet(Arg(L, i));
		}

		/// <summary>
		/// The object in slot i, nil as null; a value of another type is a Lua error.
		/// </summary>
		public static object GetNetObject(IntPtr L, int i, Type type)
		{
			object o = GetVarObject(L, i);
			if (o != null && !type.IsInstanceOfType(o)) throw new ScriptRuntimeException(type.FullName + " expected at argument " + i);
			return o;
		}

		public static object GetNetObjectSelf(IntPtr L, int i, string typeName)
		{
			object o = GetLuaObject(L, i);
			if (o == null) throw new ScriptRuntimeException(typeName + " expected as self (call with ':')");
			return o;
		}

		public static Type GetTypeObject(IntPtr L, int i)
		{
			return (Type)GetNetObject(L, i, typeof(Type));
		}

		/// <summary>
		/// count values from slot start, each read as GetVarObject reads it.
		/// </summary>
		public static object[] GetParamsObject(IntPtr L, int start, int count)
		{
			object[] values = new object[count];
			for (int k = 0; k < count; k++) values[k] = GetVarObject(L, start + k);
			return values;
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int top = LuaDLL.lua_gettop(L);
			if (top != count) throw new ScriptRuntimeException("expected " + count + " arguments, got " + top);
		}
	}
}
