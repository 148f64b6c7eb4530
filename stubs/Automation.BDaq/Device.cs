// Stand-in for the DAQ vendor's Automation.BDaq runtime: device selection and the control base.
// No DAQ device is installed here, so the device list is empty and device calls fail.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Automation.BDaq
{
    public class DeviceInformation
    {
        public DeviceInformation() : this(-1, null, AccessMode.ModeRead, 0) { }

        public DeviceInformation(string description) : this(-1, description, AccessMode.ModeRead, 0) { }

        public DeviceInformation(int deviceNumber, string description, AccessMode deviceMode, int moduleIndex)
        {
            DeviceNumber = deviceNumber;
            Description = description;
            DeviceMode = deviceMode;
            ModuleIndex = moduleIndex;
        }

        public int DeviceNumber { get; set; }
        public string Description { get; set; }
        public AccessMode DeviceMode { get; set; }
        public int ModuleIndex { get; set; }
    }

    /// <summary>An installed device as listed by SupportedDevices.</summary>
    public class DeviceTreeNode
    {
        public int DeviceNumber { get; set; }
        public string Description { get; set; }
        public int[] ModulesIndex { get; set; }

        public override string ToString()
        {
            return Description;
        }
    }

    public class ConfigEventArgs : EventArgs
    {
        public ConfigEventArgs(string configFilePath)
        {
            ConfigFilePath = configFilePath;
        }

        public string ConfigFilePath { get; }
    }

    public abstract class DaqCtrlBase : Component
    {
        private DeviceInformation m_selectedDevice = new DeviceInformation();

        /// <summary>Only "no device" or one of SupportedDevices can be selected.</summary>
        public DeviceInformation SelectedDevice
        {
            get { return m_selectedDevice; }
            set
            {
                bool none = value.DeviceNumber == -1 && string.IsNullOrEmpty(value.Description);
                if (!none && !SupportedDevices.Exists(d => d.DeviceNumber == value.DeviceNumber || d.Description == value.Description))
                {
                    throw new ArgumentException("Device not found: " + value.Description);
                }
                m_selectedDevice = value;
            }
        }

        /// <summary>No DAQ driver or device is installed, so nothing is listed.</summary>
        public List<DeviceTreeNode> SupportedDevices => new List<DeviceTreeNode>();

        public AccessMode[] SupportedModes => new AccessMode[0];

        public ErrorCode LoadProfile(string profilePath)
        {
            return ErrorCode.ErrorDeviceNotExist;
        }

        /// <summary>Called by the designer before and after the configuration wizard runs.</summary>
        public virtual void OnPreConfig(object sender, ConfigEventArgs e) { }

        public virtual void OnPostConfig(object sender, ConfigEventArgs e) { }
    }

    /// <summary>A component whose property offers a list of values in the property grid.</summary>
    public interface IListableProperty
    {
        object GetSupportedValues(ITypeDescriptorContext context);
    }

    public class ListablePropertyItem
    {
        private readonly string m_text;

        public ListablePropertyItem(string text, object value)
        {
            m_text = text;
            Value = value;
        }

        public object Value { get; }

        public static ListablePropertyItem FindItem(ListablePropertyItem[] items, object value)
        {
            return Array.Find(items, item => Equals(item.Value, value));
        }

        public override string ToString()
        {
            return m_text;
        }
    }
}
