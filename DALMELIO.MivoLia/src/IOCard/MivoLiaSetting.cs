/*
 * Defines a serialisable settings contract and one implementation that keeps the input and output
 * inversion flags as attributes of a MivoLiaSetting XML element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.MivoLia.IOCard
{
    public abstract class MivoLiaSettingBase : ISerialize
    {
        public abstract void Deserialize(XElement ele);
        public abstract XElement Serialize();

        public abstract void Reset();
    }

    /// <summary>
    /// Holds the input and output inversion flags saved under the MivoLiaSetting element.
    /// </summary>
    public class MivoLiaSetting : MivoLiaSettingBase
    {
        /// <summary>
        /// Public because the card settings class looks up the nested element by this name when
        /// reading.
        /// </summary>
        public const string SegSetting = "MivoLiaSetting";
        private const string DefaultProfile = @"../../profile/DemoDevice.xml";
        private const string DeafultDeviceDescription = "PCIe-N1616";

        /// <summary>
        /// 是否反轉輸入
        /// </summary>
        public bool IsInputReverse { get; set; }

        /// <summary>
        /// 是否反轉輸出
        /// </summary>
        public bool IsOutputReverse { get; set; }

        public MivoLiaSetting()
        {
        }

        public override void Deserialize(XElement ele)
        {
            // Attribute names come from the property names, matching Serialize; renaming a
            // property would stop older files from being read, and false is passed as the default.
            IsInputReverse = XmlHelper.GetAttributeValue(ele, nameof(IsInputReverse), false);
            IsOutputReverse = XmlHelper.GetAttributeValue(ele, nameof(IsOutputReverse), false);
        }

        public override XElement Serialize()
        {
            XElement eleSetting = new XElement(SegSetting);

            eleSetting.SetAttributeValue(nameof(IsInputReverse), IsInputReverse);
            eleSetting.SetAttributeValue(nameof(IsOutputReverse), IsOutputReverse);
            return eleSetting;
        }


        /// <summary>
        /// Both flags go back to false, the same default used when reading.
        /// </summary>
        public override void Reset()
        {
            IsInputReverse = false;
            IsOutputReverse = false;
        }
    }
}
