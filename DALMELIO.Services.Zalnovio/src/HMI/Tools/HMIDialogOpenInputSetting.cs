/*
 * Settings for a tool that opens a local file: a dialog title and a path variable, both string
 * RefItems, plus a free-form dialog type string. All three are saved under a Setting element and
 * read back in the same shape.
 */
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools
{
    /// <summary>
    /// 用以实现打开本地文件的工具
    /// </summary>
    public class HMIDialogOpenInputSetting : HMIInputSettingBase
    {
        #region Seg
        private const string SegTitle = "Title";
        private const string SegPathVariable = "PathVariable";
        private const string SegDialogType = "DialogType";
        #endregion

        private RefItem<string> _title;
        private RefItem<string> _pathVariable;
        #region Title(文件对话框标题)
        public RefItem<string> Title
        {
            get => _title;
            set => _title = value;
        }
        #endregion

        #region PathVariable(双击后的文件地址)
        public RefItem<string> PathVariable
        {
            get => _pathVariable;
            set => _pathVariable = value;
        }
        #endregion

        #region DialogType(打开图像还是Csv文件等)
        public string DialogType { get; set; }
        #endregion


        public HMIDialogOpenInputSetting()
        {
            // Both RefItems are created here and then filled in place by DoDeserialize, so the
            // properties keep the same objects unless a setter replaces them.
            _title = CreateRefItem<string>();
            _pathVariable = CreateRefItem<string>();
        }

        protected override void DoDeserialize(XElement ele)
        {
            // The Title and PathVariable elements, each wrapping a RefItem element, must be
            // present, or a NullReferenceException is thrown. A missing DialogType attribute gives
            // null.
            this._title.Deserialize(ele.Element(SegTitle).Element("RefItem"));
            this._pathVariable.Deserialize(ele.Element(SegPathVariable).Element("RefItem"));
            DialogType = ele.GetAttributeValue<string>(SegDialogType, null);
        }

        protected override XElement DoSerialize()
        {
            var ret = new XElement(SegSetting);
            ret.Add(new XElement(SegTitle, this._title.Serialize()));
            ret.Add(new XElement(SegPathVariable, this._pathVariable.Serialize()));
            // A null DialogType adds no attribute, which DoDeserialize reads back as null.
            ret.SetAttributeValue(SegDialogType, DialogType);
            return ret;
        }
    }
}
