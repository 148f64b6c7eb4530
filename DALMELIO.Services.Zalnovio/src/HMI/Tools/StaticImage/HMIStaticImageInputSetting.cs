/*
 * Stores a referenced image path and a stretch mode. The path is a reference item saved inside an
 * ImagePath wrapper element, and the stretch mode is an attribute holding the enum name.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.StaticImage
{
    public class HMIStaticImageInputSetting : HMIInputSettingBase
    {
        #region Private Fields

        private const string SegImagePath = "ImagePath";
        private const string SegStretch = "Stretch";

        private RefItem<string> _imagePath;
        /// <summary>
        /// Stays at the enum's default value until it is set or loaded.
        /// </summary>
        private VPStretch _imageStretch;

        #endregion Private Fields

        #region Public Constructors

        public HMIStaticImageInputSetting()
        {
            // Created here so DoDeserialize can fill it in place; without it the load would call
            // Deserialize on a null item.
            _imagePath = CreateRefItem<string>();
        }

        #endregion Public Constructors

        #region Public Properties
        /// <summary>
        /// 引用输入图像标识
        /// </summary>
        public RefItem<string> ImagePath
        {
            get { return _imagePath; }
            set { _imagePath = value; }
        }
        /// <summary>
        /// 图像拉伸方式
        /// </summary>
        public VPStretch ImageStretch
        {
            get { return _imageStretch; }
            set { _imageStretch = value; }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele">节点</param>
        protected override void DoDeserialize(XElement ele)
        {
            // The ImagePath wrapper and its RefItem child are required; a missing one makes the
            // chained call throw.
            _imagePath.Deserialize(ele.Element(SegImagePath).Element("RefItem"));
            // DoSerialize saves this as the enum name; None is passed as the fallback when the
            // attribute is absent.
            _imageStretch = ele.GetAttributeValue(SegStretch, VPStretch.None);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>节点数据</returns>
        protected override XElement DoSerialize()
        {
            var eleSetting = new XElement(SegSetting);
            eleSetting.Add(new XElement(SegImagePath, _imagePath.Serialize()));
            eleSetting.SetAttributeValue(SegStretch, _imageStretch.ToString());
            return eleSetting;
        }

        #endregion Protected Methods
    }
}
