/*
 * Holds the settings for a checkerboard calibration and converts them to and from XML. The scalar
 * settings become attributes of the given element. The two point lists become child elements that
 * hold one serialized point each. DoSerialize and DoDeserialize use the same attribute and element
 * names, so an element written by one can be read by the other. CheckerBoardTool reads these
 * settings when it builds the native parameter structure for a calibration run.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Algorithm.Wrapper.Tool.Calibration
{
    public class CheckerBoardParameter : VPToolParameterBase
    {
        /// <summary>
        /// Attribute and child-element names used in the XML form; both DoSerialize and
        /// DoDeserialize refer to these, so renaming one changes the stored format in both
        /// directions.
        /// </summary>
        private const string SegCodeSkipInBoard = "CodeSkipInBoard";
        private const string SegInlierRatio = "InlierRatio";
        private const string SegPointDist = "PointDist";
        private const string SegImgWidth = "ImgWidth";
        private const string SegImgHeight = "ImgHeight";
        private const string SegBoardType = "BoardType";
        private const string SegMapType = "MapType";
        private const string SegCalibFromImage = "CalibFromImage";
        private const string SegImgPoints = "ImgPoints";
        private const string SegBoardPoints = "BoardPoints";
        private const string SegPointCount = "PointCount";
        public int CodeSkipInBoard { get; set; } = 10;

        public int InlierRatio { get; set; }

        /// <summary>
        /// CheckerBoardTool narrows this to float when it passes it to native code, so precision
        /// beyond float is lost there.
        /// </summary>
        public double PointDist { get; set; } = 1;

        public int ImgWidth { get; set; }

        public int ImgHeight { get; set; }

        /// <summary>
        /// Types of checkerboards used in calibrations
        /// </summary>
        public CheckerBoardBoardType BoardType { get; set; } = CheckerBoardBoardType.DataMatrix;

        /// <summary>
        /// Passed to native code as its integer value. When the attribute is missing from XML it
        /// reads back as Affine, even though the property itself starts at the enum's default
        /// value.
        /// </summary>
        public CheckerBoardMapType MapType { get; set; }

        public bool CalibFromImage { get; set; } = false;

        /// <summary>
        /// Sent to native code as set; nothing here keeps it in step with the lengths of ImgPoints
        /// or BoardPoints.
        /// </summary>
        public int PointCount { get; set; }

        /// <summary>
        /// 图像上选取的点，使用标定区域坐标系下的坐标
        /// </summary>
        public List<VPPoint> ImgPoints { get; set; } = new List<VPPoint>();

        /// <summary>
        /// 标定板上选取的点，使用标定区域坐标系下的坐标
        /// </summary>
        public List<VPPoint> BoardPoints { get; set; } = new List<VPPoint>();

        /// <summary>
        /// Reads every setting back by attribute name. A missing attribute takes the fallback given
        /// here, which is 0 for CodeSkipInBoard and PointDist rather than their initial values of
        /// 10 and 1.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
            this.CodeSkipInBoard = XmlHelper.GetAttributeValue<int>(element, SegCodeSkipInBoard, 0);
            this.InlierRatio = XmlHelper.GetAttributeValue<int>(element, SegInlierRatio, 0);
            this.PointDist = XmlHelper.GetAttributeValue<double>(element, SegPointDist, 0);
            this.ImgWidth = XmlHelper.GetAttributeValue<int>(element, SegImgWidth, 0);
            this.ImgHeight = XmlHelper.GetAttributeValue<int>(element, SegImgHeight, 0);
            this.BoardType = XmlHelper.GetAttributeValue<CheckerBoardBoardType>(element, SegBoardType, CheckerBoardBoardType.DataMatrix);
            this.MapType = XmlHelper.GetAttributeValue<CheckerBoardMapType>(element, SegMapType, CheckerBoardMapType.Affine);
            this.CalibFromImage = XmlHelper.GetAttributeValue<bool>(element, SegCalibFromImage, false);
            this.PointCount = XmlHelper.GetAttributeValue<int>(element, SegPointCount, 0);
            // Both lists are cleared first, so reading into an existing instance replaces its
            // points instead of appending. A missing ImgPoints or BoardPoints element leaves that
            // list empty.
            this.ImgPoints.Clear();
            var imgPointEle = element.Element(SegImgPoints);
            if (imgPointEle != null)
            {
                // Every child element is read as a point, whatever its element name.
                foreach (var point in imgPointEle.Elements())
                {
                    VPPoint vpPoint = new VPPoint();
                    vpPoint.Deserialize(point);
                    this.ImgPoints.Add(vpPoint);
                }
            }
            this.BoardPoints.Clear();
            var boardPointEle = element.Element(SegBoardPoints);
            if (boardPointEle != null)
            {
                foreach (var point in boardPointEle.Elements())
                {
                    VPPoint vpPoint = new VPPoint();
                    vpPoint.Deserialize(point);
                    this.BoardPoints.Add(vpPoint);
                }
            }
        }

        /// <summary>
        /// Writes the scalars as attributes of the given element, then appends the ImgPoints and
        /// BoardPoints child elements. These are written even when the lists are empty, and
        /// DoDeserialize then reads them back as empty lists.
        /// </summary>
        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegCodeSkipInBoard, this.CodeSkipInBoard);
            element.SetAttributeValue(SegInlierRatio, this.InlierRatio);
            element.SetAttributeValue(SegPointDist, this.PointDist);
            element.SetAttributeValue(SegImgWidth, this.ImgWidth);
            element.SetAttributeValue(SegImgHeight, this.ImgHeight);
            element.SetAttributeValue(SegBoardType, this.BoardType);
            element.SetAttributeValue(SegMapType, this.MapType);
            element.SetAttributeValue(SegCalibFromImage, this.CalibFromImage);
            element.SetAttributeValue(SegPointCount, this.PointCount);
            var imgPointEle = new XElement(SegImgPoints);
            foreach (var point in this.ImgPoints)
            {
                imgPointEle.Add(point.Serialize());
            }
            element.Add(imgPointEle);
            var boardPointEle = new XElement(SegBoardPoints);
            foreach (var point in this.BoardPoints)
            {
                boardPointEle.Add(point.Serialize());
            }
            element.Add(boardPointEle);
        }
    }
}
