/*
 * Describes one I/O point by name, bit index and display name, and writes it to and reads it from
 * an IOInfo element. The display name falls back to Name whenever it is set empty.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.Specific.Device
{
    public class IOInfo
    {
        public IOInfo() { }

        public IOInfo(string name, int bitIndex, string displayName = null)
        {
            Name = name;
            BitIndex = bitIndex;
            // Name is assigned before DisplayName so that the fallback has a name to copy.
            if (string.IsNullOrEmpty(displayName))
                DisplayName = Name;
            else
                DisplayName = displayName;
        }

        public IOInfo(XElement ele)
        { 
            Deserialize(ele);
        }

        /// <summary>
        /// 针对报警、程序运行状态、复位，启动，暂停，停止，开始生产等功能，IO端口用名称区分，用library中的枚举定义
        /// 针对其他名字没有约定的，用Bit位数区分，需要约定
        /// </summary>
        public string Name { get; set; }
        public int BitIndex { get; set; }
        private string _displayName;
        public string DisplayName
        {
            get => _displayName;
            set
            {
                // The fallback runs only when the value differs from the current one. It copies
                // whatever Name holds at that moment, so setting an empty DisplayName before Name
                // leaves it null.
                if (_displayName != value)
                {
                    _displayName = value;
                    if (string.IsNullOrEmpty(_displayName)) _displayName = Name;
                }
            }
        }

        public XElement Serialize()
        {
            var ele = new XElement("IOInfo");
            ele.SetAttributeValue("Name", Name);
            ele.SetAttributeValue("BitIndex", BitIndex);
            ele.SetAttributeValue("DisplayName", DisplayName);
            return ele;
        }
        public void Deserialize(XElement ele)
        {
            // A missing Name or BitIndex attribute keeps the current value, since that value is
            // passed as the default.
            Name = XmlHelper.GetAttributeValue<string>(ele, "Name", Name);
            BitIndex = XmlHelper.GetAttributeValue<int>(ele, "BitIndex", BitIndex);
            DisplayName = XmlHelper.GetAttributeValue<string>(ele, "DisplayName", string.Empty);
            // The fallback is repeated after the load in case the setter skipped it because the
            // value was unchanged.
            if (string.IsNullOrEmpty(DisplayName))
                DisplayName = Name;
        }

        public string GetDescription()
        {
            // Bit 3 with display name Start gives "3_Start".
            return string.Format("{0}_{1}", BitIndex, DisplayName);
        }
    }
}
