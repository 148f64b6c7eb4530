/*
 * Extends the pin status settings with a display mode and a list of devices. Devices are stored in
 * XML by Id and resolved back through the device service on load. Both DoDeserialize and
 * DoSerialize call the base first, so the pin status data is handled before the extra attribute
 * and the Devices element.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public class HMIDeviceStatusInputSetting : HMIPinStatusInputSetting
    {
        private const string SegDevices = "Devices";
        private const string SegDeviceItem = "Item";
        private const string SegDisplayMode = "DisplayMode";
        /// <summary>
        /// Stays at the enum's default value until it is set or loaded.
        /// </summary>
        private DisplayMode _displayMode;

        public HMIDeviceStatusInputSetting()
        {

        }

        /// <summary>
        /// 系统设备列表
        /// </summary>
        private IList<IDevice> _deviceItems = new List<IDevice>();

        public IList<IDevice> DeviceItems
        {
            get { return _deviceItems; }
            set { _deviceItems = value; }
        }

        public DisplayMode DisplayMode
        {
            get { return _displayMode; }
            set { _displayMode = value; }
        }

        protected override void DoDeserialize(XElement ele)
        {
           base.DoDeserialize(ele);
            // Combine is passed as the fallback for an absent DisplayMode attribute.
            _displayMode = ele.GetAttributeValue(SegDisplayMode, DisplayMode.Combine);
            var devices = new List<IDevice>();
            var deviceService = ServiceManager.Instance.GetService<IDeviceService>();

            // Items under every Devices element are merged into one list. An Id that the service
            // cannot resolve is dropped, so saving afterwards loses it.
            foreach (var eleDevices in ele.Elements(SegDevices))
            {
                foreach (var eleDesc in eleDevices.Elements(SegDeviceItem))
                {
                    var entry = deviceService[eleDesc.Value];
                    if (entry != null)
                    {
                        devices.Add(entry);
                    }
                }
            }
            // The list is replaced rather than appended to, so loading twice does not duplicate
            // devices.
            _deviceItems = devices;
        }

        protected override XElement DoSerialize()
        {
            var eleSetting = base.DoSerialize();
            var eleDevices = new XElement(SegDevices);
            foreach (var device in _deviceItems)
            {
                if (device != null)
                {
                    eleDevices.Add(new XElement(SegDeviceItem, device.Id));
                }
            }
            eleSetting.SetAttributeValue(SegDisplayMode, _displayMode.ToString());
            eleSetting.Add(eleDevices);
            return eleSetting;
        }
    }
}
