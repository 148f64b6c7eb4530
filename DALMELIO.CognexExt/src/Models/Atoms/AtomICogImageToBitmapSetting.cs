/*
 * Holds the single input of AtomICogImageToBitmap: a RefItem<ICogImage> naming where the Cognex
 * image comes from. The reference is created through CreateRefItem in the constructor. DoSerialize
 * writes it as an "Image" element wrapping the RefItem's XML, and DoDeserialize reads the same
 * Image/RefItem path back, so both layouts must match.
 */
using Cognex.VisionPro;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// AtomICogImageToBitmap的输入参数类。
    /// </summary>
    public class AtomICogImageToBitmapSetting : AtomInputSettingBase
    {
        #region 成员变量

        /// <summary>
        /// 输入图像
        /// </summary>
        private const string SegImage = "Image";

        /// <summary>
        /// 输入图像
        /// </summary>
        private RefItem<ICogImage> _image;

        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomICogImageToBitmapSetting()
        {
            // A new setting always starts with a non-null but unconfigured reference.
            _image = this.CreateRefItem<ICogImage>();
        }
        #endregion

        /// <summary>
        /// 输入图像
        /// </summary>
        public RefItem<ICogImage> Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
            }
        }

        #region 重写方法

        protected override void DoDeserialize(XElement ele)
        {
            // If the "Image" element is missing, Element returns null and the chained call throws
            // NullReferenceException. A created item that is not a RefItem<ICogImage> leaves
            // _image null through the as cast.
            _image = this.CreateRefItem(ele.Element(SegImage).Element("RefItem")) as RefItem<ICogImage>;
        }

        protected override XElement DoSerialize()
        {
            XElement result = new XElement("Setting");
            result.Add(new XElement(SegImage, _image.Serialize()));
            return result;
        }
        #endregion
    }
}
