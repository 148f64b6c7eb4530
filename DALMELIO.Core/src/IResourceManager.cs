using System.Collections.Generic;

namespace DALMELIO.Core
{
    /// <summary>
    /// Reads and writes settings found under the root path; the property name RootPaht is part of
    /// the public contract.
    /// </summary>
    public interface IResourceManager
    {
        string RootPaht { get; }       
        /// <summary>
        /// AppSettings with specify key for root path resource definition;
        /// </summary>
        /// <param name="key">Key="Package" in default, it for determinate if it is AT or MPA, x86/x64/Lite.</param>
        /// <returns>AppSettings with specify key. If key is null, return default. If no specify key default value, return empty string.</returns>
        string AppSettings(string key, string defaultValue);

        /// <summary>
        /// Json with specify key for root path resource definition.
        /// </summary>
        /// <typeparam name="T">Type of value.</typeparam>
        /// <param name="section">Json section with the key and value. If section is null, return default.</param>
        /// <param name="key">Json key with the specify value. If key is null, return default.</param>
        /// <param name="defaultValue">Type must be equel to T. If value is null, return default.</param>
        /// <returns>Json value with specify type. If key no specify default value, return default value.</returns>
        T GetValue<T>(string section, string key, T defaultValue);

        /// <summary>
        /// Set value for AppSettings with specify key and value for root path resource definition.
        /// </summary>
        /// <typeparam name="T">Type of settings value.</typeparam>
        /// <param name="section">Configuration section with the key and value. If section is null, return default.</param>
        /// <param name="key">Configuration key with the specify value. If key is null, return default.</param>
        /// <param name="defaultValue">Value is real T type or special value(OS/SDK version) we set. If value is null, return default.</param>
        void SetValue<T>(string section, string key, T defaultValue);

        /// <summary>
        /// Json with specify key for root path warm up resources for loading.
        /// </summary>
        /// <param name="section">Service section(VPService/VPBuilder/EmulationServer/EmulationServerOem).</param>
        /// <param name="key">Service key("WarmUpPage1").</param>
        /// <param name="defaultValue">Folder name(DesignFlowPage\\DesignFlowPage1\\DesignFlowPage1)</param>
        /// <returns>Warm up resources paths.</returns>
        string AppSettings(string section, string key, string defaultValue);

        /// <summary>
        /// 获取RootPath/Definition/Resources/LoadResource.json配置文件中指定section下的全部值(ITS专用)
        /// </summary>
        /// <param name="section">Root/ApplicationLauncher </param>
        /// <returns>指定section下的配置</returns>
        IList<KeyValuePair<string, string>> AppSetting(string section);

        /// <summary>
        /// Update the default value. This method is use in toolbox: The General.
        /// After using the method, the key will be modified and whether the data source is modified or not can be judged.
        /// </summary>
        /// <param name="section">Service section</param>
        /// <param name="key">Service key</param>
        /// <param name="value">Folder name(DesignFlowPage\\DesignFlowPage1\\DesignFlowPage1)</param>
        void UpdateDefaultValue(string section, string key, string value);

        /// <summary>
        /// Load user defined LoadResource.json file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        void LoadUserDefinedDeviceConfig(string filePath);
    }
}
