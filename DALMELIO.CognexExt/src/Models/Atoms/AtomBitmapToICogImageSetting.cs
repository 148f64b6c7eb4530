/*
 * Holds the single input of AtomBitmapToICogImage: a RefItem<IBitmap> that points at the bitmap's
 * source. It is created through CreateRefItem in the constructor. DoSerialize writes it as an
 * "Image" element wrapping the RefItem's own XML, and DoDeserialize reads the same Image/RefItem
 * path back, so the two element layouts must stay in step.
 */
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
    /// AtomBitmapToICogImage的输入参数类。
    /// </summary>
    public class AtomBitmapToICogImageSetting : AtomInputSettingBase
    {
        #region 成员变量

        /// <summary>
        /// 第三方图像格式的加载来源
        /// </summary>
        private const string SegImage = "Image";

        /// <summary>
        /// 第三方图像格式的加载来源
        /// </summary>
        private RefItem<IBitmap> _image;

        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数。
        /// </summary>
        public AtomBitmapToICogImageSetting()
        {
            // The reference is made through the base setting's CreateRefItem, so a fresh setting
            // always has a non-null, unconfigured reference.
            _image = this.CreateRefItem<IBitmap>();
        }
        #endregion

        /// <summary>
        /// 第三方图像格式的加载来源
        /// </summary>
        public RefItem<IBitmap> Image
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
            // An "Image" element is required: if it is missing, Element returns null and the
            // chained call throws NullReferenceException. If the created item is not a
            // RefItem<IBitmap>, the as cast leaves _image null.
            _image = this.CreateRefItem(ele.Element(SegImage).Element("RefItem")) as RefItem<IBitmap>;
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
