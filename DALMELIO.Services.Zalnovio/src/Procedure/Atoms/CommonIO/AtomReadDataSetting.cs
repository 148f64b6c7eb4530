/*
 * Holds the settings of the read-data step and maps them to and from an XML setting element. Port,
 * clear-cache, timeout and target value are reference items, so each can be a fixed value or a
 * reference that the step resolves at run time. CheckValue and CodeHex are plain values stored as
 * attributes. The hex helpers convert between text and space-separated hex bytes.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// 通讯设备读取数据配置类
    /// </summary>
    public class AtomReadDataSetting : AtomHaveDeviceSetting
    {
        #region Seg

        private const string SegPortNum = "Port";
        private const string SegClearCache = "ClearCache";
        private const string SegTimeout = "Timeout";
        private const string SegCheckValue = "CheckValue";
        private const string SegCodeHex = "CodeHex";
        private const string SegTargetValue = "TargetValue";

        #endregion

        private RefItem<int> _port;
        public RefItem<int> Port
        {
            get { return _port; }
            set { _port = value; }
        }

        private RefItem<bool> _clearCahce;
        public RefItem<bool> ClearCahce
        {
            get { return _clearCahce; }
            set { _clearCahce = value; }
        }

        private RefItem<int> _timeout;
        public RefItem<int> Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        private string _codeHex;
        public string CodeHex
        {
            get { return _codeHex; }
            set { _codeHex = value; }
        }

        private bool _checkValue;
        public bool CheckValue
        {
            get { return _checkValue; }
            set { _checkValue = value; }
        }

        private RefItem<string> _targetValue;
        public RefItem<string> TargetValue
        {
            get { return _targetValue; }
            set { _targetValue = value; }
        }

        public AtomReadDataSetting()
        {
            // Defaults are port 0, clear cache on, a timeout of 2 (seconds, since the read step
            // multiplies it by 1000), and a target value with no custom value set.
            _port = CreateRefItem(typeof(int)) as RefItem<int>;
            _port.CustomValue = 0;

            _clearCahce = CreateRefItem(typeof(bool)) as RefItem<bool>;
            _clearCahce.CustomValue = true;

            _timeout = CreateRefItem(typeof(int)) as RefItem<int>;
            _timeout.CustomValue = 2;

            // Only the exact text "HEX" makes the read step decode the target; any other value,
            // including this default, compares the target as plain text.
            _codeHex = "Str.";  //默认：字符串

            _checkValue = false;  //默认：不检查

            _targetValue = CreateRefItem(typeof(string)) as RefItem<string>;
            
        }

        /// <summary>
        /// Each child element (Port, ClearCache, Timeout, TargetValue) must be present and hold a
        /// RefItem. If one is missing, Element returns null and the chained call throws a
        /// NullReferenceException.
        /// </summary>
        protected  override void DoDeserialize(XElement ele)
        {
            DeviceID = XmlHelper.GetAttributeValue<string>(ele, SegDeviceID);

            // Passes false as the fallback for a missing attribute, which matches the constructor
            // default.
            _checkValue = XmlHelper.GetAttributeValue(ele, SegCheckValue, false);

            _codeHex = XmlHelper.GetAttributeValue<string>(ele, SegCodeHex);

            _port.Deserialize(ele.Element(SegPortNum).Element("RefItem"));

            _clearCahce.Deserialize(ele.Element(SegClearCache).Element("RefItem"));

            _timeout.Deserialize(ele.Element(SegTimeout).Element("RefItem"));

            _targetValue.Deserialize(ele.Element(SegTargetValue).Element("RefItem"));

        }

        protected override XElement DoSerialize()
        {
            // Writes the same names that DoDeserialize reads, and wraps each reference item in its
            // own child element, so the two stay symmetric.
            var ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);

            ele.SetAttributeValue(SegCheckValue, _checkValue);

            ele.SetAttributeValue(SegCodeHex, _codeHex);

            ele.Add(new XElement(SegPortNum, _port.Serialize()));

            ele.Add(new XElement(SegClearCache, _clearCahce.Serialize()));

            ele.Add(new XElement(SegTimeout, _timeout.Serialize()));
           
            ele.Add(new XElement(SegTargetValue, _targetValue.Serialize()));

            return ele;
        }

        /// <summary>
        /// 16进制转字符串函数
        /// </summary>
        /// <param name="hs">16进制字符串(带空格)</param>
        /// <param name="encode">字符串的编码方式</param>
        /// <returns></returns>
        public string HexStringToString(string hs, System.Text.Encoding encode)
        {
            //以字符串的偶数位子串转换为二进制存储（长度为内容的一半）   
            //字符串的值存储到字节数组内   
            string[] chars = hs.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            byte[] b = new byte[chars.Length];
            // Mirrors the read step's private helper: one byte per space-separated token, decoded
            // with the given encoding.
            for (int i = 0; i < chars.Length; i++)
            {
                b[i] = System.Convert.ToByte(chars[i], 16);
            }
            return encode.GetString(b);//按照指定编码将字节数组变为字符串               
        }

        /// <summary>
        /// 字符串转16进制函数
        /// </summary>
        /// <param name="s">要转的字符串</param>
        /// <param name="encode">字符串的编码方式</param>
        /// <returns></returns>
        public string StringToHexString(string s, System.Text.Encoding encode)
        {
            // Each byte is written in lowercase hex with no zero padding and with a space before
            // it: "AB" gives " 41 42", and a byte 0x0A gives " a". HexStringToString drops the
            // empty leading token, so the two round-trip.
            byte[] b = encode.GetBytes(s);//按照指定编码将string编程字节数组   
            string result = string.Empty;
            for (int i = 0; i < b.Length; i++)
            {
                //将字符串转换为16进制,中间有空格
                result += " " + System.Convert.ToString(b[i], 16);
            }
            return result;
        }
    }
}
