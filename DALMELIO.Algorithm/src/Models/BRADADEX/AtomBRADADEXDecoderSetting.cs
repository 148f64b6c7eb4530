/*
 * Holds the decoder's configuration: the search ROI, code type, polarity, capacity, mode, code
 * count, timeout, version and width limits, and which result graphics to draw. AtomBRADADEXDecoder
 * copies these values into its decoder tool's configuration on every run and reads the Show flags
 * when it builds result records. DoSerialize and DoDeserialize store each value as an XML
 * attribute next to the serialized ROI setting, with defaults for attributes that are missing.
 */
using System.Linq;
using System.Xml.Linq;

using DALMELIO.Algorithm.Wrapper.Tool.IDDecoder;
using DALMELIO.Core.Geometry;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.BRADADEX
{
    public class AtomBRADADEXDecoderSetting : AtomAlgoSettingSpecBase
    {
        /// <summary>
        /// The ROI setting is bound to the same atom and starts in whole-image mode, so a new
        /// setting searches the entire image until another region is chosen.
        /// </summary>
        public AtomBRADADEXDecoderSetting(IAtom atom) : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
            CreateROI();
        }

        /// <summary>
        /// Assigned only in the constructor; deserialization updates this same object in place.
        /// </summary>
        public AlgoROISetting ROISetting { get; private set; }

        #region 条码设置属性
        /// <summary>
        /// 1条码 5QR 11DataMatrix
        /// </summary>
        public int CodeType { get; set; } = 1;
        /// <summary>
        /// 黑白色设置
        /// </summary>
        public BRADADEXCodePolarity Polarity { get; set; } = BRADADEXCodePolarity.BlackBackground;

        /// <summary>
        /// 解码容量设置
        /// </summary>
        public BRADADEXDecoderCapacity Capacity { get; set; }

        /// <summary>
        /// 解码模式, 标准，增强，离线
        /// </summary>
        public BRADADEXCodeMode Mode { get; set; } = BRADADEXCodeMode.Standard;

        /// <summary>
        /// 设置相机采集的解码图像中需要解码的条码数量
        /// </summary>
        public int Num { get; set; }  = 1;

        /// <summary>
        /// 解码超时时长，单位 ms
        /// </summary>
        public int Timeout { get; set; } = 2000;

        /// <summary>
        /// 解码windQR最大值
        /// </summary>
        public int QRVersionMax { get; set; } = 40;

        /// <summary>
        /// 解码windQR最小值
        /// </summary>
        public int QRVersionMin { get; set; } = 1;
        /// <summary>
        /// 解码DataMatrix最大值
        /// </summary>
        public int DMVersionMax { get; set; } = 30;

        /// <summary>
        /// 解码DataMatrix最小值
        /// </summary>
        public int DMVersionMin { get; set; } = 1;

        /// <summary>
        /// 条码宽度最大值 
        /// </summary>
        public int CodeMaxWidth { get; set; } = 1200;

        /// <summary>
        /// 条码宽度最小值
        /// </summary>
        public int CodeMinWidth { get; set; } = 10;

        /// <summary>
        /// The Show flags affect only CreateResultRecord. By default only the code rectangle is
        /// drawn, and ShowSearchRegion has no effect while the region is the whole image.
        /// </summary>
        public bool ShowCodeCenter { get; set; } 

        public bool ShowCodeContent { get; set; }
        public bool ShowCodeRect { get; set; } = true;

        public bool ShowSearchRegion { get; set; }
        #endregion
        #region region

        /// <summary>
        /// The ROI setting is written as a child element and every other value as an attribute;
        /// enum values are written through their string form.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            ele.Add(ROISetting.Serialize());
            ele.SetAttributeValue("CodeType", CodeType);
            ele.SetAttributeValue("Polarity", Polarity);
            ele.SetAttributeValue("Capacity", Capacity);
            ele.SetAttributeValue("Mode", Mode);
            ele.SetAttributeValue("Num", Num);
            ele.SetAttributeValue("Timeout", Timeout);

            ele.SetAttributeValue("ShowCodeRect", ShowCodeRect);
            ele.SetAttributeValue("ShowCodeCenter", ShowCodeCenter);
            ele.SetAttributeValue("ShowCodeContent", ShowCodeContent);
            ele.SetAttributeValue("ShowSearchRegion", ShowSearchRegion);

            ele.SetAttributeValue("QRVersionMax", QRVersionMax);
            ele.SetAttributeValue("QRVersionMin", QRVersionMin);
            ele.SetAttributeValue("DMVersionMax", DMVersionMax);
            ele.SetAttributeValue("DMVersionMin", DMVersionMin);
            ele.SetAttributeValue("CodeMaxWidth", CodeMaxWidth);
            ele.SetAttributeValue("CodeMinWidth", CodeMinWidth);
            
            return ele;
        }

        /// <summary>
        /// Missing attributes fall back to the same values as the property initializers, with two
        /// exceptions. The version limits fall back to the properties' current values. Capacity,
        /// which has no initializer, falls back to Standard.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The child element is looked up by the name ROISetting, which must match the element
            // name that ROISetting.Serialize writes.
            var roiEle = ele.Element("ROISetting");
            ROISetting.Deserialize(roiEle);
            CodeType = XmlHelper.GetAttributeValue(ele, "CodeType", 1);
            Polarity = XmlHelper.GetAttributeValue(ele, "Polarity", BRADADEXCodePolarity.BlackBackground);
            Capacity = XmlHelper.GetAttributeValue(ele, "Capacity", BRADADEXDecoderCapacity.Standard);
            Mode = XmlHelper.GetAttributeValue(ele, "Mode", BRADADEXCodeMode.Standard);
            Num = XmlHelper.GetAttributeValue(ele, "Num", 1);
            Timeout = XmlHelper.GetAttributeValue(ele, "Timeout", 2000);
            ShowCodeRect = XmlHelper.GetAttributeValue(ele, "ShowCodeRect", true);
            ShowCodeCenter = XmlHelper.GetAttributeValue(ele, "ShowCodeCenter", false);
            ShowCodeContent = XmlHelper.GetAttributeValue(ele, "ShowCodeContent", false);
            ShowSearchRegion = XmlHelper.GetAttributeValue(ele, "ShowSearchRegion", false);
            QRVersionMax = XmlHelper.GetAttributeValue(ele, "QRVersionMax", QRVersionMax);
            QRVersionMin = XmlHelper.GetAttributeValue(ele, "QRVersionMin", QRVersionMin);
            DMVersionMax = XmlHelper.GetAttributeValue(ele, "DMVersionMax", DMVersionMax);
            DMVersionMin = XmlHelper.GetAttributeValue(ele, "DMVersionMin", DMVersionMin);
            CodeMaxWidth = XmlHelper.GetAttributeValue(ele, "CodeMaxWidth", 1200);
            CodeMinWidth = XmlHelper.GetAttributeValue(ele, "CodeMinWidth", 10);
        }


        /// <summary>
        /// Puts the ROI in whole-image mode, which DoRun turns into a region covering the full
        /// image.
        /// </summary>
        void CreateROI()
        {
            ROISetting.ChangeMatchRegion(MatchRegion.All);
        }

        #endregion
    }
}
