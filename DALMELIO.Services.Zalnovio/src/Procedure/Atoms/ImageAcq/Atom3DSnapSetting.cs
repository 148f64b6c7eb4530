/*
 * Holds the options of the 3D snap atom and stores them as XML. Snap mode chooses between camera
 * input, which uses LineCount, YResolution and Timeout, and file input, which uses FilePath;
 * OnGetValidateRefItems validates only the items of the chosen mode. Scalar options are stored as
 * XML attributes, and each reference item is stored as a child element that wraps its own
 * serialized RefItem element.
 */
using DALMELIO.Core.Serialization;
using DALMELIO.Core.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    public class Atom3DSnapSetting : AtomHaveDeviceSetting
    {
        public Snap3DMode SnapMode { get; set; }

        #region 输出图像格式

        public Image3DFormatEnum Format { get; set; }

        #endregion 输出图像格式

        #region 拍照模式

        /// <summary>
        /// Read-only reference items are created in the constructor, and DoDeserialize fills them
        /// in place instead of replacing them.
        /// </summary>
        public RefItem<string> FilePath { get; }

        #endregion 拍照模式

        public RefItem<int> LineCount { get; }

        public RefItem<float> YResolution { get; }

        public RefItem<int> Timeout { get; }

        /// <summary>
        /// 上下镜像
        /// </summary>
        public bool VerticalMirror { get; set; }

        private const string SegFilePath = "FilePath";
        private const string SegSnapMode = "SnapMode";
        private const string SegTimeout = "Timeout";
        private const string SegFormat = "Format";
        private const string SegLineCount = "LineCount";
        private const string SegYResolution = "YResolution";
        /// <summary>
        /// DoSerialize and DoDeserialize both use this attribute name; if its text changes, saved
        /// mirror settings read back as false.
        /// </summary>
        private const string SegVertivalMirror = "VertivalMirror";

        public Atom3DSnapSetting()
        {
            //拍照模式
            this.FilePath = CreateRefItem<string>();

            this.LineCount = CreateRefItem<int>();
            // Defaults are 1000 lines, a Y resolution of 1.0 (accepting float or double
            // references) and a 20-second timeout, which OnDoRun turns into 20000 for ReadZMap.
            this.LineCount.CustomValue = 1000;

            //Y方向分辨率
            this.YResolution = CreateRefItem<float>(new List<System.Type>() { typeof(float), typeof(double) });
            this.YResolution.CustomValue = 1.000f;

            //超时时间（秒）
            this.Timeout = CreateRefItem<int>();
            this.Timeout.CustomValue = 20;
        }

        protected override XElement DoSerialize()
        {
            XElement eleSetting = new XElement(SegSetting);
            eleSetting.SetAttributeValue(SegDeviceID, DeviceID ?? string.Empty);
            eleSetting.SetAttributeValue(SegSnapMode, SnapMode);
            eleSetting.SetAttributeValue(SegFormat, Format);
            eleSetting.SetAttributeValue(SegVertivalMirror, VerticalMirror);

            eleSetting.Add(new XElement(SegFilePath, this.FilePath.Serialize()));
            eleSetting.Add(new XElement(SegTimeout, this.Timeout.Serialize()));
            eleSetting.Add(new XElement(SegLineCount, this.LineCount.Serialize()));
            eleSetting.Add(new XElement(SegYResolution, this.YResolution.Serialize()));
            return eleSetting;
        }

        protected override void DoDeserialize(XElement ele)
        {
            this.DeviceID = ele.GetAttributeValue<string>(SegDeviceID, string.Empty);
            // Missing attributes fall back to camera mode, Grey format and no mirroring. The four
            // child elements are required: if one is missing, Element returns null and the
            // following .Element call throws NullReferenceException.
            this.SnapMode = ele.GetAttributeValue<Snap3DMode>(SegSnapMode, Snap3DMode.Camera);
            this.Format = ele.GetAttributeValue<Image3DFormatEnum>(SegFormat, Image3DFormatEnum.Grey);

            this.VerticalMirror = ele.GetAttributeValue<bool>(SegVertivalMirror, false);
            this.FilePath.Deserialize(ele.Element(SegFilePath).Element("RefItem"));
            this.Timeout.Deserialize(ele.Element(SegTimeout).Element("RefItem"));
            this.LineCount.Deserialize(ele.Element(SegLineCount).Element("RefItem"));
            this.YResolution.Deserialize(ele.Element(SegYResolution).Element("RefItem"));
        }

        /// <summary>
        /// 自定义获取验证项
        /// </summary>
        /// <returns></returns>
        protected override List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
        {
            List<KeyValuePair<RefItemBase, string>> riList = base.OnGetValidateRefItems();
            // Camera mode validates only the camera items and file mode validates only FilePath,
            // so a bad value in the mode not in use does not fail validation.
            if (this.SnapMode == Snap3DMode.Camera)
            {
                riList.Add(new KeyValuePair<RefItemBase, string>(this.LineCount, "Atom.Snap3D.LineCount"));
                riList.Add(new KeyValuePair<RefItemBase, string>(this.YResolution, "Atom.Snap3D.YResolution"));
                riList.Add(new KeyValuePair<RefItemBase, string>(this.Timeout, "Atom.Snap3D.Timeout"));
            }
            else
            {
                riList.Add(new KeyValuePair<RefItemBase, string>(this.FilePath, "Atom.Snap3D.FilePath"));
            }

            return riList;
        }
    }
}
