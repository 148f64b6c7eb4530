/*
 * Carries one segmentation run's output: the engine's raw SegmentResult, parallel per-block lists
 * of graphics and measurements, the optional binary image, the image the engine processed, and a
 * Message that is null on success. Copying through the copy constructor or Clone shares every list
 * and image with the source rather than duplicating them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
    [Serializable]
    public class SegmentToolResults : CogSerializableObjectBase, ICloneable
    {
        private SegmentResult _segmentResult;
        /// <summary>
        /// The lists are parallel: index i in each of them describes the same segmented block.
        /// </summary>
        private List<CogPolygon> _segmentRegions;
        private List<CogRectangle> _segmentRectangles;
        private List<CogGraphicLabel> _segmentLabels;
        private List<int> _segmentAreas;
        private List<int> _segmentPerimeters;
        private List<PointF> _centroidPoints;
        /// <summary>
        /// Points are relative to the image the engine processed, without the ROI offset that the
        /// polygons carry.
        /// </summary>
        private List<List<Point>> _perimeterPoints;
        /// <summary>
        /// Set only when the operator's IsOutputBinaryImage is on; otherwise it stays null.
        /// </summary>
        private CogImage8Grey _binaryImage;
        private ICogImage _roiImage;
        /// <summary>
        /// Null means the run succeeded; any text makes SegmentCPUTool report Error.
        /// </summary>
        private string _msg;

        public SegmentToolResults()
        {
        }

        /// <summary>
        /// Copies references only, so a change made to a list through the copy is also seen through
        /// the source.
        /// </summary>
        public SegmentToolResults(SegmentToolResults other)
        {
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
        #region serialize
        private SegmentToolResults(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            
        }
        #endregion
        /// <summary>
        /// These setters store the value without raising a change event, unlike the settings in
        /// Segment.
        /// </summary>
        public SegmentResult SegmentResult { get { return _segmentResult; } set { _segmentResult = value; } }
        public List<CogPolygon> SegmentRegions { get { return _segmentRegions; } set { _segmentRegions = value; } }
        public List<CogRectangle> SegmentRectangles { get { return _segmentRectangles; } set { _segmentRectangles = value; } }
        public List<CogGraphicLabel> SegmentLabels { get { return _segmentLabels; } set { _segmentLabels = value; } }
        public List<int> SegmentAreas { get { return _segmentAreas; } set { _segmentAreas = value; } }
        public List<int> SegmentPerimeters { get { return _segmentPerimeters; } set { _segmentPerimeters = value; } }
        public List<PointF> CentroidPoints { get { return _centroidPoints; } set { _centroidPoints = value; } }
        public List<List<Point>> PerimeterPoints { get { return _perimeterPoints; } set { _perimeterPoints = value; } }
        public CogImage8Grey BinaryImage { get { return _binaryImage; } set { _binaryImage = value; } }
        public ICogImage ROIImage { get { return _roiImage; } set { _roiImage = value; } }

        public string Message { get => _msg; set => _msg = value; }

        /// <summary>
        /// Returns a shallow copy through the copy constructor; SegmentCPUTool's copy constructor
        /// clones its result this way.
        /// </summary>
        public object Clone()
        {
            return new SegmentToolResults(this);
        }
    }
}
