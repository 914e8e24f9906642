using System;

/// <summary>
/// The backend that WELVANOEngine hands its calls to once Set receives it.
/// </summary>
public interface IUWAAPI
{
	void PushSample(string sampleName);
	void PopSample();
	void LogValue(string valueName, float value);
	void LogValue(string valueName, int value);
	void LogValue(string valueName, bool value);
	void LogValue(string valueName, UnityEngine.Vector3 value);
	void Register(Type classType, string fieldName, float updateInterval);
	void Register(object classObj, string instanceName, string fieldName, float updateInterval);
}
