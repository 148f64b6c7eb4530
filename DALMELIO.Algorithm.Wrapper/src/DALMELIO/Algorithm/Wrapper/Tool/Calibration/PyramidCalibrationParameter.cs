/*
 * Holds the dimensions of the pyramid calibration target, four lengths each with its own default.
 * It converts them to and from an XML element named PyramidParameter.
 */
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public class PyramidCalibrationParameter
    {
        private const string SegPyramidParameter = "PyramidParameter";
        private const string SegPyramidTopLength = "PyramidTopLength";
        private const string SegPyramidBottomLength = "PyramidBottomLength";
        private const string SegPyramidHeight = "PyramidHeight";
        private const string SegPyramidNeighborDistance = "PyramidNeighborDistance";

        /// <summary>
        /// Stored under the attribute PyramidTopLength, just as PyramidBottomWidth is stored under
        /// PyramidBottomLength.
        /// </summary>
        public double PyramidTopWidth { get; set; } = 1.0;
        public double PyramidBottomWidth { get; set; } = 10.0;
        public double PyramidHeight { get; set; } = 10.0;
        public double PyramidNeighborDistance { get; set; } = 5.0;

        public XElement Serialize()
        {
            XElement element = new XElement(SegPyramidParameter);
            element.SetAttributeValue(SegPyramidTopLength, this.PyramidTopWidth);
            element.SetAttributeValue(SegPyramidBottomLength, this.PyramidBottomWidth);
            element.SetAttributeValue(SegPyramidHeight, this.PyramidHeight);
            element.SetAttributeValue(SegPyramidNeighborDistance, this.PyramidNeighborDistance);
            return element;
        }

        /// <summary>
        /// Expects the parent element, not the element Serialize returns: it looks for a
        /// PyramidParameter child and reads that. Missing attributes fall back to the same defaults
        /// as the property initializers.
        /// </summary>
        public void Deserialize(XElement element)
        {
            var parmElement = element.Element(SegPyramidParameter);
            this.PyramidTopWidth = XmlHelper.GetAttributeValue<double>(parmElement, SegPyramidTopLength, 1.0);
            this.PyramidBottomWidth = XmlHelper.GetAttributeValue<double>(parmElement, SegPyramidBottomLength, 10.0);
            this.PyramidHeight = XmlHelper.GetAttributeValue<double>(parmElement, SegPyramidHeight, 10.0);
            this.PyramidNeighborDistance = XmlHelper.GetAttributeValue<double>(parmElement, SegPyramidNeighborDistance, 5.0);
        }
    }
}
