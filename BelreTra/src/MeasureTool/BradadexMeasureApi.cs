using System;
using System.Linq;
using System.Runtime.InteropServices;
 
namespace BelreTra.MeasureTool
{
    /// <summary>
    /// Holds the raw P/Invoke declarations for the native measurement library. Every entry point
    /// returns an Int32 result code, which callers convert to ErrorInfoEnum, and writes its results
    /// through ref parameters. The struct types are passed by value or by ref exactly as declared
    /// here, so each signature must match the native export; a mismatch in parameter order or type
    /// corrupts the stack or the outputs instead of raising a managed error.
    /// </summary>
    public class BradadexMeasureApi
    {
        /// <summary>
        /// Only the base name is given, so the loader resolves the platform file name itself. The
        /// name suggests a 64-bit build, so the host process likely has to run as 64-bit for the
        /// load to succeed; otherwise the first call fails with a load error.
        /// </summary>
        const string dllName = "totalmeasure64";
        #region
        // Calculate the angle between the two lines
        [DllImport(dllName)]
        public static extern Int32 bradadexAngleLineLine(BelreTra.Common.Params.BradadexLinePA64f lineA, BelreTra.Common.Params.BradadexLinePA64f lineB, ref float angle);

        // Calculate the angle between the two points
        [DllImport(dllName)]
        public static extern Int32 bradadexAnglePointPoint(BelreTra.Common.Params.BradadexPoint2D64f pointA, BelreTra.Common.Params.BradadexPoint2D64f pointB, ref float angle);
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
        [DllImport(dllName)]
        public static extern Int32 bradadexDistanceCircleCircle(BelreTra.Common.Params.BradadexCircle64f circleA, BelreTra.Common.Params.BradadexCircle64f circleB, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f pointA, ref BelreTra.Common.Params.BradadexPoint2D64f pointB);

        /// <summary>
        /// Calculate the distance between the line and the circle
        /// </summary>
        /// <param name="line"></param>
        /// <param name="circle"></param>
        /// <param name="distance"></param>
        /// <param name="linePoint"></param>
        /// <param name="circlePoint"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistanceLineCircle(BelreTra.Common.Params.BradadexLinePA64f line, BelreTra.Common.Params.BradadexCircle64f circle, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f linePoint, ref BelreTra.Common.Params.BradadexPoint2D64f circlePoint);

        /// <summary>
        /// Calculate the distance between points and circles
        /// </summary>
        /// <param name="point"></param>
        /// <param name="circle"></param>
        /// <param name="distance"></param>
        /// <param name="circlePoint"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistancePointCircle(BelreTra.Common.Params.BradadexPoint2D64f point, BelreTra.Common.Params.BradadexCircle64f circle, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f circlePoint);

        /// <summary>
        /// Calculate the distance from the point to the line
        /// </summary>
        /// <param name="point"></param>
        /// <param name="line"></param>
        /// <param name="distance"></param>
        /// <param name="linePoint"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistancePointLine(BelreTra.Common.Params.BradadexPoint2D64f point, BelreTra.Common.Params.BradadexLinePA64f line, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f linePoint);

        /// <summary>
        /// Calculate the distance between two points and the angle to the X axis
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <param name="distance"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistancePointPoint(BelreTra.Common.Params.BradadexPoint2D64f pointA, BelreTra.Common.Params.BradadexPoint2D64f pointB, ref double distance, ref float angle);

        /// <summary>
        /// Calculate the distance between points and line segments
        /// </summary>
        /// <param name="point"></param>
        /// <param name="lineSeg"></param>
        /// <param name="distance"></param>
        /// <param name="segPoint"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistancePointSegment(BelreTra.Common.Params.BradadexPoint2D64f point, BelreTra.Common.Params.BradadexLineSeg lineSeg, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f segPoint);

        /// <summary>
        /// Calculate the distance between the segment and the circle
        /// </summary>
        /// <param name="lineSeg"></param>
        /// <param name="circle"></param>
        /// <param name="distance"></param>
        /// <param name="segPoint"></param>
        /// <param name="circlePoint"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistanceSegmentCircle(BelreTra.Common.Params.BradadexLineSeg lineSeg, BelreTra.Common.Params.BradadexCircle64f circle, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f segPoint, ref BelreTra.Common.Params.BradadexPoint2D64f circlePoint);

        /// <summary>
        /// Calculate the distance between the segment line and the line
        /// </summary>
        /// <param name="segA"></param>
        /// <param name="lineB"></param>
        /// <param name="distance"></param>
        /// <param name="segPointA"></param>
        /// <param name="linePointB"></param>
        /// <param name="flag">There are two case: 0,1.0 represents the shortest distance from segment A to line B,1 represents the shortest distance from line B to segment A</param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexDistanceSegmentLine(BelreTra.Common.Params.BradadexLineSeg segA, BelreTra.Common.Params.BradadexLinePA64f lineB, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f segPointA, ref BelreTra.Common.Params.BradadexPoint2D64f linePointB, int flag);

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
        [DllImport(dllName)]
        public static extern Int32 bradadexDistanceSegmentSegment(BelreTra.Common.Params.BradadexLineSeg segA, BelreTra.Common.Params.BradadexLineSeg segB, ref double distance, ref BelreTra.Common.Params.BradadexPoint2D64f segPointA, ref BelreTra.Common.Params.BradadexPoint2D64f segPointB, int flag);

        /// <summary>
        /// Calculate the distance between the two centers of the circle
        /// </summary>
        /// <param name="circleA"></param>
        /// <param name="circleB"></param>
        /// <param name="distance"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexConcentricity(BelreTra.Common.Params.BradadexCircle64f circleA, BelreTra.Common.Params.BradadexCircle64f circleB, ref double distance);
        #endregion

        #region
        /// <summary>
        /// Calculate the intersection of two circles
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexIntersectCircleCircle(BelreTra.Common.Params.BradadexCircle64f pA, BelreTra.Common.Params.BradadexCircle64f pB, ref Int32 npt, ref BelreTra.Common.Params.BradadexPoint2D64f pts);

        /// <summary>
        /// Calculate the intersection of the line and the circle
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexIntersectLineCircle(BelreTra.Common.Params.BradadexLinePA64f pA, BelreTra.Common.Params.BradadexCircle64f pB, ref Int32 npt, ref BelreTra.Common.Params.BradadexPoint2D64f pts);

        /// <summary>
        /// Calculate the intersection of the lines
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="angle"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexIntersectLineLine(BelreTra.Common.Params.BradadexLinePA64f pA, BelreTra.Common.Params.BradadexLinePA64f pB, ref float angle, ref Int32 npt, ref BelreTra.Common.Params.BradadexPoint2D64f pts);

        /// <summary>
        /// Calculate the intersection of the segment and the circle
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexIntersectSegmentCircle(BelreTra.Common.Params.BradadexLineSeg pA, BelreTra.Common.Params.BradadexCircle64f pB, ref Int32 npt, ref BelreTra.Common.Params.BradadexPoint2D64f pts);

        /// <summary>
        /// Calculate the intersection of the segments
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexIntersectSegmentSegment(BelreTra.Common.Params.BradadexLineSeg pA, BelreTra.Common.Params.BradadexLineSeg pB, ref Int32 npt, ref BelreTra.Common.Params.BradadexPoint2D64f pts);

        /// <summary>
        /// Calculate the intersection of the segments and the lines
        /// </summary>
        /// <param name="pA"></param>
        /// <param name="pB"></param>
        /// <param name="npt"></param>
        /// <param name="pts"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexIntersectSegmentLine(BelreTra.Common.Params.BradadexLineSeg pA, BelreTra.Common.Params.BradadexLinePA64f pB, ref Int32 npt, ref BelreTra.Common.Params.BradadexPoint2D64f pts);
        #endregion

        #region
        /// <summary>
        /// Convert slope parameters to two point parameters
        /// </summary>
        /// <param name="ptSlope"></param>
        /// <param name="twoPt"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexTransferSlope2Pt(ref BelreTra.Common.Params.BradadexLineSegPtSlope64f ptSlope, ref BelreTra.Common.Params.BradadexLineSegTwoPt64f twoPt);

        /// <summary>
        /// Convert two points parameters to slop parameters
        /// </summary>
        /// <param name="twoPt"></param>
        /// <param name="ptSlope"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern Int32 bradadexTransferPt2Slope(ref BelreTra.Common.Params.BradadexLineSegTwoPt64f twoPt, ref BelreTra.Common.Params.BradadexLineSegPtSlope64f ptSlope);


        /// <summary>
        /// Builds a line from a point and an angle. The angle is a float here while distances and
        /// coordinates are doubles, so the angle is carried with single precision.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateLine(BelreTra.Common.Params.BradadexPoint2D64f point, float angle, ref BelreTra.Common.Params.BradadexLinePA64f line);

        /// <summary>
        /// Writes into dstLine a line through the given point that runs parallel to srcLine.
        /// srcLine is passed by value, so the native side cannot change the caller's copy.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateParallelLinePoint(BelreTra.Common.Params.BradadexPoint2D64f point, BelreTra.Common.Params.BradadexLinePA64f srcLine, ref BelreTra.Common.Params.BradadexLinePA64f dstLine);

        /// <summary>
        /// Builds a line parallel to srcLine at the given distance. Which side a positive or
        /// negative distance selects is decided natively and is not visible here.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateParallelLineDistance(double distance, BelreTra.Common.Params.BradadexLinePA64f srcLine, ref BelreTra.Common.Params.BradadexLinePA64f dstLine);

        /// <summary>
        /// Writes into dstLine a line through the given point that is perpendicular to srcLine.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreatePerpendicularLine(BelreTra.Common.Params.BradadexPoint2D64f point, BelreTra.Common.Params.BradadexLinePA64f srcLine, ref BelreTra.Common.Params.BradadexLinePA64f dstLine);

        /// <summary>
        /// Builds a two-point segment from a start point and an end point. The result uses the
        /// BradadexLineSegTwoPt64f layout, not the BradadexLineSeg layout taken by the distance and
        /// intersection calls.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateSegment(BelreTra.Common.Params.BradadexPoint2D64f startPoint, BelreTra.Common.Params.BradadexPoint2D64f endPoint, ref BelreTra.Common.Params.BradadexLineSegTwoPt64f lineSegment);

        /// <summary>
        /// Combines two two-point segments into one result segment written into lineSegment.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateSegmentAvgSegment(BelreTra.Common.Params.BradadexLineSegTwoPt64f lineSegmentA, BelreTra.Common.Params.BradadexLineSegTwoPt64f lineSegmentB, ref BelreTra.Common.Params.BradadexLineSegTwoPt64f lineSegment);

        /// <summary>
        /// Builds a circle from a center and a radius. Any check on zero or negative radii is made
        /// natively, and the outcome shows up only in the returned code.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateCircle(BelreTra.Common.Params.BradadexPoint2D64f centerPoint, double radius, ref BelreTra.Common.Params.BradadexCircle64f circle);

        /// <summary>
        /// Builds the perpendicular bisector of the segment from startPoint to endPoint, returned
        /// as a point-angle line.
        /// </summary>
        [DllImport(dllName)]
        public static extern Int32 bradadexCreateMidperpendicular(BelreTra.Common.Params.BradadexPoint2D64f startPoint, BelreTra.Common.Params.BradadexPoint2D64f endPoint, ref BelreTra.Common.Params.BradadexLinePA64f line);
        #endregion
    }
}
