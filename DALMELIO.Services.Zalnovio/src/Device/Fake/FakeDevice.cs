/*
 * Takes the place of a device with no hardware behind it: it reports the Fake type and group,
 * keeps the XML it was loaded from and gives that XML back on save. Deserialize works out the
 * original tool's type and group from OriginalToolInfo.Key, and the feature code follows that
 * original group. _setting is only assigned in CreateSetting, so that call has to happen before
 * Deserialize or Serialize use it.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Fake
{
    // 硬件设备工具信息

    public sealed class FakeDevice : DeviceBase, IFakeDevice
    {


        public override DeviceTypeEnum DeviceType
        {
            get
            {
                return DeviceTypeEnum.FakeDevice;
            }
        }

        public override DeviceGroupEnum DeviceGroup
        {
            get
            {
                return DeviceGroupEnum.Fake;
            }
        }
        public override FeatureCodeType FeatureCode
        {
            get
            {
                // Uses the original group, so the device keeps the feature code of the tool it
                // replaces; until Deserialize sets OriginalDeviceGroup this is the enum's default
                // value.
                return DeviceHelper.GetFeatureCode(OriginalDeviceGroup);
            }
        }

        public ToolInfo OriginalToolInfo { get; set; }

        public DeviceTypeEnum OriginalDeviceType { get; private set; }
        public DeviceGroupEnum OriginalDeviceGroup { get; private set; }

        private FakeDeviceSetting _setting = null;

        public FakeDevice() : base("FakeDevice")
        {


        }

        public override void Deserialize(XElement ele)
        {
            base.Deserialize(ele);
            // Reparsing the text builds a separate tree, so later edits to ele do not change what
            // Serialize returns.
            this._setting.SourceXml = XElement.Parse(ele.ToString());
            // OriginalToolInfo has to be set by this point, because its Key drives the original
            // type and group.
            var key = this.OriginalToolInfo.Key;
            this.OriginalDeviceType = DeviceHelper.ConvertDeviceTypeFromString(key);
            this.OriginalDeviceGroup = DeviceHelper.GetDeviceGroup(key);

            // A name is only made up when none was loaded, e.g. a key translating to Camera with
            // Sequence 3 gives Camera_3.
            if (string.IsNullOrEmpty(CustomizedName))
            {
                CustomizedName = $"{TranslateHelper.Translate(this.OriginalToolInfo.Key, true, false)}_{Sequence}";
            }
            // Nothing is physically opened; the device counts as opened as soon as its XML is
            // loaded.
            this.Status = DeviceStatus.Opened;
        }

        /// <summary>
        /// Hands back the stored element itself, the same instance on every call, and null if
        /// Deserialize has not run.
        /// </summary>
        public override XElement Serialize()
        {
            // 原样返回
            return _setting.SourceXml;
        }

        protected override IDeviceInputSetting CreateSetting()
        {
            this._setting = new FakeDeviceSetting();
            return this._setting;
        }

        protected override IDeviceVisitor CreateVisitor()
        {
            return new FakeDeviceVisitor();
        }

        /// <summary>
        /// With no hardware to set up or release, both initialization and uninitialization always
        /// report success.
        /// </summary>
        protected override DeviceResultEnum OnInitialize()
        {
            return DeviceResultEnum.Success;
        }

        protected override DeviceResultEnum OnUnInitialize()
        {
            return DeviceResultEnum.Success;
        }
    }
}
