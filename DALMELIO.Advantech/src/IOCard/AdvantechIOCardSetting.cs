/*
 * Persistent settings for the Advantech I/O card: the base card settings plus one sub-setting per
 * protocol. Both sub-settings always exist and are written to and read from XML whichever protocol
 * is active. Each sub-setting serialises itself as a child element with its fields as attributes
 * and falls back to its own defaults for missing attributes.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.IOCard;

namespace DALMELIO.Advantech.IOCard
{
    [Serializable]
    public class AdvantechIOCardSetting : IOCardSettingBase
    {
        
        /// <summary>
        /// Both sub-settings are get-only, so the same instances live as long as the setting;
        /// Deserialize and Reset change them in place.
        /// </summary>
        public Advantech1Setting Advantech1Setting { get; }
        public Advantech2Setting Advantech2Setting { get; }
        #region ctor
        public AdvantechIOCardSetting()
        {
            Model = IOCardModelEnum.AdvantechPci1750;
            Advantech1Setting = new Advantech1Setting();
            Advantech2Setting = new Advantech2Setting();
        }
        #endregion

        #region ISerialize Implementations
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(Advantech1Setting.Serialize());
            ele.Add(Advantech2Setting.Serialize());
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Children are found by element name: nameof(Advantech1Setting) is
            // "Advantech1Setting", which matches the SegSetting name Advantech1Setting.Serialize
            // writes.
            Advantech1Setting.Deserialize(ele.Element(nameof(Advantech1Setting)));
            Advantech2Setting.Deserialize(ele.Element(nameof(Advantech2Setting)));
        }
        #endregion

        /// <summary>
        /// Restores the default model and resets both sub-settings; the null-conditional calls skip
        /// a sub-setting that is still null.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();
            Model = IOCardModelEnum.AdvantechPci1750;
            Advantech1Setting?.Reset();
            Advantech2Setting?.Reset();
        }
    }

    /// <summary>
    /// Common contract for the per-protocol sub-settings: each writes itself to an XElement, reads
    /// itself back and restores its defaults, and all of them carry DeviceDescription.
    /// </summary>
    [Serializable]
    public abstract class AdvantechSettingBase : DALMELIO.Models.Base.Specific.ISerialize
    {
        public abstract void Deserialize(XElement ele);

        public abstract XElement Serialize();

        public abstract void Reset();

        public string DeviceDescription { get; set; }
    }
    [Serializable]
    public class Advantech1Setting : AdvantechSettingBase
    {
        // "PCI-1750,BID#0"
        public const string SegSetting = "Advantech1Setting";
        /// <summary>
        /// Relative profile path used by the constructor and Reset, and when no Profile attribute
        /// is stored.
        /// </summary>
        private const string DefaultProfile = "../../profile/DemoDevice.xml";
        private const string DeafultDeviceDescription = "PCI-1750,BID#0";
        

        public ModuleIndexEnum ModuleIndex { get; set; }
        public bool IsInputReverse { get; set; }
        public bool IsOutputReverse { get; set; }
        public bool IsUseProfile { get; set; }
        public string Profile { get; set; }

        public Advantech1Setting()
        {
            DeviceDescription = DeafultDeviceDescription;
            Profile = DefaultProfile;
        }

        /// <summary>
        /// Every attribute has a default, so an element lacking some attributes still loads;
        /// ModuleIndex falls back to Index0.
        /// </summary>
        public override void Deserialize(XElement ele)
        {
            ModuleIndex = XmlHelper.GetAttributeValue(ele, "ModuleIndex", ModuleIndexEnum.Index0);
            DeviceDescription = XmlHelper.GetAttributeValue(ele, "DeviceDescription", DeafultDeviceDescription);
            IsInputReverse = XmlHelper.GetAttributeValue(ele, "IsInputReverse", false);
            IsOutputReverse = XmlHelper.GetAttributeValue(ele, "IsOutputReverse", false);
            IsUseProfile = XmlHelper.GetAttributeValue(ele, "IsUseProfile", false);
            Profile = XmlHelper.GetAttributeValue(ele, "Profile", DefaultProfile);
        }

        /// <summary>
        /// Values are stored as attribute strings, enums by name and booleans as true or false, for
        /// Deserialize to parse back.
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

        /// <summary>
        /// Reset uses the same values that Deserialize falls back to for missing attributes.
        /// </summary>
        public override void Reset()
        {
            ModuleIndex = ModuleIndexEnum.Index0;
            DeviceDescription = DeafultDeviceDescription;
            Profile = DefaultProfile;
            IsInputReverse = false;
            IsOutputReverse = false;
            IsUseProfile = false;
        }
    }
}
