/*
 * Holds the Dalsa-specific camera settings on top of the shared settings of CameraSettingBase:
 * trigger selector and modes, frame count, trigger source, encoder inputs and activation, input
 * line, debounce period and image timeout. All of them are stored as attributes of one XML
 * element. The constructor and OnReset assign the same default values. DoDeserialize and
 * DoSerialize each call the base version first, then read or write one attribute per property
 * under the Seg constant names. Because both directions use the same constants, renaming a
 * constant means files saved under the old name no longer supply that value.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Core.Serialization;
using DALMELIO.Services.Zalnovio.Device.Camera;

// ReSharper disable once CheckNamespace
namespace DALMELIO.Dalsa
{
    /// <summary>
    /// Dalsa相机配置
    /// </summary>
    public class DalsaCameraSetting : CameraSettingBase
    {
        #region Setting Segnent

        /// <summary>
        /// 触发选择节点
        /// </summary>
        private const string SegDalsaTriggerSelector = "DalsaTriggerSelector";

        /// <summary>
        /// 触发模式节点
        /// </summary>
        private const string SegDalsaTriggerMode = "DalsaTriggerMode";

        /// <summary>
        /// 行触发模式节点
        /// </summary>
        private const string SegDalsaLineStartTriggerMode = "DalsaLineStartTriggerMode";

        /// <summary>
        /// 帧触发模式节点
        /// </summary>
        private const string SegDalsaFrameStartTriggerMode = "DalsaFrameStartTriggerMode";

        /// <summary>
        /// 帧爆发触发模式节点
        /// </summary>
        private const string SegDalsaFrameBurstStartTriggerMode = "DalsaFrameBurstStartTriggerMode";

        /// <summary>
        /// 帧数节点
        /// </summary>
        private const string SegDalsaFrameCount = "DalsaFrameCount";

        /// <summary>
        /// 触发源节点
        /// </summary>
        private const string SegDalsaTriggerSource = "DalsaTriggerSource";

        /// <summary>
        /// 编码器A节点
        /// </summary>
        private const string SegDalsaEncoderInputA = "DalsaEncoderInputA";

        /// <summary>
        /// 编码器B节点
        /// </summary>
        private const string SegDalsaEncoderInputB = "DalsaEncoderInputB";

        /// <summary>
        /// 编码器激活节点
        /// </summary>
        private const string SegDalsaEncoderSourceActivation = "DalsaEncoderSourceActivation";

        /// <summary>
        /// 选择行节点
        /// </summary>
        private const string SegDalsaLineSelector = "DalsaLineSelector";

        /// <summary>
        /// 线路去抖动节点
        /// </summary>
        private const string SegDalsaLineDebouncingPeriod = "DalsaLineDebouncingPeriod";
        
        /// <summary>
        /// ImageTimeout
        /// </summary>
        private const string SegDalsaImageTimeout = "DalsaImageTimeout";

        #endregion

        /// <summary>
        /// 行触发模式
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerMode DalsaLineStartTriggerMode { get; set; }

        /// <summary>
        /// 帧触发模式
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerMode DalsaFrameStartTriggerMode { get; set; }

        /// <summary>
        /// 帧爆发触发模式
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerMode DalsaFrameBurstStartTriggerMode { get; set; }

        /// <summary>
        /// 触发选择
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerSelector DalsaTriggerSelector { get; set; }

        /// <summary>
        /// 触发模式
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerMode DalsaTriggerMode { get; set; }

        /// <summary>
        /// 帧数
        /// </summary>
        public int DalsaFrameCount { get; set; }

        /// <summary>
        /// 触发源
        /// </summary>
        public DalsaEnum.DalsaEnumTriggerSource DalsaTriggerSource { get; set; }

        /// <summary>
        /// 编码器A
        /// </summary>
        public DalsaEnum.DalsaEnumEncoderInputA DalsaEncoderInputA { get; set; }

        /// <summary>
        /// 编码器B
        /// </summary>
        public DalsaEnum.DalsaEnumEncoderInputB DalsaEncoderInputB { get; set; }

        /// <summary>
        /// 编码器激活
        /// </summary>
        public DalsaEnum.DalsaEnumEncoderSourceActivation DalsaEncoderSourceActivation { get; set; }

        /// <summary>
        /// 行选择
        /// </summary>
        public DalsaEnum.DalsaEnumLineSelector DalsaLineSelector { get; set; }

        /// <summary>
        /// 线路去抖动
        /// </summary>
        public int DalsaLineDebouncingPeriod { get; set; }

        /// <summary>
        /// 图像超时
        /// </summary>
        public double DalsaImageTimeout { get; set; }

        /// <summary>
        /// Sets the defaults a new setting starts with: the line-start trigger on, the frame-start
        /// and frame-burst triggers off, the selector on LineStart with the general trigger mode
        /// off, one frame, and Line1 as trigger source and encoder A with Line2 as encoder B.
        /// OnReset assigns exactly the same list, so a default changed here must be changed there
        /// too.
        /// </summary>
        public DalsaCameraSetting()
            : base()
        {
            // Assigned after the base constructor has run, so whatever value the base left in the
            // inherited hardware trigger source is replaced by Unknown.
            HardTriggerSource = CameraTriggerSourceEnum.Unknown;
            DalsaLineStartTriggerMode = DalsaEnum.DalsaEnumTriggerMode.On;
            DalsaFrameStartTriggerMode = DalsaEnum.DalsaEnumTriggerMode.Off;
            DalsaFrameBurstStartTriggerMode = DalsaEnum.DalsaEnumTriggerMode.Off;

            DalsaTriggerSelector = DalsaEnum.DalsaEnumTriggerSelector.LineStart;
            DalsaTriggerMode = DalsaEnum.DalsaEnumTriggerMode.Off;
            DalsaFrameCount = 1;
            DalsaTriggerSource = DalsaEnum.DalsaEnumTriggerSource.Line1;

            DalsaEncoderInputA = DalsaEnum.DalsaEnumEncoderInputA.Line1;
            DalsaEncoderInputB = DalsaEnum.DalsaEnumEncoderInputB.Line2;
            DalsaEncoderSourceActivation = DalsaEnum.DalsaEnumEncoderSourceActivation.RisingEdge;
            DalsaLineSelector = DalsaEnum.DalsaEnumLineSelector.Line1;
            // The values 1 for frame count, 10 for debounce and 60.0 for the timeout also appear
            // as literal fallbacks in DoDeserialize, so those literals must stay equal to these
            // defaults.
            DalsaLineDebouncingPeriod = 10;
            DalsaImageTimeout = 60.0; // 60S

        }

        /// <summary>
        /// Restores the constructor defaults. base.OnReset runs first, so the shared settings are
        /// reset before the Dalsa ones.
        /// </summary>
        protected override void OnReset()
        {
            base.OnReset();

            // Set after base.OnReset so that Unknown overrides anything the base reset assigns to
            // this inherited property.
            HardTriggerSource = CameraTriggerSourceEnum.Unknown;
            DalsaLineStartTriggerMode = DalsaEnum.DalsaEnumTriggerMode.On;
            DalsaFrameStartTriggerMode = DalsaEnum.DalsaEnumTriggerMode.Off;
            DalsaFrameBurstStartTriggerMode = DalsaEnum.DalsaEnumTriggerMode.Off;

            DalsaTriggerSelector = DalsaEnum.DalsaEnumTriggerSelector.LineStart;
            DalsaTriggerMode = DalsaEnum.DalsaEnumTriggerMode.Off;
            DalsaFrameCount = 1;
            DalsaTriggerSource = DalsaEnum.DalsaEnumTriggerSource.Line1;

            DalsaEncoderInputA = DalsaEnum.DalsaEnumEncoderInputA.Line1;
            DalsaEncoderInputB = DalsaEnum.DalsaEnumEncoderInputB.Line2;
            DalsaEncoderSourceActivation = DalsaEnum.DalsaEnumEncoderSourceActivation.RisingEdge;
            DalsaLineSelector = DalsaEnum.DalsaEnumLineSelector.Line1;
            DalsaLineDebouncingPeriod = 10;
            // Any new Dalsa property needs a Seg constant plus a line here, in the constructor, in
            // DoDeserialize and in DoSerialize; otherwise it is left out of reset or of the saved
            // XML.
            DalsaImageTimeout = 60.0; // 60S
        }

        /// <summary>
        /// 从配置文件里获取设置
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            // 调用父类的加载
            base.DoDeserialize(ele);

            // Runs after base.DoDeserialize, so the shared attributes are already loaded.
            // HardTriggerSource is not read here, so its value comes only from the base load or
            // from the defaults. Each enum read passes the property's current value as the
            // fallback argument, so the value left by the constructor or OnReset is what is
            // offered when the attribute gives none.
            DalsaTriggerSelector = XmlHelper.GetAttributeValue(ele, SegDalsaTriggerSelector, DalsaTriggerSelector);
            DalsaTriggerMode = XmlHelper.GetAttributeValue(ele, SegDalsaTriggerMode, DalsaTriggerMode);
            DalsaLineStartTriggerMode = XmlHelper.GetAttributeValue(ele, SegDalsaLineStartTriggerMode, DalsaLineStartTriggerMode);
            DalsaFrameStartTriggerMode = XmlHelper.GetAttributeValue(ele, SegDalsaFrameStartTriggerMode, DalsaFrameStartTriggerMode);
            DalsaFrameBurstStartTriggerMode = XmlHelper.GetAttributeValue(ele, SegDalsaFrameBurstStartTriggerMode, DalsaFrameBurstStartTriggerMode);
            // Here the fallback is the literal 1 rather than the current property value. A count
            // changed before loading is therefore not what gets passed; only the default 1 is.
            DalsaFrameCount = XmlHelper.GetAttributeValue(ele, SegDalsaFrameCount, 1);
            DalsaTriggerSource = XmlHelper.GetAttributeValue(ele, SegDalsaTriggerSource, DalsaTriggerSource);
            DalsaEncoderInputA = XmlHelper.GetAttributeValue(ele, SegDalsaEncoderInputA, DalsaEncoderInputA);
            DalsaEncoderInputB = XmlHelper.GetAttributeValue(ele, SegDalsaEncoderInputB, DalsaEncoderInputB);
            DalsaEncoderSourceActivation = XmlHelper.GetAttributeValue(ele, SegDalsaEncoderSourceActivation, DalsaEncoderSourceActivation);
            DalsaLineSelector = XmlHelper.GetAttributeValue(ele, SegDalsaLineSelector, DalsaLineSelector);
            // Same pattern as the frame count, with the literal 10 matching the constructor and
            // OnReset default.
            DalsaLineDebouncingPeriod = XmlHelper.GetAttributeValue(ele, SegDalsaLineDebouncingPeriod, 10);
            // The literal 60.0 matches the default timeout in the constructor and OnReset, which
            // its comment there gives in seconds.
            DalsaImageTimeout = XmlHelper.GetAttributeValue(ele, SegDalsaImageTimeout, 60.0);
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        protected override XElement DoSerialize()
        {
            // 调用父类的保存
            var ele = base.DoSerialize();

            // Adds to the element returned by base.DoSerialize, so the shared and Dalsa attributes
            // end up on one element. XElement.SetAttributeValue creates the attribute or replaces
            // an existing one with the same name. Enum values are stored as their names, the text
            // form DoDeserialize reads back under the same constant.
            ele.SetAttributeValue(SegDalsaTriggerSelector, DalsaTriggerSelector);
            ele.SetAttributeValue(SegDalsaTriggerMode, DalsaTriggerMode);
            ele.SetAttributeValue(SegDalsaLineStartTriggerMode, DalsaLineStartTriggerMode);
            ele.SetAttributeValue(SegDalsaFrameStartTriggerMode, DalsaFrameStartTriggerMode);
            ele.SetAttributeValue(SegDalsaFrameBurstStartTriggerMode, DalsaFrameBurstStartTriggerMode);
            // The int and double values here are written in XML's culture-independent number form,
            // so a file saved on one system reads the same on another.
            ele.SetAttributeValue(SegDalsaFrameCount, DalsaFrameCount);
            ele.SetAttributeValue(SegDalsaTriggerSource, DalsaTriggerSource);
            ele.SetAttributeValue(SegDalsaEncoderInputA, DalsaEncoderInputA);
            ele.SetAttributeValue(SegDalsaEncoderInputB, DalsaEncoderInputB);
            ele.SetAttributeValue(SegDalsaEncoderSourceActivation, DalsaEncoderSourceActivation);
            ele.SetAttributeValue(SegDalsaLineSelector, DalsaLineSelector);
            ele.SetAttributeValue(SegDalsaLineDebouncingPeriod, DalsaLineDebouncingPeriod);
            // For example, the default timeout 60.0 is written as the attribute text "60".
            ele.SetAttributeValue(SegDalsaImageTimeout, DalsaImageTimeout);

            // Returns the same element base.DoSerialize created, now carrying the Dalsa attributes
            // as well as the shared ones.
            return ele;
        }
    }
}
