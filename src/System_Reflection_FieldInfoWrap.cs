/*
 * Exposes System.Reflection.FieldInfo to Lua scripts as the library "System.Reflection.FieldInfo".
 * Register builds two tables, one of callable methods and one of read-only properties, and hands
 * both to LuaScriptMgr.RegisterLib with MemberInfo named as the parent type. Each callback works
 * on the Lua stack of state L: instance callbacks read the FieldInfo from index 1 and the
 * arguments from the slots after it, then call the .NET member. When a callback returns normally,
 * its return value is the number of results it pushed. Every property getter follows one pattern,
 * including the same nil check and error messages, and differs only in the member it reads.
 */
using System;
using ULUABase;
using LuaInterface;

public class System_Reflection_FieldInfoWrap
{
	public static void Register(IntPtr L)
	{
		// Names Lua code uses to call methods. "New" is bound to a stub that always raises an
		// error, and GetClassType returns the reflected Type rather than anything about a
		// particular field.
		LuaMethod[] regs = new LuaMethod[]
		{
			new LuaMethod("GetValue", GetValue),
			new LuaMethod("SetValue", SetValue),
			new LuaMethod("GetFieldFromHandle", GetFieldFromHandle),
			new LuaMethod("GetValueDirect", GetValueDirect),
			new LuaMethod("SetValueDirect", SetValueDirect),
			new LuaMethod("GetOptionalCustomModifiers", GetOptionalCustomModifiers),
			new LuaMethod("GetRequiredCustomModifiers", GetRequiredCustomModifiers),
			new LuaMethod("GetRawConstantValue", GetRawConstantValue),
			new LuaMethod("New", _CreateSystem_Reflection_FieldInfo),
			new LuaMethod("GetClassType", GetClassType),
		};

		// Each entry passes null in the setter position, so this wrapper registers only a getter
		// for every one of these properties.
		LuaField[] fields = new LuaField[]
		{
			new LuaField("Attributes", get_Attributes, null),
			new LuaField("FieldHandle", get_FieldHandle, null),
			new LuaField("FieldType", get_FieldType, null),
			new LuaField("MemberType", get_MemberType, null),
			new LuaField("IsLiteral", get_IsLiteral, null),
			new LuaField("IsStatic", get_IsStatic, null),
			new LuaField("IsInitOnly", get_IsInitOnly, null),
			new LuaField("IsPublic", get_IsPublic, null),
			new LuaField("IsPrivate", get_IsPrivate, null),
			new LuaField("IsFamily", get_IsFamily, null),
			new LuaField("IsAssembly", get_IsAssembly, null),
			new LuaField("IsFamilyAndAssembly", get_IsFamilyAndAssembly, null),
			new LuaField("IsFamilyOrAssembly", get_IsFamilyOrAssembly, null),
			new LuaField("IsPinvokeImpl", get_IsPinvokeImpl, null),
			new LuaField("IsSpecialName", get_IsSpecialName, null),
			new LuaField("IsNotSerialized", get_IsNotSerialized, null),
		};

		// Registration needs both tables built first. MemberInfo is passed as the parent type next
		// to them.
		LuaScriptMgr.RegisterLib(L, "System.Reflection.FieldInfo", typeof(System.Reflection.FieldInfo), regs, fields, typeof(System.Reflection.MemberInfo));
	}
	
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateSystem_Reflection_FieldInfo(IntPtr L)
	{
		// luaL_error raises a Lua error and does not return to this method, so the following
		// return only satisfies the compiler.
		LuaDLL.luaL_error(L, "System.Reflection.FieldInfo class does not have a constructor function");
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// Pushes the Type object held in classType. That field is set during type initialization,
		// so it is ready before any callback runs.
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	static Type classType = typeof(System.Reflection.FieldInfo);

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_Attributes(IntPtr L)
	{
		// For property access the FieldInfo is at stack index 1. A non-null object of another type
		// makes the explicit cast throw InvalidCastException before the null check is reached.
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		// A null object gets a Lua error. The Lua type at index 1 picks the message: a table
		// reports an unknown member name, and any other value, such as nil, reports indexing a nil
		// value.
		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name Attributes");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index Attributes on a nil value");
			}
		}

		// Reached only when obj is non-null, because both error branches leave the method through
		// luaL_error.
		LuaScriptMgr.Push(L, obj.Attributes);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_FieldHandle(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name FieldHandle");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index FieldHandle on a nil value");
			}
		}

		// FieldHandle is a RuntimeFieldHandle struct, and it goes through PushValue rather than
		// the Push used by the other getters. A script can pass the result to GetFieldFromHandle.
		LuaScriptMgr.PushValue(L, obj.FieldHandle);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_FieldType(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name FieldType");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index FieldType on a nil value");
			}
		}

		// Pushes the declared type of the field as a Type object.
		LuaScriptMgr.Push(L, obj.FieldType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_MemberType(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name MemberType");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index MemberType on a nil value");
			}
		}

		// For a FieldInfo this is the Field member of the MemberTypes enum.
		LuaScriptMgr.Push(L, obj.MemberType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsLiteral(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsLiteral");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsLiteral on a nil value");
			}
		}

		// IsLiteral is true for const fields. Those fields are the ones GetRawConstantValue below
		// can read.
		LuaScriptMgr.Push(L, obj.IsLiteral);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsStatic(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsStatic");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsStatic on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsStatic);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsInitOnly(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsInitOnly");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsInitOnly on a nil value");
			}
		}

		// IsInitOnly is true for readonly fields. Those can still be read through GetValue.
		LuaScriptMgr.Push(L, obj.IsInitOnly);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsPublic(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsPublic");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsPublic on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsPublic);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsPrivate(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsPrivate");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsPrivate on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsPrivate);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsFamily(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsFamily");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsFamily on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsFamily);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsAssembly(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsAssembly");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsAssembly on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsAssembly);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsFamilyAndAssembly(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsFamilyAndAssembly");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsFamilyAndAssembly on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsFamilyAndAssembly);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsFamilyOrAssembly(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsFamilyOrAssembly");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsFamilyOrAssembly on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsFamilyOrAssembly);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsPinvokeImpl(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsPinvokeImpl");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsPinvokeImpl on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsPinvokeImpl);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsSpecialName(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsSpecialName");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsSpecialName on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsSpecialName);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_IsNotSerialized(IntPtr L)
	{
		object o = LuaScriptMgr.GetLuaObject(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)o;

		if (obj == null)
		{
			LuaTypes types = LuaDLL.lua_type(L, 1);

			if (types == LuaTypes.LUA_TTABLE)
			{
				LuaDLL.luaL_error(L, "unknown member name IsNotSerialized");
			}
			else
			{
				LuaDLL.luaL_error(L, "attempt to index IsNotSerialized on a nil value");
			}
		}

		LuaScriptMgr.Push(L, obj.IsNotSerialized);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetValue(IntPtr L)
	{
		// Exactly two stack slots are required: the FieldInfo and the target instance. With the
		// colon syntax fi:GetValue(obj), fi lands at index 1 and obj at index 2.
		LuaScriptMgr.CheckArgsCount(L, 2);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
		// For a static field, FieldInfo.GetValue ignores the instance, but the slot must still be
		// filled to pass the count check.
		object arg0 = LuaScriptMgr.GetVarObject(L, 2);
		object o = obj.GetValue(arg0);
		// The field value comes back as an object, so primitives arrive boxed, and PushVarObject
		// turns it into a Lua value.
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetValue(IntPtr L)
	{
		// The total stack size selects the .NET overload, with the FieldInfo counted in the total.
		// fi:SetValue(obj, 5) gives 3 and uses the two-argument form. A call that adds flags,
		// binder and culture gives 6. Any other count raises an error.
		int count = LuaDLL.lua_gettop(L);

		if (count == 3)
		{
			System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
			object arg0 = LuaScriptMgr.GetVarObject(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			obj.SetValue(arg0, arg1);
			// Nothing is pushed, so the Lua call returns no values.
			return 0;
		}
		else if (count == 6)
		{
			System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
			object arg0 = LuaScriptMgr.GetVarObject(L, 2);
			object arg1 = LuaScriptMgr.GetVarObject(L, 3);
			// The explicit cast unboxes, so the value at index 4 must be a BindingFlags value.
			System.Reflection.BindingFlags arg2 = (System.Reflection.BindingFlags)LuaScriptMgr.GetNetObject(L, 4, typeof(System.Reflection.BindingFlags));
			// Binder and CultureInfo are read by type from indices 5 and 6.
			System.Reflection.Binder arg3 = (System.Reflection.Binder)LuaScriptMgr.GetNetObject(L, 5, typeof(System.Reflection.Binder));
			System.Globalization.CultureInfo arg4 = (System.Globalization.CultureInfo)LuaScriptMgr.GetNetObject(L, 6, typeof(System.Globalization.CultureInfo));
			obj.SetValue(arg0, arg1, arg2, arg3, arg4);
			return 0;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: System.Reflection.FieldInfo.SetValue");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetValueDirect(IntPtr L)
	{
		// Self and the target. A TypedReference can't travel through Lua, so the reference to the
		// target is made here.
		LuaScriptMgr.CheckArgsCount(L, 2);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
		object arg0 = LuaScriptMgr.GetVarObject(L, 2);
		// The TypedReference is built from the local variable arg0, which is declared as object.
		object o = obj.GetValueDirect(__makeref(arg0));
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetValueDirect(IntPtr L)
	{
		// Self, the target and the value.
		LuaScriptMgr.CheckArgsCount(L, 3);
		// Same stack layout as SetValue's three-argument form: FieldInfo, target, value.
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
		object arg0 = LuaScriptMgr.GetVarObject(L, 2);
		object arg1 = LuaScriptMgr.GetVarObject(L, 3);
		obj.SetValueDirect(__makeref(arg0), arg1);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetFieldFromHandle(IntPtr L)
	{
		// This method is static in .NET, so no FieldInfo sits at index 1. The count alone selects
		// between the handle-only form and the form that adds a RuntimeTypeHandle.
		int count = LuaDLL.lua_gettop(L);

		if (count == 1)
		{
			// The handle at index 1 is unboxed by the cast, so it must be a RuntimeFieldHandle,
			// for example one pushed by the FieldHandle getter.
			System.RuntimeFieldHandle arg0 = (System.RuntimeFieldHandle)LuaScriptMgr.GetNetObject(L, 1, typeof(System.RuntimeFieldHandle));
			System.Reflection.FieldInfo o = System.Reflection.FieldInfo.GetFieldFromHandle(arg0);
			LuaScriptMgr.PushObject(L, o);
			return 1;
		}
		else if (count == 2)
		{
			System.RuntimeFieldHandle arg0 = (System.RuntimeFieldHandle)LuaScriptMgr.GetNetObject(L, 1, typeof(System.RuntimeFieldHandle));
			// The extra type handle names the declaring type. That lets a field of a generic type
			// resolve against a specific constructed type.
			System.RuntimeTypeHandle arg1 = (System.RuntimeTypeHandle)LuaScriptMgr.GetNetObject(L, 2, typeof(System.RuntimeTypeHandle));
			System.Reflection.FieldInfo o = System.Reflection.FieldInfo.GetFieldFromHandle(arg0,arg1);
			LuaScriptMgr.PushObject(L, o);
			return 1;
		}
		else
		{
			LuaDLL.luaL_error(L, "invalid arguments to method: System.Reflection.FieldInfo.GetFieldFromHandle");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetOptionalCustomModifiers(IntPtr L)
	{
		// Takes only the FieldInfo. The .NET call returns an array of Type, which is empty when
		// the field has no optional modifiers.
		LuaScriptMgr.CheckArgsCount(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
		System.Type[] o = obj.GetOptionalCustomModifiers();
		// PushArray hands the whole Type array to Lua as a single result.
		LuaScriptMgr.PushArray(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRequiredCustomModifiers(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
		// Same shape as GetOptionalCustomModifiers, but for the required modifiers of the field's
		// signature.
		System.Type[] o = obj.GetRequiredCustomModifiers();
		LuaScriptMgr.PushArray(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRawConstantValue(IntPtr L)
	{
		LuaScriptMgr.CheckArgsCount(L, 1);
		System.Reflection.FieldInfo obj = (System.Reflection.FieldInfo)LuaScriptMgr.GetNetObjectSelf(L, 1, "System.Reflection.FieldInfo");
		// Reads the constant stored in metadata without an instance, which only makes sense for a
		// literal field. IsLiteral tells a script whether this applies.
		object o = obj.GetRawConstantValue();
		// PushVarObject is used because the constant's type varies with the field, for example int
		// or string.
		LuaScriptMgr.PushVarObject(L, o);
		return 1;
	}
}
