/*
 * Calibrates a camera against a robot: checkerboard calibration of single images, plus an N-point
 * fit between image and robot coordinates refined by a rotation center found from tool points.
 * CalibNPoint runs once per step with index P. Step 1 stores its calibrated board in the caller's
 * ref slot, and later steps read that board under a lock, so step 1 must come first.
 * CalibNPointEnd fits the N-point tool from the collected pairs and estimates the rotation center,
 * either by a circle fit or by averaging pairwise centers after outlier removal. It then shifts
 * the robot targets by the tool offset and fits again. Interface overloads cast with as and
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Core;

namespace DALMELIO.Algorithm.Models.Calibration.HandEye
{
    public class CalibProcessor : ICalibProcessor
    {
        /// <summary>
        /// One circle fitter is kept per instance and reused by every least-squares center
        /// calculation.
        /// </summary>
        readonly FitCircleTool _fitCircleTool = new FitCircleTool();
        #region CirclecenterCal相关方法
        /// <summary>
        /// Finds the center about which p1 turns into p2 through the angle p2.R - p1.R in degrees.
        /// It builds the radius from the chord, takes the point at that distance from p1 along the
        /// chord, and rotates it about p1 by 90° minus half the angle. Example: p1 (1,0,R 0) and p2
        /// (0,1,R 90) give chord √2, radius 1 and center (0,0). toolPoint is the offset from p1 to
        /// that center.
        /// </summary>
        private void TwoPointsCalculateCircle(PointData p1, PointData p2, out PointData center, out PointData toolPoint)
        {
            var a = p1.X;
            var b = p1.Y;
            var d = p2.X;
            var e = p2.Y;
            // Coincident points have no chord, so p1 itself is taken as the center with a zero
            // offset instead of dividing by a zero distance.
            if (a == d && b == e)
            {
                center = new PointData { X = a, Y = b, R = 0 };
                toolPoint = new PointData();
                toolPoint.X = center.X - a;
                toolPoint.Y = center.Y - b;
                toolPoint.R = 0;
                return;
            }
            // The sign of the angle decides which side of the chord the center falls on; with
            // equal R values the sine below is zero and the coordinates are not finite.
            var angle = (-p1.R + p2.R) * Math.PI / 180;
            var dis1 = Math.Sqrt(Math.Pow(a - d, 2) + Math.Pow(b - e, 2));
            // Radius from chord: r = c / (2·sin(θ/2)), so a 90° turn with chord √2 gives 1.
            var dis2 = dis1 / 2 / Math.Sin(angle / 2);
            // pms is the point on the line from p1 through p2 at distance r from p1; r/c can
            // exceed 1, which places it beyond p2.
            var pms1 = (1 - dis2 / dis1) * a + dis2 / dis1 * d;
            var pms2 = (1 - dis2 / dis1) * b + dis2 / dis1 * e;
            // A 2D rotation of (pms - p1) about p1 by π/2 - θ/2 turns the chord direction onto the
            // direction from p1 to the center; in the example this lands on (0,0).
            var sx = Math.Cos(Math.PI / 2 - angle / 2) * (pms1 - a) - Math.Sin(Math.PI / 2 - angle / 2) * (pms2 - b) + a;
            var sy = Math.Cos(Math.PI / 2 - angle / 2) * (pms2 - b) + Math.Sin(Math.PI / 2 - angle / 2) * (pms1 - a) + b;
            center = new PointData();
            center.X = sx;
            center.Y = sy;
            center.R = 0;

            // 计算toolPoint的坐标
            toolPoint = new PointData();
            toolPoint.X = sx - a;
            toolPoint.Y = sy - b;
            toolPoint.R = 0;
        }
        /// <summary>
        /// Least-squares mode fits one circle to the X/Y of all points and ignores R. Any other
        /// mode solves a center for every unordered pair, so n points give n(n-1)/2 centers, and
        /// merges them with CenterArithmetic.
        /// </summary>
        private PointData CircleCenterCal(ToolCalculateModelConstants toolMode, Dictionary<int, PointData> toolPointsDic)
        {
            var point = new PointData();
            try
            {
                if (toolMode == ToolCalculateModelConstants.LeastSquares)
                {
                    FitCircleParameter circleParameter = new FitCircleParameter();
                    if (circleParameter.Points == null)
                        circleParameter.Points = new List<VPPoint>();
                    foreach (var value in toolPointsDic.Values)
                    {
                        circleParameter.Points.Add(new VPPoint(value.X, value.Y));
                    }
                    // Only the fitted center is used; the fitter's second out value is discarded.
                    _fitCircleTool.FitCircle(circleParameter, out var result, out var _);
                    point.X = result.Circle.CenterX;
                    point.Y = result.Circle.CenterY;
                }
                else
                {
                    var toolPointCalculateSet = new List<PointData>();
                    var pointDatas = toolPointsDic.Values.ToList();
                    for (int i = 0; i < pointDatas.Count; i++)
                    {
                        for (int j = i + 1; j < pointDatas.Count; j++)
                        {
                            // Each pair uses the turn from the earlier to the later point in
                            // Values order; the offset output is not collected.
                            TwoPointsCalculateCircle(pointDatas[i], pointDatas[j], out var center, out var toolPoint);
                            toolPointCalculateSet.Add(center);
                        }
                    }
                    point = CenterArithmetic(toolPointCalculateSet);
                }
            }
            catch
            {
                // Any failure in either branch is replaced by one translated message, and the
                // original exception is not kept.
                throw new Exception(Translate("CalculateCircleCenterFailed"));
            }
            return point;
        }
        /// <summary>
        /// Divides each term by the count as it accumulates. R stays at its default, and an empty
        /// list returns a new PointData unchanged.
        /// </summary>
        private PointData Mean(List<PointData> pp)
        {
            var mean = new PointData();
            for (int i = 0; i < pp.Count; i++)
            {
                mean.X += pp[i].X / pp.Count;
                mean.Y += pp[i].Y / pp.Count;
            }
            return mean;
        }
        /// <summary>
        /// Centers with a NaN coordinate are dropped before any statistics so they cannot turn the
        /// mean into NaN; with none left a new PointData is returned.
        /// </summary>
        private PointData CenterArithmetic(List<PointData> pp)
        {
            var result = pp.Where(x => !((double.IsNaN(x.X) || double.IsNaN(x.Y)))).ToList();
            //xy不为NaN的点数大于3才进行去离群点
            if (result.Count > 3)
            {
                var points = StandardDeviation3Sigma(result);
                var points2 = NormIQR(points);
                return Mean(points2);
            }
            else if (result.Count > 0)
            {
                return Mean(result);
            }
            else
            {
                return new PointData();
            }
        }
        /// <summary>
        /// Keeps points whose distance from the centroid lies within the mean distance ± 3 standard
        /// deviations of those distances. Example: mean 2 and deviation 0.5 keep distances from 0.5
        /// to 3.5.
        /// </summary>
        private List<PointData> StandardDeviation3Sigma(List<PointData> pp)
        {
            var r = new List<PointData>();
            var stddis = DistanceStd(pp);
            var disMean = DistanceMean(pp);
            var xymean = Mean(pp);
            for (int i = 0; i < pp.Count; i++)
            {
                var dis = Math.Sqrt(Math.Pow(pp[i].X - xymean.X, 2) + Math.Pow(pp[i].Y - xymean.Y, 2));
                if (dis <= disMean + 3 * stddis && dis >= disMean - 3 * stddis) // 数据才有效
                {
                    r.Add(pp[i]);
                }
            }
            return r;
        }
        /// <summary>
        /// Works on a copy sorted by distance from the centroid, which SelectIndex needs for its
        /// quartiles; the centroid is taken before sorting, which does not change it. A point is
        /// kept when its distance lies within [Q1 - 1.5·IQR, Q3 + 1.5·IQR].
        /// </summary>
        private List<PointData> NormIQR(List<PointData> pp)
        {
            var p = new List<PointData>(pp);
            var r = new List<PointData>();
            var mean = Mean(p);
            p.Sort((a, b) =>
            {
                var d1 = Math.Sqrt(Math.Pow(a.X - mean.X, 2) + Math.Pow(a.Y - mean.Y, 2));
                var d2 = Math.Sqrt(Math.Pow(b.X - mean.X, 2) + Math.Pow(b.Y - mean.Y, 2));
                if (d1 == d2) { return 0; }
                else if (d1 > d2) { return 1; }
                else return -1;
            });
            var i1 = SelectIndex(0.25, p, mean);
            var i2 = SelectIndex(0.75, p, mean);
            var iqr = i2 - i1;
            for (int i = 0; i < p.Count; i++)
            {
                var dis = Math.Sqrt(Math.Pow(p[i].X - mean.X, 2) + Math.Pow(p[i].Y - mean.Y, 2));
                if (dis >= i1 - 1.5 * iqr && dis <= i2 + 1.5 * iqr)
                {
                    r.Add(p[i]);
                }
            }
            return r;
        }
        /// <summary>
        /// Returns a quartile of the distances from mean in an already sorted list. Position
        /// d·count is split into floor and ceiling; the distance at the index equal to the rounded
        /// position gets weight 0.75 and the other 0.25. Example: 6 points at 0.25 give 1.5, floor
        /// 1, ceiling 2, rounded 2, so Q = 0.75·dist[2] + 0.25·dist[1]. With 8 points both indices
        /// are 2.
        /// </summary>
        private double SelectIndex(double d, List<PointData> vp, PointData mean)
        {
            d = d * vp.Count;
            int index1, index2;
            int i = (int)(Math.Floor(d));
            int i1 = (int)(Math.Ceiling(d));
            int i2 = (int)(Math.Round(d, MidpointRounding.AwayFromZero));
            if (i == i2)
            {
                index1 = i; index2 = i1;
            }
            else
            {
                index1 = i1; index2 = i;
            }
            // A single point would put the ceiling at index 1, past the end, so both indices are
            // forced to 0.
            if (vp.Count == 1)
            {
                index1 = 0; index2 = 0;
            }
            var dis1 = Math.Sqrt(Math.Pow(vp[index1].X - mean.X, 2) + Math.Pow(vp[index1].Y - mean.Y, 2));
            var dis2 = Math.Sqrt(Math.Pow(vp[index2].X - mean.X, 2) + Math.Pow(vp[index2].Y - mean.Y, 2));
            var q1 = dis1 * 0.75 + dis2 * 0.25;
            return q1;
        }
        /// <summary>
        /// Population standard deviation, divided by count, of the distances from the centroid
        /// around their mean from DistanceMean.
        /// </summary>
        private double DistanceStd(List<PointData> pp)
        {
            var dis = DistanceMean(pp);
            var mean = Mean(pp);
            var std = 0.0;
            for (int i = 0; i < pp.Count; i++)
            {
                std += Math.Pow(Math.Sqrt(Math.Pow(pp[i].X - mean.X, 2) + Math.Pow(pp[i].Y - mean.Y, 2)) - dis, 2) / pp.Count;
            }
            return Math.Sqrt(std);
        }
        /// <summary>
        /// Average distance of the points from their centroid; it is the center of the band
        /// accepted by the 3-sigma filter.
        /// </summary>
        private double DistanceMean(List<PointData> pp)
        {
            var dis = 0.0;
            var mean = Mean(pp);
            for (int i = 0; i < pp.Count; i++)
            {
                dis += Math.Sqrt(Math.Pow(pp[i].X - mean.X, 2) + Math.Pow(pp[i].Y - mean.Y, 2)) / pp.Count;
            }
            return dis;
        }
        #endregion
        /// <summary>
        /// Builds a fresh board carrying only the map type, board type, code skip and point
        /// distance of the given one, so calibration runs on the new object rather than on the
        /// given board.
        /// </summary>
        private CheckerboardData CreateCheckerboard(CheckerboardData checkboard)
        {
            return new CheckerboardData()
            {
                Parameter =
                {
                    MapType = checkboard.Parameter.MapType,
                    BoardType = checkboard.Parameter.BoardType,
                    CodeSkipInBoard = checkboard.Parameter.CodeSkipInBoard,
                    PointDist = checkboard.Parameter.PointDist
                }
            };
        }

        #region ICalibProcessor
        /// <summary>
        /// A wrong command type yields a record holding only the input image and a failed return
        /// command. Otherwise the given board is calibrated in place, and its record is returned
        /// even after a failure. Success means the final error text is blank, so a failed
        /// calibration with no text still fails through the added prefix.
        /// </summary>
        public void CalibCheckerboard(CalibCommand command, CheckerboardData checkerboard, IVPImage inputImage,
            out IVPRecord record, out string returnCommand, out string errorMessage)
        {
            if (!command.IsCheckerboardCommand)
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("CommandError");
                record = new VPRecord();
                record.SetImage(inputImage);
                returnCommand = command.ToReturnCommand(false);
                return;
            }
            if (!checkerboard.Calibrate(inputImage, out errorMessage))
            {
                errorMessage = Translate("CalibFailed") + ":" + errorMessage;
            }
            record = checkerboard.CreateRecord();
            returnCommand = command.ToReturnCommand(string.IsNullOrWhiteSpace(errorMessage));
        }

        /// <summary>
        /// Arguments must be the concrete CalibCommand and CheckerboardData types, since as turns
        /// any other type into null before the typed overload uses them.
        /// </summary>
        public void CalibCheckerboard(ICalibCommand command, ICalibData calibData, IVPImage image, out IVPRecord record,
            out string returnCommand, out string errorMessage)
        {
            CalibCheckerboard(command as CalibCommand, calibData.Checkerboard as CheckerboardData,
                image, out record, out returnCommand, out errorMessage);
        }

        /// <summary>
        /// Handles one step of an N-point run, where P is the step number. Step 1 records the board
        /// and maps the image center. Steps up to translateCount are translation steps whose robot
        /// X/Y may be mirrored; later steps are rotation steps whose R may be mirrored. Both
        /// failure returns set all seven coordinate outputs to NaN.
        /// </summary>
        public void CalibNPoint(CalibCommand command, ref CheckerboardData firstCheckerboard, CheckerboardData currentCheckerboard,
            IVPImage inputImage, int translateCount, double firstImageX, double firstImageY, double firstRobotX, double firstRobotY, double firstRobotR,
            out double pixelX, out double pixelY, out double imageX, out double imageY, out double robotX, out double robotY, out double robotR,
            out IVPRecord record, out string returnCommand, out string errorMessage)
        {
            if (!command.IsNPointCommand)
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("CommandError");
                record = new VPRecord();
                record.SetImage(inputImage);
                returnCommand = command.ToReturnCommand(false);
                pixelX = double.NaN;
                pixelY = double.NaN;
                imageX = double.NaN;
                imageY = double.NaN;
                robotX = double.NaN;
                robotY = double.NaN;
                robotR = double.NaN;
                return;
            }
            errorMessage = string.Empty;
            var checkboard = CreateCheckerboard(currentCheckerboard);
            // Calibration runs on the copy from CreateCheckerboard, so currentCheckerboard is only
            // read.
            if (!checkboard.Calibrate(inputImage, out errorMessage))
            {
                errorMessage = Translate("CalibFailed") + ":" + errorMessage;
                record = new VPRecord();
                record.SetImage(inputImage);
                returnCommand = command.ToReturnCommand(false);
                pixelX = double.NaN;
                pixelY = double.NaN;
                imageX = double.NaN;
                imageY = double.NaN;
                robotX = double.NaN;
                robotY = double.NaN;
                robotR = double.NaN;
                return;
            }
            // The record comes from the freshly calibrated copy.
            record = checkboard.CreateRecord();
            // P, X, Y and R are parsed with the invariant culture and throw on bad text; this
            // happens after the board has calibrated.
            var points = int.Parse(command.P, CultureInfo.InvariantCulture);
            var xpos = double.Parse(command.X, CultureInfo.InvariantCulture);
            var ypos = double.Parse(command.Y, CultureInfo.InvariantCulture);
            var rpos = double.Parse(command.R, CultureInfo.InvariantCulture);
            robotX = xpos;
            robotY = ypos;
            robotR = rpos;
            // For step 1, the center of the source image is taken as the pixel position, and the
            // calibrated copy becomes the shared first board through ref. The center is then
            // mapped through the inverse of the board's image-to-calibrated transform into
            // imageX/imageY.
            if (points == 1)
            {
                pixelX = checkboard.Result.SrcImg.Width / 2;
                pixelY = checkboard.Result.SrcImg.Height / 2;
                firstCheckerboard = checkboard;
                var trans = checkboard.Result.Transform_Img2Calibed.Clone();
                trans.Invert();
                trans.Transform(pixelX, pixelY, out imageX, out imageY);
            }
            else
            {
                // Mirroring reflects a value about the first step's value: a first X of 100 and a
                // reported X of 103 give 97.
                if (points <= translateCount)
                {
                    if (command.NeedMirrorX)
                    {
                        robotX = 2 * firstRobotX - xpos;
                    }
                    if (command.NeedMirrorY)
                    {
                        robotY = 2 * firstRobotY - ypos;
                    }
                }
                else
                {
                    if (command.NeedMirrorR)
                    {
                        robotR = 2 * firstRobotR - rpos;
                    }
                }
                // firstImageX/Y go through this step's image-to-calibrated transform into
                // pixelX/pixelY, then through the inverse of the first board's transform into
                // imageX/imageY.
                var trans = checkboard.Result.Transform_Img2Calibed.Clone();
                trans.Transform(firstImageX, firstImageY, out pixelX, out pixelY);
                // The first board is shared across calls and read under a lock on it. It must have
                // been set by step 1, since locking a null reference throws.
                lock (firstCheckerboard)
                {
                    var firstCheckboardTrans =
                        firstCheckerboard.Result.Transform_Img2Calibed.Clone();
                    firstCheckboardTrans.Invert();
                    firstCheckboardTrans.Transform(pixelX, pixelY, out imageX, out imageY);
                }
            }
            // Success is judged only by the error text, which is empty on this path.
            returnCommand = command.ToReturnCommand(string.IsNullOrWhiteSpace(errorMessage));
        }

        /// <summary>
        /// Copies the ref argument into a typed local and writes it back afterwards, so a board
        /// stored at step 1 reaches the caller; a first board of another type arrives as null.
        /// </summary>
        public void CalibNPoint(ICalibCommand command, ref ICheckerboardData firstCheckerboardData,
            ICalibData calibData, IVPImage image, int translateCount, double firstImageX, double firstImageY, double firstRobotX,
            double firstRobotY, double firstRobotR, out double pixelX, out double pixelY, out double imageX, out double imageY,
            out double robotX, out double robotY, out double robotR, out IVPRecord record, out string returnCommand,
            out string errorMessage)
        {
            var checkboard1 = firstCheckerboardData as CheckerboardData;
            CalibNPoint(command as CalibCommand,
                ref checkboard1, calibData.Checkerboard as CheckerboardData, image,
                translateCount, firstImageX, firstImageY, firstRobotX, firstRobotY, firstRobotR,
                out pixelX, out pixelY, out imageX, out imageY, out robotX, out robotY, out robotR,
                out record, out returnCommand, out errorMessage);
            firstCheckerboardData = checkboard1;
        }

        /// <summary>
        /// Finishes the run by checking the command and point counts and fitting the N-point tool
        /// from the translation pairs. When tool points exist, it finds the rotation center in the
        /// inverted frame, derives the tool offset from the first tool point, rewrites the robot
        /// targets and fits again. Outputs start as NaN and CCW so every early return leaves them
        /// defined.
        /// </summary>
        public void CalibNPointEnd(CalibCommand command, CheckerboardData checkerboard, NPointData nPointTool, IVPImage inputImage,
            bool needDistortionCorrection, ToolCalculateModelConstants toolMode, bool needCompensation, double compensationX, double compensationY,
            Dictionary<int, PointPair> nPoints, Dictionary<int, PointData> toolPoints, bool singleAxis,
            out double centerX, out double centerY, out double toolX, out double toolY, out RotatingModeConstants rotationMode, out string returnCommand, out string errorMessage)
        {
            errorMessage = string.Empty;
            centerX = double.NaN;
            centerY = double.NaN;
            toolX = double.NaN;
            toolY = double.NaN;
            rotationMode = RotatingModeConstants.CCW;
            if (command.Control != "HNME")
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("CommandError");
                returnCommand = command.ToReturnCommand(false);
                return;
            }
            // At least three usable pairs are required for the fit, and at least three usable tool
            // points when any are given; ignored entries do not count.
            if (nPoints.Where(x => !x.Value.NeedIgnore).Count() < 3)
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("TranslateStepNotEnough");
                returnCommand = command.ToReturnCommand(false);
                return;
            }
            if (toolPoints.Count > 0)
            {
                if (toolPoints.Where(x => !x.Value.NeedIgnore).Count() < 3)
                {
                    errorMessage = Translate("CalibFailed") + ":" + Translate("RotateStepNotEnough");
                    returnCommand = command.ToReturnCommand(false);
                    return;
                }
            }
            if (needDistortionCorrection)
            {
                // With distortion correction, the board's corrected image replaces the input for
                // both fits.
                inputImage = checkerboard.Run(inputImage);
            }
            CalibrateNPointTool(inputImage, nPointTool, singleAxis, nPoints, out var fitError);
            if (!string.IsNullOrEmpty(fitError))
            {
                errorMessage = TranslateHelper.Translate(fitError, true, false);
                returnCommand = command.ToReturnCommand(false);
                return;
            }
            if (toolPoints.Count > 0)
            {
                var transform = nPointTool.Result.Transform;
                //通过矩阵把机械坐标转换为像素坐标
                transform.Invert();
                // Only non-ignored tool points are mapped, each into a new PointData carrying its
                // own R, so the angle rewrite in fixAngle never touches the caller's toolPoints.
                var pointList = new Dictionary<int, PointData>();
                foreach (var keyValue in toolPoints)
                {
                    if (!keyValue.Value.NeedIgnore)
                    {
                        double x, y;
                        transform.Transform(keyValue.Value.X, keyValue.Value.Y, out x, out y);
                        var a = new PointData();
                        a.X = x;
                        a.Y = y;
                        a.R = keyValue.Value.R;
                        pointList.Add(keyValue.Key, a);
                    }
                }
                // The entry with the smallest key is the reference: its angle anchors fixAngle,
                // and its position is subtracted to give the tool offset. Three usable points are
                // guaranteed here, so it is never the default.
                var firstPointData = pointList.OrderBy(x => x.Key).FirstOrDefault();
                PointData toolPoint = new PointData();
                // Least-squares mode leaves rotationMode at CCW.
                if (toolMode == ToolCalculateModelConstants.LeastSquares)
                {
                    //最小二乘只拟合圆心
                    toolPoint = CircleCenterCal(ToolCalculateModelConstants.LeastSquares, pointList);
                }
                else
                {
                    //第一步:先用最小二乘法找到大概的圆心
                    PointData pLS = CircleCenterCal(ToolCalculateModelConstants.LeastSquares, pointList);
                    //第二步：非最小二乘法求出逆时针，顺时针两组圆心
                    PointData p1 = CircleCenterCal(toolMode, pointList);
                    // The same pairwise centers are solved twice, once with the angles as given
                    // and once mirrored, because the turn direction decides which side of each
                    // chord a center lies on.
                    fixAngle();
                    PointData p3 = CircleCenterCal(toolMode, pointList);
                    //第三步：两组圆心取距离最小二乘求出来的圆心近的一个
                    if (Math.Sqrt(Math.Pow(p1.X - pLS.X, 2) + Math.Pow(p1.Y - pLS.Y, 2)) < Math.Sqrt(Math.Pow(p3.X - pLS.X, 2) + Math.Pow(p3.Y - pLS.Y, 2)))
                    {
                        toolPoint = p1;
                        rotationMode = RotatingModeConstants.CCW;
                    }
                    else
                    {
                        toolPoint = p3;
                        rotationMode = RotatingModeConstants.CW;
                    }
                    //将除了第一个机械设置为0时的旋转角度，改为第一个加机械设置的旋转角度-自己旋转角度
                    void fixAngle()
                    {
                        foreach (var item in pointList)
                        {
                            if (item.Key != firstPointData.Key)
                            {
                                // Example: first R 10 and R 40 become -20, so a +30° turn becomes
                                // -30°. It runs once, so p1 sees the original angles and p3 the
                                // mirrored ones.
                                item.Value.R = 2 * firstPointData.Value.R - item.Value.R;
                            }
                        }
                    }
                }
                centerX = toolPoint.X;
                centerY = toolPoint.Y;
                // The tool offset is the center minus the first tool point, both in the frame
                // produced by the inverted transform; compensation is then added unchanged.
                toolX = toolPoint.X - firstPointData.Value.X;
                toolY = toolPoint.Y - firstPointData.Value.Y;
                if (needCompensation)
                {
                    toolX += compensationX;
                    toolY += compensationY;
                }
                // Uses the same filter and key order as CalibrateNPointTool, so entry i matches
                // SrcPoints[i].
                var sortDicValue = nPoints.Where(x => !x.Value.NeedIgnore).OrderBy(x => x.Key).Select(x => x.Value).ToList();
                for (int i = 0; i < nPointTool.Parameter.SrcPoints.Count; i++)
                {
                    var robotX = sortDicValue[i].RobotX;
                    var robotY = sortDicValue[i].RobotY;
                    // Each robot target is moved by the tool offset: robot (50,20) with offset
                    // (3,-1) becomes (47,21).
                    nPointTool.Parameter.DstPoints[i].X = robotX - toolX;
                    nPointTool.Parameter.DstPoints[i].Y = robotY - toolY;
                }
                // The second fit's error replaces errorMessage only when it is non-empty;
                // errorMessage is still empty here because earlier fit errors returned.
                nPointTool.Calibrate(inputImage, out var err);
                if (!string.IsNullOrEmpty(err))
                {
                    errorMessage = TranslateHelper.Translate(err, true, false);
                }
            }
            returnCommand = command.ToReturnCommand(string.IsNullOrWhiteSpace(errorMessage));
        }

        public void CalibNPointEnd(ICalibCommand command, ICheckerboardData checkerboard, ICalibData calibData,
            IVPImage image, bool needDistortionCorrection, ToolCalculateModelConstants toolMode, bool needCompensation, double compensationX, double compensationY,
            Dictionary<int, PointPair> nPoints, Dictionary<int, PointData> toolPoints, bool singleAxis,
            out double centerX, out double centerY, out double toolX, out double toolY, out RotatingModeConstants rotationMode, out string returnCommand,
            out string errorMessage)
        {
            // Takes the N-point data from calibData.NPoint and the board from the separate
            // checkerboard argument; mismatched types become null through as.
            CalibNPointEnd(command as CalibCommand, checkerboard as CheckerboardData, calibData.NPoint as NPointData,
                image, needDistortionCorrection, toolMode, needCompensation, compensationX, compensationY, nPoints, toolPoints, singleAxis,
                out centerX, out centerY, out toolX, out toolY, out rotationMode, out returnCommand, out errorMessage);
        }

        /// <summary>
        /// Rebuilds the source and target lists from the non-ignored pairs in key order and refits.
        /// The Calibrate error text is passed back in error.
        /// </summary>
        private void CalibrateNPointTool(IVPImage image, NPointData nPoint, bool singleAxis, Dictionary<int, PointPair> nPoints, out string error)
        {
            var sortDicValue = nPoints.Where(x => !x.Value.NeedIgnore).OrderBy(x => x.Key).Select(x => x.Value)
                .ToList();
            // SrcPoints and DstPoints are cleared together so the rebuilt lists stay index-paired.
            if (nPoint.Parameter.SrcPoints.Count > 0)
            {
                nPoint.Parameter.SrcPoints.Clear();
                nPoint.Parameter.DstPoints.Clear();
            }
            foreach (var value in sortDicValue)
            {
                if (!value.NeedIgnore)
                {
                    nPoint.Parameter.SrcPoints.Add(new VPPoint(value.ImageX, value.ImageY));
                    nPoint.Parameter.DstPoints.Add(new VPPoint(value.RobotX, value.RobotY));
                }
            }
            nPoint.Calibrate(image, out error);
        }
        #endregion
        private string Translate(string key)
        {
            // Keys are looked up under the Atom.Calibration. prefix.
            return TranslateHelper.Translate("Atom.Calibration." + key, true, false);
        }
    }
}
