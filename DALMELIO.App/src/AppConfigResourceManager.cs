using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using DALMELIO.Core;

namespace DALMELIO.App
{
    /// <summary>
    /// The settings that the parts read through ResourceManager, from the program's config file:
    /// a key without a section from appSettings, a section's keys from the section of that name
    /// (declared with NameValueSectionHandler). A missing value gives the caller's default.
    /// </summary>
    public class AppConfigResourceManager : IResourceManager
    {
        public string RootPaht => ServiceManager.RootPath;

        public string AppSettings(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }

        public string AppSettings(string section, string key, string defaultValue)
        {
            return (ConfigurationManager.GetSection(section) as NameValueCollection)?[key] ?? defaultValue;
        }

        public T GetValue<T>(string section, string key, T defaultValue)
        {
            var value = AppSettings(section, key, null);
            return value == null ? defaultValue : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(null, CultureInfo.InvariantCulture, value);
        }

        public IList<KeyValuePair<string, string>> AppSetting(string section)
        {
            var values = ConfigurationManager.GetSection(section) as NameValueCollection;
            return values == null ? new List<KeyValuePair<string, string>>() : values.AllKeys.Select(k => new KeyValuePair<string, string>(k, values[k])).ToList();
        }

        public void SetValue<T>(string section, string key, T defaultValue)
        {
            throw new NotSupportedException("The program's settings are read from its config file.");
        }

        public void UpdateDefaultValue(string section, string key, string value)
        {
            throw new NotSupportedException("The program's settings are read from its config file.");
        }

        public void LoadUserDefinedDeviceConfig(string filePath)
        {
            throw new NotSupportedException("The program's settings are read from its config file.");
        }
    }
}
