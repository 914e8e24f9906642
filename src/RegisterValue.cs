using System;
using System.Reflection;

/// <summary>
/// A field watched for the profiler: the proxy builds one for each registration and hands it to the
/// script side, which reads it again through GetValue.
/// </summary>
public class RegisterValue
{
	public string typeName;
	public string fieldName;
	public string instanceName;
	public WeakReference instance;
	public bool isMono;
	public FieldInfo fieldInfo;
	public float updateInterval;
	public float updateCurrent;

	/// <summary>
	/// The field types a registration may watch. A type's position matches the tag that
	/// WELVANOEngineProxy.LogValue sends for it: 1 float, 2 bool, 3 int.
	/// </summary>
	public static Type[] SupportedTypes = new Type[] { typeof(float), typeof(bool), typeof(int), typeof(UnityEngine.Vector3) };

	/// <summary>
	/// Finds the field, static on type when obj is null, else instance on obj's type. Returns false
	/// when there is no such field or its type is not supported.
	/// </summary>
	public bool Init(object obj, Type type, string fieldName, string instanceName, float updateInterval)
	{
		Type owner = obj == null ? type : obj.GetType();
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (obj == null ? BindingFlags.Static : BindingFlags.Instance);
		FieldInfo field = owner.GetField(fieldName, flags);
		if (field == null || Array.IndexOf(SupportedTypes, field.FieldType) < 0) return false;

		typeName = owner.FullName;
		this.fieldName = fieldName;
		fieldInfo = field;
		this.instanceName = instanceName;
		instance = obj == null ? null : new WeakReference(obj);
		this.updateInterval = updateInterval;
		return true;
	}

	/// <summary>
	/// The field's current value: a Vector3 as {x, y, z}, any other type as one element. Null once the
	/// watched instance has been collected.
	/// </summary>
	public object[] GetValue()
	{
		object target = instance == null ? null : instance.Target;
		if (instance != null && target == null) return null;

		object value = fieldInfo.GetValue(target);
		if (value is UnityEngine.Vector3)
		{
			UnityEngine.Vector3 v = (UnityEngine.Vector3)value;
			return new object[] { v.x, v.y, v.z };
		}
		return new object[] { value };
	}
}
