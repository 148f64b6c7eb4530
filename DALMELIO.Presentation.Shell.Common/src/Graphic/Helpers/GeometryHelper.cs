/*
 * Supplies the plane geometry behind the shell's drawing: angle handling in degrees, points on
 * circles, projections, side tests, point-to-line distances, circle centres, intersections and the
 * bounding box of an arc. Coordinates follow WPF, with Y growing downward. The pieces build on one
 * another: TryGetIntersectPoint calls GetSignedDistance, which projects with GetProjectivePoint
 * and takes its sign from JudgePointInLine, and the rectangle overloads run the segment test on
 * each edge. All members are static and there is no mutable state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.Common.Graphic.Helpers
{
    /// <summary>
    /// 几何帮助类
    /// </summary>
    public class GeometryHelper
    {
        /// <summary>
        /// Tolerance in degrees: GetSignedDistance treats any line angle within ±0.00001 of zero as
        /// exactly horizontal.
        /// </summary>
        public static readonly double MininalAngle = 0.00001;
        private static readonly double MaxDecimalValue = (double)decimal.MaxValue;

        /// <summary>
        /// 弧度转角度
        /// </summary>
        /// <param name="radian"></param>
        /// <returns></returns>
        public static double RadianToAngle(double radian)
        {
            return radian * 180.0 / Math.PI;
        }

        /// <summary>
        /// 角度转弧度
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static double AngleToRadian(double angle)
        {
            // The % 360 keeps the sign of its input, so -450 becomes -90 degrees before
            // conversion.
            return (angle % 360) / 180.0 * Math.PI;
        }

        /// <summary>
        /// 归一化角度
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static double GetNormaizeAngle(double angle)
        {
            // Angles already in [0, 360] are returned unchanged, so 360 stays 360. Negative angles
            // gain 360 until they are non-negative, and the result is then reduced mod 360.
            // Examples: -30 gives 330, 370 gives 10, 720 gives 0.
            while (angle >= 0 && angle <= 360)
            {
                return angle;
            }
            while (angle < 0)
            {
                angle += 360;
            }
            return angle % 360;
        }

        /// <summary>
        /// 通过矩阵获取角度
        /// </summary>
        /// <param name="matrix"></param>
        /// <returns></returns>
        public static double GetAngleFromMatrix(Matrix matrix)
        {
            // Acos of M11 over the length of (M11, M12) gives 0 to 180 degrees, and the sign of
            // M12 picks the half, so results run from -180 to 180. For a pure rotation, M11 and
            // M12 are the cosine and sine. If both are zero, the division yields NaN.
            double result = Math.Acos(matrix.M11 / Math.Sqrt(Math.Pow(matrix.M11, 2) + Math.Pow(matrix.M12, 2)));
            if (matrix.M12 < 0)
            {
                result *= -1;
            }
            return RadianToAngle(result);
        }

        /// <summary>
        /// 获取两点距离
        /// </summary>
        /// <param name="p1">点1</param>
        /// <param name="p2">点2</param>
        /// <returns></returns>
        public static double GetDistance(Point p1, Point p2)
        {
            var dx = Math.Abs(p1.X - p2.X);
            var dy = Math.Abs(p1.Y - p2.Y);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// 获取圆上的点
        /// </summary>
        /// <param name="centerPoint">圆心</param>
        /// <param name="r">半径</param>
        /// <param name="angel">角度</param>
        /// <returns></returns>
        public static Point GetPointOnCircle(Point centerPoint, double r, double angel)
        {
            Point point1 = new Point();
            // The angle is in degrees: 0 points along +X and 90 along +Y, which is downward on
            // screen. Example: centre (0,0), r 2, angle 90 gives about (0, 2); X is only near zero
            // because cos(π/2) is not exact in doubles.
            point1.X = centerPoint.X + Math.Cos((angel * Math.PI / 180)) * r;
            point1.Y = centerPoint.Y + Math.Sin((angel * Math.PI / 180)) * r;
            return point1;
        }

        /// <summary>
        /// 求点到直线的投影点
        /// </summary>
        /// <param name="pLine">线上的点</param>
        /// <param name="k">斜率</param>
        /// <param name="pOut">要求投影点的点</param>
        /// <returns></returns>
        public static Point GetProjectivePoint(Point pLine, double k, Point pOut)
        {
            Point p = new Point();
            // tan(π) is a tiny nonzero double, so in practice only k == 0 takes this branch. The
            // line is then horizontal, and the foot keeps pOut.X and pLine.Y.
            if (k == 0 || k == Math.Tan(Math.PI))
            {
                p.X = pOut.X;
                p.Y = pLine.Y;
            }
            else
            {
                // Equates the line y = k(x - pLine.X) + pLine.Y with the perpendicular through
                // pOut, whose slope is -1/k. Example: k 1, pLine (0,0) and pOut (2,0) give x = 2/2
                // = 1 and y = 1, so the foot is (1,1).
                p.X = (k * pLine.X + pOut.X / k + pOut.Y - pLine.Y) / (1 / k + k);
                p.Y = -1 / k * (p.X - pOut.X) + pOut.Y;
            }
            return (p);
        }

        /// <summary>
        /// 求点到直线射线的投影点
        /// </summary>
        /// <param name="angle">线角度</param>
        /// <param name="pLine">线上的点</param>
        /// <param name="pOut">要求投影点的点</param>
        /// <returns></returns>
        public static Point GetProjectivePoint(double angle, Point pLine, Point pOut)
        {
            Point p = new Point();
            double k = 0;
            // Angles that round, at two decimals, to a multiple of 180 are treated as horizontal.
            // Other angles, 90 included, go through tan. At 90 that yields a huge finite slope, so
            // the foot comes out at about (pLine.X, pOut.Y).
            if (GeometryHelper.GetNormaizeAngle(Math.Round(angle, 2)) % 180 == 0)//水平和垂直的时候
            {
                k = 0;
            }
            else
            {
                k = Math.Tan(GeometryHelper.AngleToRadian(angle));
            }

            // From here the projection matches the slope overload above.
            if (k == 0 || k == Math.Tan(Math.PI))
            {
                p.X = pOut.X;
                p.Y = pLine.Y;
            }
            else
            {
                p.X = (k * pLine.X + pOut.X / k + pOut.Y - pLine.Y) / (1 / k + k);
                p.Y = -1 / k * (p.X - pOut.X) + pOut.Y;
            }

            return (p);
        }

        /// <summary>
        /// 通过三个点获取圆心
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        public static Point GetCircleCenter(Point p1, Point p2, Point p3)
        {
            // Each pair of points gives a perpendicular-bisector equation, 2(x1-xi)x + 2(y1-yi)y =
            // (x1²-xi²) + (y1²-yi²). KC and KD are the right-hand sides, and BB-AA is half the
            // determinant of this 2x2 system, which is solved below by Cramer's rule.
            var f1A = p1.X - p3.X;
            var f1B = p1.X + p3.X;
            var f1C = p1.Y - p3.Y;
            var f1D = p1.Y + p3.Y;

            var f2A = p1.X - p2.X;
            var f2B = p1.X + p2.X;
            var f2C = p1.Y - p2.Y;
            var f2D = p1.Y + p2.Y;

            var KC = f2A * f2B + f2C * f2D;
            var KD = f1A * f1B + f1C * f1D;
            var AA = 2 * f1A * f2C;
            var BB = 2 * f2A * f1C;


            // A zero determinant means the three points are collinear or coincide. In that case
            // the midpoint of p1 and p2 is returned.
            if (BB - AA == 0)
            {
                return new Point((p2.X + p1.X) / 2, (p2.Y + p1.Y) / 2);
            }

            double s = BB - AA;
            double r = AA - BB;

            // Example: (0,0), (2,0), (0,2) give KC -4, KD -4, AA 0 and BB 8. Then x = 8/8 = 1 and
            // y = -8/-8 = 1, so the centre is (1,1).
            var x = (f1C * KC - f2C * KD) / s;
            var y = (f1A * KC - f2A * KD) / r;

            return new Point(x, y);
        }

        /// <summary>
        /// 求直线的偏角
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static double GetAngleOfLine(Point p1, Point p2)
        {
            // Atan2 already returns -180 to 180, so % 360 leaves the value unchanged. For example,
            // (0,0) to (0,-1) gives -90.
            return (System.Math.Atan2(p2.Y - p1.Y, p2.X - p1.X) * 180.0 / System.Math.PI) % 360;
        }

        /// <summary>
        /// 判断直线上的点前进后退
        /// </summary>
        /// <param name="linePoint1">线上点1</param>
        /// <param name="linePoint2">线上点2</param>
        /// <param name="judgePoint">判断点</param>
        /// <returns></returns>
        public static int JudgePointInLine(Point linePoint1, Point linePoint2, Point judgePoint)
        {
            //点方向从小到大 往前进是对应的靠近线1 往后退是对应的靠近线2
            Point point1 = linePoint1;
            Point point2 = linePoint2;
            // The endpoints are ordered by X, then by Y. The result therefore does not depend on
            // argument order, and any two distinct points on the same line give the same sign for
            // a given judgePoint.
            if (linePoint1.X > linePoint2.X)
            {
                point1 = linePoint2;
                point2 = linePoint1;
            }
            else if (linePoint1.X == linePoint2.X && linePoint1.Y > linePoint2.Y)
            {
                point1 = linePoint2;
                point2 = linePoint1;
            }
            double vectorX = point2.X - point1.X;
            double vectoorY = point2.Y - point1.Y;

            double vectorJudgeX = judgePoint.X - point1.X;
            double vectorJudgeY = judgePoint.Y - point1.Y;

            // The sign of the cross product of the line vector and the vector to judgePoint gives
            // 1 on one side, -1 on the other and 0 on the line. Example: line (0,0)-(1,0) with
            // judgePoint (0,1) gives 1·1 - 0·0 = 1.
            double vectorByJudge = vectorX * vectorJudgeY - vectoorY * vectorJudgeX;
            if (vectorByJudge > 0)
            {
                return 1;
            }
            if (vectorByJudge < 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 判断射线上的点前进后退
        /// </summary>
        /// <param name="radialStartPoint">射线起点</param>
        /// <param name="radiaPoint2">射线经过的另外一点</param>
        /// <param name="judgePoint">判断点</param>
        /// <returns></returns>
        public static int JudgePointInRadial(Point radialStartPoint, Point radiaPoint2, Point judgePoint)
        {
            //点方向从小到大 往前进是对应的靠近线1 往后退是对应的靠近线2
            Point point1 = radialStartPoint;
            Point point2 = radiaPoint2;
            // Unlike JudgePointInLine, the points are not reordered, so swapping radialStartPoint
            // and radiaPoint2 flips the sign.
            double vectorX = point2.X - point1.X;
            double vectoorY = point2.Y - point1.Y;

            double vectorJudgeX = judgePoint.X - point1.X;
            double vectorJudgeY = judgePoint.Y - point1.Y;

            double vectorByJudge = vectorX * vectorJudgeY - vectoorY * vectorJudgeX;//值小于0表示judge在left上
            if (vectorByJudge > 0)
            {
                return 1;
            }
            if (vectorByJudge < 0)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 获取矩形的四个顶点
        /// </summary>
        /// <param name="rectAffine"></param>
        /// <param name="ptl"></param>
        /// <param name="ptr"></param>
        /// <param name="pbl"></param>
        /// <param name="pbr"></param>
        /// <returns></returns>
        public static bool TryGetRectanglePoints(VPRectAffine rectAffine, out Point ptl, out Point ptr, out Point pbl, out Point pbr)
        {
            //获取矩形四个顶点
            if (rectAffine == null)
            {
                ptl = new Point();
                ptr = new Point();
                pbl = new Point();
                pbr = new Point();
                return false;
            }
            // rotate holds the sine and dataJ the cosine of Rotation in degrees. The corners are
            // centre ± (width/2)(cos, sin) ± (height/2)(-sin, cos). Example: centre (0,0), width
            // 4, height 2, rotation 0 give ptl (-2,1), pbl (-2,-1), ptr (2,1) and pbr (2,-1).
            double rotate = Math.Sin(AngleToRadian(rectAffine.Rotation));
            double dataJ = Math.Cos(AngleToRadian(rectAffine.Rotation));
            double x0 = rectAffine.CenterX;
            double y0 = rectAffine.CenterY;
            double width = rectAffine.Width;
            double height = rectAffine.Height;
            ptl = new Point(x0 - width / 2 * dataJ - (height / 2) * rotate, y0 - width / 2 * rotate + height / 2 * dataJ);
            pbl = new Point(x0 - width / 2 * dataJ + (height / 2) * rotate, y0 - width / 2 * rotate - height / 2 * dataJ);
            ptr = new Point(x0 + width / 2 * dataJ - (height / 2) * rotate, y0 + width / 2 * rotate + height / 2 * dataJ);
            pbr = new Point(x0 + width / 2 * dataJ + (height / 2) * rotate, y0 + width / 2 * rotate - height / 2 * dataJ);
            return true;
        }

        /// <summary>
        /// 求点到直线的带方向的投影（垂线）距离
        /// </summary>
        /// <param name="linePoint">线上点</param>
        /// <param name="lineAngle">线角度</param>
        /// <param name="pt">判断点</param>
        /// <returns></returns>
        public static double GetSignedDistance(Point linePoint, double lineAngle, Point pt)
        {
            double tempLineAngle = lineAngle;
            if (Math.Abs(tempLineAngle) <= MininalAngle)
            {
                tempLineAngle = 0;
            }
            Point projectivePoint = GeometryHelper.GetProjectivePoint(tempLineAngle, linePoint, pt);
            //直线角度不同 保留小数点方式必须不用 不然会出现计算误差
            projectivePoint.X = Math.Round(projectivePoint.X, GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint.X) > 15 ? 15 : GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint.X));
            projectivePoint.Y = Math.Round(projectivePoint.Y, GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint.Y) > 15 ? 15 : GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint.Y));
            double distance = GeometryHelper.GetDistance(pt, projectivePoint);
            // JudgePointInLine needs two distinct points. When the foot equals linePoint, a point
            // one unit along the line from GetPoint2InLine is used in place of linePoint. The sign
            // is then multiplied by the perpendicular distance.
            if (projectivePoint == linePoint)
            {
                return GeometryHelper.JudgePointInLine(GeometryHelper.GetPoint2InLine(linePoint, tempLineAngle), projectivePoint, pt) * distance;
            }
            return GeometryHelper.JudgePointInLine(linePoint, projectivePoint, pt) * distance;
        }

        /// <summary>
        /// 求点到直线的带方向的投影（垂线）距离
        /// </summary>
        /// <param name="linePoint1">线上点1</param>
        /// <param name="linePoint2">线上点2</param>
        /// <param name="pt">判断点</param>
        /// <returns></returns>
        public static double GetSignedDistance(Point linePoint1, Point linePoint2, Point pt)
        {
            //直线角度不同 保留小数点方式必须不用 不然会出现计算误差
            Point projectivePoint = GeometryHelper.GetProjectivePoint(GeometryHelper.GetAngleOfLine(linePoint1, linePoint2), linePoint1, pt);
            // The angle comes from GetAngleOfLine, and unlike the angle overload, near-zero angles
            // are not snapped to 0.
            projectivePoint.X = Math.Round(projectivePoint.X, GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint1.X) > 15 ? 15 : GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint1.X));
            projectivePoint.Y = Math.Round(projectivePoint.Y, GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint1.Y) > 15 ? 15 : GeometryHelper.LengthAfterDecimalpoint((decimal)linePoint1.Y));
            // As in the overload above, when the projection equals linePoint1 a second point one
            // unit along the line direction is used for the side test.
            if (projectivePoint == linePoint1)
            {
                return GeometryHelper.JudgePointInLine(GeometryHelper.GetPoint2InLine(linePoint1, GeometryHelper.GetAngleOfLine(linePoint1, linePoint2)), projectivePoint, pt) * GeometryHelper.GetDistance(pt, projectivePoint);
            }
            return GeometryHelper.JudgePointInLine(linePoint1, projectivePoint, pt) * GeometryHelper.GetDistance(pt, projectivePoint);
        }

        /// <summary>
        /// 求点到直线的不带方向的投影（垂线）距离
        /// </summary>
        /// <param name="linePoint">线上点</param>
        /// <param name="lineAngle">线上角度</param>
        /// <param name="pt">判断点</param>
        /// <returns></returns>
        public static double GetUnsignedDistance(Point linePoint, double lineAngle, Point pt)
        {
            // No rounding or near-zero snapping is applied here, and the result is never negative.
            Point projectivePoint = GeometryHelper.GetProjectivePoint(lineAngle, linePoint, pt);
            return GeometryHelper.GetDistance(pt, projectivePoint);
        }

        /// <summary>
        /// 求点到直线的不带方向的投影（垂线）距离
        /// </summary>
        /// <param name="linePoint1">线上点1</param>
        /// <param name="linePoint2">线上点2</param>
        /// <param name="pt">判断点</param>
        /// <returns></returns>
        public static double GetUnsignedDistance(Point linePoint1, Point linePoint2, Point pt)
        {
            Point projectivePoint = GeometryHelper.GetProjectivePoint(GeometryHelper.GetAngleOfLine(linePoint1, linePoint2), linePoint1, pt);
            return GeometryHelper.GetDistance(pt, projectivePoint);
        }

        /// <summary>
        /// 获取小数点长度
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static int LengthAfterDecimalpoint(decimal d)
        {
            // Counts the digits after '.' in the decimal's text. Example: 2.25m has '.' at index 1
            // in "2.25", so the result is 4 - 1 - 1 = 2. A whole number such as 5m gives 0.
            int a = d.ToString("G").IndexOf('.');
            if (a < 0)
            {
                return 0;
            }
            else
            {
                return d.ToString().Length - a - 1;
            }
        }

        /// <summary>
        /// 尝试求取线段与直线的交点
        /// </summary>
        /// <param name="linePoint">直线上点</param>
        /// <param name="lineAngle">直线角度</param>
        /// <param name="lineSegmentP1">线段起点</param>
        /// <param name="lineSegmentP2">线段终点</param>
        /// <param name="pOut">交点</param>
        public static bool TryGetIntersectPoint(Point linePoint, double lineAngle, Point lineSegmentP1, Point lineSegmentP2, out Point pOut)
        {

            // These are the signed distances of both segment ends. A product of zero or less means
            // the ends lie on opposite sides of the line, or one end touches it.
            double z1 = GeometryHelper.GetSignedDistance(linePoint, lineAngle, lineSegmentP1);
            double z2 = GeometryHelper.GetSignedDistance(linePoint, lineAngle, lineSegmentP2);
            pOut = new Point();
            //两端点分布位于直线两边，有交集
            if (z1 * z2 <= 0)
            {
                //排除线段端点与直线端点相交的情况
                if (z1 == 0)
                {
                    // If both distances are zero, the segment lies on the line and its first
                    // endpoint is reported.
                    pOut = lineSegmentP1;
                }
                else if (z2 == 0)
                {
                    pOut = lineSegmentP2;
                }
                else
                {
                    //求出该点距离线段端点的比例并计算该比例上的坐标点
                    var abs = Math.Abs(z1) / (Math.Abs(z1) + Math.Abs(z2));
                    // The crossing divides the segment in the ratio of the endpoint distances.
                    // Example: z1 2 and z2 -6 give 2/8 = 0.25, a quarter of the way from
                    // lineSegmentP1 to lineSegmentP2.
                    pOut.X = lineSegmentP1.X + (lineSegmentP2.X - lineSegmentP1.X) * abs;
                    pOut.Y = lineSegmentP1.Y + (lineSegmentP2.Y - lineSegmentP1.Y) * abs;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 尝试求取克里矩形和直线的交点
        /// </summary>
        /// <param name="linePoint">线上点</param>
        /// <param name="lineAngle">线角度</param>
        /// <param name="rectAffine">克里矩形</param>
        /// <param name="pOut">交点</param>
        /// <returns></returns>
        public static bool TryGetIntersectPoint(Point linePoint, double lineAngle, VPRectAffine rectAffine, out Point[] pOut)
        {
            //获取旋转矩形四个顶点
            if (!GeometryHelper.TryGetRectanglePoints(rectAffine, out Point ptl, out Point ptr, out Point pbl, out Point pbr))
            {
                // A null rectAffine yields a null array and false.
                pOut = null;
                return false;
            }
            bool hasIntersect = false;
            // The edges tested are top, left, bottom and right. The set drops exact duplicates, so
            // a line through a corner, which both adjacent edges report, yields that point once
            // when the two results are equal.
            HashSet<Point> iPoints = new HashSet<Point>();
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, ptl, ptr, out Point p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, ptl, pbl, out p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, pbr, pbl, out p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, pbr, ptr, out p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }

            pOut = iPoints.ToArray();
            // Returns true as soon as any edge is crossed, so a line that only touches one corner
            // still returns true, with a single point.
            return hasIntersect;
        }

        /// <summary>
        /// 尝试求取矩形和直线的交点
        /// </summary>
        /// <param name="linePoint"></param>
        /// <param name="lineAngle"></param>
        /// <param name="rect"></param>
        /// <param name="pOut"></param>
        /// <returns></returns>
        public static bool TryGetIntersectPoint(Point linePoint, double lineAngle, Rect rect, out Point[] pOut)
        {
            //获取矩形四个顶点
            bool hasIntersect = false;
            HashSet<Point> iPoints = new HashSet<Point>();
            Point ptl = rect.TopLeft;
            Point ptr = rect.TopRight;
            Point pbl = rect.BottomLeft;
            Point pbr = rect.BottomRight;
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, ptl, ptr, out Point p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, ptl, pbl, out p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, pbr, pbl, out p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }
            if (GeometryHelper.TryGetIntersectPoint(linePoint, lineAngle, pbr, ptr, out p))
            {
                hasIntersect = true;
                iPoints.Add(p);
            }

            pOut = iPoints.ToArray();
            // Unlike the VPRectAffine overload, success here needs exactly two distinct points.
            // Touching a single corner returns false, though pOut still holds that point.
            return hasIntersect && pOut.Length==2;
        }

        /// <summary>
        /// 通过两个点和半径获取圆心
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="radius"></param>
        /// <param name="isLargArc"></param>
        /// <param name="center"></param>
        /// <returns></returns>
        public static bool TryGetCircleCenter(Point p1, Point p2, double radius, bool isLargArc, out Point center)
        {
            // Any exception thrown while computing is caught and reported as false with a default
            // centre.
            try
            {
                double A = 0;
                double B = 0;
                double a = 0;
                double b = 0;
                double c = 0;
                double x1 = 0;
                double y1 = 0;
                double x2 = 0;
                double y2 = 0;
                if (p1.X != p2.X)//中垂线方程斜率存在
                {
                    // The perpendicular bisector of p1p2 is written as x = A - B·y. Substituting
                    // it into (x - p1.X)² + (y - p1.Y)² = radius² gives a·y² + b·y + c = 0, whose
                    // two roots give the two candidate centres.
                    A = (Math.Pow(p2.X, 2) - Math.Pow(p1.X, 2) + Math.Pow(p2.Y, 2) - Math.Pow(p1.Y, 2)) / 2 / (p2.X - p1.X);//中垂线方程中的一个常数
                    B = (p2.Y - p1.Y) / (p2.X - p1.X); //中垂线方程中的一个常数
                    a = 1 + Math.Pow(B, 2);
                    b = 2 * (p1.X - A) * B - 2 * p1.Y;
                    c = Math.Pow((p1.X - A), 2) + Math.Pow(p1.Y, 2) - Math.Pow(radius, 2);
                    // When radius is less than half the chord the discriminant is negative and
                    // no centre exists, so false is returned.
                    if (b * b - 4 * a * c < 0)
                    {
                        center = new Point();
                        return false;
                    }
                    y1 = (-b + Math.Sqrt((b * b - 4 * a * c))) / 2 / a;
                    x1 = A - B * y1;
                    y2 = (-b - Math.Sqrt(b * b - 4 * a * c)) / 2 / a;
                    x2 = A - B * y2;
                }
                else//中垂线方程斜率不存在
                {
                    // With equal X values, the bisector is the horizontal line at the mean of the
                    // two Y values. The centres sit on either side of p1.X, at the offset that
                    // makes the radius fit. Example: p1 (0,0), p2 (0,2) and radius √2 give y 1 and
                    // centres (-1,1) and (1,1).
                    y1 = (Math.Pow(p2.Y, 2) - Math.Pow(p1.Y, 2)) / (2 * (p2.Y - p1.Y));
                    y2 = y1;
                    // As above, a radius less than half the chord leaves no centre.
                    if (Math.Pow(radius, 2) - Math.Pow(p1.Y - y1, 2) < 0)
                    {
                        center = new Point();
                        return false;
                    }
                    x1 = Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(p1.Y - y1, 2));
                    x2 = -Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(p1.Y - y1, 2));
                    x1 = p1.X - x1;
                    x2 = p1.X - x2;
                }
                var c1 = new Point(x1, y1);
                var c2 = new Point(x2, y2);

                // Measures the directions from c1 to p1 and from c1 to p2 against +X with
                // Vector.AngleBetween, which is signed from -180 to 180, so their absolute
                // difference lies between 0 and 360. For a large arc, c1 is kept when that
                // difference exceeds 180; for a small arc, when it is below 180. Otherwise c2 is
                // used.
                var i1 = Point.Subtract(p1, c1);
                var i2 = Point.Subtract(p2, c1);
                var i3 = Point.Subtract(new Point(c1.X + 1, c1.Y), c1);

                var res = Math.Abs(Vector.AngleBetween(i1, i3) - Vector.AngleBetween(i2, i3));
                if (isLargArc)
                {
                    if (res > 180)
                    {
                        center = c1;
                    }
                    else
                    {
                        center = c2;
                    }
                }
                else
                {
                    if (res < 180)
                    {
                        center = c1;
                    }
                    else
                    {
                        center = c2;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                center = new Point();
                return false;
            }

        }

        /// <summary>
        /// 获取两条线的交点
        /// </summary>
        /// <param name="lineFirstStart"></param>
        /// <param name="lineFirstEnd"></param>
        /// <param name="lineSecondStart"></param>
        /// <param name="lineSecondEnd"></param>
        /// <param name="resultPoint"></param>
        /// <returns></returns>
        public static bool TryGetIntersection(Point lineFirstStart, Point lineFirstEnd, Point lineSecondStart, Point lineSecondEnd, out Point resultPoint)
        {
            // Bit 0 of mask marks the first line as non-vertical and bit 1 the second. The switch
            // then picks formulas that never divide by a zero X span. Both lines are treated as
            // infinite, not as segments.
            double K1 = 0;
            double K2 = 0;
            int mask = 0;
            resultPoint = new Point();

            if (lineFirstStart.X != lineFirstEnd.X)
            {
                K1 = (lineFirstEnd.Y - lineFirstStart.Y) / (lineFirstEnd.X - lineFirstStart.X);
                mask |= 0b00000001;
            }

            if (lineSecondStart.X != lineSecondEnd.X)
            {
                K2 = (lineSecondEnd.Y - lineSecondStart.Y) / (lineSecondEnd.X - lineSecondStart.X);
                mask |= 0b00000010;
            }

            switch (mask)
            {
                //两直线都平行于Y轴，无交点
                case 0b00000000:
                    resultPoint = new Point();
                    return false;
                //L2平行于Y轴，L1不平行于Y轴
                case 0b00000001:
                    var xx1 = lineSecondStart.X;
                    // The vertical line fixes x, and y follows from the first line's point-slope
                    // form, y = K1(x - x1) + y1.
                    var yy1 = (lineFirstStart.X - xx1) * (-K1) + lineFirstStart.Y;
                    resultPoint = new Point(xx1, yy1);
                    return true;
                //L1平行于Y轴，L2不平行于Y轴
                case 0b00000010:
                    var xx2 = lineFirstStart.X;
                    var yy2 = (lineSecondStart.X - xx2) * (-K2) + lineSecondStart.Y;
                    resultPoint = new Point(xx2, yy2);
                    return true;
                //L1和L2都不平行于Y轴
                case 0b00000011:
                    //两条线的斜率相等，没有交点
                    if (K1 == K2)
                    {
                        resultPoint = new Point();
                        return false;
                    }
                    // Solves K1(x - a1) + b1 = K2(x - a2) + b2 for x, where (a1, b1) and (a2, b2)
                    // are the start points of the two lines.
                    var xx = ((K1 * lineFirstStart.X) - (K2 * lineSecondStart.X) - lineFirstStart.Y + lineSecondStart.Y) / (K1 - K2);
                    var yy = (K1 * xx) - (K1 * lineFirstStart.X) + lineFirstStart.Y;

                    resultPoint = new Point(xx, yy);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 获取射线上的第二个点p2，使得p1、p2构成一个向量，这个向量和角度角度度重合
        /// </summary>
        /// <param name="linePoint1">线上点1</param>
        /// <param name="angle">线角度</param>
        /// <param name="lineLength">长度</param>
        /// <returns></returns>
        public static Point GetPoint2InLine(Point linePoint1, double angle, double lineLength = 1)
        {
            // Exactly 90 and 270 after normalising are handled without trig, so the second point
            // shares linePoint1's X exactly. For example, -270 normalises to 90 and gives (x, y +
            // lineLength). Other angles use cos and sin, so 0 gives (x + lineLength, y).
            double normaizedAngle = GetNormaizeAngle(angle);
            if (normaizedAngle == 90)
            {
                return new Point(linePoint1.X, linePoint1.Y + lineLength);
            }
            else if (normaizedAngle == 270)
            {
                return new Point(linePoint1.X, linePoint1.Y - lineLength);
            }
            var radian = GeometryHelper.AngleToRadian(angle);
            return new Point(linePoint1.X + lineLength * Math.Cos(radian), linePoint1.Y + lineLength * Math.Sin(radian));
        }

        /// <summary>
        /// 尝试获取弧的最小外包矩形
        /// </summary>
        /// <param name="centerPoint"></param>
        /// <param name="radius"></param>
        /// <param name="startAngle"></param>
        /// <param name="endAngle"></param>
        /// <param name="size"></param>
        /// <param name="rectCenter"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static bool TryGetArcMinBoundRectangle(Point centerPoint, double radius, double startAngle, double endAngle,out Size size,out Point rectCenter,out double angle)
        {
            // phi is the sweep from startAngle to endAngle. It equals 360 only when the difference
            // is exactly 360, because normalising reduces 720 and -360 to 0.
            double phi = GeometryHelper.GetNormaizeAngle(endAngle - startAngle);
            if (phi == 360)
            {
                // A full circle gives a square of side 2·radius centred on the circle.
                size = new Size(radius * 2, radius * 2);
                rectCenter = centerPoint;
                angle = startAngle - 90;
                return true;
            }

            Point pOnArc1 = GetPointOnCircle(centerPoint, radius, startAngle);
            Point pOnArc2 = GetPointOnCircle(centerPoint, radius, endAngle);
            // pPhiCenter is the arc's midpoint. The height is the sagitta: its distance from the
            // chord's midpoint.
            Point pPhiCenter = GetPointOnCircle(centerPoint, radius, startAngle + phi / 2);

            var height = GetDistance(pPhiCenter, new Point((pOnArc1.X + pOnArc2.X) / 2, (pOnArc1.Y + pOnArc2.Y) / 2));
            double width;
            double vAngle = GetAngleOfLine(pOnArc1, pOnArc2);
            
            // If the chord line crosses the segment from the arc midpoint to the circle centre,
            // the arc spans at most 180 degrees and the width is the chord. Otherwise the centre
            // lies on the arc's side, and the width becomes a full diameter taken along the chord
            // direction.
            if (!TryGetIntersectPoint(pOnArc1, vAngle, pPhiCenter, centerPoint, out Point tempPoint))
            {
                pOnArc1 = GetPointOnCircle(centerPoint, radius, vAngle);
                pOnArc2 = GetPointOnCircle(centerPoint, radius, vAngle + 180);
            }
            width = GetDistance(pOnArc1, pOnArc2);
            size = new Size(width, height);
            angle = vAngle;

            // Places the box so the middle of its y = 0 edge sits on pPhiCenter, then rotates it
            // about pPhiCenter by the chord angle. Example: centre (0,0), radius 1, angles 0 to 90
            // give width √2 ≈ 1.414, height ≈ 0.293, angle 135 and rectCenter ≈ (0.604, 0.604),
            // halfway between the arc midpoint and the chord midpoint.
            Matrix m = new Matrix();
            m.Translate(pPhiCenter.X - width / 2, pPhiCenter.Y);
            m.RotateAt(vAngle, pPhiCenter.X,pPhiCenter.Y);
            rectCenter = m.Transform(new Point(width / 2, height / 2));
            return true;
        }
    }
}
