/*
 * Exposes MPA settings as named groups of adjust-image data, and resolves through the device
 * service the camera and light controllers a data entry refers to. The setting object is the
 * shared state: serialization, Load and Save all go through it. Reset replaces it with a fresh
 * MPAGroupSetting. Save writes the setting to a fixed subfolder and returns a small element naming
 * that subfolder, which Load reads to find the same file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.MPA;

namespace DALMELIO.Services.Zalnovio.MPA
{
	public class MPAService : IMPAService, IResetService
	{
		private IDeviceService _deviceService;
		private IMPASetting<IMPADataGroup> _setting;
		private const string SegMPA = @"Config\MPA";
		private const string SegMPAFileExtension = ".mpass";
		private const string SegMPAService = "MPAService";
		private const string SegSubFolder = "SubFolder";

		public MPAService()
		{
			_setting = new MPAGroupSetting();
            // The device service is resolved once, at construction, and later used by
            // GetDevicesUsed.
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
        }


		public IMPASetting<IMPADataGroup> Setting
		{
			get { return _setting; }
		}

		public IDictionary<string, Dictionary<string, IMPAAdjustImageData>> GroupDataDictionary
		{
			get { 
				// A new nested dictionary is built on every access, keyed by group DisplayName and
				// then item DisplayName; a duplicate display name at either level makes
				// ToDictionary throw ArgumentException.
				return
					_setting.DataTemplates.ToDictionary(p => p.DisplayName, p => p.Setting.DataTemplates.ToDictionary(q => q.DisplayName, q => q.CurrentData));
			}
		}

        public (ICamera, IList<ILightController>) GetDevicesUsed(IMPAAdjustImageData data)
        {
            // Devices are looked up by Id; a device of another type becomes null through the as
            // cast.
            return (_deviceService[data.CameraSettings.Id] as ICamera,
                data.LightSettings.Select(p => _deviceService[p.Id] as ILightController).ToList());
        }

		public IMPAAdjustImageData GetMPAData(string groupName, string itemName)
		{
            IMPAAdjustImageData data = null;
            // Returns null when either the group name or the item name is missing.
            if (GroupDataDictionary.ContainsKey(groupName))
            {
                var group = GroupDataDictionary[groupName];
                if (group.ContainsKey(itemName))
                {
                    data = @group[itemName];
                }
            }

            return data;
		}


		

		public XElement Serialize()
		{
			return _setting.Serialize();
		}

		public void Deserialize(XElement ele)
		{
			_setting.Deserialize(ele);
		}

		public void Reset()
		{
			// The old setting is cleaned before it is replaced.
			_setting?.Clean();
			_setting = new MPAGroupSetting();
		}

        public void Load(string folder, XElement ele)
        {
            if (ele == null) return;

            var subFolder = ele.GetAttributeValue<string>(SegSubFolder, null);
            // Without a SubFolder attribute, nothing is loaded and the current setting is kept.
            if (string.IsNullOrEmpty(subFolder)) return;

            // Example: folder D:\Sol with SubFolder Config\MPA reads D:\Sol\Config\MPA\MPA.mpass;
            // a missing file is skipped without error.
            var file = Path.Combine(Path.Combine(folder, subFolder), "MPA" + SegMPAFileExtension);
            if (System.IO.File.Exists(file))
            {
                var root = XElement.Load(file);
                _setting.Deserialize(root);
            }
        }

        public XElement Save(string folder)
        {
            var path = Path.Combine(folder, SegMPA);
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            XElement ele = new XElement(SegMPAService);
            // The relative subfolder is recorded so Load can rebuild the same path from its own
            // folder argument.
            ele.SetAttributeValue(SegSubFolder, SegMPA);

            var file = Path.Combine(path, "MPA" + SegMPAFileExtension);
            XmlHelper.SaveToDiskDirectly(_setting.Serialize(), file);

            return ele;
        }

    }
}
