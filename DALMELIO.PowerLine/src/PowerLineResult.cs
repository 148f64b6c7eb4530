/*
 * Holds one line-extraction result. ConfigResult copies the fitted line, its start, end and centre
 * points, and the edge point set out of a native result structure. Transform maps each stored
 * geometry through a VPTransform, and DoSerialize and DoDeserialize write and rebuild the
 * geometries as XML children. The geometries are found by position: the reader picks the line,
 * segment, start, end and centre by their index among the VPGeometry children, so the write order
 * in DoSerialize and the indices in DoDeserialize must change together.
 */
using WelmeFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;
using DALMELIO.Core.Geometry;

namespace DALMELIO.PowerLine
{
    /// <summary>
    /// 直线提取结果。
    /// </summary>
    public class PowerLineResult : VPToolResultBase
    {
        /// <summary>
        /// Name of the wrapper element that groups the edge points. It keeps them apart from the
        /// top-level VPGeometry children that DoDeserialize reads by index.
        /// </summary>
        public const String SegPoints = "Points";

        private VPLine _line;
        private VPLineSegment _segment;
        private List<ResultPoint> _points;
        private VPRectAffine _runRoi;
        private VPPoint _centerPoint;
        private VPPoint _startPoint;
        private VPPoint _endPoint;
        /// <summary>
        /// Every geometry starts as an empty object, so serialization and Transform have something
        /// to work on before ConfigResult has run.
        /// </summary>
        public PowerLineResult()
        {
            _line = new VPLine();
            _segment = new VPLineSegment();
            _points = new List<ResultPoint>();
            _runRoi = new VPRectAffine();
            _centerPoint = new VPPoint();
            _startPoint = new VPPoint();
            _endPoint = new VPPoint();
        }
        /// <summary>
        /// Overwrites the geometry from r. The line takes the native centre point as its position
        /// and the native angle as its rotation.
        /// </summary>
        public unsafe void ConfigResult(ref DalreNo_Structure_EasyLine_Result r)
        {
            _line.X = r.Line.CenterPoint.X;
            _line.Y = r.Line.CenterPoint.Y;
            _line.Rotation = r.Line.Angle;
            _centerPoint.X=r.Line.CenterPoint.X;
            _centerPoint.Y = r.Line.CenterPoint.Y;
            _startPoint.X = r.Line.StartPoint.X;
            _startPoint.Y = r.Line.StartPoint.Y;
            _endPoint.X = r.Line.EndPoint.X;
            _endPoint.Y = r.Line.EndPoint.Y;

            // A new list replaces any earlier points, so calling ConfigResult twice does not
            // append. The loop reads PointCount entries through the native pointer, so PointSetPtr
            // must point to at least that many point structures.
            _points = new List<ResultPoint>();
            DalreNo_Structure_Point* pt = (DalreNo_Structure_Point*)r.LinePoints.PointSetPtr;
            for (int i = 0; i < r.LinePoints.PointCount; i++)
            {
                ResultPoint p = new ResultPoint();
                p.X = pt[i].X;
                p.Y = pt[i].Y;
                _points.Add(p);
            }

            // The segment is rebuilt from the same native start and end points that fill
            // StartPoint and EndPoint.
            _segment = new VPLineSegment(r.Line.StartPoint.X,r.Line.StartPoint.Y,r.Line.EndPoint.X,r.Line.EndPoint.Y);
        }

        /// <summary>
        /// The space name goes to the line and the segment only; the points keep theirs.
        /// </summary>
        public void SetSpaceName(String sn)
        {
            if (_line != null) _line.SpaceName = sn;
            if (_segment != null) _segment.SpaceName = sn;
        }

        /// <summary>
        /// Each geometry is replaced by the copy that its Transform returns. List items are written
        /// back in place by index, so the list keeps its order and count.
        /// </summary>
        public void Transform(VPTransform transform)
        {
            if (_line != null) _line = _line.Transform(transform);
            if (_segment != null) _segment = _segment.Transform(transform);
            if (_points != null)
            {
                for (int i = 0; i < _points.Count; i++)
                {
                    _points[i] = _points[i].Transform(transform) as ResultPoint;
                }
            }
            if (_centerPoint != null)
            {
                _centerPoint = _centerPoint.Transform(transform);
            }
            if (_startPoint != null)
            {
                _startPoint = _startPoint.Transform(transform);
            }

            if (_endPoint != null)
            {
                _endPoint = _endPoint.Transform(transform);
            }
        }

        #region 序列化与反序列化

        protected override void DoSerialize(XElement element)
        {
            element.Add(_line.Serialize());
            element.Add(_segment.Serialize());
            XElement pt = new XElement(SegPoints);
            foreach(ResultPoint p in _points)
            {
                pt.Add(p.Serialize());
            }
            element.Add(pt);
            element.Add(_startPoint.Serialize());
            element.Add(_endPoint.Serialize());
            element.Add(_centerPoint.Serialize());
        }


        /// <summary>
        /// Fresh objects are created first, so a reload never mixes with earlier values.
        /// ElementAtOrDefault yields null when there are fewer children than the index. The
        /// SegPoints element is required here, since its Elements are read without a null check.
        /// </summary>
        protected override void DoDeserialize(XElement element)
        {
            _line = new VPLine();
            _segment = new VPLineSegment();
            _points = new List<ResultPoint>();
            _centerPoint = new VPPoint();
            _startPoint = new VPPoint();
            _endPoint = new VPPoint();
            List<XElement> geometries = element.Elements("VPGeometry").ToList();
            _line.Deserialize(geometries.ElementAtOrDefault(0));
            _segment.Deserialize(geometries.ElementAtOrDefault(1));
            IEnumerable<XElement> points = element.Element(SegPoints).Elements("VPGeometry");
            foreach (XElement item in points)
            {
                ResultPoint p = new ResultPoint();
                p.Deserialize(item);
                _points.Add(p);
            }
            // The indices follow the DoSerialize order, so the centre is read from index 4 even
            // though it is assigned before start (2) and end (3).
            _centerPoint.Deserialize(geometries.ElementAtOrDefault(4));
            _startPoint.Deserialize(geometries.ElementAtOrDefault(2));
            _endPoint.Deserialize(geometries.ElementAtOrDefault(3));
        }

        #endregion

        public VPLine Line
        {
            get { return _line; }
            set { _line = value; }
        }
        public VPLineSegment Segment
        {
            get { return _segment; }
            set { _segment = value; }
        }
        /// <summary>
        /// The setter copies the items into a new list, so later changes to the caller's list do
        /// not reach this result. A null value is ignored and the current points stay.
        /// </summary>
        public List<ResultPoint> Points
        {
            get { return _points; }
            set {
                if (value != null)
                {
                    _points = new List<ResultPoint>();
                    foreach (var item in value)
                    {
                        _points.Add(item);
                    }
                }
                    
            }
        }

        public VPPoint CenterPoint
        {
            get { return _centerPoint; }
            set { _centerPoint = value; }
        }

        public VPPoint StartPoint
        {
            get { return _startPoint; }
            set { _startPoint = value; }
        }
        public VPPoint EndPoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }

        /// <summary>
        /// A null assignment is ignored, so RunRoi keeps the object created in the constructor or
        /// the last non-null value.
        /// </summary>
        public VPRectAffine RunRoi
        {
            get
            {
                return _runRoi;
            }
            set
            {
                if (value != null) _runRoi = value;
            }
        }
    }
}
