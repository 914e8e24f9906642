/*
 * Bridges the static WELVANOEngine facade to Lua-side functions. Enable runs LuaManager
 * initialisation once and installs this object as the active API, and Disable removes it. Each
 * sampling, logging and registration call is forwarded to a named function in LuaManager.LuaFunc.
 * Every forwarding method does nothing until Init has completed, so calls made directly on the
 * proxy before then are dropped.
 */
using System;
using UnityEngine;

namespace RENVIRA
{
    class WELVANOEngineProxy : IUWAAPI
    {
        /// <summary>
        /// Shared instance that callers pass around; the public constructor still allows other
        /// instances, each with its own _inited flag.
        /// </summary>
        public static readonly WELVANOEngineProxy Instance = new WELVANOEngineProxy();
        bool _inited = false;

        public WELVANOEngineProxy()
        {

        }

        public void Init()
        {
            // _inited is set only after both calls below return, so if either throws, a later Init
            // repeats LuaManager.Init from the start.
            if (_inited) return;
            LuaManager.Init();
            // Hands the Lua side the RegisterValue.SupportedTypes list before any other API
            // function can run, since every forwarding method checks _inited first.
            LuaManager.LuaFunc["APIInit"].Call(new object[] { RegisterValue.SupportedTypes });
            _inited = true;
        }

        public void Enable()
        {
            if (!_inited) Init();
            // Re-checks _inited rather than assuming Init succeeded; Set then replays any
            // registrations WELVANOEngine queued while no API was set.
            if (_inited) WELVANOEngine.Set(this);
        }

        public void Disable()
        {
            // Registrations made after this are queued in WELVANOEngine until Enable runs again.
            if (_inited) WELVANOEngine.Set(null);
        }

        public void PushSample(string sampleName)
        {
            if (_inited) LuaManager.LuaFunc["APIPushSample"].Call(sampleName);
        }

        public void PopSample()
        {
            if (_inited) LuaManager.LuaFunc["APIPopSample"].Call();
        }

        public void LogValue(string valueName, float value)
        {
            if (_inited && !string.IsNullOrEmpty(valueName))
            {
                // The trailing 1, 2 and 3 in the float, bool and int overloads tag the value's
                // type for APILogValue; a null or empty name is ignored.
                LuaManager.LuaFunc["APILogValue"].Call(valueName, value, 1);
            }
        }

        public void LogValue(string valueName, bool value)
        {
            if (_inited && !string.IsNullOrEmpty(valueName))
            {
                LuaManager.LuaFunc["APILogValue"].Call(valueName, value, 2);
            }
        }

        public void LogValue(string valueName, int value)
        {
            if (_inited && !string.IsNullOrEmpty(valueName))
            {
                LuaManager.LuaFunc["APILogValue"].Call(valueName, value, 3);
            }
        }

        public void LogValue(string valueName, Vector3 value)
        {
            if (_inited && !string.IsNullOrEmpty(valueName))
            {
                // Vector3 goes to a separate function as three float components instead of one
                // tagged value.
                LuaManager.LuaFunc["APILogValueV"].Call(valueName, value.x, value.y, value.z);
            }
        }

        public void Register(Type classType, string fieldName, float updateInterval)
        {
            if (!_inited) return;
            var rv = new RegisterValue();
            // Static form passes no object and no instance name; if RegisterValue.Init returns
            // false, the registration is dropped without notice.
            if (rv.Init(null, classType, fieldName, null, updateInterval))
                LuaManager.LuaFunc["APIRegister"].Call(rv);
        }

        public void Register(object classObj, string instanceName, string fieldName, float updateInterval)
        {
            if (!_inited) return;
            var rv = new RegisterValue();
            // Instance form passes the object and instanceName with a null type, and is likewise
            // dropped when Init returns false.
            if (rv.Init(classObj, null, fieldName, instanceName, updateInterval))
                LuaManager.LuaFunc["APIRegister"].Call(rv);
        }
    }
}
