/*
 * Represents one calibration file entry in the list shown to the user and reads and writes itself
 * as an XML element. Only CalibFileName and IsSelected go into the element as attributes, so
 * IsValidy and IsExists start at false after loading until something sets them.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 標定檔試下
    /// </summary>
    public class CalibrationItem : ISerialize
    {
        public string CalibFileName { set; get; }

        public bool IsSelected { set; get; } = false;

        /// <summary>
        /// DataGrid 的 Binding 值
        /// </summary>
        public bool IsValidy { set; get; }

        /// <summary>
        /// 偵測 CalibrationFileDirectory 內檔案是否存在的 FLAG
        /// DataGrid 的 Binding 值
        /// </summary>
        public bool IsExists { set; get; }

        public void Deserialize(XElement ele)
        {
            // A missing attribute falls back to a default: the name becomes "SerializeError" and
            // the entry is left unselected.
            CalibFileName = XmlHelper.GetAttributeValue<string>(ele, nameof(CalibFileName), "SerializeError");
            IsSelected = XmlHelper.GetAttributeValue<bool>(ele, nameof(IsSelected), false);
        }

        public XElement Serialize()
        {
            var ele = new XElement(nameof(CalibrationItem));
            ele.SetAttributeValue(nameof(CalibFileName), this.CalibFileName);
            ele.SetAttributeValue(nameof(IsSelected), this.IsSelected);

            return ele;
        }
    }

}
