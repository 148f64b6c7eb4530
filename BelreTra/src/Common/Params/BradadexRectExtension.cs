/*
 * Converts between axis-aligned integer rectangles (top-left corner, width, height) and the
 * rotated rectangle type (center cx/cy, sides lx/ly, angle ra in degrees). The forward conversions
 * place the center at the box midpoint with zero rotation and skew. The reverse conversions and
 * bradadexCalcvertex share one corner computation. Half the diagonal length and the diagonal's
 * angle, shifted by ra, place four corners around the center. Each reads the system clockwise
 * setting and, in clockwise mode, uses ra with the opposite sign. selectMin and selectMax then
 * reduce the corners to an enclosing box.
 */
using BelreTra.Common;
using System;

namespace BelreTra.Common.Params
{
    public static class BradadexRectExtension
    {
        /// <summary>
        /// The value of π used for every degree/radian conversion in this class.
        /// </summary>
        public const double M_PI = 3.1415926535897932384626433832795;

        /// <summary>
        /// The center is the top-left corner plus half the size, so x=10 and width=20 give cx=20.
        /// With ra and ska at zero, the result is unrotated and unskewed.
        /// </summary>
        public static BradadexRectangle BradadexRect2BradadexRectangle(this BradadexRect bradadexRect)
        {
            return new BradadexRectangle()
            {
                cx = bradadexRect.x + bradadexRect.width / 2,
                cy = bradadexRect.y + bradadexRect.height / 2,
                lx = bradadexRect.width,
                ly = bradadexRect.height,
                ra = 0,
                ska = 0

            };
        }
        public static BradadexRectangle BradadexRect2D32s2BradadexRectangle(this BradadexRect2D32s bradadexRect)
        {
            // Same mapping as BradadexRect2BradadexRectangle, for BradadexRect2D32s input.
            return new BradadexRectangle()
            {
                cx = bradadexRect.x + bradadexRect.width / 2,
                cy = bradadexRect.y + bradadexRect.height / 2,
                lx = bradadexRect.width,
                ly = bradadexRect.height,
                ra = 0,
                ska = 0

            };
        }

        /// <summary>
        /// Returns the integer axis-aligned box that encloses all four corners of the rotated
        /// rectangle.
        /// </summary>
        public static BradadexRect BradadexRectangle2BradadexRectBouding(this BradadexRectangle mvprectangle)
        {
            BradadexRect mvprect = new BradadexRect();
            // 确定四个定点距离外接矩形的左右距离与上下距离
            double x = Math.Sqrt(Math.Pow(mvprectangle.lx, 2) + Math.Pow(mvprectangle.ly, 2)) / 2;
            // x above is half the diagonal, the distance from the center to each corner. beta is
            // the diagonal's angle in degrees, measured from the lx side. For example, lx=4 and
            // ly=2 give x≈2.236 and beta≈26.565.
            double beta = Math.Atan2(mvprectangle.ly, mvprectangle.lx) * 180 / M_PI;

            int System_clockwise;
            // When the setting is clockwise, ra is negated here and negated back before returning,
            // so the corner math below uses the opposite-sign angle in that mode.
            BradadexOperatorSet.MvsGetSystem(EBradadexSysParamType.BRADADEX_SYS_TYPE_CLOCKWISE, out System_clockwise);
            if (System_clockwise == (int)BelreTra.Common.EBradadexSysClockwise.BRADADEX_SYS_CLOCKWISE_CLOCKWISE)
            {
                mvprectangle.ra = -mvprectangle.ra;
            }

            // alpha is the direction of one diagonal, and the other diagonal lies at alpha + 2*ra,
            // which equals beta + ra.
            double alpha = beta - mvprectangle.ra;

            BradadexPoint2D64f p1,p2,leftP1,leftP2;
            // Cos(90-alpha) equals Sin(alpha), so leftP1 and leftP2 are center ± x·(cos alpha,
            // -sin alpha), the two ends of one diagonal. With lx=4, ly=2, ra=0 at the origin they
            // are (2,-1) and (-2,1).
            leftP1.x = mvprectangle.cx + x * Math.Cos(alpha * M_PI / 180);
            leftP1.y = mvprectangle.cy - x * Math.Cos((90.0 - alpha) * M_PI / 180);
            leftP2.x = mvprectangle.cx - x * Math.Cos(alpha * M_PI / 180);
            leftP2.y = mvprectangle.cy + x * Math.Cos((90.0 - alpha) * M_PI / 180);
            // p1 and p2 are the ends of the other diagonal, (-2,-1) and (2,1) in the same example.
            // With ra=90 instead (not clockwise), leftP1, leftP2, p1 and p2 become (1,2), (-1,-2),
            // (1,-2) and (-1,2).
            p1.x = mvprectangle.cx - x * Math.Cos((alpha + 2 * mvprectangle.ra) * M_PI / 180);
            p1.y = mvprectangle.cy - x * Math.Cos((90.0 - (alpha + 2 * mvprectangle.ra)) * M_PI / 180);
            p2.x = mvprectangle.cx + x * Math.Cos((alpha + 2 * mvprectangle.ra) * M_PI / 180);
            p2.y = mvprectangle.cy + x * Math.Cos((90.0 - (alpha + 2 * mvprectangle.ra)) * M_PI / 180);

            // Flooring the minimum and taking the ceiling of the maximum makes the box cover
            // fractional corners. The ra=90 example yields x=-1, y=-2, right 1 and bottom 2, so
            // width 2 and height 4. Extents from 1.3 to 4.2 would give x=1 and width 4.
            mvprect.x = (int)Math.Floor(selectMin(p1.x, leftP1.x, leftP2.x, p2.x));
            mvprect.y = (int)Math.Floor(selectMin(p1.y, leftP1.y, leftP2.y, p2.y));
            int right = (int)Math.Ceiling(selectMax(p1.x, leftP1.x, leftP2.x, p2.x));
            int bottom = (int)Math.Ceiling(selectMax(p1.y, leftP1.y, leftP2.y, p2.y));

            mvprect.width = right - mvprect.x;
            mvprect.height = bottom - mvprect.y;
            // 恢复角度
            if (System_clockwise == (int)BelreTra.Common.EBradadexSysClockwise.BRADADEX_SYS_CLOCKWISE_CLOCKWISE)
            {
                mvprectangle.ra = -mvprectangle.ra;
            }
            return mvprect;
        }
        /// <summary>
        /// Same computation as BradadexRectangle2BradadexRectBouding, returning BradadexRect2D32s.
        /// </summary>
        public static BradadexRect2D32s BradadexRectangle2BradadexRect2D32sBouding(this BradadexRectangle mvprectangle)
        {
            BradadexRect2D32s mvprect = new BradadexRect2D32s();
            // 确定四个定点距离外接矩形的左右距离与上下距离
            double x = Math.Sqrt(Math.Pow(mvprectangle.lx, 2) + Math.Pow(mvprectangle.ly, 2)) / 2;
            double beta = Math.Atan2(mvprectangle.ly, mvprectangle.lx) * 180 / M_PI;

            int System_clockwise;
            BradadexOperatorSet.MvsGetSystem(EBradadexSysParamType.BRADADEX_SYS_TYPE_CLOCKWISE, out System_clockwise);
            if (System_clockwise == (int)BelreTra.Common.EBradadexSysClockwise.BRADADEX_SYS_CLOCKWISE_CLOCKWISE)
            {
                mvprectangle.ra = -mvprectangle.ra;
            }

            double alpha = beta - mvprectangle.ra;

            BradadexPoint2D64f p1,p2,leftP1,leftP2;
            leftP1.x = mvprectangle.cx + x * Math.Cos(alpha * M_PI / 180);
            leftP1.y = mvprectangle.cy - x * Math.Cos((90.0 - alpha) * M_PI / 180);
            leftP2.x = mvprectangle.cx - x * Math.Cos(alpha * M_PI / 180);
            leftP2.y = mvprectangle.cy + x * Math.Cos((90.0 - alpha) * M_PI / 180);
            p1.x = mvprectangle.cx - x * Math.Cos((alpha + 2 * mvprectangle.ra) * M_PI / 180);
            p1.y = mvprectangle.cy - x * Math.Cos((90.0 - (alpha + 2 * mvprectangle.ra)) * M_PI / 180);
            p2.x = mvprectangle.cx + x * Math.Cos((alpha + 2 * mvprectangle.ra) * M_PI / 180);
            p2.y = mvprectangle.cy + x * Math.Cos((90.0 - (alpha + 2 * mvprectangle.ra)) * M_PI / 180);

            mvprect.x = (int)Math.Floor(selectMin(p1.x, leftP1.x, leftP2.x, p2.x));
            mvprect.y = (int)Math.Floor(selectMin(p1.y, leftP1.y, leftP2.y, p2.y));
            int right = (int)Math.Ceiling(selectMax(p1.x, leftP1.x, leftP2.x, p2.x));
            int bottom = (int)Math.Ceiling(selectMax(p1.y, leftP1.y, leftP2.y, p2.y));

            mvprect.width = right - mvprect.x;
            mvprect.height = bottom - mvprect.y;
            // 恢复角度
            if (System_clockwise == (int)BelreTra.Common.EBradadexSysClockwise.BRADADEX_SYS_CLOCKWISE_CLOCKWISE)
            {
                mvprectangle.ra = -mvprectangle.ra;
            }
            return mvprect;
        }

        /// <summary>
        /// Outputs the same four corners computed in the bounding methods: point1/point4 form one
        /// diagonal and point2/point3 the other. With lx=4, ly=2, ra=0 at the origin, point1
        /// through point4 are (-2,-1), (2,-1), (-2,1) and (2,1).
        /// </summary>
        public static void bradadexCalcvertex(this BradadexRectangle mvprectangle, out BradadexPoint2D64f point1, out BradadexPoint2D64f point2, out BradadexPoint2D64f point3, out BradadexPoint2D64f point4)
        {
            // 确定四个定点距离外接矩形的左右距离与上下距离
            double x = Math.Sqrt(Math.Pow(mvprectangle.lx, 2) + Math.Pow(mvprectangle.ly, 2)) / 2;
            double beta = Math.Atan2(mvprectangle.ly, mvprectangle.lx) * 180 / M_PI;

            int System_clockwise;
            BradadexOperatorSet.MvsGetSystem(EBradadexSysParamType.BRADADEX_SYS_TYPE_CLOCKWISE, out System_clockwise);
            if (System_clockwise == (int)BelreTra.Common.EBradadexSysClockwise.BRADADEX_SYS_CLOCKWISE_CLOCKWISE)
            {
                mvprectangle.ra = -mvprectangle.ra;
            }

            double alpha = beta - mvprectangle.ra;
            point1 = new BradadexPoint2D64f();
            point2 = new BradadexPoint2D64f();
            point3 = new BradadexPoint2D64f();
            point4 = new BradadexPoint2D64f();
            point2.x = mvprectangle.cx + x * Math.Cos(alpha * M_PI / 180);
            point2.y = mvprectangle.cy - x * Math.Cos((90.0 - alpha) * M_PI / 180);
            point3.x = mvprectangle.cx - x * Math.Cos(alpha * M_PI / 180);
            point3.y = mvprectangle.cy + x * Math.Cos((90.0 - alpha) * M_PI / 180);
            point1.x = mvprectangle.cx - x * Math.Cos((alpha + 2 * mvprectangle.ra) * M_PI / 180);
            point1.y = mvprectangle.cy - x * Math.Cos((90.0 - (alpha + 2 * mvprectangle.ra)) * M_PI / 180);
            point4.x = mvprectangle.cx + x * Math.Cos((alpha + 2 * mvprectangle.ra) * M_PI / 180);
            point4.y = mvprectangle.cy + x * Math.Cos((90.0 - (alpha + 2 * mvprectangle.ra)) * M_PI / 180);

            // 恢复角度
            BradadexOperatorSet.MvsGetSystem(EBradadexSysParamType.BRADADEX_SYS_TYPE_CLOCKWISE, out System_clockwise);
            if (System_clockwise == (int)BelreTra.Common.EBradadexSysClockwise.BRADADEX_SYS_CLOCKWISE_CLOCKWISE)
            {
                mvprectangle.ra = -mvprectangle.ra;
            }
        }
        /// <summary>
        /// Pairwise comparisons pick the largest of four values, and selectMin mirrors this for the
        /// smallest.
        /// </summary>
        public static double selectMax(double p1,  double p2, double p3, double p4)
        {
            double tmp1 = p1 > p2 ? p1 : p2;
            double tmp2 = p3 > p4 ? p3 : p4;
            return tmp1 > tmp2 ? tmp1 : tmp2;
        }

        public static double  selectMin(double p1, double p2, double p3, double p4)
        {
            double tmp1 = p1 < p2 ? p1 : p2;
            double tmp2 = p3 < p4 ? p3 : p4;
            return tmp1 < tmp2 ? tmp1 : tmp2;
        }


    }
}
