/*
 * Static entry point that routes profiling calls to whichever IUWAAPI is currently set. Sample and
 * log calls made without an API are dropped. Register calls made without one are queued in
 * savedParams and replayed in order the next time Set receives a different non-null API. Queued
 * instance registrations hold only a WeakReference, so an object collected before replay is
 * skipped.
 */
using System;
using System.Collections.Generic;

public class WELVANOEngine
{
	/// <summary>
	/// One queued Register call; IsStatic selects whether classType or classObj is used on replay.
	/// </summary>
	class SavedParams
	{
		public bool IsStatic = false;
		public WeakReference classObj = null;
		public Type classType = null;
		public string fieldName = null;
		public string instanceName = null;
		public float updateInterval = -1;
	}

	private static IUWAAPI _instance = null;

	private static List<SavedParams> savedParams = new List<SavedParams>();

	public static void Set(IUWAAPI api)
	{
		// Passing the current API again returns at once, so it neither replays nor clears the
		// queue; passing null just detaches, and later calls queue again.
		if(_instance == api) return;
		_instance = api;
		if (savedParams.Count > 0 && api != null)
		{
			foreach (var sp in savedParams)
			{
				if (sp.IsStatic)
				{
					Register(sp.classType, sp.fieldName, sp.updateInterval);
				}
				else
				{
					object target = sp.classObj.Target;
					if (target != null)
					{
						Register(target, sp.instanceName, sp.fieldName, sp.updateInterval);
					}
				}
			}
			// Replay runs with _instance already set, so each Register call above forwards instead
			// of queueing again, and the list can be emptied afterwards.
			savedParams.Clear();
		}
	}
	
	public static void PushSample(string sampleName)
	{
		if (_instance != null) _instance.PushSample(sampleName);
	}
	
	public static void PopSample()
	{
		if (_instance != null) _instance.PopSample();
	}
	
	public static void LogValue(string valueName, float value)
	{
		if (_instance != null) _instance.LogValue(valueName, value);
	}

	public static void LogValue(string valueName, int value)
	{
		if (_instance != null) _instance.LogValue(valueName, value);
	}

	public static void LogValue(string valueName, UnityEngine.Vector3 value)
	{
		if (_instance != null) _instance.LogValue(valueName, value);
	}

	public static void LogValue(string valueName, bool value)
	{
		if (_instance != null) _instance.LogValue(valueName, value);
	}

	public static void Register(object classObj, string instanceName, string fieldName, float updateInterval)
	{
		if (_instance != null)
			_instance.Register(classObj, instanceName, fieldName, updateInterval);
		else
			savedParams.Add(new SavedParams { IsStatic = false, classObj = new WeakReference(classObj), instanceName = instanceName, fieldName = fieldName, updateInterval = updateInterval });
	}
	
	public static void Register(Type classType, string fieldName, float updateInterval)
	{
		if (_instance != null)
			_instance.Register(classType, fieldName, updateInterval);
		else
			savedParams.Add(new SavedParams { IsStatic = true, classType = classType, fieldName = fieldName, updateInterval = updateInterval });
	}
}
