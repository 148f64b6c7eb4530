/*
 * Static geometry routines over a gridded 3D height model whose Data array is indexed row-major by
 * pixel. They sample model points by pixel, lay rectangular or annular search regions out as
 * row-by-column grids, pick one rising or falling edge per row, group the resulting points, and
 * fit lines, planes, circles and 2D transforms by SVD. The search path is FindLineContours or
 * FindCircleContours → ArrangeRegionPoints → GetPoint3p2 for each cell → FindLocalEdge; the row
 * count and column count travel between them through ref parameters and must match the flat array.
 * Most results are computed twice, once in model coordinates (Point3) and once in pixel
 * coordinates (Point2, XPixel/YPixel). The only shared state is the static ParallelOptions, which
 * most Parallel.For loops here use. The remaining helpers test and bound 2D regions and convert
 * region positions and angles between absolute values and values relative to a reference point or
 * line.
 */
using LanlaZa.Framework;
using BraveTro;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace LanlaZa.Algorithm
{
    /// <summary>
    /// 该类用于数据的操作等
    /// </summary>
    public class Operator
    {
        /// <summary>
        /// Created once with a ThreadTaskScheduler built from the argument 8, and passed to most
        /// Parallel.For loops in this class. FindLocalEdge does not pass it and runs on the default
        /// scheduler.
        /// </summary>
        private static ParallelOptions _parallelOption = new ParallelOptions() { TaskScheduler = new ThreadTaskScheduler(8) };

        /// <summary>
        /// 并行计算参数
        /// </summary>
        public static ParallelOptions ParallelOption
        {
            get { return _parallelOption; }
        }

        /// <summary>
        /// 以高精度方式获取测量点
        /// </summary>
        /// <param name="m3d">模型数据</param>
        /// <param name="x">X方向的位置，单位是像素</param>
        /// <param name="y">Y方向的位置，单位是像素</param>
        /// <param name="zMin">Z方向的下限，单位是毫米</param>
        /// <param name="zMax">Z方向的上限，单位是毫米</param>
        /// <returns></returns>
        public static Point3p2 GetPoint3p2(Model3D m3d, int x, int y, double zMin, double zMax)
        {
            // The returned object always has Point2 set to the requested pixel, even when the
            // pixel is rejected. Callers such as the annulus overload of ArrangeRegionPoints can
            // therefore still read the pixel position of an invalid sample.
            Point3p2 point = new Point3p2();
            point.Point2 = new Point2();
            point.Point3 = new Point3();

            point.Point2.X = x;
            point.Point2.Y = y;
            point.Valid = false;

            // A pixel outside the model grid returns with Valid false and Point3 left at its
            // default values, and Data is never read. This keeps the rounding in
            // ArrangeRegionPoints from indexing past the array.
            if (x < 0 || x >= m3d.XResolution || y < 0 || y >= m3d.YResolution)
            {
                return point;
            }

            // Data is row-major with XResolution entries per row. For example, with XResolution
            // 640, pixel (10, 2) maps to index 10 + 2·640 = 1290.
            int index = x + y * m3d.XResolution;//索引计算
            double z = m3d.Data[index].Z;
            point.Point3.X = m3d.Data[index].X;
            point.Point3.Y = m3d.Data[index].Y;
            point.Point3.Z = z;

            // A sample is valid only when the low three bits of Mask are all zero and Z lies in
            // [zMin, zMax], both ends inclusive. For example, Mask 0b1000 passes this test and
            // Mask 0b0101 fails it.
            point.Valid = ((m3d.Data[index].Mask & 0b111) == 0 && z >= zMin && z <= zMax);//取后3位

            return point;
        }

        /// <summary>
        /// 过滤点数组中的噪声(点数组一定得是矩形的，所有点排列得规整)
        /// </summary>
        /// <param name="points">拟滤波点数组</param>
        /// <param name="ratio">（0，1）之间的数，表示能够通过滤波的点的比例。1：表示所有点都可以通过。0.8表示能通过的点占80%。
        /// 如前80%个点有10个，那只有8个点能通过滤波；从第11到第20个点也有10个，也只有8个点能通过滤波。以此类推</param>
        /// <returns>过滤后的结果</returns>
        public static Point3p2[] FilterPoints(Point3p2[] points, double ratio)
        {
            // With an empty array or a ratio outside the open interval (0, 1), the same array
            // instance is returned as it is, not a copy.
            if (points == null || points.Length == 0 || ratio <= 0 || ratio >= 1)
            {
                return points;
            }

            int n = points.Length;
            double[] xArray = new double[n];
            double[] yArray = new double[n];
            double[] zArray = new double[n];

            // Each coordinate is copied into its own array so that each axis can be sorted
            // independently to find its own quantile band. The points themselves are not
            // reordered.
            Parallel.For(0, n, ParallelOption, (i) =>
            {
                xArray[i] = points[i].Point3.X;
                yArray[i] = points[i].Point3.Y;
                zArray[i] = points[i].Point3.Z;
            });

            Array.Sort(xArray);
            Array.Sort(yArray);
            Array.Sort(zArray);

            // The band keeps the central `ratio` share of each sorted axis, cutting (1−ratio)/2
            // from each end. For n = 11 and ratio = 0.5: minIndex = (int)(0.25·10) = 2 and
            // maxIndex = (int)(0.75·10) = 7. So the band runs from the 3rd to the 8th smallest
            // value on each axis.
            int minIndex = (int)((1 - ratio) * 0.5 * (n - 1));        // 等价于（1-ratio）*0.5*n
            int maxIndex = (int)((1 - (1 - ratio) * 0.5) * (n - 1));  // 等价于（1-(1-ratio）*0.5）*n

            double minx = xArray[minIndex];
            double maxx = xArray[maxIndex];
            double miny = yArray[minIndex];
            double maxy = yArray[maxIndex];
            double minz = zArray[minIndex];
            double maxz = zArray[maxIndex];

            List<Point3p2> filteredPoints = new List<Point3p2>();

            // A point must fall inside the X, Y and Z bands together, so more than (1−ratio) of
            // the points can be dropped. Valid is never checked, and invalid samples also take
            // part in the quantiles. Input order is kept.
            for (int i = 0; i < n; i++)
            {
                Point3p2 p = points[i];
                if (p.Point3.X >= minx && p.Point3.X <= maxx && p.Point3.Y >= miny && p.Point3.Y <= maxy
                    && p.Point3.Z >= minz && p.Point3.Z <= maxz)
                {
                    filteredPoints.Add(p);
                }
            }

            return filteredPoints.ToArray();
        }

        /// <summary>
        /// 创建搜索点数组
        /// </summary>
        /// <param name="model3d"></param>
        /// <param name="region"></param>
        /// <param name="direction"></param>
        /// <param name="winSize"></param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        /// <param name="intervalRow"></param>
        /// <param name="intervalColumn"></param>
        /// <returns></returns>
        public static Point3p2[] ArrangeRegionPoints(Model3D m3d, RectangleRegion region, DirectionEnum direction, int winSize, ref int rowNum, ref int colNum, int rowSamplingInterval = 1, int colSamplingInterval = 1)
        {
            Point3p2[] arrangedPoints;
            // Only a missing model or a model without Data returns null. Otherwise the direction
            // decides which rectangle side the rows step along, and which way the columns run.
            if (m3d == null || m3d.Data == null)
            {
                return null;
            }

            // The corners come back as A (XStart, YStart), B (XStart, YStart+Height), C (the
            // corner opposite A) and D (XStart+Width, YStart), each rotated about the centre. So
            // A→B runs along the Height side and A→D along the Width side.
            Point2[] PointsABCD = GetRectanglePoints2D(region);//求出了矩形按顺时针排列的四个点，矩形上左下右
            int m3dRowResolution = m3d.YResolution;
            int m3dColResolution = m3d.XResolution;

            if (direction == DirectionEnum.Rightward)
            {
                // The column count covers the width, plus winSize extra samples at each end, plus
                // one so that both edges are included, divided by the sampling interval. Example:
                // Width 100, winSize 3, interval 1 gives 107 columns, and Height 50 gives 51 rows.
                // The columns are still spread only between the two rectangle edges, so the margin
                // adds samples rather than distance.
                colNum = (int)Math.Round((region.Width + 2 * winSize + 1)                  / colSamplingInterval);
                rowNum = (int)Math.Round((region.Height + 1)                            / rowSamplingInterval);
                // Ref parameters cannot be captured inside a lambda in C#, so the counts are
                // copied into locals for the parallel loop.
                int colNumCopy = colNum;
                int rowNumCopy = rowNum;
                arrangedPoints = new Point3p2[rowNum * colNum];

                // Each parallel iteration fills exactly one row slice, [j·colNum, (j+1)·colNum),
                // so iterations never write the same element.
                Parallel.For(0, rowNum, ParallelOption, (j) =>
                {
                    for (int i = 0; i < colNumCopy; i++)
                    {
                        // Row j takes the point at fraction j/(rowNum−1) along edge A→B and the
                        // matching point along edge D→C. The columns then interpolate from the
                        // first to the second, so column 0 lies on the A–B side and the search
                        // runs toward D–C.
                        Point2 point1 = PointOnLine2D(PointsABCD[0], PointsABCD[1], rowNumCopy, j);//出于采样的目的rowNum再rowNumCopy需要减去1
                        Point2 point2 = PointOnLine2D(PointsABCD[3], PointsABCD[2], rowNumCopy, j);//但是为了保持跟上面这个矩形区域相加减的结果一致，决定采用rowNumCopy;
                        Point2 point = PointOnLine2D(point1, point2, colNumCopy, i);
                        // The interpolated position is rounded to the nearest pixel before
                        // sampling. Neighbouring columns can therefore repeat the same pixel when
                        // the column spacing is below one pixel.
                        arrangedPoints[i + j * colNumCopy] = GetPoint3p2(m3d, (int)Math.Round(point.X), (int)Math.Round(point.Y), region.ZStart, region.ZEnd);

                    }
                });

            }
            else if (direction == DirectionEnum.Leftward)
            {
                colNum = (int)Math.Round((region.Width + 2 * winSize + 1)               / colSamplingInterval);
                rowNum = (int)Math.Round((region.Height + 1)                            / rowSamplingInterval);
                int colNumCopy = colNum;
                int rowNumCopy = rowNum;
                arrangedPoints = new Point3p2[rowNum * colNum];

                Parallel.For(0, rowNum, ParallelOption, (j) =>
                {
                    for (int i = 0; i < colNumCopy; i++)
                    {
                        Point2 point1 = PointOnLine2D(PointsABCD[0], PointsABCD[1], rowNumCopy, j);
                        Point2 point2 = PointOnLine2D(PointsABCD[3], PointsABCD[2], rowNumCopy, j);
                        // Rows are laid out as for Rightward, but column i reads the mirrored
                        // position colNum−1−i. Column 0 then lies on the D–C side and the search
                        // runs back toward A–B.
                        Point2 point = PointOnLine2D(point1, point2, colNumCopy, colNumCopy - 1 - i);
                        arrangedPoints[i + j * colNumCopy] = GetPoint3p2(m3d, (int)Math.Round(point.X), (int)Math.Round(point.Y), region.ZStart, region.ZEnd);
                    }
                });

            }
            else if (direction == DirectionEnum.Downward)
            {
                // The roles of the sides swap here. Rows step along A→D (the Width side) and the
                // columns run from the A–D edge to the B–C edge, so Height with its winSize margin
                // sets the column count.
                colNum = (int)Math.Round((region.Height + 2 * winSize + 1)               / colSamplingInterval);
                rowNum = (int)Math.Round((region.Width + 1)                             / rowSamplingInterval);
                int colNumCopy = colNum;
                int rowNumCopy = rowNum;
                arrangedPoints = new Point3p2[rowNum * colNum];

                Parallel.For(0, rowNum, ParallelOption, (j) =>
                {
                    for (int i = 0; i < colNumCopy; i++)
                    {
                        Point2 point1 = PointOnLine2D(PointsABCD[0], PointsABCD[3], rowNumCopy, j);
                        Point2 point2 = PointOnLine2D(PointsABCD[1], PointsABCD[2], rowNumCopy, j);
                        Point2 point = PointOnLine2D(point1, point2, colNumCopy, i);
                        arrangedPoints[i + j * colNumCopy] = GetPoint3p2(m3d, (int)Math.Round(point.X), (int)Math.Round(point.Y), region.ZStart, region.ZEnd);
                    }
                });

            }
            else
            {
                // This branch also takes Upward and any other value. It uses the Downward layout
                // with mirrored column indices, so column 0 lies on the B–C edge.
                colNum = (int)Math.Round((region.Height + 2 * winSize + 1)              / colSamplingInterval);
                rowNum = (int)Math.Round((region.Width + 1)                             / rowSamplingInterval);
                int colNumCopy = colNum;
                int rowNumCopy = rowNum;
                arrangedPoints = new Point3p2[rowNum * colNum];

                Parallel.For(0, rowNum, ParallelOption, (j) =>
                {
                    for (int i = 0; i < colNumCopy; i++)
                    {
                        Point2 point1 = PointOnLine2D(PointsABCD[0], PointsABCD[3], rowNumCopy, j);
                        Point2 point2 = PointOnLine2D(PointsABCD[1], PointsABCD[2], rowNumCopy, j);
                        Point2 point = PointOnLine2D(point1, point2, colNumCopy, colNumCopy - 1 - i);
                        arrangedPoints[i + j * colNumCopy] = GetPoint3p2(m3d, (int)Math.Round(point.X), (int)Math.Round(point.Y), region.ZStart, region.ZEnd);
                    }
                });

            }

            return arrangedPoints;
        }

        /// <summary>
        /// 创建搜索点的数组
        /// </summary>
        /// <param name="model3d"></param>
        /// <param name="region"></param>
        /// <param name="direction">径向（outward、inward）和切线方向（clockwise、antClockwise）控制线的往哪个方向走</param>
        /// <param name="winSize"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="radianSubsample">设置该值，弧度的步长会动态会使得直线的最大相邻点大小 = radianSubsample个相邻像素的点，如果太大，容易错过，
        ///                                太小，计算量大；现在拿来采样走值间隔，如果轮廓特别坑洼，可以调靠近1的值让步长贴近实际值</param>
        /// <returns></returns>
        public static Point3p2[] ArrangeRegionPoints(Model3D m3d, CircleRegion region, CircleSearchDirectionEnum direction, int winSize, ref int rowNum, ref int colNum, int radianSubsample = 2)
        {
            // Null is returned for a missing model or a non-positive outer radius. Callers turn
            // null into an empty result.
            if (m3d == null || m3d.Data == null || region.OuterRadius <= 0)
            {
                return null;
            }

            double rOut = region.OuterRadius;
            double rIn = region.InnerRadius;
            double x0 = region.CenterX;
            double y0 = region.CenterY;

            // The angular step is chosen so that neighbouring rows sit about radianSubsample
            // pixels apart on the outer circle. For rOut 100 and radianSubsample 2, asin(0.02) ≈
            // 0.0200 rad. Math.Asin gives NaN when radianSubsample exceeds rOut.
            double deltaRadian = Math.Asin(radianSubsample / rOut);
            if (Math.Abs(region.SweepAngle) < 360)
            {
                // A partial arc converts its sweep to radians and divides it by the step. With
                // sweep 90°, rOut 100 and radianSubsample 2, that is 1.5708 / 0.0200 ≈ 78.5, which
                // rounds to 79 rows. A sweep of ±360° or more takes the full-circle branch
                // instead: 2π / 0.0200 ≈ 314 rows.
                rowNum = (int)Math.Round( Math.Abs(region.SweepAngle) / 180 * Math.PI / deltaRadian );
            }
            else
            {
                rowNum = (int)Math.Round( 2 * Math.PI / deltaRadian );
            }
            // Each row is a radial ray spanning the ring width plus winSize on each side. Example:
            // rOut 100, rIn 80, winSize 3 gives 100 − 80 + 1 + 6 = 27 columns.
            colNum = (int)Math.Round( rOut - rIn + 1 + 2 * winSize);

            // Zero or negative counts, for example from an inner radius far above the outer one,
            // produce null instead of an empty array.
            if (rowNum <= 0 || colNum <= 0)
            {
                return null;
            }

            int colNumCopy = colNum;
            int resolutionX = m3d.XResolution;
            int resolutionY = m3d.YResolution;
            Point3p2[] arrangedPoints = new Point3p2[rowNum * colNum];

            Parallel.For(0, rowNum, ParallelOption, (n) =>
            {
                double outX, outY, inX, inY;
                // The row angle grows from the arc's start. Row n is rotated n·deltaRadian past
                // the start angle, and degrees are converted to radians inline.
                double angle = deltaRadian * n;

                // For a negative sweep the arc begins at StartAngle+SweepAngle, so the rows still
                // advance with increasing angle. Start 30° with sweep −90° covers −60° to 30°.
                if (region.SweepAngle < 0) //顺时针弧形搜索时，角度起点加上SweepAngle
                {
                    outX = x0 + rOut * Math.Cos(angle + (region.StartAngle + region.SweepAngle) / 180 * Math.PI);
                    outY = y0 + rOut * Math.Sin(angle + (region.StartAngle + region.SweepAngle) / 180 * Math.PI);
                    inX = x0 + rIn * Math.Cos(angle + (region.StartAngle + region.SweepAngle) / 180 * Math.PI);
                    inY = y0 + rIn * Math.Sin(angle + (region.StartAngle + region.SweepAngle) / 180 * Math.PI);
                }
                else
                {
                    outX = x0 + rOut * Math.Cos(angle + region.StartAngle / 180 * Math.PI);
                    outY = y0 + rOut * Math.Sin(angle + region.StartAngle / 180 * Math.PI);
                    inX = x0 + rIn * Math.Cos(angle + region.StartAngle / 180 * Math.PI);
                    inY = y0 + rIn * Math.Sin(angle + region.StartAngle / 180 * Math.PI);
                }

                // Outward is the default and runs each ray from the inner radius to the outer one.
                // Inward swaps the two ends.
                double xBeg = inX, yBeg = inY, xEnd = outX, yEnd = outY;
                if (direction == CircleSearchDirectionEnum.Inward)
                {
                    xBeg = outX;
                    yBeg = outY;
                    xEnd = inX;
                    yEnd = inY;
                }

                for (int m = 0; m < colNumCopy; m++)
                {
                    // The fraction is m/colNum, not m/(colNum−1), so the last sample stops one
                    // step short of the end radius. With 27 columns over a 20-pixel ring the step
                    // is about 0.74 px.
                    int x = (int)Math.Round( xBeg + (xEnd - xBeg) * m / colNumCopy );
                    int y = (int)Math.Round( yBeg + (yEnd - yBeg) * m / colNumCopy );

                    arrangedPoints[m + n * colNumCopy] = GetPoint3p2(m3d, x, y, region.ZStart, region.ZEnd);
                }
            });

            return arrangedPoints;
        }

        // 这个方法最适合于环冠圆，圆，环冠这些图形，在x方向上有且仅有两个交点
        public static Point3p2[] ArrangeRegionPoints(Model3D m3d, CircleRegion region, DirectionEnum direction, int winSize, ref int rowNum, ref int colNum, int rowSamplingInterval = 1, int colSamplingInterval = 1)
        {
            // Unlike the arc overload above, this one samples on a straight rectangular grid. It
            // reuses the rectangle layout over the outer circle's bounding square and then masks
            // the grid to the annulus.
            if (m3d == null || m3d.Data == null || region.OuterRadius <= 0)
            {
                return null;
            }

            double rOut = region.OuterRadius;
            double rIn = region.InnerRadius;
            double x0 = region.CenterX;
            double y0 = region.CenterY;

            // The square is created through RectangleRegion.CreateInstance(false), and only its
            // relative start, width and height are set here. Its other fields, including the Z
            // limits passed on to GetPoint3p2, come from that factory.
            RectangleRegion roi = RectangleRegion.CreateInstance(false);
            roi.XStartRelative = x0 - rOut;
            roi.YStartRelative = y0 - rOut;
            roi.Width = rOut * 2;
            roi.Height = rOut * 2;
            // The model and its Data were checked above, so the rectangle overload does not return
            // null here, and rowNum and colNum are filled through the ref parameters.
            Point3p2[] points = ArrangeRegionPoints(m3d, roi, direction, winSize, ref rowNum, ref colNum, rowSamplingInterval, colSamplingInterval);

            for (int i = 0; i < points.Length; i++)
            {
                Point3p2 p = points[i];
                // The annulus test measures the requested pixel position (Point2) against the
                // centre, not the model coordinates. Samples closer than InnerRadius or farther
                // than OuterRadius are marked invalid.
                double r = Math.Sqrt( (p.Point2.X - x0) * (p.Point2.X - x0) + (p.Point2.Y - y0) * (p.Point2.Y - y0) );
                if (r < rIn || r > rOut)
                {
                    p.Valid = false;
                }
            }

            return points;
        }

        /// <summary>
        /// 检索数组中的边缘点
        /// </summary>
        /// <param name="arrangedPoints"></param>
        /// <param name="rowNum"></param>
        /// <param name="colNum"></param>
        /// <param name="region"></param>
        /// <param name="edgeType"></param>
        /// <param name="winSize"></param>
        /// <param name="edgeOrder">局部极大值的次序。1 表示取第一个局部极大值; 3 表示取第三个局部极大值</param>
        /// <param name="edgeNum">局部极大值的个数。1 表示取第一个局部极大值; 3 表示取第三个局部极大值</param>
        /// <returns></returns>
        public static Point3p2[] FindLocalEdge(Point3p2[] arrangedPoints, int rowNum, int colNum, RegionBase region, EdgeType edgeType, int winSize, int edgeOrder = 1, int edgeNum = 1)
        {
            // The result holds exactly one point per row, even for rows where no edge was found.
            // FindLocalEdge expects arrangedPoints to be row-major with colNum entries per row.
            Point3p2[] edges = new Point3p2[rowNum];

            // Falling edges use double.MinValue and Rising edges use double.MaxValue as the score
            // for a window that touches an invalid sample.
            double gExtremum = (edgeType == EdgeType.Falling) ? (double.MinValue) : (double.MaxValue);

            float ZStart = region.ZStart;
            float ZEnd = region.ZEnd;

            // Rows are independent: each task builds its own lists and writes only edges[row].
            Parallel.For(0, rowNum, (row) =>
            {
                List<double> temps = new List<double>();
                List<int> indexes = new List<int>();
                // Only columns at least winSize away from both row ends are scored, so j+i never
                // leaves the row. For colNum 107 and winSize 3 this scores columns 3 through 103,
                // which is 101 scores.
                for (int col = winSize; col < colNum - winSize; col++)
                {
                    int j = col + row * colNum;
                    double temp0 = arrangedPoints[j].Point3.Z;
                    // An invalid centre, or a Z outside the region's limits, is stored as NaN. The
                    // extremum test skips NaN scores, and the selection loop ignores them.
                    if (!arrangedPoints[j].Valid || temp0 > ZEnd || temp0 < ZStart)
                    {
                        temps.Add(double.NaN);
                        indexes.Add(col);
                        continue;
                    }

                    // The score adds up (neighbour Z − centre Z) over the window, and the centre
                    // itself adds zero. For winSize 1 with Z values 1, 2, 4 the score is (1−2) + 0
                    // + (4−2) = 1.
                    double temp = 0;
                    for (int i = -winSize; i <= winSize; i++)
                    {
                        // One invalid neighbour stops the sum and replaces the score with
                        // gExtremum, instead of leaving a partial sum.
                        if (!arrangedPoints[j + i].Valid)
                        {
                            temp = gExtremum;
                            break;
                        }
                        temp += arrangedPoints[j + i].Point3.Z - temp0;
                    }
                    // temps and indexes grow together, so temps[k] is the score of column
                    // indexes[k] = winSize + k.
                    temps.Add(temp);
                    indexes.Add(col);
                }

                List<double> localExtrenum = new List<double>();
                for (int i = 0; i < temps.Count; i++)
                {
                    bool success = true;
                    double temp = temps[i];

                    if (double.IsNaN(temp))
                    {
                        success = false;
                    }
                    else
                    {
                        // Each score is compared with the scores up to winSize+1 places on either
                        // side. Positions off the list and NaN scores are skipped.
                        for (int j = -winSize - 1; j <= winSize + 1; j++)
                        {
                            int t_ = i + j;
                            if (t_ >= 0 && t_ < temps.Count && !double.IsNaN(temps[t_]))
                            {
                                double t = temps[t_];
                                // Falling keeps scores with no smaller neighbour (local minima)
                                // and Rising keeps scores with no larger neighbour (local maxima).
                                // An equal score to the right also disqualifies a score, so on a
                                // flat run only the right-most equal score survives.
                                if ((edgeType == EdgeType.Falling && t < temp) ||
                                    (edgeType == EdgeType.Rising && t > temp) ||
                                    (t == temp && j > 0)
                                    )
                                {
                                    success = false;
                                    break;
                                }
                            }
                        }

                        if (success)
                        {
                            localExtrenum.Add(temp);
                        }
                    }
                }

                // If a row has no local extremum, its result is the first scored column, winSize,
                // whatever its validity.
                int extrenumIndex = indexes[0];
                if (localExtrenum.Count > 0)
                {
                    // edgeNum is clamped to [1, number of extrema], so an out-of-range request
                    // picks the weakest or the strongest extremum instead of failing.
                    int rowEdgeNum = edgeNum;
                    if (rowEdgeNum < 1)
                    {
                        rowEdgeNum = 1;
                    }
                    if (rowEdgeNum > localExtrenum.Count)
                    {
                        rowEdgeNum = localExtrenum.Count;
                    }
                    // After sorting, index edgeNum−1 is the edgeNum-th strongest extremum:
                    // ascending for Falling, descending for Rising. Example: Rising extrema {5, 9,
                    // 2} with edgeNum 2 sort to {9, 5, 2}, giving threshold 5.
                    localExtrenum.Sort();
                    if (edgeType == EdgeType.Rising)
                    {
                        localExtrenum.Reverse();
                    }
                    // Despite its name, `count` holds a score threshold, not a count.
                    double count = localExtrenum[rowEdgeNum - 1];   // 获取
                    // Every non-NaN score is scanned left to right, not only the extrema, and each
                    // one that reaches the threshold counts as a hit. The loop stops at the
                    // edgeOrder-th hit. If columns 10, 40 and 70 qualify and edgeOrder is 2,
                    // column 40 is chosen. With fewer hits the last one wins, and with edgeOrder ≤
                    // 0 the default stays.
                    for (int i = 0, k = 0; i < temps.Count && k < edgeOrder; i++)
                    {
                        if (!double.IsNaN(temps[i]))
                        {
                            if (((edgeType == EdgeType.Rising) && (temps[i] >= count)) ||
                            ((edgeType == EdgeType.Falling) && (temps[i] <= count))
                            )
                            {
                                extrenumIndex = indexes[i];
                                k++;
                            }
                        }
                    }


                }

                // indexes holds column numbers within the row, so the flat index adds row·colNum.
                edges[row] = arrangedPoints[extrenumIndex + row * colNum];

            });

            return edges;
        }

        /// <summary>
        /// 查找直线轮廓
        /// </summary>
        /// <param name="m3d">模型数据</param>
        /// <param name="region">方形区域</param>
        /// <param name="edgeType">轮廓类型。Falling：下降沿；Rising：上升沿</param>
        /// <param name="direction">搜索方向。Rightward：向右搜索；Leftward：向左搜索；Upward：向上搜索；Downward：向下搜索</param>
        /// <param name="winSize">邻域宽度</param>
        /// <param name="edgeOrder">线的边位置.</param>
        /// <param name="edgeNum">线的边个数</param>
        /// <returns></returns>
        public static Point3p2[] FindLineContours(Model3D m3d, RectangleRegion region, EdgeType edgeType, DirectionEnum direction, 
                                                  int winSize, int edgeOrder = 1, int edgeNum = 1)
        {
            // The row and column counts are filled by ArrangeRegionPoints and then passed on
            // unchanged. This keeps FindLocalEdge's indexing matched to the grid. Sampling
            // intervals stay at their default of 1.
            int row = 0; int col = 0;
            Point3p2[] arrangedPoints = ArrangeRegionPoints(m3d, region, direction, winSize, ref row, ref col);

            // A null layout, from a missing model, becomes an empty array, so callers always get
            // an array back.
            if (arrangedPoints == null)
            {
                return new Point3p2[0];
            }

            return FindLocalEdge(arrangedPoints, row, col, region, edgeType, winSize, edgeOrder, edgeNum);
        }

        /// <summary>
        /// 查找圆轮廓
        /// </summary>
        /// <param name="m3d">模型数据</param>
        /// <param name="region">圆形区域</param>
        /// <param name="edgeType">轮廓类型。Falling：下降沿；Rising：上升沿</param>
        /// <param name="direction">径向。TowardInside：向内搜索；TowardOutSide：向外搜索</param>
        /// <param name="winSize">邻域宽度</param>
        /// <param name="edgeOrder">轮廓的边位置</param>
        /// <param name="edgeNum">轮廓的边个数</param>
        /// <returns></returns>
        public static Point3p2[] FindCircleContours(Model3D m3d, CircleRegion region, EdgeType edgeType, CircleSearchDirectionEnum direction,
                                                    int winSize, int edgeOrder = 1, int edgeNum = 1, int radianSubsample = 2)
        {
            // radianSubsample sets the spacing between rays and goes only to the arc overload.
            // rowNum and colNum come back through ref for FindLocalEdge.
            int rowNum = 0; int colNum = 0;
            Point3p2[] arrangedPoints = ArrangeRegionPoints(m3d, region, direction, winSize, ref rowNum, ref colNum, radianSubsample);
            // Null covers a missing model, a non-positive outer radius, or a grid that came out
            // empty.
            if (arrangedPoints == null)
            {
                return new Point3p2[0];
            }

            return FindLocalEdge(arrangedPoints, rowNum, colNum, region, edgeType, winSize, edgeOrder, edgeNum);
        }

        /// <summary>
        /// 清除离散点
        /// </summary>
        /// <param name="pointArray">拟清除的点的结果集</param>
        /// <param name="outlierThreshold">异常点阈值，即一个点与轮廓上下一个点不相邻的最大距离。该参数单位为：毫米，或者为像素</param>
        /// <param name="ignoreZ">搜索最大独立集时，是否忽略Z方向的偏差</param>
        /// <returns></returns>
        public static Point3p2[] FilterContinuousContours(Point3p2[] pointArray, double outlierThreshold, bool ignoreZ = false)
        {
            // Null input gives an empty array, and one or zero points are returned as a copy.
            if (pointArray == null)
            {
                return new Point3p2[0];
            }

            if (pointArray.Length < 2)
            {
                return pointArray.ToArray();
            }

            List<List<Point3p2>> groupList = new List<List<Point3p2>>();
            // The first point seeds the first group without its Valid flag being checked. Every
            // later point must be valid to be grouped.
            groupList.Add(new List<Point3p2>() { pointArray[0] });

            // 相邻点若距离不超过阈值，自动归为一组
            for (int i = 1; i < pointArray.Length; i++)
            {
                // Invalid points are dropped silently rather than starting groups.
                Point3p2 nextP = pointArray[i];
                if (nextP.Valid)
                {
                    bool newGroup = true;
                    // Grouping is greedy. Each point is compared with the last member of every
                    // group, in the order the groups were created, and joins the first one closer
                    // than the threshold (strict <). Threshold 1, X positions 0, 0.5, 5, 1.2 give
                    // groups {0, 0.5, 1.2} and {5}, because 1.2 is 0.7 from 0.5.
                    foreach (var group in groupList)
                    {
                        Point3p2 p = group[group.Count - 1];
                        double distance = 0;

                        // ignoreZ measures only the XY part of the difference. Otherwise the full
                        // 3D length from Norm() is used.
                        Point3 norm = p.Point3 - nextP.Point3;
                        if (ignoreZ)
                        {
                            distance = Math.Sqrt(norm.X * norm.X + norm.Y * norm.Y);
                        }
                        else
                        {
                            distance = norm.Norm();
                        }
                        if (distance < outlierThreshold)
                        {
                            group.Add(pointArray[i]);
                            newGroup = false;
                            break;
                        }
                    }

                    if (newGroup)
                    {
                        groupList.Add(new List<Point3p2>() { nextP });
                    }
                }
            }

            // 选择点数最多的集合视为有效集
            int max = 0;
            {
                // The largest group wins, and ties go to the group created first because the
                // comparison is strict. Points keep their input order within the group.
                int maxIndex = 0;
                for (int i = 0; i < groupList.Count; i++)
                {
                    if (groupList[i].Count > max)
                    {
                        max = groupList[i].Count;
                        maxIndex = i;
                    }
                }

                return groupList[maxIndex].ToArray();
            }
        }

        /// <summary>
        /// Sets lineData.Valid false and returns false for null input or fewer than two points.
        /// Otherwise it fits a 3D line and a separate 2D pixel line, and writes their end points
        /// into lineData's existing StartPoint and EndPoint.
        /// </summary>
        public static bool FitLine(Point3p2[] fitPoints, LineData lineData)
        {
            if (fitPoints == null || fitPoints.Length < 2)
            {
                lineData.Valid = false;
                return false;
            }

            #region 线性拟合
            // Both fits use total least squares. The coordinates are centred on their means, and
            // the right singular vector with the largest singular value gives the line direction.
            Point3 mean = new Point3(0, 0, 0);
            Point2 meanPixel = new Point2(0, 0);
            DenseMatrix A = new DenseMatrix(fitPoints.Length, 3);
            DenseMatrix fPixel = new DenseMatrix(fitPoints.Length, 2);

            //点坐标规范化
            for (int row = 0; row < fitPoints.Length; row++)
            {
                A[row, 0] = fitPoints[row].Point3.X;
                A[row, 1] = fitPoints[row].Point3.Y;
                A[row, 2] = fitPoints[row].Point3.Z;
                mean.X += fitPoints[row].Point3.X;
                mean.Y += fitPoints[row].Point3.Y;
                mean.Z += fitPoints[row].Point3.Z;

                fPixel[row, 0] = fitPoints[row].Point2.X;
                fPixel[row, 1] = fitPoints[row].Point2.Y;
                meanPixel.X += fitPoints[row].Point2.X;
                meanPixel.Y += fitPoints[row].Point2.Y;
            }
            mean.X /= fitPoints.Length;
            mean.Y /= fitPoints.Length;
            mean.Z /= fitPoints.Length;
            meanPixel.X /= fitPoints.Length;
            meanPixel.Y /= fitPoints.Length;

            for (int row = 0; row < A.RowCount; row++)
            {
                A[row, 0] = A[row, 0] - mean.X;
                A[row, 1] = A[row, 1] - mean.Y;
                A[row, 2] = A[row, 2] - mean.Z;

                fPixel[row, 0] = fPixel[row, 0] - meanPixel.X;
                fPixel[row, 1] = fPixel[row, 1] - meanPixel.Y;
            }

            // MathNet orders singular values from largest to smallest, so row 0 of VT is the main
            // direction of the centred points.
            DenseMatrix V = (DenseMatrix)A.Svd(true).VT;
            double xNorm = V[0, 0];
            double yNorm = V[0, 1];
            double zNorm = V[0, 2];

            DenseMatrix VPixel = (DenseMatrix)fPixel.Svd(true).VT;
            double xNormPixel = VPixel[0, 0];
            double yNormPixel = VPixel[0, 1];

            //赋结果给直线
            Point3 pStart = new Point3();
            Point3 pEnd = new Point3();
            Point2 pStartPixel = new Point2();
            Point2 pEndPixel = new Point2();
            // End points are found by projecting the first and last input points onto the line
            // along its dominant axis. Example: mean (5, 2, 0), direction (0.8, 0.6, 0), first X =
            // 1 gives Y = (1−5)·0.6/0.8 + 2 = −1 and Z = 0.
            if (xNorm != 0 && Math.Abs(xNorm) >= Math.Abs(yNorm))
            {
                pStart.X = fitPoints[0].Point3.X;
                pStart.Y = (pStart.X - mean.X) * yNorm / xNorm + mean.Y;
                pStart.Z = (pStart.X - mean.X) * zNorm / xNorm + mean.Z;

                pEnd.X = fitPoints[fitPoints.Length - 1].Point3.X;
                pEnd.Y = (pEnd.X - mean.X) * yNorm / xNorm + mean.Y;
                pEnd.Z = (pEnd.X - mean.X) * zNorm / xNorm + mean.Z;
            }
            // When Y dominates, Y is taken from the input and X and Z come from the line. If both
            // direction components are zero, neither branch runs and the end points keep their
            // defaults.
            if (yNorm != 0 && Math.Abs(xNorm) < Math.Abs(yNorm))
            {
                pStart.Y = fitPoints[0].Point3.Y;
                pStart.X = (pStart.Y - mean.Y) * xNorm / yNorm + mean.X;
                pStart.Z = (pStart.Y - mean.Y) * zNorm / yNorm + mean.Z;

                pEnd.Y = fitPoints[fitPoints.Length - 1].Point3.Y;
                pEnd.X = (pEnd.Y - mean.Y) * xNorm / yNorm + mean.X;
                pEnd.Z = (pEnd.Y - mean.Y) * zNorm / yNorm + mean.Z;
            }

            // The pixel line is fitted on its own from Point2, so it need not be the exact image
            // of the 3D line.
            if (xNormPixel != 0 && Math.Abs(xNormPixel) >= Math.Abs(yNormPixel))
            {
                pStartPixel.X = fitPoints[0].Point2.X;
                pStartPixel.Y = (pStartPixel.X - meanPixel.X) * yNormPixel / xNormPixel + meanPixel.Y;

                pEndPixel.X = fitPoints[fitPoints.Length - 1].Point2.X;
                pEndPixel.Y = (pEndPixel.X - meanPixel.X) * yNormPixel / xNormPixel + meanPixel.Y;
            }
            if (yNormPixel != 0 && Math.Abs(xNormPixel) < Math.Abs(yNormPixel))
            {
                pStartPixel.Y = fitPoints[0].Point2.Y;
                pStartPixel.X = (pStartPixel.Y - meanPixel.Y) * xNormPixel / yNormPixel + meanPixel.X;

                pEndPixel.Y = fitPoints[fitPoints.Length - 1].Point2.Y;
                pEndPixel.X = (pEndPixel.Y - meanPixel.Y) * xNormPixel / yNormPixel + meanPixel.X;

            }

            // Start and end follow input order, so reversing fitPoints swaps the two ends.
            lineData.StartPoint.X = pStart.X;
            lineData.StartPoint.Y = pStart.Y;
            lineData.StartPoint.Z = pStart.Z;

            lineData.EndPoint.X = pEnd.X;
            lineData.EndPoint.Y = pEnd.Y;
            lineData.EndPoint.Z = pEnd.Z;

            lineData.StartPoint.XPixel = pStartPixel.X;
            lineData.StartPoint.YPixel = pStartPixel.Y;

            lineData.EndPoint.XPixel = pEndPixel.X;
            lineData.EndPoint.YPixel = pEndPixel.Y;

            // Valid is set true whenever the point count check passed. Fit quality is not tested.
            lineData.Valid = true;
            #endregion

            return true;
        }

        // 求点到直线的垂足。
        // 点到直线垂足的向量为u*（p2-p1），u是系数，p2减去p1是直线的方向向量。根据垂足到点p0的向量与方向向量点积为0（垂直意味着点积为0），
        // 可以求出u，
        public static Point3 CalPointLinePerpendicularIntersectPoint(Point3 p0, Point3 p1, Point3 p2)
        {
            // Returns the foot of the perpendicular from p0 onto the infinite line through p1 and
            // p2. u can fall outside [0, 1]. Example: p1 (0,0,0), p2 (2,0,0), p0 (1,3,0) give u =
            // 2/4 = 0.5 and foot (1, 0, 0).
            Point3 ret = new Point3();
            // When p1 and p2 coincide no line exists, and a default Point3 is returned instead of
            // dividing by zero.
            if (p2.X == p1.X && p2.Y == p1.Y && p2.Z == p1.Z)
            {
                return ret;
            }
            //3p点积：v . w (P . Q) = PX × QX +PY × QY+ PZ × QZ
            double u = ((p0.X - p1.X) * (p2.X - p1.X) + (p0.Y - p1.Y) * (p2.Y - p1.Y) + (p0.Z - p1.Z) * (p2.Z - p1.Z))
                        / ((p2.X - p1.X) * (p2.X - p1.X) + (p2.Y - p1.Y) * (p2.Y - p1.Y) + (p2.Z - p1.Z) * (p2.Z - p1.Z));

            ret.X = p1.X + u * (p2.X - p1.X);
            ret.Y = p1.Y + u * (p2.Y - p1.Y);
            ret.Z = p1.Z + u * (p2.Z - p1.Z);
            return ret;
        }

        // 先计算3D向量，再算2D向量
        public static void CalPointLinePerpendicularIntersectPoint(PointData point, LineData lineData, PointData outPoint)
        {
            // The model-space foot and the pixel-space foot are computed separately, the pixel one
            // with Z fixed at 0. outPoint.Valid is not changed.
            Point3 P0 = new Point3(point.X, point.Y, point.Z);
            Point3 P1 = new Point3(lineData.StartPoint.X, lineData.StartPoint.Y, lineData.StartPoint.Z);
            Point3 P2 = new Point3(lineData.EndPoint.X, lineData.EndPoint.Y, lineData.EndPoint.Z);

            Point3 intersectP = CalPointLinePerpendicularIntersectPoint(P0, P1, P2);

            Point3 P0Pixel = new Point3(point.XPixel, point.YPixel, 0);
            Point3 P1Pixel = new Point3(lineData.StartPoint.XPixel, lineData.StartPoint.YPixel, 0);
            Point3 P2Pixel = new Point3(lineData.EndPoint.XPixel, lineData.EndPoint.YPixel, 0);

            Point3 intersPointPixel = CalPointLinePerpendicularIntersectPoint(P0Pixel, P1Pixel, P2Pixel);

            outPoint.X = intersectP.X;
            outPoint.Y = intersectP.Y;
            outPoint.Z = intersectP.Z;

            outPoint.XPixel = intersPointPixel.X;
            outPoint.YPixel = intersPointPixel.Y;
        }

        // 求两直线在XY平面上的交点
        public static Point3 CalLinesIntersectPoint_XYPlane(Point3 p1, Point3 p2, Point3 p3, Point3 p4)
        {
            // Intersects the infinite lines p1p2 and p3p4 using X and Y only, and returns null for
            // a degenerate or parallel pair.
            Point3 ret = new Point3();

            if (p1.X == p2.X && p1.Y == p2.Y)
            {
                return null; //两点相同，不能确定直线
            }

            if (p3.X == p4.X && p3.Y == p4.Y)
            {
                return null; //两点相同，不能确定直线
            }

            // Parallel lines are detected by an exact zero 2D cross product of the two directions,
            // with no tolerance.
            if ((p1.X - p2.X) * (p3.Y - p4.Y) == (p1.Y - p2.Y) * (p3.X - p4.X))
            {
                return null;//两直线平行，没有交点
            }

            //假设两个向量都在xy平面上，即z方向上为0
            double u = ((p1.X - p3.X) * (p4.Y - p3.Y) - (p1.Y - p3.Y) * (p4.X - p3.X)) / ((p2.Y - p1.Y) * (p4.X - p3.X) - (p2.X - p1.X) * (p4.Y - p3.Y));

            // u is the parameter along p1→p2, and Z is read off the first line at that point.
            // Example: p1 (0,0), p2 (2,2), p3 (0,2), p4 (2,0) give u = 4/8 = 0.5, so the point is
            // (1, 1).
            ret.X = p1.X + u * (p2.X - p1.X);
            ret.Y = p1.Y + u * (p2.Y - p1.Y);
            ret.Z = p1.Z + u * (p2.Z - p1.Z);

            return ret;
        }

        /// <summary>
        /// The model and pixel intersections are both computed first. If either is missing, only
        /// outPoint.Valid is set false and the coordinates keep their earlier values.
        /// </summary>
        public static void CalLinesIntersectPoint_XYPlane(LineData lineData1, LineData lineData2, PointData outPoint)
        {
            Point3 P1 = new Point3(lineData1.StartPoint.X, lineData1.StartPoint.Y, lineData1.StartPoint.Z);
            Point3 P2 = new Point3(lineData1.EndPoint.X, lineData1.EndPoint.Y, lineData1.EndPoint.Z);
            Point3 P3 = new Point3(lineData2.StartPoint.X, lineData2.StartPoint.Y, lineData2.StartPoint.Z);
            Point3 P4 = new Point3(lineData2.EndPoint.X, lineData2.EndPoint.Y, lineData2.EndPoint.Z);

            Point3 intersectP = CalLinesIntersectPoint_XYPlane(P1, P2, P3, P4);

            Point3 P1Pixel = new Point3(lineData1.StartPoint.XPixel, lineData1.StartPoint.YPixel, 0);
            Point3 P2Pixel = new Point3(lineData1.EndPoint.XPixel, lineData1.EndPoint.YPixel, 0);
            Point3 P3Pixel = new Point3(lineData2.StartPoint.XPixel, lineData2.StartPoint.YPixel, 0);
            Point3 P4Pixel = new Point3(lineData2.EndPoint.XPixel, lineData2.EndPoint.YPixel, 0);

            Point3 intersPointPixel = CalLinesIntersectPoint_XYPlane(P1Pixel, P2Pixel, P3Pixel, P4Pixel);

            if (intersectP == null || intersPointPixel == null)
            {
                outPoint.Valid = false;
                return;
            }

            outPoint.X = intersectP.X;
            outPoint.Y = intersectP.Y;
            outPoint.Z = intersectP.Z;

            outPoint.XPixel = intersPointPixel.X;
            outPoint.YPixel = intersPointPixel.Y;

            outPoint.Valid = true;
        }

        /// <summary>
        /// Returns {a, b, c, x0, y0, z0} for the plane a(x−x0) + b(y−y0) + c(z−z0) = 0, with a
        /// unit-length normal. It returns null for fewer than 3 or more than 20000 points.
        /// </summary>
        public static double[] FitPlane(Point3p2[] fitPoints)
        {
            int nrows = fitPoints.Length;
            int ncols = 3;

            #region 求均值
            // Each of the three tasks adds up one coordinate column and writes only its own
            // centroid cell. The centroid is computed before the count check, so an empty array
            // divides by zero here before returning null.
            DenseMatrix centroid = new DenseMatrix(1, ncols);
            Parallel.For(0, ncols, ParallelOption, (c) =>
            {
                centroid[0, c] = 0;
                for (int i = 0; i < nrows; i++)
                {
                    centroid[0, c] = centroid[0, c] + fitPoints[i].Point3[c];
                }
                centroid[0, c] = centroid[0, c] / nrows;
            });
            #endregion

            if (nrows < 3 || nrows > 20000)
            {
                return null;
            }

            DenseMatrix fitPointsAsPointRows = new DenseMatrix(nrows, ncols);
            Parallel.For(0, nrows, ParallelOption, (r) =>
            {
                for (int c = 0; c < ncols; c++)
                {
                    fitPointsAsPointRows[r, c] = fitPoints[r].Point3[c] - centroid[0, c];
                }
            });

            // Row 2 of VT belongs to the smallest singular value. That is the direction in which
            // the centred points spread least, which is the plane normal.
            int idx = 2;

            var svd = fitPointsAsPointRows.Svd(true);
            DenseMatrix vh = (DenseMatrix)svd.VT;

            double[] fitParam =
            {
               vh[idx, 0],
               vh[idx, 1],
               vh[idx, 2],
               centroid[0,0],
               centroid[0,1],
               centroid[0,2],
            };

            return fitParam;  // a*(x - x0) + b*(y - y0) + c*(z - z0 ) = 0
        }

        /// <summary>
        /// 根据平面拟合参数，从该平面外给出的点
        /// </summary>
        /// <param name="point">处于平面外的点</param>
        /// <param name="planeParam">平面参数</param>
        /// <returns>点到平面的距离</returns>
        public static double PointToPlaneDistance(Point3 point, double[] planeParam)
        {
            // t = n·(mean − p), so the result is n·(p − mean) scaled by |n|. For the unit normals
            // from FitPlane this is the signed distance, positive on the side the normal points
            // to. Example: normal (0,0,1), z0 0, point z 2 gives t = −2 and d = 2.
            double t = (planeParam[0] * (planeParam[3] - point.X) + planeParam[1] * (planeParam[4] - point.Y) + planeParam[2] * (planeParam[5] - point.Z));
            double d = -Math.Sign(t) * Math.Sqrt(t * t * (planeParam[0] * planeParam[0] + planeParam[1] * planeParam[1] + planeParam[2] * planeParam[2]));

            return d;
        }

        /// <summary>
        /// 点到平面的距离
        /// </summary>
        /// <param name="point"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        public static double PointToPlaneDistance(PointData point, PlaneData plane)
        {
            // Dividing by |n|² makes this a true signed distance for a normal of any length.
            // Example: normal (0,0,2), mean z 0, point z 2 gives t = −4 and d = √(16/4) = 2.
            double t = (plane.XNormal * (plane.XMean - point.X) + plane.YNormal * (plane.YMean - point.Y) + plane.ZNormal * (plane.ZMean - point.Z));
            double d = -Math.Sign(t) * Math.Sqrt(t * t / (plane.XNormal * plane.XNormal + plane.YNormal * plane.YNormal + plane.ZNormal * plane.ZNormal));

            return d;
        }

        /// <summary>
        /// 点到平面的距离
        /// </summary>
        /// <param name="point"></param>
        /// <param name="plane"></param>
        /// <returns></returns>
        public static double PointToPlaneDistance(Point3 point, PlaneData plane)
        {
            // Same sign rule, but t² is multiplied by |n|², so the result equals the signed
            // distance only when the PlaneData normal has unit length.
            double t = (plane.XNormal * (plane.XMean - point.X) + plane.YNormal * (plane.YMean - point.Y) + plane.ZNormal * (plane.ZMean - point.Z));
            double d = -Math.Sign(t) * Math.Sqrt(t * t * (plane.XNormal * plane.XNormal + plane.YNormal * plane.YNormal + plane.ZNormal * plane.ZNormal));

            return d;
        }

        /// <summary>
        /// Needs at least three points. It fits a plane (or takes z = 0), moves the points into
        /// that plane's frame, fits a circle there algebraically, and maps the centre back. The
        /// pixel circle is fitted directly on Point2. Results go into circleData.
        /// </summary>
        public static bool FitCircle(Point3p2[] fitPoints, CircleData circleData, bool projectToZ0Plane)
        {
            if (fitPoints == null || fitPoints.Length < 3)
            {
                circleData.Valid = false;
                return false;
            }

            int nrows = fitPoints.Length;
            int ncols = 2;

            #region 平面拟合

            double[] planeArray;
            // Projecting onto the Z=0 plane skips FitPlane: the normal is (0,0,1) and the plane
            // mean is the origin.
            if (projectToZ0Plane)
            {
                planeArray = new double[6];
                planeArray[2] = 1;
            }
            else
            {
                planeArray = FitPlane(fitPoints);
            }
            // FitPlane returns null outside 3 to 20000 points, and the fit is then refused.
            if (planeArray == null)
            {
                circleData.Valid = false;
                return false;
            }

            Point3 p1 = new Point3(planeArray[0], planeArray[1], planeArray[2]);
            Point3 p2 = new Point3(0, 0, 1);

            // The points are rotated with the matrix built from (Z axis, normal). The center is
            // later mapped back with the matrix built from the swapped pair (normal, Z axis),
            // which is its inverse rotation.
            Mat3 rotation = CalculateRotationMatrix(p2, p1);

            // New Point3p2 objects receive the transformed coordinates, so the caller's array
            // elements are not changed. Point2 references are shared with the originals.
            Point3p2[] originalPoints = fitPoints;
            fitPoints = new Point3p2[originalPoints.Length];

            Point3 planeMean = new Point3(planeArray[3], planeArray[4], planeArray[5]);
            Parallel.For(0, fitPoints.Length, ParallelOption, (i) =>
            {
                fitPoints[i] = new Point3p2();

                fitPoints[i].Point2 = originalPoints[i].Point2;
                fitPoints[i].Point3 = rotation * (originalPoints[i].Point3 - planeMean);
            });
            #endregion

            // Both circles solve x² + y² = 2a·x + 2b·y + c in least squares, with rows [2x, 2y,
            // 1]. The radius is √(c + a² + b²). For points on a circle with centre (1, 2) and
            // radius 3, c = 9 − 1 − 4 = 4 and r = √(4+1+4) = 3. Z after rotation is ignored.
            DenseMatrix f = new DenseMatrix(nrows, 1);
            DenseMatrix A = new DenseMatrix(nrows, ncols + 1);

            DenseMatrix fPixel = new DenseMatrix(nrows, 1);
            DenseMatrix APixel = new DenseMatrix(nrows, ncols + 1);

            Parallel.For(0, nrows, ParallelOption, (row) =>
            {
                f[row, 0] = fitPoints[row].Point3.X * fitPoints[row].Point3.X + fitPoints[row].Point3.Y * fitPoints[row].Point3.Y;
                A[row, ncols] = 1;

                fPixel[row, 0] = fitPoints[row].Point2.X * fitPoints[row].Point2.X + fitPoints[row].Point2.Y * fitPoints[row].Point2.Y;
                APixel[row, ncols] = 1;

                for (int col = 0; col < ncols; col++)
                {
                    A[row, col] = 2 * fitPoints[row].Point3[col];
                    APixel[row, col] = 2 * fitPoints[row].Point2[col];
                }
            });

            try
            {
                Matrix<double> x = A.Svd(true).Solve(f);
                Matrix<double> xPixel = APixel.Svd(true).Solve(fPixel);
                double x0 = x[0, 0];
                double y0 = x[1, 0];
                double r = Math.Sqrt(x[2, 0] + x0 * x0 + y0 * y0);

                double x0Pixel = xPixel[0, 0];
                double y0Pixel = xPixel[1, 0];
                double rPixel = Math.Sqrt(xPixel[2, 0] + x0Pixel * x0Pixel + y0Pixel * y0Pixel);

                // The fitted centre lies at z = 0 in the rotated frame. The inverse rotation plus
                // the plane mean return it to model coordinates.
                Mat3 rotation2 = CalculateRotationMatrix(p1, p2);
                Point3 tmpP = rotation2 * new Point3(x0, y0, 0) + planeMean;

                circleData.Center.X = tmpP.X;
                circleData.Center.Y = tmpP.Y;
                circleData.Center.Z = tmpP.Z;

                circleData.Center.XPixel = x0Pixel;
                circleData.Center.YPixel = y0Pixel;

                circleData.Radius = r;
                circleData.RadiusPixel = rPixel;

                // The normal is stored as fitted, or as (0,0,1) when projecting onto Z=0.
                circleData.Normal.X = planeArray[0];
                circleData.Normal.Y = planeArray[1];
                circleData.Normal.Z = planeArray[2];

                // Valid turns false if the model centre, the model radius or the pixel centre is
                // NaN. Math.Sqrt of a negative value gives NaN, for example with collinear points.
                circleData.Valid = !double.IsNaN(tmpP.X) && !double.IsNaN(tmpP.Y) && !double.IsNaN(tmpP.Z) && !double.IsNaN(r)
                                   && !double.IsNaN(circleData.Center.XPixel) && !double.IsNaN(circleData.Center.YPixel);
            }
            catch
            {
                // Any exception from the SVD solves counts as a failed fit.
                circleData.Valid = false;
                return false;
            }

            // true is returned even when the NaN checks above set Valid false, so callers need to
            // read circleData.Valid.
            return true;
        }

        //旋转矩阵，目的在于把另一个向量以某个轴生成某个角度，转到参考向量的方位，而不是生成新向量
        public static Mat3 CalculateRotationMatrix(Point3 v1, Point3 v2)
        {
            // Identity returned for parallel or opposite inputs, and the base of the result
            // otherwise.
            Mat3 mat = new Mat3(1, 0, 0, 0, 1, 0, 0, 0, 1);//单位矩阵

            // Both vectors are scaled to unit length, so the cross product length is sin θ and the
            // dot product is cos θ.
            v1 = v1 / v1.Norm();
            v2 = v2 / v2.Norm();

            Point3 tmp = v1 ^ v2;//根据叉乘求出旋转轴(tmp)
            double sinSita = tmp.Norm();
            double sinSita2 = sinSita * sinSita;
            double cosSita = v1 * v2;

            // Parallel or opposite inputs give the identity. Opposite vectors are not turned half
            // a circle here.
            if (cosSita == -1 || sinSita == 0) //两向量重合或反向时直接返回单位矩阵
            {
                return mat;
            }

            // A skew matrix built from the rotation axis, combined below by Rodrigues' form.
            // Example: v1 (1,0,0), v2 (0,1,0) give tmp (0,0,1), sin 1, cos 0, and the nine
            // constructor entries of the result are 0, 1, 0, −1, 0, 0, 0, 0, 1.
            Mat3 mat2 = new Mat3(0, tmp[2], -tmp[1], -tmp[2], 0, tmp[0], tmp[1], -tmp[0], 0);

            Mat3 mat3 = mat + mat2 + mat2 * mat2 * ((1 - cosSita) / sinSita2);

            return mat3;
        }

        /// <summary>
        /// 计算两个点集的刚体变换，已知两个点集的点数相同，且依次对应
        /// </summary>
        /// <param name="sources">源点集</param>
        /// <param name="destes">目的点集</param>
        /// <param name="errorRatio">期望误差的比值</param>
        /// <returns></returns>
        public static Mat3 CalculateRigidTransform(Point3[] sources, Point3[] destes, double errorRatio = 0.2)
        {
            // Fits a 2D similarity transform (rotation, uniform scale, translation) from at least
            // three matched pairs, using X and Y only. It returns null on a length mismatch, too
            // few pairs, or any pair outside the error bound.
            if (sources.Length != destes.Length || sources.Length < 3)
            {
                return null;
            }

            int rows = sources.Length;//行数
            int realRows = rows * 2;
            int cols = 4;//列数
            // Each pair adds two equations in the unknowns [a, b, tx, ty]: x' = a·x − b·y + tx and
            // y' = b·x + a·y + ty.
            DenseMatrix mat = new DenseMatrix(realRows, cols);//运算过程中的矩阵
            DenseMatrix mat2 = new DenseMatrix(realRows, 1);//运算过程中的矩阵

            double destesXmin = double.MaxValue;
            double destesXmax = double.MinValue;
            double destesYmin = double.MaxValue;
            double destesYmax = double.MinValue;

            for (int i = 0; i < rows; i++)
            {
                mat[i * 2, 0] = sources[i].X; mat[i * 2, 1] = -sources[i].Y; mat[i * 2, 2] = 1; mat[i * 2, 3] = 0;
                mat2[i * 2, 0] = destes[i].X;

                mat[i * 2 + 1, 0] = sources[i].Y; mat[i * 2 + 1, 1] = sources[i].X; mat[i * 2 + 1, 2] = 0; mat[i * 2 + 1, 3] = 1;
                mat2[i * 2 + 1, 0] = destes[i].Y;

                // The bounding box of the destination points sets the scale of the allowed
                // residual.
                if (destesXmin > destes[i].X)
                {
                    destesXmin = destes[i].X;
                }
                if (destesYmin > destes[i].Y)
                {
                    destesYmin = destes[i].Y;
                }

                if (destesXmax < destes[i].X)
                {
                    destesXmax = destes[i].X;
                }
                if (destesYmax < destes[i].Y)
                {
                    destesYmax = destes[i].Y;
                }
            }

            // The allowed per-axis residual is the larger destination extent times errorRatio.
            // Destinations spanning 100 by 40 with ratio 0.2 allow 20.
            double errorMax = Math.Max(destesXmax - destesXmin, destesYmax - destesYmin) * errorRatio;

            // The overdetermined 2n×4 system is solved in least squares through SVD.
            DenseMatrix res = (DenseMatrix)(mat.Svd(true).Solve(mat2));

            // The result is packed as a homogeneous 3×3 matrix with last row 0, 0, 1. Rows 0 and 1
            // hold the a, b coefficients and the translations.
            Mat3 mat3 = new Mat3(res[0, 0], -res[1, 0], res[2, 0],
                                 res[1, 0], res[0, 0], res[3, 0],
                                 0, 0, 1);

            for (int i = 0; i < rows; i++)
            {
                // Each pair is mapped through the fitted matrix and compared with its destination
                // on each axis. A single NaN or oversized residual rejects the whole transform.
                double tmpX = Math.Abs((sources[i].X * mat3[0][0] + sources[i].Y * mat3[0][1] + mat3[0][2]) - destes[i].X);
                double tmpY = Math.Abs((sources[i].X * mat3[1][0] + sources[i].Y * mat3[1][1] + mat3[1][2]) - destes[i].Y);

                // 计算误差大小
                if (double.IsNaN(tmpX) || double.IsNaN(tmpY) || tmpX > errorMax || tmpY > errorMax)
                {
                    return null;
                }
            }

            return mat3;
        }

        /// <summary>
        /// Returns two transforms: [0] maps the sources' model coordinates to the destinations'
        /// model coordinates, and [1] does the same in pixel coordinates. Either entry can be null
        /// on its own.
        /// </summary>
        public static Mat3[] CalculateRigidTransform(Point3p2[] sources, Point3p2[] destes)
        {
            Mat3[] mat3s = new Mat3[2];
            Point3[] actualTargets = new Point3[sources.Length];
            Point3[] actualManipulators = new Point3[sources.Length];
            Point3[] pixelTargets = new Point3[destes.Length];
            Point3[] pixelManipulators = new Point3[destes.Length];

            // The loop stops at the shorter array. When the lengths differ, the inner length check
            // makes both entries null.
            for (int i = 0; i < sources.Length && i < destes.Length; i++)
            {
                actualTargets[i] = sources[i].Point3;
                actualManipulators[i] = new Point3(sources[i].Point2.X, sources[i].Point2.Y, 0);

                pixelTargets[i] = destes[i].Point3;
                pixelManipulators[i] = new Point3(destes[i].Point2.X, destes[i].Point2.Y, 0);
            }

            mat3s[0] = CalculateRigidTransform(actualTargets, pixelTargets, 0.2);
            mat3s[1] = CalculateRigidTransform(actualManipulators, pixelManipulators, 0.2);

            return mat3s;
        }

        /// <summary>
        /// 判断三点是否共线
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <returns></returns>
        public static bool IsCollinear(Point3 p1, Point3 p2, Point3 p3, double threshold = 1e-3)
        {
            // The two edge vectors from p1 are normalised, so the Z part of their cross product is
            // the sine of the angle between them in the XY plane. Only that component is tested,
            // so Z differences are ignored. Example: p2 (1,0), p3 (2, 0.001) give about 0.0005,
            // below 1e-3, so the points count as collinear.
            Point3 p1_2 = p1 - p2;
            p1_2 = p1_2 / p1_2.Norm();
            Point3 p1_3 = p1 - p3;
            p1_3 = p1_3 / p1_3.Norm();
            Point3 p = p1_2 ^ p1_3;

            if (Math.Abs(p.Z) < threshold)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares squared distances, so no square root is needed. Points on the circle count as
        /// inside.
        /// </summary>
        public static bool InRangeCircle2D(Point2 CircleCentre, Point2 Pos, double radius)
        {
            bool isInrange = false;

            if ((Pos.X - CircleCentre.X) * (Pos.X - CircleCentre.X) + (Pos.Y - CircleCentre.Y) * (Pos.Y - CircleCentre.Y) <= radius * radius)
            {
                isInrange = true;
            }

            return isInrange;
        }

        //四边形顺时针还是逆时针，用S是大于0还是小于零来判断就行了，图像坐标系中的顺时针指的是。S<0就是顺时针 S>0 就是逆时针；
        //两边向量叉乘（外积），由叉乘的图像坐标系中右手定则和外积的性质2可知，假设两个向量的夹角为a，叉乘后的法向量就是∣a∣形成的面积，得到的是三角形面积乘以二倍坐标，所以不用求最小包络面积
        public static bool InRangequadrangle2D(Point2 Pos, Point2 PointA, Point2 PointB, Point2 PointC, Point2 PointD)
        {
            // A point is inside when all four edge cross products share a sign, which works for a
            // convex quadrilateral wound either way. A zero value, meaning a point on an edge
            // line, counts as outside. Example: A (0,0), B (0,2), C (2,2), D (2,0) with Pos (1,1)
            // give −2 on every edge, so Pos is inside.
            bool isInrange = false;
            double sPos_donghua1 = (PointB.X - PointA.X) * (Pos.Y - PointA.Y) - (PointB.Y - PointA.Y) * (Pos.X - PointA.X);
            double sPos_donghua2 = (PointC.X - PointB.X) * (Pos.Y - PointB.Y) - (PointC.Y - PointB.Y) * (Pos.X - PointB.X);
            double sPos_donghua3 = (PointD.X - PointC.X) * (Pos.Y - PointC.Y) - (PointD.Y - PointC.Y) * (Pos.X - PointC.X);
            double sPos_donghua4 = (PointA.X - PointD.X) * (Pos.Y - PointD.Y) - (PointA.Y - PointD.Y) * (Pos.X - PointD.X);

            if ((sPos_donghua1 > 0 && sPos_donghua2 > 0 && sPos_donghua3 > 0 && sPos_donghua4 > 0)
                ||
                (sPos_donghua1 < 0 && sPos_donghua2 < 0 && sPos_donghua3 < 0 && sPos_donghua4 < 0)
                )
            {
                isInrange = true;
            }

            return isInrange;
        }

        /// <summary>
        /// Two conditions: the point must lie within MaxDistance of the infinite line, and strictly
        /// between the perpendiculars through its two ends.
        /// </summary>
        public static bool InRangeLine(Point2 Pos, Point2 StartPoint, Point2 EndPoint, double MaxDistance)
        {
            bool isInrange = false;
            double dis = CalculaDistancePointToLine2D(Pos, StartPoint, EndPoint);

            if (dis > MaxDistance)
            {
                return isInrange;
            }

            //坐标是从左上角算起的，从左上角到右下角坐标逐渐变大
            if (StartPoint.X == EndPoint.X)
            {
                if ((Pos.Y > StartPoint.Y && Pos.Y < EndPoint.Y) || (Pos.Y < StartPoint.Y && Pos.Y > EndPoint.Y))
                {
                    isInrange = true;
                }
            }
            else if (StartPoint.Y == EndPoint.Y)
            {
                if ((Pos.X > StartPoint.X && Pos.X < EndPoint.X) || (Pos.X < StartPoint.X && Pos.X > EndPoint.X))
                {
                    isInrange = true;
                }
            }
            else
            {
                // Otherwise the perpendiculars through each end (slope −1/slope1) are evaluated at
                // Pos.X, and Pos.Y must lie strictly between them. Example: start (0,0), end
                // (2,2), Pos (1, 1.2): TempA = −1 and TempB = 3, so the test passes.
                double slope1 = (EndPoint.Y - StartPoint.Y) / (EndPoint.X - StartPoint.X); //斜率 AC
                double slope2 = -1 / slope1;//AC的垂直方向上的斜率
                double intercept1 = StartPoint.Y - slope2 * StartPoint.X;//截距：代入起点的坐标求出的截距
                double intercept2 = EndPoint.Y - slope2 * EndPoint.X;//截距：代入终点的坐标求出的截距
                double TempA = slope2 * Pos.X + intercept1;
                double TempB = slope2 * Pos.X + intercept2;

                if ((Pos.Y > TempA && Pos.Y < TempB) ||
                    (Pos.Y < TempA && Pos.Y > TempB))
                {
                    isInrange = true;
                }
            }

            return isInrange;
        }

        /// <summary>
        /// Tests membership in an annular sector. The point must lie within the rounded outer
        /// radius (inclusive), strictly outside the rounded inner radius, and within the sweep
        /// measured from StartAngle.
        /// </summary>
        public static bool InRangeRing2D(CircleRegion entity, Point2 pos)
        {
            Point2 CircleCentre = new Point2(entity.CenterX, entity.CenterY);
            float SweepAngle = entity.SweepAngle;
            float StartAngle = entity.StartAngle;
            double InnerRadius = entity.InnerRadius;
            double OuterRadius = entity.OuterRadius;

            // A zero sweep is an empty sector.
            if (SweepAngle == 0)
            {
                return false;
            }

            // Both radii are rounded to whole pixels before the test, so a radius of 10.4 acts as
            // 10.
            if (InRangeCircle2D(CircleCentre, pos, (int)Math.Round(OuterRadius)) && !InRangeCircle2D(CircleCentre, pos, (int)Math.Round(InnerRadius)))
            {

                // Only a positive sweep of 360° or more takes this shortcut. Negative full sweeps
                // are handled by the normalisation below.
                if (SweepAngle >= 360)
                {
                    return true;
                }

                // A negative sweep is turned into the same arc with a positive sweep, starting
                // from its far end.
                if (SweepAngle < 0)
                {
                    StartAngle += SweepAngle;
                    SweepAngle = -SweepAngle;
                }

                //旋转角度归一到0-360度范围
                StartAngle %= 360;
                // C# % keeps the sign of the dividend, so a negative start is shifted up. −30°
                // becomes 330°.
                if (StartAngle < 0)
                {
                    StartAngle = 360 + StartAngle;
                }

                // The point's angle in degrees within [0, 360), taken in the same pixel axes as
                // the start angle, so that both are measured the same way.
                float posAngle = (float)(Math.Atan2(pos.Y - CircleCentre.Y, pos.X - CircleCentre.X) / Math.PI * 180.0);
                if (posAngle < 0)
                {
                    posAngle += 360;
                }

                // An arc that passes 360° is split into two ranges. Start 300° with sweep 90°
                // accepts angles ≥ 300° or ≤ 30°.
                if (StartAngle + SweepAngle > 360)
                {
                    if (posAngle >= StartAngle || posAngle <= StartAngle + SweepAngle - 360)
                    {
                        return true;
                    }
                }
                else
                {
                    if (posAngle >= StartAngle && posAngle <= StartAngle + SweepAngle)
                    {
                        return true;
                    }
                }

                return false;
            }

            return false;
        }

        //注意：在图像画布坐标系里正y是向下走的
        public static Rectangle CalculaMinRectangleOfRing2D(CircleRegion entity)
        {
            // The box begins from the four sector corners, inner and outer radius at the start and
            // end angles, each rounded to whole pixels.
            Point2 CircleCentre = new Point2(entity.CenterX, entity.CenterY);
            Point2 Point2A = new Point2((int)Math.Round(entity.CenterX + entity.InnerRadius * Math.Cos(entity.StartAngle / 180f * Math.PI)),
                                        (int)Math.Round(entity.CenterY + entity.InnerRadius * Math.Sin(entity.StartAngle / 180f * Math.PI)));
            Point2 Point2B = new Point2((int)Math.Round(entity.CenterX + entity.InnerRadius * Math.Cos((entity.StartAngle + entity.SweepAngle) / 180f * Math.PI)),
                                        (int)Math.Round(entity.CenterY + entity.InnerRadius * Math.Sin((entity.StartAngle + entity.SweepAngle) / 180f * Math.PI)));
            Point2 Point2C = new Point2((int)Math.Round(entity.CenterX + entity.OuterRadius * Math.Cos(entity.StartAngle / 180f * Math.PI)),
                                        (int)Math.Round(entity.CenterY + entity.OuterRadius * Math.Sin(entity.StartAngle / 180f * Math.PI)));
            Point2 Point2D = new Point2((int)Math.Round(entity.CenterX + entity.OuterRadius * Math.Cos((entity.StartAngle + entity.SweepAngle) / 180f * Math.PI)),
                                        (int)Math.Round(entity.CenterY + entity.OuterRadius * Math.Sin((entity.StartAngle + entity.SweepAngle) / 180f * Math.PI)));

            double[] cordXArray = { Point2A.X, Point2B.X, Point2C.X, Point2D.X };
            double[] cordYArray = { Point2A.Y, Point2B.Y, Point2C.Y, Point2D.Y };
            // In this loop minX and minY end up as the largest corner coordinates and maxX and
            // maxY as the smallest. So Rectangle(maxX, maxY, minX − maxX, minY − maxY) spans the
            // corners.
            double minX = double.MinValue;
            double minY = double.MinValue;
            double maxX = double.MaxValue;
            double maxY = double.MaxValue;
            for (int i = 0; i < 4; i++)
            {
                if (cordXArray[i] > minX)
                {
                    minX = cordXArray[i];
                }
                if (cordXArray[i] < maxX)
                {
                    maxX = cordXArray[i];
                }

                if (cordYArray[i] > minY)
                {
                    minY = cordYArray[i];
                }
                if (cordYArray[i] < maxY)
                {
                    maxY = cordYArray[i];
                }
            }

            float SweepAngle = entity.SweepAngle;
            float StartAngle = entity.StartAngle;
            double InnerRadius = entity.InnerRadius;
            double OuterRadius = entity.OuterRadius;

            // A zero sweep gives an empty rectangle.
            if (SweepAngle == 0)
            {
                return new Rectangle();
            }

            if (SweepAngle < 0)
            {
                StartAngle += SweepAngle;
                SweepAngle = -SweepAngle;
            }

            // Sweeps are capped at one full turn after the sign flip, so the quadrant sums below
            // stay at or under start + 360.
            if (SweepAngle > 360)
            {
                SweepAngle = 360;
            }

            //旋转角度归一到0-360度范围
            StartAngle %= 360;
            if (StartAngle < 0)
            {
                StartAngle = 360 + StartAngle;
            }

            // Each time the arc passes a multiple of 90°, the box is pushed out to the outer
            // circle on that side. With Y pointing down, 90° is the bottom, 180° the left, 270°
            // the top and 0°/360° the right. Example: start 30° with sweep 100° passes 90°, so the
            // height reaches CenterY + OuterRadius. Arcs passing three axes get the full outer
            // square.
            if (StartAngle <= 90)
            {
                if (SweepAngle + StartAngle <= 90)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(minX - maxX), (int)Math.Round(minY - maxY));
                }
                else if (SweepAngle + StartAngle <= 180)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(minX - maxX), (int)Math.Round(CircleCentre.Y + OuterRadius - maxY));
                }
                else if (SweepAngle + StartAngle <= 270)
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(maxY), (int)Math.Round(minX - CircleCentre.X + OuterRadius), (int)Math.Round(CircleCentre.Y - maxY + OuterRadius));
                }
                else
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(OuterRadius * 2), (int)Math.Round(OuterRadius * 2));
                }
            }
            else if (StartAngle <= 180)
            {
                // Start in the second quadrant: passing 180° pushes the box left, 270° up, and
                // 360° right, and more than that gives the full square.
                if (StartAngle + SweepAngle <= 180)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(minX - maxX), (int)Math.Round(minY - maxY));
                }
                else if (StartAngle + SweepAngle <= 270)
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(maxY), (int)Math.Round(minX - CircleCentre.X + OuterRadius), (int)Math.Round(minY - maxY));
                }
                else if (StartAngle + SweepAngle <= 360)
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(minX - CircleCentre.X + OuterRadius), (int)Math.Round(minY - CircleCentre.Y + OuterRadius));
                }
                else
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(OuterRadius * 2), (int)Math.Round(OuterRadius * 2));
                }
            }
            else if (StartAngle <= 270)
            {
                // Start in the third quadrant: passing 270° pushes the box up, 360° right, and
                // 450° (90° again) down.
                if (StartAngle + SweepAngle <= 270)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(minX - maxX), (int)Math.Round(minY - maxY));
                }
                else if (StartAngle + SweepAngle <= 360)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(minX - maxX), (int)Math.Round(minY - CircleCentre.Y + OuterRadius));
                }
                else if (StartAngle + SweepAngle <= 450)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(CircleCentre.X + OuterRadius - maxX), (int)Math.Round(minY - CircleCentre.Y + OuterRadius));
                }
                else
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(OuterRadius * 2), (int)Math.Round(OuterRadius * 2));
                }
            }
            else
            {
                // Start in the fourth quadrant: passing 360° pushes the box right, 450° down, and
                // 540° (180° again) left.
                if (StartAngle + SweepAngle <= 360)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(minX - maxX), (int)Math.Round(minY - maxY));
                }
                else if (StartAngle + SweepAngle <= 450)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(CircleCentre.X + OuterRadius - maxX), (int)Math.Round(minY - maxY));
                }
                else if (StartAngle + SweepAngle <= 540)
                {
                    return new Rectangle((int)Math.Round(maxX), (int)Math.Round(maxY), (int)Math.Round(CircleCentre.X + OuterRadius - maxX), (int)Math.Round(CircleCentre.Y + OuterRadius - maxY));
                }
                else
                {
                    return new Rectangle((int)Math.Round(CircleCentre.X - OuterRadius), (int)Math.Round(CircleCentre.Y - OuterRadius), (int)Math.Round(OuterRadius * 2), (int)Math.Round(OuterRadius * 2));
                }
            }
        }

        /// <summary>
        /// Rotates a point about a centre by Angle degrees with the standard 2D rotation. Because
        /// pixel Y grows downward, a positive angle appears clockwise on screen. Example: (10, 0)
        /// about the origin by 90° gives approximately (0, 10).
        /// </summary>
        public static Point2 CalculaRotatePos2D(double XStart, double YStart, double CentreX, double CentreY, double Angle)
        {
            if (Angle == 0)
            {
                return new Point2(XStart, YStart);
            }

            double xCord = XStart;
            double yCord = YStart;

            Angle %= 360;
            if (Angle < 0)
            {
                Angle = 360 + Angle;
            }

            xCord = (XStart - CentreX) * Math.Cos(Angle / 180 * Math.PI) - (YStart - CentreY) * Math.Sin(Angle / 180 * Math.PI) + CentreX;
            yCord = (XStart - CentreX) * Math.Sin(Angle / 180 * Math.PI) + (YStart - CentreY) * Math.Cos(Angle / 180 * Math.PI) + CentreY;
            return new Point2(xCord, yCord);
        }

        /// <summary>
        /// Returns the i-th of num evenly spaced points from PointA to PointB, both ends included:
        /// i = 0 gives A and i = num−1 gives B. Example: A (0,0), B (10,0), num 6, i 2 gives (4,
        /// 0). num ≤ 1 collapses to PointA.
        /// </summary>
        private static Point2 PointOnLine2D(Point2 PointA, Point2 PointB, int num, int i)
        {
            if (num <= 1)
            {
                return PointA;
            }
            double xDiff = PointB.X - PointA.X;
            double yDiff = PointB.Y - PointA.Y;
            double xValue = PointA.X + xDiff / (num - 1) * i;
            double yValue = PointA.Y + yDiff / (num - 1) * i;
            Point2 pointValue = new Point2(xValue, yValue);
            return pointValue;
        }

        /// <summary>
        /// Corners are returned as A (XStart, YStart), B (XStart, YStart+Height), C (opposite A)
        /// and D (XStart+Width, YStart). All four are rotated by RotateAngle about the rectangle's
        /// centre, and ArrangeRegionPoints depends on this order.
        /// </summary>
        public static Point2[] GetRectanglePoints2D(RectangleRegion rect)
        {
            double Xcenter, Ycenter;

            double m = rect.XStart, n = rect.YStart;
            double x1 = rect.XStart, y1 = rect.YStart + rect.Height;
            double x2 = rect.XStart + rect.Width, y2 = rect.YStart + rect.Height;
            double x3 = rect.XStart + rect.Width, y3 = rect.YStart;

            //callu Rect's Centre;
            Xcenter = (m + x2) / 2;
            Ycenter = (n + y2) / 2;
            //calcu the point after rotation
            Point2 pointA = CalculaRotatePos2D(m, n, Xcenter, Ycenter, rect.RotateAngle);
            Point2 pointB = CalculaRotatePos2D(x1, y1, Xcenter, Ycenter, rect.RotateAngle);
            Point2 pointC = CalculaRotatePos2D(x2, y2, Xcenter, Ycenter, rect.RotateAngle);
            Point2 pointD = CalculaRotatePos2D(x3, y3, Xcenter, Ycenter, rect.RotateAngle);

            Point2[] pointArray = new Point2[]{
                pointA,pointB,pointC,pointD
            };
            return pointArray;
        }

        /// <summary>
        /// 让矩形区域进行旋转后再取中心点
        /// </summary>
        /// <param name="Entity"></param>
        /// <returns></returns>
        public static Point2 GetRectangleCentre2D(RectangleRegion Entity)
        {
            // The centre is found as the midpoint of the rotated diagonal A–C. Rotation is about
            // the centre, so this equals the unrotated centre up to rounding error.
            Point2[] PointArray = GetRectanglePoints2D(Entity);
            Point2 Centre = new Point2(
                (PointArray[0].X + PointArray[2].X) / 2,
                  (PointArray[0].Y + PointArray[2].Y) / 2);

            return Centre;
        }

        //线的斜率和截距
        public static double CalculaSlopeOfLine2D(Point2 PointA, Point2 PointB)
        {
            // A vertical line divides by zero here, which gives ±Infinity, or NaN when the two
            // points coincide.
            double slope = (PointA.Y - PointB.Y) / (PointA.X - PointB.X);
            return slope;
        }
        /// <summary>
        /// The intercept is the line's Y at X = 0, from the slope above.
        /// </summary>
        public static double CalculaInterceptOfLine2D(Point2 PointA, Point2 PointB)
        {
            double slope = CalculaSlopeOfLine2D(PointA, PointB);
            double intercept = PointA.Y - slope * PointA.X;
            return intercept;
        }
        public static double CalculaInterceptOfLine2D(Point2 PointA, double slope)
        {
            double intercept = PointA.Y - slope * PointA.X;
            return intercept;
        }

        /// <summary>
        /// Lines y = k1·x + b1 and y = k2·x + b2 meet at x = (b2 − b1)/(k1 − k2). Example: y = x
        /// and y = −x + 4 meet at (2, 2). Equal slopes return a default Point2, which cannot be
        /// told apart from a real crossing at that point.
        /// </summary>
        public static Point2 CalculaCrossPointOfLines2D(double slope1, double intercept1, double slope2, double intercept2)
        {
            if (slope1 == slope2)
            {
                return new Point2();//两直线平行，没有交点
            }
            double crossPointX = (intercept2 - intercept1) / (slope1 - slope2);
            double crossPointY = slope1 * crossPointX + intercept1;

            return new Point2(crossPointX, crossPointY);
        }

        //两点的距离
        public static double CalculaDistancePointToPoint2D(Point2 PointA, Point2 PointB)
        {
            double result = Math.Sqrt((PointA.X - PointB.X) * (PointA.X - PointB.X) + (PointA.Y - PointB.Y) * (PointA.Y - PointB.Y));
            return result;
        }

        //点到直线的距离
        public static double CalculaDistancePointToLine2D(Point2 PointA, Point2 PointB, Point2 PointC)
        {
            // Distance to the infinite line through B and C, measured to the foot of the
            // perpendicular.
            Point2 dropPoint = CalDropPointOnLine2D(PointA, PointB, PointC);
            return CalculaDistancePointToPoint2D(PointA, new Point2(dropPoint.X, dropPoint.Y));
        }

        public static Point2 CalDropPointOnLine2D(Point2 PointA, Point2 PointB, Point2 PointC)
        {
            // The 2D points are placed at Z = 0 so that the 3D foot-of-perpendicular routine can
            // be reused.
            Point3 tmpPoint3 = CalPointLinePerpendicularIntersectPoint(new Point3(PointA.X, PointA.Y, 0),
                                                                    new Point3(PointB.X, PointB.Y, 0),
                                                                    new Point3(PointC.X, PointC.Y, 0)
                                                                    );
            Point2 newPoint = new Point2(tmpPoint3.X, tmpPoint3.Y);
            return newPoint;
        }

        /// <summary>
        /// "Up" here means Pos.Y is at least the line's Y at Pos.X, which in downward-Y pixel
        /// coordinates is on or below the line on screen. A vertical line with Pos on or to its
        /// right is passed to IsPointRightToLine2D.
        /// </summary>
        public static bool IsPointUptoLine2D(Point2 Pos, LineData line)
        {
            bool isUpto = false;
            if (line.StartPoint.XPixel == line.EndPoint.XPixel && Pos.X >= line.StartPoint.XPixel)
            {
                isUpto = IsPointRightToLine2D(Pos, line);
            }
            else
            {
                double slope = (line.StartPoint.YPixel - line.EndPoint.YPixel) / (line.StartPoint.XPixel - line.EndPoint.XPixel);
                double intercept = line.StartPoint.YPixel - slope * line.StartPoint.XPixel;
                if (Pos.Y >= slope * Pos.X + intercept)
                {
                    isUpto = true;
                }
            }

            return isUpto;
        }

        /// <summary>
        /// "Right" means Pos.X is at least the line's X at Pos.Y. A horizontal line with Pos on or
        /// below it is passed to IsPointUptoLine2D.
        /// </summary>
        public static bool IsPointRightToLine2D(Point2 Pos, LineData line)
        {
            bool isRightto = false;
            if (line.StartPoint.YPixel == line.EndPoint.YPixel && Pos.Y >= line.StartPoint.YPixel)
            {
                isRightto = IsPointUptoLine2D(Pos, line);
            }
            else
            {
                double slope = (line.StartPoint.YPixel - line.EndPoint.YPixel) / (line.StartPoint.XPixel - line.EndPoint.XPixel);
                double intercept = line.StartPoint.YPixel - slope * line.StartPoint.XPixel;
                if (Pos.X >= (Pos.Y - intercept) / slope)
                {
                    isRightto = true;
                }
            }

            return isRightto;
        }

        /// <summary>
        /// Gives the axis-aligned box around the rotated corners. The origin is truncated toward
        /// zero and the size rounded up. Example: X from 10.7 to 20.2 gives X 10 and width
        /// ceil(9.5) = 10.
        /// </summary>
        public static Rectangle GetMinRectangleOfRectangleRegion2D(RectangleRegion Entity)
        {
            Point2[] PointArray = GetRectanglePoints2D(Entity);
            double minX = double.MaxValue, maxX = double.MinValue,
                   minY = double.MaxValue, maxY = double.MinValue;
            for (int i = 0; i < 4; i++)
            {
                if (PointArray[i].X > maxX)
                {
                    maxX = PointArray[i].X;
                }
                if (PointArray[i].X < minX)
                {
                    minX = PointArray[i].X;
                }
                if (PointArray[i].Y > maxY)
                {
                    maxY = PointArray[i].Y;
                }
                if (PointArray[i].Y < minY)
                {
                    minY = PointArray[i].Y;
                }
            }
            return new Rectangle((int)minX, (int)minY, (int)Math.Ceiling(maxX - minX), (int)Math.Ceiling(maxY - minY));
        }

        /// <summary>
        /// 根据相对坐标求起始坐标
        /// </summary>
        /// <param name="UseXCordReference"></param>
        /// <param name="UseYCordReference"></param>
        /// <param name="XStart"></param>
        /// <param name="YStart"></param>
        /// <param name="newXStartRelative"></param>
        /// <param name="newYStartRelative"></param>
        /// <param name="XCordReference"></param>
        /// <param name="YCordReference"></param>
        /// <param name="IsChanged">输出值</param>
        public static void UpdatePositionStart(bool UseXCordReference, bool UseYCordReference,
                                               ref double XStart,
                                               ref double YStart,
                                               double newXStartRelative, double newYStartRelative,
                                               DataBase XCordReference, DataBase YCordReference,
                                               out bool IsChanged)
        {
            // Turns relative start offsets into an absolute pixel start. Per axis, no reference
            // means the offset is already absolute, a PointData adds its pixel coordinate, and a
            // LineData becomes a parallel line shifted by the offset. An invalid reference returns
            // early with XStart and YStart unchanged.
            IsChanged = false;
            double doubXStartRelative = newXStartRelative;
            double doubYStartRelative = newYStartRelative;

            bool XCordUpdated = false;
            bool YCordUpdated = false;

            double xCordTemp = XStart;
            double yCordTemp = YStart;

            double slopeX = 0;
            double interceptX = 0;
            double interceptXNew = 0;

            double slopeY = 0;
            double interceptY = 0;
            double interceptYNew = 0;

            // An axis that does not use a reference, or whose reference is null, takes its
            // relative value directly as the absolute coordinate.
            if (!UseXCordReference || (UseXCordReference && XCordReference == null))
            {
                xCordTemp = doubXStartRelative;
                XCordUpdated = true;
            }
            if (!UseYCordReference || (UseYCordReference && YCordReference == null))
            {
                yCordTemp = doubYStartRelative;
                YCordUpdated = true;
            }

            // A point reference shifts only its own axis: X uses the reference's XPixel, and Y
            // below uses its YPixel.
            if (UseXCordReference && XCordReference != null && XCordReference is PointData)
            {
                if (!XCordReference.Valid)
                {
                    return;
                }
                PointData tempCordRef = XCordReference as PointData;
                xCordTemp = tempCordRef.XPixel + doubXStartRelative;
                XCordUpdated = true;
            }

            if (UseYCordReference && YCordReference != null && YCordReference is PointData)
            {
                if (!YCordReference.Valid)
                {
                    return;
                }
                PointData tempCordRef = YCordReference as PointData;
                yCordTemp = tempCordRef.YPixel + doubYStartRelative;
                YCordUpdated = true;
            }
            // A non-vertical line moves its intercept by offset·√(1+k²), which shifts it a
            // perpendicular distance equal to the offset. Example: slope 1 with offset 10 moves
            // the intercept by about 14.14, downward for a positive slope. A horizontal X
            // reference returns with no change, and a vertical one sets X directly.
            if (UseXCordReference && XCordReference != null && XCordReference is LineData)
            {
                if (!XCordReference.Valid)
                {
                    return;
                }
                LineData tempLineData = XCordReference as LineData;
                Point2 pointA = new Point2(tempLineData.StartPoint.XPixel, tempLineData.StartPoint.YPixel);
                Point2 pointB = new Point2(tempLineData.EndPoint.XPixel, tempLineData.EndPoint.YPixel);
                if (pointA.X != pointB.X)
                {
                    slopeX = Operator.CalculaSlopeOfLine2D(pointA, pointB);
                    interceptX = Operator.CalculaInterceptOfLine2D(pointA, slopeX);
                    double disTemp = doubXStartRelative / (1 / (Math.Sqrt(1 + slopeX * slopeX)));
                    if (slopeX > 0)
                    {
                        interceptXNew = interceptX - disTemp;
                    }
                    else if (slopeX < 0)
                    {
                        interceptXNew = interceptX + disTemp;
                    }
                    else
                    {
                        return;
                    }

                    //求交点比较麻烦，当计算完Y时，再计算
                }
                else
                {
                    xCordTemp = newXStartRelative + pointA.X;
                    XCordUpdated = true;
                }
            }

            // For the Y axis, a sloped line raises its intercept by the scaled offset, and a
            // horizontal line sets Y to its own Y plus the offset. A vertical Y reference returns
            // with no change.
            if (UseYCordReference && YCordReference != null && YCordReference is LineData)
            {
                if (!YCordReference.Valid)
                {
                    return;
                }
                LineData tempLineData = YCordReference as LineData;
                Point2 pointA = new Point2(tempLineData.StartPoint.XPixel, tempLineData.StartPoint.YPixel);
                Point2 pointB = new Point2(tempLineData.EndPoint.XPixel, tempLineData.EndPoint.YPixel);
                if (pointA.X != pointB.X)
                {
                    slopeY = Operator.CalculaSlopeOfLine2D(pointA, pointB);
                    interceptY = Operator.CalculaInterceptOfLine2D(pointA, slopeY);
                    double disTemp = doubYStartRelative / (1 / (Math.Sqrt(1 + slopeY * slopeY)));
                    if (slopeY != 0)
                    {
                        interceptYNew = interceptY + disTemp;
                    }
                    else
                    {
                        yCordTemp = doubYStartRelative + pointA.Y;
                        YCordUpdated = true;
                    }


                }
                else
                {
                    return;
                }
            }

            // Coordinates still missing come from the shifted lines. With X fixed, Y is read off
            // the Y line. With Y fixed, X is solved on the X line. With neither fixed, the two
            // lines are intersected when their slopes differ, and equal slopes keep the old start.
            if (XCordUpdated && !YCordUpdated)
            {
                yCordTemp = slopeY * xCordTemp + interceptYNew;
            }
            else if (YCordUpdated && !XCordUpdated)
            {
                xCordTemp = (yCordTemp - interceptXNew) / slopeX;
            }
            else if (!XCordUpdated && !YCordUpdated && slopeX != slopeY)
            {
                Point2 crossPoint = Operator.CalculaCrossPointOfLines2D(slopeX, interceptXNew, slopeY, interceptYNew);
                xCordTemp = crossPoint.X;
                yCordTemp = crossPoint.Y;
            }

            // XStart and YStart are written and IsChanged raised only when a coordinate actually
            // changed.
            if (XStart != xCordTemp || YStart != yCordTemp)
            {
                XStart = xCordTemp;
                YStart = yCordTemp;
                IsChanged = true;
            }

        }

        /// <summary>
        /// Inverse of UpdatePositionStart: an absolute pixel start becomes relative offsets against
        /// the references. The outputs start as the current relative values, so they stay unchanged
        /// when nothing moves.
        /// </summary>
        public static void UpdatePositionReletive(bool UseXCordReference, bool UseYCordReference, double newStartX, double newStartY,
            double xRelative,
            double yRelative,
            DataBase XCordReference, DataBase YCordReference,
            out bool IsChanged, out double calculatedXStartRelative, out double calculatedYStartRelative)
        {
            calculatedXStartRelative = xRelative;
            calculatedYStartRelative = yRelative;

            IsChanged = false;
            Point2 posNew = new Point2(newStartX, newStartY);

            //更新相对坐标
            if (UseXCordReference && XCordReference != null)
            {
                // A point reference gives a plain coordinate difference.
                if (XCordReference is PointData)
                {
                    PointData referenceP = XCordReference as PointData;
                    xRelative = newStartX - referenceP.XPixel;
                }
                else
                {
                    LineData referenceLine = XCordReference as LineData;
                    Point2 pointA = new Point2(referenceLine.StartPoint.XPixel, referenceLine.StartPoint.YPixel);
                    Point2 pointB = new Point2(referenceLine.EndPoint.XPixel, referenceLine.EndPoint.YPixel);
                    // A vertical reference line gives a plain X difference. Otherwise the offset
                    // is the perpendicular distance to the line, positive when
                    // IsPointRightToLine2D reports the point on the right.
                    if (referenceLine.StartPoint.XPixel == referenceLine.EndPoint.XPixel)
                    {
                        xRelative = newStartX - referenceLine.StartPoint.XPixel;
                    }
                    else
                    {
                        double distanceOfAB = Operator.CalculaDistancePointToLine2D(posNew, pointA, pointB);
                        if (Operator.IsPointRightToLine2D(posNew, referenceLine))
                        {
                            xRelative = distanceOfAB;
                        }
                        else
                        {
                            xRelative = -distanceOfAB;
                        }
                    }
                }
            }
            else
            {
                // Without a usable reference the relative value is the absolute coordinate.
                xRelative = newStartX;
            }
            if (UseYCordReference && YCordReference != null)//更新Y相对坐标
            {
                if (YCordReference is PointData)
                {
                    PointData referenceP = YCordReference as PointData;
                    yRelative = newStartY - referenceP.YPixel;
                }
                else
                {
                    LineData referenceLine = YCordReference as LineData;
                    Point2 pointA = new Point2(referenceLine.StartPoint.XPixel, referenceLine.StartPoint.YPixel);
                    Point2 pointB = new Point2(referenceLine.EndPoint.XPixel, referenceLine.EndPoint.YPixel);

                    // For Y, a vertical reference line gives a Y difference from its start point.
                    // Otherwise it is the perpendicular distance, positive when IsPointUptoLine2D
                    // holds.
                    if (referenceLine.StartPoint.XPixel == referenceLine.EndPoint.XPixel)
                    {
                        yRelative = newStartY - referenceLine.StartPoint.YPixel;
                    }
                    else
                    {
                        double distanceOfAB = Operator.CalculaDistancePointToLine2D(posNew, pointA, pointB);
                        if (Operator.IsPointUptoLine2D(posNew, referenceLine))
                        {
                            yRelative = distanceOfAB;
                        }
                        else
                        {
                            yRelative = -distanceOfAB;
                        }
                    }
                }
            }
            else
            {
                yRelative = newStartY;
            }
            // The comparison uses the unrounded values, but the outputs are rounded to whole
            // pixels. A move from 10 to 10.3 therefore sets IsChanged while the reported value
            // stays 10.
            if (xRelative != calculatedXStartRelative || yRelative != calculatedYStartRelative)   //报告更新
            {
                calculatedXStartRelative = (Math.Round(xRelative));
                calculatedYStartRelative = (Math.Round(yRelative));
                IsChanged = true;
            }
        }

        /// <summary>
        /// 更新角度差(相对于参考系)
        /// </summary>
        /// <param name="UseRotateReference"></param>
        /// <param name="newStartAngle"></param>
        /// <param name="newStartAngleRelative"></param>
        /// <param name="RotateReference"></param>
        /// <param name="RotateReferCord"></param>
        /// <param name="IsChanged"></param>
        public static void UpdateRotateRelative(bool UseRotateReference, double newStartAngle, double AngleRelative,
            LineData RotateReference, RotateReferType RotateReferCord, out bool IsChanged, out double newStartAngleRelative)
        {
            // The relative angle is the absolute angle minus the reference angle, in degrees. The
            // reference angle is atan2 of start − end of the reference line, 0 without a valid
            // line, with 90 more for a Y reference. Example: line from (0,0) to (10,10) gives
            // −135°, so an absolute 30° becomes 165°. Results are not wrapped into any range.
            IsChanged = false;
            if (!UseRotateReference)//如果不用参考系，则角度差等于原位角度
            {
                newStartAngleRelative = newStartAngle;
            }
            else
            {
                if (RotateReference == null || !RotateReference.Valid)
                {
                    if (RotateReferCord == RotateReferType.X)
                    {
                        newStartAngleRelative = newStartAngle;
                    }
                    else
                    {
                        newStartAngleRelative = newStartAngle - 90;
                    }
                }
                else
                {
                    Point2 pointA = new Point2(RotateReference.StartPoint.XPixel, RotateReference.StartPoint.YPixel);
                    Point2 pointB = new Point2(RotateReference.EndPoint.XPixel, RotateReference.EndPoint.YPixel);
                    double angleTemp = Math.Atan2(pointA.Y - pointB.Y, pointA.X - pointB.X) / Math.PI * 180;
                    if (RotateReferCord == RotateReferType.X)
                    {
                        newStartAngleRelative = newStartAngle - angleTemp;
                    }
                    else
                    {
                        newStartAngleRelative = newStartAngle - angleTemp - 90;
                    }
                }
            }

            // IsChanged uses exact floating-point comparison with the previous relative angle.
            if (newStartAngleRelative != AngleRelative)   //报告更新
            {
                IsChanged = true;
            }
        }

        /// <summary>
        /// 更新角度(相对于平面)
        /// </summary>
        /// <param name="UseRotateReference"></param>
        /// <param name="StartAngle"></param>
        /// <param name="newStartAngleRelative"></param>
        /// <param name="RotateReference"></param>
        /// <param name="RotateReferCord"></param>
        /// <param name="IsChanged"></param>
        /// <param name="newStartAngle"></param>
        public static void UpdateRotateStart(bool UseRotateReference, double StartAngle, double newStartAngleRelative,
            LineData RotateReference, RotateReferType RotateReferCord, out bool IsChanged, out double newStartAngle)
        {
            // Inverse of UpdateRotateRelative: the absolute angle is the relative angle plus the
            // same reference angle (plus 90 for Y). With the −135° line above, 165° maps back to
            // 30°.
            IsChanged = false;
            if (!UseRotateReference)//如果不用参考系，则角度差等于原位角度
            {
                newStartAngle = newStartAngleRelative;
            }
            else
            {
                if (RotateReference == null || !RotateReference.Valid)
                {
                    if (RotateReferCord == RotateReferType.X)
                    {
                        newStartAngle = newStartAngleRelative;
                    }
                    else
                    {
                        newStartAngle = newStartAngleRelative + 90;
                    }
                }
                else
                {
                    Point2 pointA = new Point2(RotateReference.StartPoint.XPixel, RotateReference.StartPoint.YPixel);
                    Point2 pointB = new Point2(RotateReference.EndPoint.XPixel, RotateReference.EndPoint.YPixel);
                    double angleTemp = Math.Atan2(pointA.Y - pointB.Y, pointA.X - pointB.X) / Math.PI * 180;
                    if (RotateReferCord == RotateReferType.X)
                    {
                        newStartAngle = newStartAngleRelative + angleTemp;
                    }
                    else
                    {
                        newStartAngle = newStartAngleRelative + angleTemp + 90;
                    }
                }
            }

            // IsChanged is raised when the rebuilt absolute angle differs at all from StartAngle,
            // and newStartAngle is always written.
            if (StartAngle != newStartAngle)   //报告更新
            {
                IsChanged = true;
            }
        }

    }
}
