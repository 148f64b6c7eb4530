/*
 * Holds a display cell's position, size and rotation as named property objects and converts them
 * to and from an XML element called Display. Each property is created with the same string that
 * serves as its XML attribute name, so the two always line up. Serialize writes each of the five
 * values as an attribute. Deserialize reads them back, using NaN for a missing position or size
 * and 0 for a missing angle. Both methods are virtual, so derived cells can add their own
 * attributes.
 */
using System.Xml.Linq;

using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio
{
    /// <summary>
    /// 显示单元
    /// </summary>
    public class DisplayCellBase: IDisplayCell,ISerialize
    {
        /// <summary>
        /// 显示单元片段
        /// </summary>
        public const string SegDisplay = "Display";
        /// <summary>
        /// 宽度
        /// </summary>
        private const string SegWidth = "Width";

        /// <summary>
        /// 高度
        /// </summary>
        private const string SegHeight = "Height";

        /// <summary>
        /// 距顶部距离
        /// </summary>
        private const string SegTop = "Top";

        /// <summary>
        /// 距左部距离
        /// </summary>
        private const string SegLeft = "Left";

        /// <summary>
        /// 角度
        /// </summary>
        private const string SegAngle = "Angle";
        #region Properties
        /// <summary>
        /// 标识
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public IPropertyData<double> Height { get; }

        /// <summary>
        /// 宽度
        /// </summary>
        public IPropertyData<double> Width { get; }

        /// <summary>
        /// 距顶部距离
        /// </summary>
        public IPropertyData<double> Top { get; }

        /// <summary>
        /// 距左部距离
        /// </summary>
        public IPropertyData<double> Left { get; }
        /// <summary>
        /// 角度
        /// </summary>
        public IPropertyData<int> Angle { get; }
        #endregion
        /// <summary>
        /// 构造方法
        /// </summary>
        public DisplayCellBase()
        {
            // The Seg constant given to each PropertyData is the same one used as the XML
            // attribute name in Serialize and Deserialize.
            Left = new PropertyData<double>(SegLeft);
            Top = new PropertyData<double>(SegTop);
            Width = new PropertyData<double>(SegWidth);
            Height = new PropertyData<double>(SegHeight);
            Angle = new PropertyData<int>(SegAngle);
        }
        #region Methods

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        public virtual void Deserialize(XElement ele)
        {
            // A missing Width, Height, Top or Left attribute gives NaN rather than 0, so an absent
            // size or position stays distinguishable from a real zero.
            Width.Value = XmlHelper.GetAttributeValue(ele, SegWidth, double.NaN);
            Height.Value = XmlHelper.GetAttributeValue(ele, SegHeight, double.NaN);
            Top.Value = XmlHelper.GetAttributeValue(ele, SegTop, double.NaN);
            Left.Value = XmlHelper.GetAttributeValue(ele, SegLeft, double.NaN);
            // The angle is an int, and a missing Angle attribute gives 0.
            Angle.Value = XmlHelper.GetAttributeValue(ele, SegAngle, default(int));
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public virtual XElement Serialize()
        {
            // Deserialize looks attributes up by name, so the order written here does not matter.
            // For example, Width 120, Height 40, Top 10, Left 5 and Angle 90 become a Display
            // element with those five attributes.
            var ele = new XElement(SegDisplay);
            ele.SetAttributeValue(SegHeight, Height.Value);
            ele.SetAttributeValue(SegWidth, Width.Value);
            ele.SetAttributeValue(SegTop, Top.Value);
            ele.SetAttributeValue(SegLeft, Left.Value);
            ele.SetAttributeValue(SegAngle, Angle.Value);
            return ele;
        }

        #endregion



    }
}
