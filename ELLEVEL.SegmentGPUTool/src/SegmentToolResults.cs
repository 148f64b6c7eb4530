/*
 * Holds the outcome of one Segment.Execute call: the raw engine result, parallel per-block lists
 * of graphics and measurements, an optional mask, the segmented sub-image and a message. Segment
 * fills it through the property setters. SegmentGPUTool reads Message to choose Accept or Error
 * and reads the lists to build result records. The setters raise no change events, and copying
 * shares every list and image with the source.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Exceptions;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using System.Drawing.Imaging;

namespace ELLEVEL
{
    /// <summary>
    /// A null Message means success; any text means the run failed, and the lists may then be null.
    /// </summary>
    [Serializable()]
    public class SegmentToolResults : CogSerializableObjectBase, ICloneable
    {
        private SegmentResult _segmentResult;//分割结果
        private List<CogPolygon> _segmentRegions;//分割实线框
        private List<CogRectangle> _segmentRectangles;//分割矩形框
        private List<CogGraphicLabel> _segmentLabels;//分割结果标签
        private List<int> _segmentAreas;//分割结果面积
        private List<int> _segmentPerimeters;//分割结果周长
        private List<PointF> _centroidPoints;//分割结果中心点
        private List<List<Point>> _perimeterPoints;//分割结果轮廓点

        private CogImage8Grey _binaryImage;//分割图像
        private ICogImage _roiImage;//ROI截图
        private string _msg;

        public SegmentToolResults()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentToolResults"/> class.
        /// A copy constructor for the object.
        /// </summary>
        /// <param name="other">The object we are copying from.</param>
        public SegmentToolResults(SegmentToolResults other)
        {
            // Copies references only, so both objects share the same lists, graphics and images,
            // and editing a list through one shows in the other.
            _segmentResult = other._segmentResult;
            _segmentRegions = other._segmentRegions;
            _segmentRectangles = other._segmentRectangles;
            _segmentLabels = other._segmentLabels;
            _segmentAreas = other._segmentAreas;
            _segmentPerimeters = other._segmentPerimeters;
            _centroidPoints = other._centroidPoints;
            _perimeterPoints = other._perimeterPoints;
            _binaryImage = other._binaryImage;
            _roiImage = other._roiImage;
            _msg = other._msg;
        }
        /// <summary>
        /// Stores the given objects as they are, without copying any of them.
        /// </summary>
        public SegmentToolResults(SegmentResult result, List<CogPolygon> segmentRegions, List<CogRectangle> segmentRectangles, List<CogGraphicLabel> segmentLabels, List<int> segmentAreas, List<int> segmentPerimeters, List<PointF> centroidPoints, List<List<Point>> perimeterPoints, CogImage8Grey binaryImage, ICogImage roiImage, string message)
        {
            _segmentResult = result;
            _segmentRegions = segmentRegions;
            _segmentRectangles = segmentRectangles;
            _segmentLabels = segmentLabels;
            _segmentAreas = segmentAreas;
            _segmentPerimeters = segmentPerimeters;
            _centroidPoints = centroidPoints;
            _perimeterPoints = perimeterPoints;
            _binaryImage = binaryImage;
            _roiImage = roiImage;
            _msg = message;
        }
        #region Implementation of ISerializable

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentToolResults"/> class.
        /// A private constructor used by the serialization architecture.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        private SegmentToolResults(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {

        }
        #endregion
        /// <summary>
        /// The engine's raw output; when it is null, Segment leaves every list below unset.
        /// </summary>
        public SegmentResult SegmentResult
        {
            get
            {
                return _segmentResult;
            }
            set
            {
                _segmentResult = value;
            }
        }
        /// <summary>
        /// SegmentRegions through PerimeterPoints hold one entry per engine block at the same
        /// index. Polygons are shifted into the region's space, while PerimeterPoints stay in
        /// sub-image pixels.
        /// </summary>
        public List<CogPolygon> SegmentRegions
        {
            get
            {
                return _segmentRegions;
            }
            set
            {
                _segmentRegions = value;
            }
        }
        public List<CogRectangle> SegmentRectangles
        {
            get
            {
                return _segmentRectangles;
            }
            set
            {
                _segmentRectangles = value;
            }
        }
        public List<CogGraphicLabel> SegmentLabels
        {
            get
            {
                return _segmentLabels;
            }
            set
            {
                _segmentLabels = value;
            }
        }
        public List<int> SegmentAreas
        {
            get
            {
                return _segmentAreas;
            }
            set
            {
                _segmentAreas = value;
            }
        }
        public List<int> SegmentPerimeters
        {
            get
            {
                return _segmentPerimeters;
            }
            set
            {
                _segmentPerimeters = value;
            }
        }
        public List<PointF> CentroidPoints
        {
            get
            {
                return _centroidPoints;
            }
            set
            {
                _centroidPoints = value;
            }
        }
        public List<List<Point>> PerimeterPoints
        {
            get
            {
                return _perimeterPoints;
            }
            set
            {
                _perimeterPoints = value;
            }
        }
        /// <summary>
        /// Set only when the operator's IsOutputBinaryImage is on, and sized like ROIImage.
        /// </summary>
        public CogImage8Grey BinaryImage
        {
            get
            {
                return _binaryImage;
            }
            set
            {
                _binaryImage = value;
            }
        }
        public ICogImage ROIImage
        {
            get
            {
                return _roiImage;
            }
            set
            {
                _roiImage = value;
            }
        }
        /// <summary>
        /// Null after a completed run; SegmentGPUTool returns it as the tool's message.
        /// </summary>
        public string Message
        {
            get
            {
                return _msg;
            }
            set
            {
                _msg = value;
            }
        }

        /// <summary>
        /// Shallow, through the copy constructor; SegmentGPUTool's copy constructor relies on it.
        /// </summary>
        public object Clone()
        {
            return new SegmentToolResults(this);
        }
    }
}
