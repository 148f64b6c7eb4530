/*
 * Stores a shape tool's shape kind, rotation, inner border thickness and two colour strings, and
 * round-trips them through the attributes of one XML element. DoSerialize writes each field as an
 * attribute, with the enum written by its name. DoDeserialize parses them back and restores the
 * default colours when a colour attribute is missing or empty.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Shape
{
    public class HMIShapeInputSetting : HMIInputSettingBase
    {
        private const string SegShape = "Shape";
        private const string SegRotateAngle = "RotateAngle";
        private const string SegInsideBorderThickness = "InsideBorderThickness";
        private int _rotateAngle = 0;

        /// <summary>
        /// With no initializer, a new setting holds the enum's zero value until it is set or
        /// loaded.
        /// </summary>
        private ShapeEnum _shapeEnum;

        private int _insideBorderThickness = 1;

        /// <summary>
        /// This is the same value DoDeserialize restores when the LineColor attribute is empty or
        /// missing.
        /// </summary>
        private string _lineColor = "#FFFFFF";

        private string _fillColor = "#00FFFFFF";

        public int RotateAngle
        {
            set { _rotateAngle = value; }
            get { return _rotateAngle; }
        }
        public ShapeEnum ShapeEnum
        {
            set { _shapeEnum = value; }
            get { return _shapeEnum; }
        }

        public int InsideBorderThickness
        {
            get => _insideBorderThickness;
            set => _insideBorderThickness = value;
        }

        public string LineColor { get => _lineColor; set => _lineColor = value; }
        public string FillColor { get => _fillColor; set => _fillColor = value; }

        protected override void DoDeserialize(XElement ele)
        {
            // The Shape attribute must name an enum member. If the helper returns its null
            // fallback, Enum.Parse throws ArgumentNullException, and an unrecognized name throws
            // ArgumentException, so the load fails before the later fields are read.
            _shapeEnum = (ShapeEnum)Enum.Parse(typeof(ShapeEnum), XmlHelper.GetAttributeValue<string>(ele, SegShape, null));
            _rotateAngle = XmlHelper.GetAttributeValue(ele, SegRotateAngle, 0);
            // A missing attribute yields 0 here, not the field's starting value of 1.
            _insideBorderThickness = XmlHelper.GetAttributeValue(ele, SegInsideBorderThickness, 0);
            _lineColor = XmlHelper.GetAttributeValue<string>(ele, "LineColor", null);
            // The null-or-empty check means a loaded setting never ends with a null or blank
            // colour.
            if(string.IsNullOrEmpty(_lineColor)) _lineColor = "#FFFFFF";
            _fillColor = XmlHelper.GetAttributeValue<string>(ele, "FillColor", null);
            if (string.IsNullOrEmpty(_fillColor)) _fillColor = "#00FFFFFF";
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            // SetAttributeValue turns the enum into its member name, which is what Enum.Parse
            // expects on load. A null colour removes its attribute instead, and reloading then
            // restores the default.
            ele.SetAttributeValue(SegShape, _shapeEnum);
            ele.SetAttributeValue(SegRotateAngle, _rotateAngle);
            ele.SetAttributeValue(SegInsideBorderThickness, _insideBorderThickness);
            ele.SetAttributeValue("LineColor", _lineColor);
            ele.SetAttributeValue("FillColor", _fillColor);
            return ele;
        }
    }
}
