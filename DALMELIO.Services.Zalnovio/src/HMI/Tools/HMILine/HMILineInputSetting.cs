/*
 * Holds a line tool's thickness and rotation angle and converts them to and from attributes of one
 * XML element. The element is named by the base class's SegSetting. DoSerialize writes both
 * values, and DoDeserialize reads them back into the fields that the properties expose.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.HMILine
{
    /// <summary>
    /// 线条设置
    /// </summary>
    public class HMILineInputSetting : HMIInputSettingBase
    {
        #region Private Fields

        private const string SegThickness = "Thickness";
        private const string SegRotateAngle = "RotateAngle";
        /// <summary>
        /// A new setting starts with thickness 1, but a load replaces it, and a missing Thickness
        /// attribute gives 0, not 1.
        /// </summary>
        private int _thickness = 1;
        private int _rotateAngle = 0;
        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 线条厚度
        /// </summary>
        public int Thickness
        {
            set { _thickness = value; }
            get { return _thickness; }
        }

        /// <summary>
        /// 线条角度
        /// </summary>
        public int RotateAngle
        {
            set { _rotateAngle = value; }
            get { return _rotateAngle; }
        }
        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// 自定义解析
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // Both reads fall back to 0 when the attribute is absent. For example, an element
            // carrying only RotateAngle="90" loads thickness 0 and angle 90.
            _thickness = XmlHelper.GetAttributeValue(ele, SegThickness, 0);
            _rotateAngle = XmlHelper.GetAttributeValue(ele, SegRotateAngle, 0);
        }

        /// <summary>
        /// 自定义序列化
        /// </summary>
        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            // The values go out as attributes only, so the element has no children; DoDeserialize
            // reads the same two names.
            ele.SetAttributeValue(SegThickness, _thickness);
            ele.SetAttributeValue(SegRotateAngle, _rotateAngle);
            return ele;
        }

        #endregion Protected Methods
    }
}
