/*
 * Holds the saved configuration of one SybeLor IO card and round-trips it through XML.
 * SybeLorCardSetting owns one settings object for each of the two protocols, plus a card number.
 * DoSerialize appends each sub-setting's element and a CardNo attribute to the base element, and
 * DoDeserialize reads them back by element name. Both sub-settings derive from SybeLorSettingBase,
 * which holds the shared DeviceDescription and requires Serialize, Deserialize and Reset. Each
 * Reset value equals the matching Deserialize fallback, so a missing attribute and a reset give
 * the same state.
 */
namespace DALMELIO.SybeLor.IOCard

{
    using System.Xml.Linq;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Services.Zalnovio.Device.IOCard;

    public class SybeLorCardSetting : IOCardSettingBase
    {
        /// <summary>
        /// Attribute name for the card number, used by both the write and the read so the two
        /// cannot drift apart.
        /// </summary>
        private const string SegCardNo = "CardNo";

        public SybeLor1Setting SybeLor1Setting { get; }

        public SybeLor2Setting SybeLor2Setting
        {
            get;
        }

        public int CardNo
        {
            get;
            set;
        }

        public SybeLorCardSetting()
        {
            // New settings start on SybeLor32M01, the only model for which the visitor can build a
            // device description from a module index.
            Model = IOCardModelEnum.SybeLor32M01;
            SybeLor1Setting = new SybeLor1Setting();
            SybeLor2Setting = new SybeLor2Setting();
            CardNo = 0;
        }

        protected override XElement DoSerialize()
        {
            // The base element comes first, and the two child elements and the CardNo attribute
            // are added to it. Each sub-setting is therefore a nested element, not a set of
            // attributes on the card.
            var ele = base.DoSerialize();
            ele.Add(SybeLor1Setting.Serialize());
            ele.Add(SybeLor2Setting.Serialize());
            ele.SetAttributeValue(SegCardNo, CardNo);
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The element name read here must match SybeLor1Setting.SegSetting, or saved values
            // for the first model are lost on reload.
            SybeLor1Setting.Deserialize(ele.Element("SybeLorSetting"));
            // This literal is tied to SybeLor2Setting.SegSetting in the same way.
            SybeLor2Setting.Deserialize(ele.Element("SybeLor2Setting"));
            // CardNo falls back to 0 when the attribute is absent, which matches the constructor
            // and OnReset.
            CardNo = XmlHelper.GetAttributeValue(ele, SegCardNo, 0);
        }
        protected override void OnReset()
        {
            base.OnReset();
            // Model is set after base.OnReset, so whatever the base reset assigned is replaced by
            // SybeLor32M01.
            Model = IOCardModelEnum.SybeLor32M01;
            // The null-conditional calls let OnReset run even if it is invoked before the
            // constructor has assigned the get-only sub-settings.
            SybeLor1Setting?.Reset();
            SybeLor2Setting?.Reset();
            CardNo = 0;
        }
    }

    /// <summary>
    /// Common base for the per-protocol settings. DeviceDescription identifies the device to the
    /// connector in both protocols, and each subclass defines its own element name, attributes and
    /// defaults.
    /// </summary>
    public abstract class SybeLorSettingBase : ISerialize
    {
        public string DeviceDescription
        {
            get;
            set;
        }

        protected SybeLorSettingBase()
        { }

        public abstract void Deserialize(XElement ele);

        public abstract XElement Serialize();

        public abstract void Reset();
    }

    public class SybeLor1Setting : SybeLorSettingBase
    {
        public const string SegSetting = "SybeLorSetting";

        private const string DefaultProfile = "../../profile/DemoDevice.xml";

        private const string DefaultDeviceDescription = "Usb001,BID#0";

        /// <summary>
        /// 获取或设置卡ModuleIndex
        /// </summary>
        public ModuleIndexEnum ModuleIndex
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置卡输入是否反向。
        /// </summary>
        public bool IsInputReverse
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置卡输出是否反向。
        /// </summary>
        public bool IsOutputReverse
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置是否使用Profile文件初始化控制对象。
        /// </summary>
        public bool IsUseProfile
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置设备驱动文件。
        /// </summary>
        public string Profile
        {
            get;
            set;
        }

        /// <summary>
        /// Only DeviceDescription and Profile get defaults here. ModuleIndex and the bool flags
        /// keep their type defaults until Reset or Deserialize sets them.
        /// </summary>
        public SybeLor1Setting() : base()
        {
            DeviceDescription = DefaultDeviceDescription;
            Profile = DefaultProfile;
        }

        /// <summary>
        /// Every attribute is optional. Each missing one takes the value Reset would assign, so a
        /// file with fewer attributes still loads.
        /// </summary>
        public override void Deserialize(XElement ele)
        {
            ModuleIndex = XmlHelper.GetAttributeValue(ele, "ModuleIndex", ModuleIndexEnum.Index0);
            DeviceDescription = XmlHelper.GetAttributeValue(ele, "DeviceDescription", DefaultDeviceDescription);
            IsInputReverse = XmlHelper.GetAttributeValue(ele, "IsInputReverse", false);
            IsOutputReverse = XmlHelper.GetAttributeValue(ele, "IsOutputReverse", false);
            IsUseProfile = XmlHelper.GetAttributeValue(ele, "IsUseProfile", false);
            Profile = XmlHelper.GetAttributeValue(ele, "Profile", DefaultProfile);
        }

        /// <summary>
        /// Enums are written in their ToString form and bools as "true" or "false". A null string
        /// property makes SetAttributeValue omit that attribute, and Deserialize then replaces it
        /// with its default.
        /// </summary>
        public override XElement Serialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue("ModuleIndex", ModuleIndex);
            ele.SetAttributeValue("DeviceDescription", DeviceDescription);
            ele.SetAttributeValue("IsInputReverse", IsInputReverse);
            ele.SetAttributeValue("IsOutputReverse", IsOutputReverse);
            ele.SetAttributeValue("IsUseProfile", IsUseProfile);
            ele.SetAttributeValue("Profile", Profile);
            return ele;
        }

        public override void Reset()
        {
            ModuleIndex = ModuleIndexEnum.Index0;
            DeviceDescription = DefaultDeviceDescription;
            Profile = DefaultProfile;
            IsInputReverse = false;
            IsOutputReverse = false;
            IsUseProfile = false;
        }
    }

    /// <summary>
    /// Settings for the second protocol: input and output access modes plus a plain integer module
    /// index instead of an enum.
    /// </summary>
    public class SybeLor2Setting : SybeLorSettingBase
    {
        public const string SegSetting = "SybeLor2Setting";

        public AccessModeEnum InputMode { get; set; }

        /// <summary>
        /// Only OutputMode has an initializer. InputMode holds the enum's default value until Reset
        /// or Deserialize sets it to ModeRead.
        /// </summary>
        public AccessModeEnum OutputMode { get; set; } = AccessModeEnum.ModeWrite;

        public int ModuleIndex { get; set; }

        public override void Deserialize(XElement ele)
        {
            ModuleIndex = XmlHelper.GetAttributeValue(ele, "ModuleIndex", 0);
            DeviceDescription = XmlHelper.GetAttributeValue(ele, "DeviceDescription", string.Empty);
            InputMode = XmlHelper.GetAttributeValue(ele, "InputMode", AccessModeEnum.ModeRead);
            OutputMode = XmlHelper.GetAttributeValue(ele, "OutputMode", AccessModeEnum.ModeWrite);
        }

        public override XElement Serialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue("DeviceDescription", DeviceDescription);
            ele.SetAttributeValue("InputMode", InputMode);
            ele.SetAttributeValue("OutputMode", OutputMode);
            ele.SetAttributeValue("ModuleIndex", ModuleIndex);
            return ele;
        }

        public override void Reset()
        {
            DeviceDescription = string.Empty;
            ModuleIndex = 0;
            InputMode = AccessModeEnum.ModeRead;
            OutputMode = AccessModeEnum.ModeWrite;
        }
    }
}
