/*
 * Static facade over a single IResourceManager supplied through Initialize, plus a process-wide
 * runtime key/value store and two wrappers around native section/key functions imported from
 * VCL.dll. Every configuration wrapper takes the same Locker. Until Initialize has run, each one
 * returns the caller's default or an empty list, or does nothing, instead of throwing. The runtime
 * store has its own lock and works whether or not Initialize has run. The native wrappers take no
 * lock and log any exception instead of propagating it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace DALMELIO.Core
{
    public class ResourceManager
    {
        #region C++ Porting Part

        [DllImport("VCL.dll", CharSet = CharSet.Ansi)]
        private static extern void UpdateSection(String section, String key, string value);
        [DllImport("VCL.dll", CharSet = CharSet.Ansi)]
        private static extern void GetValue(String section, String key, StringBuilder lpString, int maxCount);

        #endregion

        //资源管理器
        private static IResourceManager _resourceManager;

        /// <summary>
        /// 资源管理器
        /// </summary>
        public static IResourceManager Manager
        {
            get { return _resourceManager; }
        }

        public static void Initialize(IResourceManager resourceManager)
        {
            // Only a non-null manager is accepted; calling Initialize again replaces the current
            // one under the lock.
            if (resourceManager == null) throw new ArgumentNullException("resourceManager");

            lock (Locker)
            {
                _resourceManager = resourceManager;
            }
        }

        public static void LoadUserDefinedDeviceConfig(string filePath)
        {
            lock (Locker)
            {
                if (_resourceManager == null) return;
                _resourceManager.LoadUserDefinedDeviceConfig(filePath);
            }
        }

        public static IList<KeyValuePair<string, string>> AppSetting(string section)
        {
            lock (Locker)
            {
                // Before initialization a new empty list is returned on each call, so callers can
                // enumerate the result without a null check.
                if (_resourceManager == null) return new List<KeyValuePair<string, string>>();
                return _resourceManager.AppSetting(section);
            }
        }

        public static string AppSettings(string section, string key, string defaultValue)
        {
            lock (Locker)
            {
                if (_resourceManager == null) return defaultValue;
                return _resourceManager.AppSettings(section, key, defaultValue);
            }
        }

        public static string AppSettings(string key, string defaultValue)
        {
            lock (Locker)
            {
                if (_resourceManager == null) return defaultValue;
                return _resourceManager.AppSettings(key, defaultValue);
            }
        }

        public static T GetValue<T>(string section, string name, T defaultValue)
        {
            lock (Locker)
            {
                if (_resourceManager == null) return defaultValue;
                return _resourceManager.GetValue(section, name, defaultValue);
            }
        }

        public static void SetValue<T>(string section, string name, T defaultValue)
        {
            lock (Locker)
            {
                if (_resourceManager == null) return;
                // The argument named defaultValue is the value passed to the manager's SetValue;
                // with no manager set, the call is silently dropped.
                _resourceManager.SetValue(section, name, defaultValue);
            }
        }

        #region Runtime Value

        private static Dictionary<string, object> _runtimeResources = new Dictionary<string, object>();
        private static object _runtimeLocker = new object();

        public static void SetRuntimeResource<T>(string key, T value)
        {
            lock (_runtimeLocker)
            {
                // Adds or overwrites, so the last value set for a key wins; a null key makes the
                // dictionary throw ArgumentNullException.
                if (!_runtimeResources.ContainsKey(key))
                {
                    _runtimeResources.Add(key, value);
                }
                else
                    _runtimeResources[key] = value;
            }
        }

        public static T GetRuntimeResource<T>(string key, T defaultValue)
        {
            lock (_runtimeLocker)
            {
                // The stored object must be a T: storing int 5 and asking for long gives
                // defaultValue, because a boxed int is not a long; a stored null also yields
                // defaultValue.
                if (_runtimeResources.ContainsKey(key) && _runtimeResources[key] is T)
                    return (T)_runtimeResources[key];

                return defaultValue;
            }
        }

        #endregion

        public static void UpdateNativeSection(String section, String key, string value)
        {
            try
            {
                UpdateSection(section, key, value);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Failed update native resource,Section:{0} Key:{1} Value:{2}. ex:{3}", section, key, value, ex);
            }
        }

        public static string GetNativeValue(String section, String key)
        {
            try
            {
                // The native side is given a 500-character capacity, and the result is whatever
                // text it wrote into the builder.
                var lpString = new StringBuilder(500);
                GetValue(section, key, lpString, 500);
                return lpString.ToString();
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("Failed get native resource,Section:{0} Key:{1}. ex:{2}", section, key, ex);
            }

            // Reached only when the native call threw; the error has already been logged.
            return string.Empty;
        }

        private static readonly object Locker = new object();
    }

    public struct ResourcePath
    {
        #region Properties

        /// <summary>优先级</summary>
        public ResourceDefPriorityEnum Priority { get; private set; }
        /// <summary>库对应目录名</summary>
        public string Path { get; private set; }

        #endregion

        #region Constructor

        public ResourcePath(ResourceDefPriorityEnum priority, string path)
            : this()
        {
            // Chaining to this() zero-initializes the backing fields, so the auto-property setters
            // can be called inside the struct constructor.
            Priority = priority;
            Path = path;
        }

        #endregion
    }
}
