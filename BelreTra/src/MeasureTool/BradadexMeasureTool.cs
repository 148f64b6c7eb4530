using System;
using System.Linq;
using BelreTra.Common;
using BelreTra.Common.Params;

namespace BelreTra.MeasureTool
{
    /// <summary>
    /// A managed wrapper over BradadexMeasureApi. Each method forwards its arguments unchanged and casts
    /// the native Int32 result to ErrorInfoEnum. No wrapper throws on a failure code, so callers
    /// must check the returned value before trusting any ref output. Outputs may be partly written
    /// or left at their incoming values when the call fails.
    /// </summary>
    public class BradadexMeasureTool
    {
        #region
        // Calculate the angle between the two lines
        public ErrorInfoEnum bradadexAngleLineLine(BradadexLinePA64f lineA, BradadexLinePA64f lineB, ref float angle)
        {
            // angle is passed straight through by ref, so the caller's variable receives the
            // native result directly.
            Int32 code = BradadexMeasureApi.bradadexAngleLineLine(lineA, lineB, ref angle);
            // A plain cast with no validation. A native code that has no matching enum member
            // still yields an enum value, just an unnamed one.
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        // Calculate the angle between the two points
        public ErrorInfoEnum bradadexAnglePointPoint(BradadexPoint2D64f pointA, BradadexPoint2D64f pointB, ref float angle)
        {
            // Same pass-through pattern as the line-line overload. The result is written into the
            // caller's angle.
            Int32 code = BradadexMeasureApi.bradadexAnglePointPoint(pointA, pointB, ref angle);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }
        #endregion

        #region
        /// <summary>
        /// Calculate the distance between two circles
        /// </summary>
        /// <param name="circleA"></param>
        /// <param name="circleB"></param>
        /// <param name="distance"></param>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistanceCircleCircle(BradadexCircle64f circleA, BradadexCircle64f circleB, ref double distance, ref BradadexPoint2D64f pointA, ref BradadexPoint2D64f pointB)
        {
            // pointA and pointB receive the points, one on each circle, between which the distance
            // is measured.
            Int32 code = BradadexMeasureApi.bradadexDistanceCircleCircle(circleA, circleB, ref distance, ref pointA, ref pointB);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between the line and the circle
        /// </summary>
        /// <param name="line"></param>
        /// <param name="circle"></param>
        /// <param name="distance"></param>
        /// <param name="linePoint"></param>
        /// <param name="circlePoint"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistanceLineCircle(BradadexLinePA64f line, BradadexCircle64f circle, ref double distance, ref BradadexPoint2D64f linePoint, ref BradadexPoint2D64f circlePoint)
        {
            // linePoint and circlePoint receive the closest pair of points on the line and on the
            // circle.
            Int32 code = BradadexMeasureApi.bradadexDistanceLineCircle(line, circle, ref distance, ref linePoint, ref circlePoint);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between points and circles
        /// </summary>
        /// <param name="point"></param>
        /// <param name="circle"></param>
        /// <param name="distance"></param>
        /// <param name="circlePoint"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistancePointCircle(BradadexPoint2D64f point, BradadexCircle64f circle, ref double distance, ref BradadexPoint2D64f circlePoint)
        {
            // circlePoint receives the point on the circle that is nearest to the input point.
            Int32 code = BradadexMeasureApi.bradadexDistancePointCircle(point, circle, ref distance, ref circlePoint);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance from the point to the line
        /// </summary>
        /// <param name="point"></param>
        /// <param name="line"></param>
        /// <param name="distance"></param> 
        /// <param name="linePoint"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistancePointLine(BradadexPoint2D64f point, BradadexLinePA64f line, ref double distance, ref BradadexPoint2D64f linePoint)
        {
            // linePoint receives the foot of the perpendicular from the point to the line.
            Int32 code = BradadexMeasureApi.bradadexDistancePointLine(point, line, ref distance, ref linePoint);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between two points and the angle to the X axis 
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <param name="distance"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistancePointPoint(BradadexPoint2D64f pointA, BradadexPoint2D64f pointB, ref double distance, ref float angle)
        {
            // Returns both the distance and the angle to the X axis in a single native call. Note
            // that distance is a double while angle is a float.
            Int32 code = BradadexMeasureApi.bradadexDistancePointPoint(pointA, pointB, ref distance, ref angle);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between points and line segments
        /// </summary>
        /// <param name="point"></param>
        /// <param name="lineSeg"></param>
        /// <param name="distance"></param>
        /// <param name="segPoint"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistancePointSegment(BradadexPoint2D64f point, BradadexLineSeg lineSeg, ref double distance, ref BradadexPoint2D64f segPoint)
        {
            // segPoint receives the nearest point on the segment, which may be one of its
            // endpoints.
            Int32 code = BradadexMeasureApi.bradadexDistancePointSegment(point, lineSeg, ref distance, ref segPoint);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between the segment and the circle
        /// </summary>
        /// <param name="lineSeg"></param>
        /// <param name="circle"></param>
        /// <param name="distance"></param>
        /// <param name="segPoint"></param>
        /// <param name="circlePoint"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistanceSegmentCircle(BradadexLineSeg lineSeg, BradadexCircle64f circle, ref double distance, ref BradadexPoint2D64f segPoint, ref BradadexPoint2D64f circlePoint)
        {
            // segPoint and circlePoint receive the closest pair of points on the segment and on
            // the circle.
            Int32 code = BradadexMeasureApi.bradadexDistanceSegmentCircle(lineSeg, circle, ref distance, ref segPoint, ref circlePoint);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between the segment line and the line
        /// </summary>
        /// <param name="segA"></param>
        /// <param name="lineB"></param>
        /// <param name="distance"></param>
        /// <param name="segPointA"></param>
        /// <param name="linePointB"></param>
        /// <param name="flag">There are two value: 0,1.0 represents the shortest distance from segment A to line B,1 represents the shortest distance from line B to segment A</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistanceSegmentLine(BradadexLineSeg segA, BradadexLinePA64f lineB, ref double distance, ref BradadexPoint2D64f segPointA, ref BradadexPoint2D64f linePointB, int flag = 1)
        {
            // flag defaults to 1, the line-to-segment direction described above. Pass 0 to measure
            // from segment A to line B instead.
            Int32 code = BradadexMeasureApi.bradadexDistanceSegmentLine(segA, lineB, ref distance, ref segPointA, ref linePointB, flag);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between line segments
        /// </summary>
        /// <param name="segA"></param>
        /// <param name="segB"></param>
        /// <param name="distance"></param>
        /// <param name="segPointA"></param>
        /// <param name="segPointB"></param>
        /// <param name="flag">There are two value: 0,1.0 represents the shortest distance from segment A to segment B,1 represents the shortest distance from segment B to segment A</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexDistanceSegmentSegment(BradadexLineSeg segA, BradadexLineSeg segB, ref double distance, ref BradadexPoint2D64f segPointA, ref BradadexPoint2D64f segPointB, int flag = 1)
        {
            // flag defaults to 1, meaning B to A. Swapping the segments does not equal flipping
            // the flag unless the native side treats both the same way.
            Int32 code = BradadexMeasureApi.bradadexDistanceSegmentSegment(segA, segB, ref distance, ref segPointA, ref segPointB, flag);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the distance between the two centers of the circle
        /// </summary>
        /// <param name="circleA"></param>
        /// <param name="circleB"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexConcentricity(BradadexCircle64f circleA, BradadexCircle64f circleB, ref double distance)
        {
            // Only the center distance is returned, and the radii play no part in the result.
            Int32 code = BradadexMeasureApi.bradadexConcentricity(circleA, circleB, ref distance);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }
        #endregion

        #region
        /// <summary>
        /// Calculate the intersection of two circles
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexIntersectCircleCircle(BradadexCircle64f pA, BradadexCircle64f pB, ref BradadexPoint2D64f[] pts)
        {
            // The native side writes up to two points into consecutive memory starting at
            // points[0]. The buffer must therefore hold at least two elements, because two circles
            // can cross in at most two points.
            BradadexPoint2D64f[] points = new BradadexPoint2D64f[2];
            Int32 count = 0;

            // Passing ref points[0] pins the array for the call, so the native side can write past
            // the first element into the rest of the buffer.
            Int32 code = BradadexMeasureApi.bradadexIntersectCircleCircle(pA, pB, ref count, ref points[0]);
            // pts is replaced by a new array sized to the reported count. A count of 0 yields an
            // empty array, not null, even when the call failed. If the count were ever above 2,
            // the copy loop below would throw IndexOutOfRange.
            pts = new BradadexPoint2D64f[count];
            for (int i = 0; i < count; ++i)
            {
                pts[i] = points[i];
            }
            // The code is converted only after the copy, so pts is always reassigned even on
            // failure.
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the intersection of the line and the circle
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexIntersectLineCircle(BradadexLinePA64f pA, BradadexCircle64f pB, ref BradadexPoint2D64f[] pts)
        {
            // A line meets a circle in at most two points, so a buffer of two is enough for the
            // native writes.
            BradadexPoint2D64f[] points = new BradadexPoint2D64f[2];
            Int32 count = 0;

            // The native side fills points[0] and points[1] through this reference, as in the
            // circle-circle case.
            Int32 code = BradadexMeasureApi.bradadexIntersectLineCircle(pA, pB, ref count, ref points[0]);
            // Sized to count, so a miss (count 0) returns an empty array.
            pts = new BradadexPoint2D64f[count];
            for (int i = 0; i < count; ++i)
            {
                pts[i] = points[i];
            }
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the intersection of the lines
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="angle"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexIntersectLineLine(BradadexLinePA64f pA, BradadexLinePA64f pB, ref float angle, ref int npt, ref BradadexPoint2D64f pts)
        {
            // Unlike the circle variants, only a single point is passed by ref. The caller's pts
            // receives at most one point and npt reports whether one was found, for example 0 when
            // the lines are parallel.
            Int32 code = BradadexMeasureApi.bradadexIntersectLineLine(pA, pB, ref angle, ref npt, ref pts);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the intersection of the segment and the circle
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexIntersectSegmentCircle(BradadexLineSeg pA, BradadexCircle64f pB, ref BradadexPoint2D64f[] pts)
        {
            // A segment can meet a circle in at most two points, so two slots cover every case.
            BradadexPoint2D64f[] points = new BradadexPoint2D64f[2];
            Int32 count = 0;

            // The native side writes into the two-slot buffer starting at points[0].
            Int32 code = BradadexMeasureApi.bradadexIntersectSegmentCircle(pA, pB, ref count, ref points[0]);
            // Sized to count. A segment that falls entirely inside or outside the circle gives 0
            // points.
            pts = new BradadexPoint2D64f[count];
            for (int i = 0; i < count; ++i)
            {
                pts[i] = points[i];
            }
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the intersection of the segments
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexIntersectSegmentSegment(BradadexLineSeg pA, BradadexLineSeg pB, ref int npt, ref BradadexPoint2D64f pts)
        {
            // Only one output slot is passed by ref. npt tells whether pts holds a valid
            // intersection, so check it before reading pts.
            Int32 code = BradadexMeasureApi.bradadexIntersectSegmentSegment(pA, pB, ref npt, ref pts);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Calculate the intersection of the segments and the lines
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexIntersectSegmentLine(BradadexLineSeg pA, BradadexLinePA64f pB, ref int npt, ref BradadexPoint2D64f pts)
        {
            // As with segment-segment, pts is a single point and npt reports whether it was set.
            Int32 code = BradadexMeasureApi.bradadexIntersectSegmentLine(pA, pB, ref npt, ref pts);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }
        #endregion
        #region
        /// <summary>
        /// Convert slope parameters to two point parameters
        /// </summary>
        /// <param name="ptSlope"></param>
        /// <param name="twoPt"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexTransferSlope2Pt(ref BradadexLineSegPtSlope64f ptSlope, ref BradadexLineSegTwoPt64f twoPt)
        {
            // Both arguments are ref, matching the native signature. The conversion is written
            // into twoPt.
            Int32 code = BradadexMeasureApi.bradadexTransferSlope2Pt(ref ptSlope, ref twoPt);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Convert two points parameters to slop parameters
        /// </summary>
        /// <param name="twoPt"></param>
        /// <param name="ptSlope"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexTransferPt2Slope(ref BradadexLineSegTwoPt64f twoPt, ref BradadexLineSegPtSlope64f ptSlope)
        {
            // The inverse of bradadexTransferSlope2Pt. Its result is written into ptSlope.
            Int32 code = BradadexMeasureApi.bradadexTransferPt2Slope(ref twoPt, ref ptSlope);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }


        /// <summary>
        /// The angle is single precision, consistent with the other angle outputs in this API.
        /// </summary>
        public ErrorInfoEnum bradadexCreateLine(BradadexPoint2D64f point, float angle, ref BradadexLinePA64f line)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateLine(point, angle, ref line);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Result is a line through point and parallel to srcLine.
        /// </summary>
        public ErrorInfoEnum bradadexCreateParallelLinePoint(BradadexPoint2D64f point, BradadexLinePA64f srcLine, ref BradadexLinePA64f dstLine)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateParallelLinePoint(point, srcLine, ref dstLine);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Offset side and sign convention come from the native side. Only the result code reports
        /// invalid input.
        /// </summary>
        public ErrorInfoEnum bradadexCreateParallelLineDistance(double distance, BradadexLinePA64f srcLine, ref BradadexLinePA64f dstLine)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateParallelLineDistance(distance, srcLine, ref dstLine);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Result is the perpendicular to srcLine through point.
        /// </summary>
        public ErrorInfoEnum bradadexCreatePerpendicularLine(BradadexPoint2D64f point, BradadexLinePA64f srcLine, ref BradadexLinePA64f dstLine)
        {
            Int32 code = BradadexMeasureApi.bradadexCreatePerpendicularLine(point, srcLine, ref dstLine);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Builds a two-point segment. The BradadexLineSegTwoPt64f type differs from the BradadexLineSeg type
        /// used by the distance and intersection methods.
        /// </summary>
        public ErrorInfoEnum bradadexCreateSegment(BradadexPoint2D64f startPoint, BradadexPoint2D64f endPoint, ref BradadexLineSegTwoPt64f lineSegment)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateSegment(startPoint, endPoint, ref lineSegment);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Writes a segment derived from both inputs into lineSegment.
        /// </summary>
        public ErrorInfoEnum bradadexCreateSegmentAvgSegment(BradadexLineSegTwoPt64f lineSegmentA, BradadexLineSegTwoPt64f lineSegmentB, ref BradadexLineSegTwoPt64f lineSegment)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateSegmentAvgSegment(lineSegmentA, lineSegmentB, ref lineSegment);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// A radius check, if any, is reported only through the returned code.
        /// </summary>
        public ErrorInfoEnum bradadexCreateCircle(BradadexPoint2D64f centerPoint, double radius, ref BradadexCircle64f circle)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateCircle(centerPoint, radius, ref circle);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }

        /// <summary>
        /// Perpendicular bisector of startPoint to endPoint. Identical points leave its direction
        /// undefined, and any error for that case can come only from the native code.
        /// </summary>
        public ErrorInfoEnum bradadexCreateMidperpendicular(BradadexPoint2D64f startPoint, BradadexPoint2D64f endPoint, ref BradadexLinePA64f line)
        {
            Int32 code = BradadexMeasureApi.bradadexCreateMidperpendicular(startPoint, endPoint, ref line);
            ErrorInfoEnum errorInfo = (ErrorInfoEnum)code;

            return errorInfo;
        }
        #endregion
    }
}
