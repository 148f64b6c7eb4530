/*
 * Holds a button tool's settings and converts them to and from XML. The settings are an image
 * reference and stretch mode, timing and press options, the caption text, a Handler choice with a
 * target window and modal flag, and a signal name. DoSerialize writes them into one setting
 * element, with the image reference as a nested child and everything else as attributes.
 * DoDeserialize reads the same names back, so the two methods must keep the Seg* names and nesting
 * in step.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 按钮控件属性
    /// </summary>
    public class HMIButtonInputSetting : HMIInputSettingBase
    {
        #region 常量
        /// <summary>
        /// Names of the XML attributes and child element shared by both DoSerialize and
        /// DoDeserialize. Renaming one changes the stored format, and settings saved under the old
        /// name then stop loading.
        /// </summary>
        private const string SegImagePath = "ImagePath";
        private const string SegImageStretch = "ImageStretch";
        private const string SegInterval = "Interval";
        private const string SegIsPressed = "IsPressed";
        private const string SegPressMills = "PressMills";
        private const string SegContent = "Content";
        
        private const string SegHandler = "Handler";
        private const string SegSelectedWindow = "SelectedWindow";
        private const string SegIsModal = "IsModal";

        private const string SegSelectedSignal = "SelectedSignal";
        #endregion
        #region 成员

        // 图片属性
        private RefItem<string> _imagePath;
        private VPStretch _imageStretch;
        // 基本属性
        private int _interval = 100;
        private bool _isPressed = false;
        private int _pressMills = 500;
        private string _content = "Button";
        // 触发事件
        private Handler _hander = Handler.ShowWindow;
        // 显示窗体
        private string _selectedWindow;
        private bool _isModal=false;
        // 伸缩和复位
        private RefItem<string> _filePath;
        private string _selectedSignal;

        #endregion

        #region ctor
        /// <summary>
        /// Creates both reference items through the base class, so ImagePath is not null on a fresh
        /// instance and DoDeserialize can load into it directly.
        /// </summary>
        public HMIButtonInputSetting()
        {
            _imagePath = CreateRefItem<string>();
            _filePath = CreateRefItem<string>();
        }
        #endregion

        #region 接口
        public RefItem<string>  ImagePath
        {
            get => _imagePath;
            set => _imagePath = value;
        }

        public VPStretch ImageStretch
        {
            get => _imageStretch;
            set => _imageStretch = value;
        }

        public int Interval
        {
            get => _interval;
            set => _interval = value;
        }
        public bool IsPressed
        {
            get => _isPressed;
            set => _isPressed = value;
        }
        public int PressMills
        {
            get => _pressMills;
            set => _pressMills = value;
        }

        public string Content
        {
            get => _content;
            set => _content = value;
        }

        public Handler Hander
        {
            get => _hander;
            set => _hander = value;
        }

        public string SelectedWindow
        {
            get => _selectedWindow;
            set => _selectedWindow = value;
        }

        public bool IsModal
        {
            get => _isModal;
            set => _isModal = value;
        }

        public string SelectedSignal
        {
            get => _selectedSignal;
            set => _selectedSignal = value;
        }
        #endregion

        /// <summary>
        /// Loads the image reference into the existing RefItem instead of replacing it. The
        /// ImagePath child, and the RefItemBase.SegRefItem element inside it, must both be present,
        /// because a missing one makes the chained Element call dereference null.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            _imagePath.Deserialize(ele.Element(SegImagePath).Element(RefItemBase.SegRefItem));
            _imageStretch = ele.GetAttributeValue<VPStretch>(SegImageStretch);

            _interval = ele.GetAttributeValue<int>(SegInterval);
            _isPressed = ele.GetAttributeValue<bool>(SegIsPressed);
            _pressMills = ele.GetAttributeValue<int>(SegPressMills);
            _content = ele.GetAttributeValue<string>(SegContent);

            // Unlike the other reads, this one passes a default, Handler.ShowWindow, which is the
            // same value the field starts with.
            _hander = ele.GetAttributeValue(SegHandler, Handler.ShowWindow);
            _selectedWindow = ele.GetAttributeValue<string>(SegSelectedWindow);
            _isModal = ele.GetAttributeValue<bool>(SegIsModal);

            _selectedSignal = ele.GetAttributeValue<string>(SegSelectedSignal);
        }

        /// <summary>
        /// Builds a fresh element named by the base's SegSetting. XElement.SetAttributeValue
        /// removes the attribute for a null value, so a null Content, SelectedWindow or
        /// SelectedSignal produces no attribute at all.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var selement = new XElement(SegSetting);

            // The image reference goes in as a child that wraps its own serialized form, which
            // matches the two-level lookup in DoDeserialize.
            selement.Add(new XElement(SegImagePath, _imagePath.Serialize()));
            selement.SetAttributeValue(SegImageStretch, _imageStretch);

            selement.SetAttributeValue(SegInterval, _interval);
            selement.SetAttributeValue(SegIsPressed, _isPressed);
            selement.SetAttributeValue(SegPressMills, _pressMills);
            selement.SetAttributeValue(SegContent, _content);

            selement.SetAttributeValue(SegHandler, _hander);
            selement.SetAttributeValue(SegSelectedWindow, _selectedWindow);
            selement.SetAttributeValue(SegIsModal, _isModal);

            selement.SetAttributeValue(SegSelectedSignal, _selectedSignal);

            return selement;
        }
    }
}
