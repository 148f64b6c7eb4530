/*
 * Converts between the core geometry types (points, sizes, rects, vectors, matrices) and their WPF
 * counterparts, and answers a few 2D geometry queries. The line-crossing queries rest on
 * LineParam, which turns two points into the line equation Ax + By = C. Two such lines are solved
 * with Cramer's rule, and onSegment then checks that the solution lies inside a segment's bounding
 * box, both within SegmentTolerance. The public GetIntersectionPoints first flattens any WPF
 * geometry into straight segments and then tests every edge against the given line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Collections;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Utilities;
using Vector = System.Windows.Vector;

namespace DALMELIO.Windows.Infrastructure.Utilities
{
	public static class GeomTools
	{
		/// <summary>
		/// Absolute slack used by the parallel-line test and by the on-segment bounds checks.
		/// </summary>
		private const double SegmentTolerance = 0.000001;

		/// <summary>
		/// The comparisons are strict, so rects that only share an edge do not intersect. For
		/// (0,0,10,10) and (10,0,5,5) the check fails at 0 + 10 &gt; 10.
		/// </summary>
		public static bool Intersect(Int32Rect source, Int32Rect dest)
		{
			return source.X < dest.X + dest.Width
				&& source.X + source.Width > dest.X
				&& source.Y < dest.Y + dest.Height
				&& source.Y + source.Height > dest.Y;
		}

		/// <summary>
		/// Line through two points in the form Ax + By = C. For (0,0) and (1,1) this gives A = 1, B
		/// = -1, C = 0.
		/// </summary>
		private struct LineParam
		{
			public double A { get; private set; }
			public double B { get; private set; }
			public double C { get; private set; }

			public LineParam(Point p1, Point p2) : this()
			{
				A = p2.Y - p1.Y;
				B = p1.X - p2.X;
				C = A * p1.X + B * p1.Y;
			}

			public LineParam(LineGeometry line) : this(line.StartPoint, line.EndPoint) { }
		}
		#region Rect
		public static Rect ToWindowRect(this DRect rect)
		{
			return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static DRect ToDRect(this Rect rect)
		{
			return new DRect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static Int32Rect ToWindowRect(this IntRect rect)
		{
			return new Int32Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		public static IntRect ToIntRect(this Int32Rect rect)
		{
			return new IntRect(rect.X, rect.Y, rect.Width, rect.Height);
		}
		#endregion
		#region Point
		public static Point ToWindowPoint(this DPoint point)
		{
			return new Point(point.X, point.Y);
		}

		public static DPoint ToDPoint(this Point point)
		{
			return new DPoint(point.X, point.Y);
		}
		#endregion
		#region Size
		public static Size ToWindowSize(this DSize point)
		{
			return new Size(point.Width, point.Height);
		}

		public static DSize ToDSize(this Size point)
		{
			return new DSize(point.Width, point.Height);
		}
		#endregion
		/// <summary>
		/// The line is treated as unbounded; only each flattened edge is bounded. Edges are walked
		/// by carrying the previous end point in current, starting from each figure's start point.
		/// Flattened geometry is expected to hold only polyline and line segments, and the cast
		/// below relies on that. Exact duplicates are dropped as points are added.
		/// </summary>
		private static IReadableList<DPoint> GetIntersectionPoints(LineGeometry line, PathGeometry pathGeometry, double tolerance)
		{
			var result = new List<DPoint>();
			foreach (var figure in pathGeometry.Figures)
			{

				var current = figure.StartPoint;
				foreach (var segement in figure.Segments)
				{
					if (segement is PolyLineSegment polyLine)
					{
						foreach (var point in polyLine.Points)
						{
							if (GetIntersectionPoint(line, new LineGeometry(current, point), out DPoint interSectionPoint))
							{
								if (!result.Contains(interSectionPoint))
								{
									result.Add(interSectionPoint);
								}
							}
							current = point;
						}
					}
					else
					{
						var lineSegment = (LineSegment)segement;
						if (GetIntersectionPoint(line, new LineGeometry(current, lineSegment.Point), out DPoint interSectionPoint))
						{
							if (!result.Contains(interSectionPoint))
							{
								result.Add(interSectionPoint);
							}
						}
						current = lineSegment.Point;
					}
				}
			}

			// Near-equal points are merged only when more than two were found, using
			// PointCompare's capped tolerance.
			if (result.Count > 2)
			{
				return new NotificationList<DPoint>(result.Distinct(new PointCompare(tolerance)));
			}
			else
			{
				return new NotificationList<DPoint>(result);
			}
		}

		/// <summary>
		/// The tolerance is used twice: as the flattening tolerance, and, capped at 0.01, as the
		/// distance within which results are merged.
		/// </summary>
		public static IReadableList<DPoint> GetIntersectionPoints(LineGeometry line, Geometry geometry, double tolerance = 0.25, ToleranceType type = ToleranceType.Absolute)
		{
			var pathGeometry = geometry.GetFlattenedPathGeometry(tolerance, type);
			return GetIntersectionPoints(line, pathGeometry, tolerance);
		}

		/// <summary>
		/// A determinant near zero means the lines are parallel or collinear, and the method
		/// returns false. Example: ray (0,0)-(1,1) and edge (0,2)-(2,0) give det = -4, x = -4 / -4
		/// = 1 and y = 1, so the point is (1,1), which lies on the edge. The out point is set even
		/// when it falls outside the edge.
		/// </summary>
		private static bool GetIntersectionPoint(LineGeometry ray, LineGeometry edge, out DPoint interSectionPoint)
		{
			interSectionPoint = new DPoint();
			var rayLine = new LineParam(ray);
			var line = new LineParam(edge);

			var det = rayLine.A * line.B - line.A * rayLine.B;
			if (!NumericTools.AlmostEquals(det, 0, SegmentTolerance))
			{
				var x = (line.B * rayLine.C - rayLine.B * line.C) / det;
				var y = (rayLine.A * line.C - line.A * rayLine.C) / det;
				interSectionPoint = new DPoint(x, y);
				return onSegment(edge, interSectionPoint);
			}
			return false;
		}

		/// <summary>
		/// This is a bounding-box test only and does not check collinearity, so the point passed in
		/// must already lie on the line.
		/// </summary>
		private static bool onSegment(LineGeometry line, DPoint pt)
		{
			if (NumericTools.AlmostNotLessThan(pt.X, Math.Min(line.StartPoint.X, line.EndPoint.X), SegmentTolerance))
			{
				if (NumericTools.AlmostNotGreaterThan(pt.X, Math.Max(line.StartPoint.X, line.EndPoint.X), SegmentTolerance))
				{
					if (NumericTools.AlmostNotLessThan(pt.Y, Math.Min(line.StartPoint.Y, line.EndPoint.Y), SegmentTolerance))
					{
						if (NumericTools.AlmostNotGreaterThan(pt.Y, Math.Max(line.StartPoint.Y, line.EndPoint.Y), SegmentTolerance))
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Returns true when the segment crosses at least one rect edge, and the crossing point
		/// must lie on both the segment and that edge. Edges parallel to the segment are skipped by
		/// the determinant check.
		/// </summary>
		public static bool HasIntersection(DPoint startPoint, DPoint endPoint, DRect bounds)
		{
			var point0 = startPoint.ToWindowPoint();
			var point1 = endPoint.ToWindowPoint();

			var rayLine = new LineParam(point0, point1);

			var source = bounds.ToWindowRect();

			// Consecutive pairs form the four edges: left, top, right and bottom.
			var pts = new[] { source.TopLeft, source.BottomLeft, source.TopLeft, source.TopRight, source.TopRight, source.BottomRight, source.BottomLeft, source.BottomRight };
			for (int i = 0; i < pts.Length - 1; i += 2)
			{
				var line = new LineParam(pts[i], pts[i + 1]);
				var det = rayLine.A * line.B - line.A * rayLine.B;
				if (!NumericTools.AlmostEquals(det, 0, SegmentTolerance))
				{
					var x = (line.B * rayLine.C - rayLine.B * line.C) / det;
					var y = (rayLine.A * line.C - line.A * rayLine.C) / det;
					var interSectionPoint = new DPoint(x, y);
					if (onSegment(new LineGeometry(point0, point1), interSectionPoint) && onSegment(new LineGeometry(pts[i], pts[i + 1]), interSectionPoint))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A null input gives an empty array rather than null; the sequence overload and ToDPoints
		/// do the same.
		/// </summary>
		public static Point[] ToWindowPoints(this DPoint[] tracePointLists)
		{
			if (tracePointLists == null)
			{
				return new Point[0];
			}
			return tracePointLists.Select(x => new Point(x.X, x.Y)).ToArray();
		}

		public static IEnumerable<Point> ToWindowPoints(this IEnumerable<DPoint> tracePointLists)
		{
			if (tracePointLists == null)
			{
				return new Point[0];
			}
			return tracePointLists.Select(x => new Point(x.X, x.Y));
		}

		public static DPoint[] ToDPoints(this Point[] source)
		{
			if (source == null)
			{
				return new DPoint[0];
			}

			var result = new DPoint[source.Length];
			for (var i = 0; i < source.Length; i++)
			{
				result[i] = new DPoint(source[i].X, source[i].Y);
			}

			return result;
		}
		#region Vector
		public static Vector ToWindowVector(this DVector vector)
		{
			return new Vector(vector.X, vector.Y);
		}

		public static DVector ToDVector(this Vector vector)
		{
			return new DVector(vector.X, vector.Y);
		}
		#endregion
		public static Matrix ToWindowMatrix(this DMatrix matrix)
		{
			return new Matrix(matrix.M11, matrix.M12, matrix.M21, matrix.M22, matrix.OffsetX, matrix.OffsetY);
		}

		private class PointCompare : IEqualityComparer<DPoint>
		{
			private readonly double _tolerance;

			public PointCompare(double tolerance)
			{
				_tolerance = Math.Min(tolerance, 0.01);
			}

			public bool Equals(DPoint x, DPoint y)
			{
				return NumericTools.AlmostEquals(x.X, y.X, _tolerance) && NumericTools.AlmostEquals(x.Y, y.Y, _tolerance);
			}

			/// <summary>
			/// A constant hash puts every point in one bucket, so Distinct compares each pair with
			/// Equals. Tolerance-based equality cannot give matching hashes for nearby points.
			/// </summary>
			public int GetHashCode(DPoint obj)
			{
				return 0;
			}
		}

		/// <summary>
		/// Measures distance to the segment, not to the infinite line. d1 and d2 are the distances
		/// to the two ends, and d3 is the segment length. If the triangle is right-angled or obtuse
		/// at an end, that end's distance is returned; otherwise the result is the triangle's
		/// height over d3, from Heron's area. Example: point (0,1) and segment (-1,0)-(1,0) give d1
		/// = d2 = √2, d3 = 2, l ≈ 2.414 and s = 1, so the result is 2 * 1 / 2 = 1.
		/// </summary>
		public static double DistanceToLine(Point point, Point lineStart, Point lineEnd)
		{
			var d1 = (lineStart - point).Length;
			var d2 = (lineEnd - point).Length;
			var d3 = (lineStart - lineEnd).Length;
			if (d1 < 0.000001 || d2 < 0.000001)
			{
				return 0;
			}
			if (d3 < 0.000001)
			{
				return d1;
			}
			if (d1 * d1 >= d3 * d3 + d2 * d2)
			{
				return d2;
			}
			if (d2 * d2 >= d3 * d3 + d1 * d1)
			{
				return d1;
			}
			var l = (d3 + d1 + d2) / 2;
			// Max(0, ...) keeps a slightly negative product caused by rounding out of Sqrt.
			var s = Math.Sqrt(Math.Max(0, l * (l - d2) * (l - d1) * (l - d3)));
			return 2 * s / d3;
		}
	}
}
