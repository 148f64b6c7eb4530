/*
 * A 2D polygon or polyline stored as an unmanaged array of points, with display modes, a closed
 * flag and an optional resampled point array. It writes Mode, PointMode and IsClosed as attributes
 * plus one Point child per vertex, and reads them back in the same shape. The editing methods
 * replace Points with a freshly sized array rather than resizing in place. Transform maps every
 * vertex into a new polygon.
 */
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Serialization;
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;

namespace DALMELIO.Core.Geometry
{
    /// <summary>
    /// 多边形
    /// </summary>
    public class VPPolygon : VPGeometry
    {
        public PolygonMode Mode { get; set; } = PolygonMode.Discrete;
        public DALMELIO.Core.Geometry.PointMode PointMode { get; set; } = DALMELIO.Core.Geometry.PointMode.Point;

        /// <summary>
        /// Takes the given array as Points; DoClone and Transform pass in arrays built for the new
        /// polygon.
        /// </summary>
        public VPPolygon(UnmanagedArray<DPoint> points)
        {
            Points = points;
        }

        /// <summary>
        /// Copies only X and Y of each point, so their Mode values are not kept; an empty list
        /// gives a zero-length array.
        /// </summary>
        public VPPolygon(List<VPPoint> points)
        {
            Points = new UnmanagedArray<DPoint>(points.Count);
            for (int i = 0; i < points.Count; i++)
            {
                Points[i] = new DPoint(points[i].X, points[i].Y);
            }            
        }

        public UnmanagedArray<DPoint> Points { get; set; }
        public UnmanagedArray<DPoint> ResamplePoints { get; set; }

        public bool IsClosed { get; set; }  //判断点集是否连接成首尾连接

        public const string SegPoints = "Points";
        public const string SegX = "X";
        public const string SegY = "Y";
        public const string SegIsClosed = "IsClosed";
        public const string SegMode = "Mode";
        public const string SegPointMode = "PointMode";

        protected override void DoSerialize(ref XElement xml)
        {
            xml.SetAttributeValue(SegMode, Mode);
            xml.SetAttributeValue(SegPointMode, this.PointMode);
            xml.SetAttributeValue(SegIsClosed, IsClosed);
            var points = new XElement(SegPoints);
            xml.Add(points);
            for (int i = 0; i < Points.Length; i++)
            {
                var point = new XElement("Point");
                point.SetAttributeValue(SegX, Points[i].X);
                point.SetAttributeValue(SegY, Points[i].Y);
                points.Add(point);
            }
        }

        protected override void DoDeserialize(XElement xml)
        {
            // Every child of the Points element counts as a vertex whatever its name. The sequence
            // is enumerated once to size the array and again to fill it in order.
            var points = xml.Elements(SegPoints).Elements();
            this.Points = new UnmanagedArray<DPoint>(points.Count());
            int k = 0;
            foreach (var item in points)
            {
                this.Points[k] = new DPoint(item.GetAttributeValue(SegX, 0d), item.GetAttributeValue(SegY, 0d));
                k++;
            }
            Mode = xml.GetAttributeValue(SegMode, PolygonMode.Discrete);
            // The fallback here is Rectangle, not the Point value that new instances start with.
            this.PointMode = xml.GetAttributeValue(SegPointMode, DALMELIO.Core.Geometry.PointMode.Rectangle);
           IsClosed = xml.GetAttributeValue(SegIsClosed, false);
        }

        protected override VPGeometry DoClone()
        {
            // PointMode and ResamplePoints are not passed on, so the clone has PointMode Point and
            // no resampled points.
            return new VPPolygon(Points.Clone()) { Mode = this.Mode, IsClosed = this.IsClosed };
        }

        /// <summary>
        /// Each vertex goes through the transform in order into a new array. This polygon is left
        /// unchanged, and the result has PointMode Point and no resampled points.
        /// </summary>
        public VPPolygon Transform(VPTransform transform)
        {            
            UnmanagedArray<DPoint> points = new UnmanagedArray<DPoint>(Points.Length);
            for (int i = 0; i < Points.Length; i++)
            {
                transform.Transform(Points[i].X, Points[i].Y, out double x, out double y);
                points[i] = new DPoint(x, y);
            }

            return new VPPolygon(points) { Mode = this.Mode, IsClosed = this.IsClosed };
        }

        public override VPGeometry TransformAffine(VPTransform transform)
        {
            return this.Transform(transform);
        }

        public override void FitToRect(VPRect rect, VPTransform transformFormPixel)
        {
            
        }

        public override VPRect GetBoundingBox()
        {
            // With no points the loop never runs, so the result has X and Y of double.MaxValue.
            // Its width and height are double.MinValue minus double.MaxValue, which overflows to
            // negative infinity.
            double xMin = double.MaxValue, yMin = double.MaxValue, xMax = double.MinValue, yMax = double.MinValue;
            for (int i = 0; i < Points.Length; i++)
            {
                if (Points[i].X < xMin)
                {
                    xMin = Points[i].X;
                }
                if(Points[i].X > xMax)
                {
                    xMax = Points[i].X;
                }
                if (Points[i].Y < yMin)
                {
                    yMin = Points[i].Y;
                }
                if (Points[i].Y > yMax)
                {
                    yMax = Points[i].Y;
                }
            }
            return new VPRect(xMin, yMin, xMax - xMin, yMax - yMin);
        }

        public override bool CheckIsValid()
        {
            return true;
        }

        public void SetPoint(int index, double x, double y)
        {
            // Indexes past the end are ignored.
            if(index >= Points.Length)
            {
                return;
            }
            Points[index] = new DPoint(x, y);
        }

        /// <summary>
        /// ResamplePoints must be assigned first, since nothing in this class creates it.
        /// </summary>
        public void SetResamplePoint(int index, double x, double y)
        {
            if (index >= ResamplePoints.Length)
            {
                return;
            }
            ResamplePoints[index] = new DPoint(x, y);
        }

        public void InsertPoint(int index, double x, double y)
        {
            // Negative indexes are ignored, and larger ones are clamped so the point is appended;
            // for example, index 10 on three points puts the new point at index 3.
            if(index < 0)
            {
                return;
            }
            
            UnmanagedArray<DPoint> points = new UnmanagedArray<DPoint>(Points.Length + 1);
            index = Math.Min(index, Points.Length);
            for (int i = 0; i < index; i++)
            {
                points[i] = Points[i];
            }
            points[index] = new DPoint(x, y);

            // Points after the insertion shift up by one: inserting P at 1 into [A, B, C] gives
            // [A, P, B, C].
            for (int i = index + 1; i < points.Length; i++)
            {
                points[i] = Points[i - 1];
            }
            Points = points;
        }

        public void RemovePoint(int index)
        {
            // Out-of-range indexes are ignored, so removing from an empty polygon does nothing.
            if (index < 0 || index >= Points.Length)
            {
                return;
            }

            UnmanagedArray<DPoint> points = new UnmanagedArray<DPoint>(Points.Length - 1);
            for (int i = 0; i < index; i++)
            {
                points[i] = Points[i];
            }

            // Later points shift down by one: removing index 1 from [A, B, C] gives [A, C].
            for (int i = index; i < points.Length; i++)
            {
                points[i] = Points[i + 1];
            }
            Points = points;
        }
    }
}
