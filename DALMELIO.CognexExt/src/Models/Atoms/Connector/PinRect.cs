/*
 * Describes a rotated and skewed rectangle by its center, width, height, rotation and skew. It
 * converts the rectangle to and from a PinRect XML element whose attribute names are the Seg
 * constants, so Import reads back exactly the attributes that Export writes.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>
    /// 矩形类，引脚和槽的定位矩形结果
    /// </summary>
    public class PinRect
    {
        #region 字段

        public const string SegPinRect = "PinRect";
        public const string SegCenterX = "CenterX";
        public const string SegCenterY = "CenterY";
        public const string SegWidth = "Width";
        public const string SegHeight = "Height";
        public const string SegRotation = "Rotation";
        public const string SegSkew = "Skew";

        #endregion

        #region 属性

        /// <summary>
        /// 中心点x
        /// </summary>
        public double CenterX { get; set; }

        /// <summary>
        /// 中心点y
        /// </summary>
        public double CenterY { get; set; }

        /// <summary>
        /// 宽
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 高
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 旋转
        /// </summary>
        public double Rotation { get; set; }

        /// <summary>
        /// 倾斜
        /// </summary>
        public double Skew { get; set; }

        #endregion

        #region 构造函数

        public PinRect()
        {

        }

        /// <summary>
        /// Skew is not a parameter here, so it keeps its default of 0.
        /// </summary>
        public PinRect(double centerX, double centerY, double width, double height, double rotation)
        {
            CenterX = centerX;
            CenterY = centerY;
            Width = width;
            Height = height;
            Rotation = rotation;
        }

        /// <summary>
        /// Copies all six values, including Skew, so later changes to either instance do not affect
        /// the other.
        /// </summary>
        public PinRect(PinRect rect)
        {
            CenterX = rect.CenterX;
            CenterY = rect.CenterY;
            Width = rect.Width;
            Height = rect.Height;
            Rotation = rect.Rotation;
            Skew = rect.Skew;
        }

        #endregion

        #region 序列化

        /// <summary>
        /// 导出结果
        /// </summary>
        /// <returns></returns>
        public XElement Export()
        {
            // Every property is written as an attribute of this one element; no child elements are
            // added.
            XElement xResPinRect = new XElement(SegPinRect);
            xResPinRect.SetAttributeValue(SegCenterX, CenterX);
            xResPinRect.SetAttributeValue(SegCenterY, CenterY);
            xResPinRect.SetAttributeValue(SegWidth, Width);
            xResPinRect.SetAttributeValue(SegHeight, Height);
            xResPinRect.SetAttributeValue(SegRotation, Rotation);
            xResPinRect.SetAttributeValue(SegSkew, Skew);

            return xResPinRect;
        }

        /// <summary>
        /// 导入结果
        /// </summary>
        /// <param name="xml"></param>
        public void Import(XElement xml)
        {
            // Reads attributes from the given element whatever its name. Any missing attribute
            // becomes 0.0, so an element with no attributes yields a rectangle of all zeros.
            CenterX = XmlHelper.GetAttributeValue<double>(xml, SegCenterX, 0.0);
            CenterY = XmlHelper.GetAttributeValue<double>(xml, SegCenterY, 0.0);
            Width = XmlHelper.GetAttributeValue<double>(xml, SegWidth, 0.0);
            Height = XmlHelper.GetAttributeValue<double>(xml, SegHeight, 0.0);
            Rotation = XmlHelper.GetAttributeValue<double>(xml, SegRotation, 0.0);
            Skew = XmlHelper.GetAttributeValue<double>(xml, SegSkew, 0.0);
        }

        #endregion
    }
}
