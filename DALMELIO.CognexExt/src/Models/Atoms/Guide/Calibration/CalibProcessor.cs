/*
 * Turns image and robot data from a hand-eye calibration sequence into VisionPro calibrations and
 * a rotation center. CalibCheckerboard calibrates a checkerboard tool on one image. Each
 * CalibNPoint step calibrates a copy of those checkerboard settings on its own image, maps a point
 * into the first step's calibrated frame and mirrors robot values as the command asks.
 * CalibNPointEnd then fits the N-point tool from the collected pairs, finds the rotation center
 * from the rotation points and shifts the robot side by the resulting tool offset. The overloads
 * taking DALMELIO.Core interfaces unwrap tools and images, call the VisionPro overloads and
 * convert the record back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.Calibration
{
    /// <summary>
    /// Instance state is limited to _fitCircleTool. The public methods change the tool objects
    /// passed to them in place.
    /// </summary>
    public class CalibProcessor : ICalibProcessor
    {
        /// <summary>
        /// Calculates the coordinates of the center point and tool point of a circle based on two known points (PointData objects),
        /// the rotation angle (in degrees), and assigns them to the provided center and tool PointData objects.
        /// </summary>
        /// <param name="p1">First known point</param>
        /// <param name="p2">Second known point</param>
        /// <param name="center">Output parameter: the calculated center point</param>
        /// <param name="toolPoint">Output parameter: the calculated tool point</param>
        private void TwoPointsCalculateCircle(PointData p1, PointData p2, out PointData center, out PointData toolPoint)
        {
            // The chord between the two positions spans the turn e = p2.R - p1.R in radians, so
            // the radius follows from chord = 2·radius·sin(e/2). A negative turn gives a negative
            // radius, which moves the center to the other side of the chord. With equal R and
            // distinct positions, Sin(0) is zero and the center is not a finite number.
            double a = p1.X;
            double b = p1.Y;
            double c = p2.X;
            double d = p2.Y;

            // If the two points are the same, there is no rotation, and the center is the point itself.
            if (a == c && b == d)
            {
                // The center equals p1, so the tool offset comes out as (0, 0). Returning here
                // keeps the zero distance g out of the divisions below.
                center = new PointData { X = a, Y = b, R = 0 };
                toolPoint = new PointData();
                toolPoint.X = center.X - a;
                toolPoint.Y = center.Y - b;
                toolPoint.R = 0;
                return;
            }

            // Compute the angular difference in radians
            double e = ((-p1.R + p2.R) * Math.PI / 180);

            // Distance between the two points
            double g = Math.Sqrt(Math.Pow(a - c, 2) + Math.Pow(b - d, 2));

            // Radius of the rotation circle
            double i = g / (2 * Math.Sin(e / 2));

            // Point on the line through both points at the radius distance from the first point
            double o = (1 - i / g) * a + i / g * c;
            // (o, p) lies on the line through both points at signed distance i from p1. The vector
            // from p1 to (o, p) is what gets rotated next.
            double p = (1 - i / g) * b + i / g * d;

            // Theoretical rotation center
            double r_match = Math.Cos(Math.PI / 2 - e / 2) * (o - a) - Math.Sin(Math.PI / 2 - e / 2) * (p - b) + a;
            // Rotating that vector about p1 by π/2 - e/2, the base angle of the isosceles triangle
            // p1-center-p2, lands on the center, which lies at distance |i| from both points.
            double s_match = Math.Cos(Math.PI / 2 - e / 2) * (p - b) + Math.Sin(Math.PI / 2 - e / 2) * (o - a) + b;

            // Example: p1 = (10, 0, R 0) and p2 = (0, 10, R 90) give e = π/2, g ≈ 14.142 and i =
            // 10. Then (o, p) ≈ (2.929, 7.071), and rotating (-7.071, 7.071) by π/4 about p1 gives
            // the center (0, 0).
            center = new PointData();
            center.X = r_match;
            center.Y = s_match;
            center.R = 0;

            // The tool point is the offset from p1 to the center, which is (-10, 0) in the example
            // above. R of both outputs stays 0.
            toolPoint = new PointData();
            toolPoint.X = r_match - a;
            toolPoint.Y = s_match - b;
            toolPoint.R = 0;
        }

        /// <summary>
        /// Calculates the circle center point based on the specified tool calculation mode and the given dictionary of tool points.
        /// </summary>
        /// <param name="toolMode">The calculation mode for the tool</param>
        /// <param name="toolPointsDic">A dictionary of tool points, where the key is the point index and the value is the PointData</param>
        /// <returns>The calculated circle center point</returns>
        private PointData CircleCenterCal(ToolCalculateModelConstants toolMode, Dictionary<int, PointData> toolPointsDic)
        {
            // Any failure in either branch is rethrown as one translated message, and the original
            // exception is dropped.
            PointData center = new PointData();
            try
            {
                // If the mode is "Multi-Circle" (enum value 0)
                if ((toolMode) == ToolCalculateModelConstants.MultiCircle)
                {
                    // _fitCircleTool keeps its points from earlier calls, so it is emptied first;
                    // otherwise old points would join this fit.
                    while (_fitCircleTool.RunParams.NumPoints > 0)
                    {
                        _fitCircleTool.RunParams.DeletePoint(0);
                    }
                    // Only X and Y of every entry are added. Keys, R and NeedIgnore play no part
                    // here.
                    foreach (PointData pt in toolPointsDic.Values)
                    {
                        _fitCircleTool.RunParams.AddPoint(pt.X, pt.Y);
                    }
                    // A blank 100 x 100 grey image is set as the tool's input before Run; the
                    // fitted circle comes from the points added above.
                    Cognex.VisionPro.CogImage8Grey cogImage = new Cognex.VisionPro.CogImage8Grey();
                    cogImage.Allocate(100, 100);
                    _fitCircleTool.InputImage = cogImage;

                    _fitCircleTool.Run();
                    // The center is in the same coordinate space as the added points. R of the
                    // result is not set.
                    center.X = _fitCircleTool.Result.GetCircle().CenterX;
                    center.Y = _fitCircleTool.Result.GetCircle().CenterY;
                }
                else
                {
                    // For modes other than "Multi-Circle"
                    List<PointData> points = new List<PointData>();
                    // Every unordered pair is used once, so n points give n(n-1)/2 candidate
                    // centers; for example, 4 points give 6.
                    List<PointData> toolPoints = toolPointsDic.Values.ToList();
                    for (int i = 0; i < toolPoints.Count; i++)
                    {
                        // For each pair of points, calculate an intermediate center and add it to the points list
                        for (int j = i + 1; j < toolPoints.Count; j++)
                        {
                            PointData tempCenter;
                            PointData tempToolPoint;
                            // The tool point from each pair is discarded; only the pair's center
                            // is collected.
                            TwoPointsCalculateCircle(toolPoints[i], toolPoints[j], out tempCenter, out tempToolPoint);
                            points.Add(tempCenter);
                        }
                    }
                    // Use a central arithmetic function to calculate the final center point
                    center = CenterArithmetic(points);
                }
            }
            catch
            {
                throw new Exception(Translate("CalculateCircleCenterFailed"));
            }
            return center; // Return the calculated center
        }

        /// <summary>
        /// Calculates the mean (average) point from a list of PointData objects.
        /// </summary>
        /// <param name="pp">List of points</param>
        /// <returns>The mean point</returns>
        private PointData Mean(List<PointData> pp)
        {
            // Each coordinate is divided by Count as it is added, so (2, 4) and (4, 8) give (1, 2)
            // + (2, 4) = (3, 6). An empty list returns the new PointData untouched, and R is never
            // averaged.
            PointData mean = new PointData();
            for (int i = 0; i < pp.Count; i++)
            {
                mean.X += pp[i].X / pp.Count;
                mean.Y += pp[i].Y / pp.Count;
            }
            return mean;
        }

        /// <summary>
        /// Central arithmetic function.
        /// </summary>
        /// <param name="pp">Input point list</param>
        /// <returns>The central point</returns>
        private PointData CenterArithmetic(List<PointData> pp)
        {
            // Filter out points with invalid data
            List<PointData> ppList = pp.Where(x => !double.IsNaN(x.X) && !double.IsNaN(x.Y)).ToList();
            // Example: 6 candidate centers with one NaN leave 5, which pass through both filters.
            // If 3 valid ones remain, they are averaged without filtering.
            if (ppList.Count > 3)
            {
                // 3-sigma principle filtering; filters based on Euclidean distance
                List<PointData> outList1 = StandardDeviation3Sigma(ppList);
                // Use IQR to supplement any missing filtering
                List<PointData> outList2 = NormIQR(outList1);
                // Return the centroid of the remaining points
                return Mean(outList2);
            }
            else if (ppList.Count > 0)
            {
                // If there are few points (3 or fewer), return the average directly
                return Mean(ppList);
            }
            else
            {
                // Return an empty point if no valid points remain
                return new PointData();
            }
        }

        /// <summary>
        /// Filters the input points using the 3-sigma principle: points whose Euclidean distance to the centroid falls outside [mean - 3σ, mean + 3σ] are removed.
        /// </summary>
        /// <param name="pp">Input point list</param>
        /// <returns>The filtered list of points</returns>
        private List<PointData> StandardDeviation3Sigma(List<PointData> pp)
        {
            List<PointData> finalPoints = new List<PointData>();
            // The centroid, the mean distance and σ are all taken over pp itself, so the band and
            // the tested distances share one reference.
            double std = DistanceStd(pp);   // Standard deviation of Euclidean distances
            double mean = DistanceMean(pp);   // Mean of Euclidean distances
            PointData center = Mean(pp);
            for (int i = 0; i < pp.Count; i++)
            {
                double distance = Math.Sqrt(Math.Pow(pp[i].X - center.X, 2) + Math.Pow(pp[i].Y - center.Y, 2));
                // Distances are never negative, so the lower bound removes points only when it is
                // above zero. Example: distances 2, 2, 2, 10 give mean 4, σ ≈ 3.46 and a band of
                // about [-6.4, 14.4], so all four points stay.
                if (distance <= mean + 3 * std && distance >= mean - 3 * std)
                {
                    finalPoints.Add(pp[i]);
                }
            }
            return finalPoints;
        }

        /// <summary>
        /// Filters out outlier points using the Interquartile Range (IQR) method.
        /// </summary>
        /// <param name="pp">Input point list</param>
        /// <returns>The filtered list of points</returns>
        private List<PointData> NormIQR(List<PointData> pp)
        {
            // Works on a copy, so the caller's list keeps its order. The sort, the quartiles and
            // the filter all measure from the centroid of the incoming points.
            List<PointData> newPoints = new List<PointData>(pp);
            List<PointData> finalPoints = new List<PointData>();
            PointData mean = Mean(newPoints);

            // Sort the points based on their Euclidean distance from the centroid
            newPoints.Sort((a, b) =>
            {
                // Orders points by ascending distance from the centroid. Equal distances compare
                // as 0, so their relative order is not fixed.
                double X1 = Math.Sqrt(Math.Pow(a.X - mean.X, 2) + Math.Pow(a.Y - mean.Y, 2));
                double X2 = Math.Sqrt(Math.Pow(b.X - mean.X, 2) + Math.Pow(b.Y - mean.Y, 2));
                if (X1 == X2)
                {
                    return 0;
                }
                if (X1 > X2)
                {
                    return 1;
                }
                return -1;
            });

            // The IQR algorithm is typically applied to univariate data; here,
            // the Euclidean distances from the centroid serve as a univariate indicator
            double Q1position = SelectIndex(0.25, newPoints, mean);
            double Q3position = SelectIndex(0.75, newPoints, mean);
            // Q1 and Q3 are distances, not indices. Example: quartile distances 1.0 and 2.0 give
            // an IQR of 1.0 and keep points whose distance lies between -0.5 and 3.5.
            double iQR = Q3position - Q1position;

            // Filter out points that lie significantly outside the interquartile range
            for (int i = 0; i < newPoints.Count; i++)
            {
                double temp = Math.Sqrt(Math.Pow(newPoints[i].X - mean.X, 2) + Math.Pow(newPoints[i].Y - mean.Y, 2));
                // Both bounds are inclusive. The output keeps ascending distance order.
                if (temp >= Q1position - 1.5 * iQR && temp <= Q3position + 1.5 * iQR)
                {
                    finalPoints.Add(newPoints[i]);
                }
            }
            return finalPoints;
        }

        /// <summary>
        /// Selects two points around the desired percentile from a sorted list of PointData and returns a weighted average.
        /// </summary>
        /// <param name="d">Percentage between 0 and 1</param>
        /// <param name="vp">Sorted list of points</param>
        /// <param name="mean">The mean point (centroid)</param>
        /// <returns>The interpolated value based on the percentile</returns>
        private double SelectIndex(double d, List<PointData> vp, PointData mean)
        {
            // Scales the fraction to a position in the list; for example, 0.25 with 5 points gives
            // 1.25.
            d *= vp.Count;
            int a, b;
            int floor = (int)Math.Floor(d);
            int ceiling = (int)Math.Ceiling(d);
            int round = (int)Math.Round(d, MidpointRounding.AwayFromZero);
            // When the fractional part is below 0.5, the floor is the nearer index and becomes a;
            // otherwise the ceiling does. For 5 points, 1.25 gives a = 1, b = 2 and 3.75 gives a =
            // 4, b = 3. A whole position such as 1.0 sets a = b = 1.
            if (floor == round)
            {
                a = floor;
                b = ceiling;
            }
            else
            {
                a = ceiling;
                b = floor;
            }

            // With a single point, either quartile yields an index of 1, which is past the end, so
            // both indices are pinned to 0.
            if (vp.Count == 1)
            {
                a = 0;
                b = 0;
            }

            // Distances are recomputed from the centroid, so vp must be sorted by that same
            // distance for these positions to act as quartiles.
            double a1 = Math.Sqrt(Math.Pow(vp[a].X - mean.X, 2) + Math.Pow(vp[a].Y - mean.Y, 2));
            double b1 = Math.Sqrt(Math.Pow(vp[b].X - mean.X, 2) + Math.Pow(vp[b].Y - mean.Y, 2));
            // The nearer index always weighs 0.75 and the other 0.25, whatever the fractional part
            // is. When a = b, the result is that one distance.
            return a1 * 0.75 + b1 * 0.25;
        }

        /// <summary>
        /// Computes the standard deviation of the Euclidean distances from the centroid for a given set of points.
        /// </summary>
        /// <param name="pp">Input point list</param>
        /// <returns>The standard deviation of Euclidean distances</returns>
        private double DistanceStd(List<PointData> pp)
        {
            // Recomputes the centroid and the mean distance itself rather than taking them from
            // the caller.
            double distanceMean = DistanceMean(pp);
            PointData center = Mean(pp);
            double sum = 0;
            for (int i = 0; i < pp.Count; i++)
            {
                // Population form: each squared deviation is divided by Count, not Count - 1.
                // Distances 2, 2, 2, 10 around a mean of 4 give 12 and σ ≈ 3.46.
                sum += Math.Pow(Math.Sqrt(Math.Pow(pp[i].X - center.X, 2) + Math.Pow(pp[i].Y - center.Y, 2)) - distanceMean, 2) / pp.Count;
            }
            return Math.Sqrt(sum);
        }

        /// <summary>
        /// Computes the mean Euclidean distance from the centroid for a given set of points.
        /// </summary>
        /// <param name="pp">Input point list</param>
        /// <returns>The mean Euclidean distance</returns>
        private double DistanceMean(List<PointData> pp)
        {
            double distanceMean = 0;
            PointData mean = Mean(pp);
            for (int i = 0; i < pp.Count; i++)
            {
                // Each distance is divided by Count as it is added, so an empty list returns 0.
                distanceMean += Math.Sqrt(Math.Pow(pp[i].X - mean.X, 2) + Math.Pow(pp[i].Y - mean.Y, 2)) / pp.Count;
            }
            return distanceMean;
        }

        /// <summary>
        /// Builds a new checkerboard tool that carries only the calibration settings listed below
        /// from checkboard. Its calibration image, its calibration result and RunParams are not
        /// carried over.
        /// </summary>
        private Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool CopyCheckerboardTool(Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool checkboard)
        {
            Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool tool = new Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool();

            // These flags decide what CreateCurrentRecord returns for the copy; CalibNPoint takes
            // SubRecords[1] of that record.
            tool.CurrentRecordEnable = Cognex.VisionPro.CalibFix.CogCalibCheckerboardCurrentRecordConstants.Diagnostics |
                Cognex.VisionPro.CalibFix.CogCalibCheckerboardCurrentRecordConstants.DistortionMap |
Cognex.VisionPro.CalibFix.CogCalibCheckerboardCurrentRecordConstants.CalibratedImageWithGraphics |
Cognex.VisionPro.CalibFix.CogCalibCheckerboardCurrentRecordConstants.UncalibratedImageWithGraphics |
Cognex.VisionPro.CalibFix.CogCalibCheckerboardCurrentRecordConstants.InputImage |
Cognex.VisionPro.CalibFix.CogCalibCheckerboardCurrentRecordConstants.CalibrationCheckerboard;

            tool.Calibration.ComputationMode = checkboard.Calibration.ComputationMode;
            tool.Calibration.FeatureFinder = checkboard.Calibration.FeatureFinder;
            tool.Calibration.FiducialMark = checkboard.Calibration.FiducialMark;
            tool.Calibration.PhysicalTileSizeX = checkboard.Calibration.PhysicalTileSizeX;
            tool.Calibration.PhysicalTileSizeY = checkboard.Calibration.PhysicalTileSizeY;
            tool.Calibration.DataMatrixTimeoutEnabled = checkboard.Calibration.DataMatrixTimeoutEnabled;
            tool.Calibration.DataMatrixTimeout = checkboard.Calibration.DataMatrixTimeout;
            
            return tool;
        }

        /// <summary>
        /// Calibrates the given checkerboard tool in place on one image and reports success through
        /// the return command. Calibration exceptions become errorMessage instead of propagating.
        /// </summary>
        public void CalibCheckerboard(
            DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibCommand command,
            Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool checkerboardTool,
            Cognex.VisionPro.ICogImage inputImage,
            out Cognex.VisionPro.ICogRecord record,
            out string returnCommand,
            out string errorMessage)
        {
            // A wrong command skips calibration; the record then only wraps the input image.
            if (!command.IsCheckerboardCommand)
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("CommandError");
                record = new Cognex.VisionPro.Implementation.CogRecord("", typeof(Cognex.VisionPro.ICogImage), Cognex.VisionPro.CogRecordUsageConstants.Input | Cognex.VisionPro.CogRecordUsageConstants.Result, false, inputImage, string.Empty);
                returnCommand = command.ToReturnCommand(false);
                return;
            }

            errorMessage = string.Empty;
            // The image and the space name are set on the passed tool, so they persist on it after
            // the call.
            checkerboardTool.Calibration.CalibrationImage = inputImage;
            checkerboardTool.RunParams.CalibratedSpaceName = "Checkerboard Calibration";
            try
            {
                checkerboardTool.Calibration.Calibrate();
            }
            catch (Exception ex)
            {
                errorMessage = Translate("CalibFailed") + ":" + ex.Message;
            }
            // The record is built whether or not Calibrate threw, so it also reflects the tool's
            // state after a failure.
            record = checkerboardTool.CreateCurrentRecord().SubRecords[1];
            // Success is decided only by errorMessage being empty or whitespace.
            returnCommand = command.ToReturnCommand(string.IsNullOrWhiteSpace(errorMessage));
        }

        /// <summary>
        /// Adapts the DALMELIO.Core types: it takes the tool from the CheckerboardData, converts
        /// the image through ICogService, runs the VisionPro overload and converts the record back.
        /// </summary>
        public void CalibCheckerboard(
            DALMELIO.Core.HandEye.ICalibCommand command,
            DALMELIO.Core.HandEye.ICalibData calibData,
            DALMELIO.Core.IVPImage image,
            out DALMELIO.Core.IVPRecord record,
            out string returnCommand,
            out string errorMessage)
        {
            var checkerboardTool = (calibData.Checkerboard as CheckerboardData).Tool;
            var inputImage = ServiceManager.Instance.GetService<ICogService>().VPImageToICogImage(image).Control as ICogImage;
            ICogRecord cogRecord;

            CalibCheckerboard(command as DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibCommand, checkerboardTool, inputImage, out cogRecord, out returnCommand, out errorMessage);

            record = new ICogRecordContainer(cogRecord).ToVPRecord();
        }

        /// <summary>
        /// Handles one N-point step. It calibrates a copy of the current checkerboard settings on
        /// this step's image, parses the robot position from the command and computes pixel and
        /// calibrated coordinates tied to the first step. Later points map through
        /// firstCheckerboardTool, which a point 1 call replaces via ref. Locking a null
        /// firstCheckerboardTool throws ArgumentNullException.
        /// </summary>
        public void CalibNPoint(
            DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibCommand command,
            ref Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool firstCheckerboardTool,
            Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool currentCheckerboardTool,
            Cognex.VisionPro.ICogImage inputImage,
            int translateCount,
            double firstImageX,
            double firstImageY,
            double firstRobotX,
            double firstRobotY,
            double firstRobotR,
            out double pixelX,
            out double pixelY,
            out double imageX,
            out double imageY,
            out double robotX,
            out double robotY,
            out double robotR,
            out Cognex.VisionPro.ICogRecord record,
            out string returnCommand,
            out string errorMessage)
        {
            // A wrong command returns before any calibration, with NaN in every numeric output.
            if (!command.IsNPointCommand)
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("CommandError");
                record = new Cognex.VisionPro.Implementation.CogRecord("", typeof(Cognex.VisionPro.ICogImage), Cognex.VisionPro.CogRecordUsageConstants.Input | Cognex.VisionPro.CogRecordUsageConstants.Result, false, inputImage, string.Empty);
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
            // Each step gets its own tool and calibration result. For point 1, this copy becomes
            // firstCheckerboardTool.
            var nPointCheckerboardTool = CopyCheckerboardTool(currentCheckerboardTool);

            nPointCheckerboardTool.Calibration.CalibrationImage = inputImage;

            try
            {
                nPointCheckerboardTool.Calibration.Calibrate();
            }
            catch (Exception ex)
            {
                // A failure ends the step before the command is parsed, so the robot outputs stay
                // NaN and firstCheckerboardTool is not replaced.
                errorMessage = Translate("CalibFailed") + ":" + ex.Message;
                record = nPointCheckerboardTool.CreateCurrentRecord().SubRecords[1];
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

            record = nPointCheckerboardTool.CreateCurrentRecord().SubRecords[1];

            // Parse uses the invariant culture and is outside the try block. Non-numeric command
            // fields throw to the caller.
            int pointIndex = int.Parse(command.P, CultureInfo.InvariantCulture);
            double robotX_ = double.Parse(command.X, CultureInfo.InvariantCulture);
            double robotY_ = double.Parse(command.Y, CultureInfo.InvariantCulture);
            double robotR_ = double.Parse(command.R, CultureInfo.InvariantCulture);

            // The outputs start as the parsed values; mirroring below may replace X, Y or R.
            robotX = robotX_;
            robotY = robotY_;
            robotR = robotR_;

            if (pointIndex==1)
            {
                // Width and Height are integers, so this is integer division. A 2448 x 2048 image
                // gives pixel (1224, 1024), and a width of 2449 would also give 1224.
                pixelX = nPointCheckerboardTool.Calibration.CalibrationImage.Width / 2;
                pixelY = nPointCheckerboardTool.Calibration.CalibrationImage.Height / 2;
                // From here on, later steps map through this tool.
                firstCheckerboardTool = nPointCheckerboardTool;
                // InvertBase of the calibrated-to-uncalibrated transform maps the pixel into
                // calibrated space, giving the calibrated coordinates of the image center.
                nPointCheckerboardTool.Calibration.GetComputedUncalibratedFromCalibratedTransform().InvertBase().MapPoint(pixelX, pixelY, out imageX, out imageY);
            }
            else
            {
                // Points 2 to translateCount may have X and Y reflected about the first robot
                // position; later points may only have R reflected. Example: firstRobotX 100 and X
                // 110 give 90, and firstRobotR 0 and R 5 give -5.
                if (pointIndex <= translateCount)
                {
                    if (command.NeedMirrorX)
                    {
                        robotX = 2 * firstRobotX - robotX_;
                    }
                    if (command.NeedMirrorY)
                    {
                        robotY = 2 * firstRobotY - robotY_;
                    }
                }
                else
                {
                    if (command.NeedMirrorR)
                    {
                        robotR = 2 * firstRobotR - robotR_;
                    }
                }
                // The caller's first-step calibrated point is mapped into this image's pixels with
                // this step's calibration. That pixel is then mapped back into calibrated space
                // with the first step's calibration.
                nPointCheckerboardTool.Calibration.GetComputedUncalibratedFromCalibratedTransform().MapPoint(firstImageX, firstImageY, out pixelX, out pixelY);
                // The lock serialises use of the shared first tool with any other code that locks
                // the same object.
                lock (firstCheckerboardTool)
                {
                    firstCheckerboardTool.Calibration.GetComputedUncalibratedFromCalibratedTransform().InvertBase().MapPoint(pixelX, pixelY, out imageX, out imageY);
                }
            }

            // errorMessage is still empty here, so reaching this line always reports success.
            returnCommand = command.ToReturnCommand(string.IsNullOrWhiteSpace(errorMessage));
        }

        /// <summary>
        /// Unwraps both checkerboard tools and the image, runs the VisionPro overload, and then
        /// stores the possibly replaced first tool back with SetTool. This way a point 1 call
        /// updates the caller's firstCheckerboardData.
        /// </summary>
        public void CalibNPoint(
            DALMELIO.Core.HandEye.ICalibCommand command,
            ref DALMELIO.Core.HandEye.ICheckerboardData firstCheckerboardData,
            DALMELIO.Core.HandEye.ICalibData calibData,
            DALMELIO.Core.IVPImage image,
            int translateCount,
            double firstImageX,
            double firstImageY,
            double firstRobotX,
            double firstRobotY,
            double firstRobotR,
            out double pixelX,
            out double pixelY,
            out double imageX,
            out double imageY,
            out double robotX,
            out double robotY,
            out double robotR,
            out DALMELIO.Core.IVPRecord record,
            out string returnCommand,
            out string errorMessage)
        {
            var firstCheckerboardTool = (firstCheckerboardData as CheckerboardData).Tool;
            var secondCheckerboardTool = (calibData.Checkerboard as CheckerboardData).Tool;
            var inputImage = ServiceManager.Instance.GetService<ICogService>().VPImageToICogImage(image).Control as ICogImage;
            ICogRecord cogRecord;

            CalibNPoint(command as DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibCommand,
                ref firstCheckerboardTool,
                secondCheckerboardTool,
                inputImage,
                translateCount,
                firstImageX,
                firstImageY,
                firstRobotX,
                firstRobotY,
                firstRobotR,
                out pixelX,
                out pixelY,
                out imageX,
                out imageY,
                out robotX,
                out robotY,
                out robotR,
                out cogRecord,
                out returnCommand,
                out errorMessage);

            (firstCheckerboardData as CheckerboardData).SetTool(firstCheckerboardTool);

            // The record comes from the step's copied tool, converted into the IVPRecord form.
            record = new ICogRecordContainer(cogRecord).ToVPRecord();
        }

        /// <summary>
        /// Finishes the sequence. It checks the command and the point counts, then calibrates the
        /// N-point tool from the image and robot pairs. When rotation points exist, it finds the
        /// rotation center, derives the tool offset and recalibrates with the robot positions
        /// shifted by that offset. Finally it sets the calibration image.
        /// </summary>
        public void CalibNPointEnd(
            DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibCommand command,
            Cognex.VisionPro.CalibFix.CogCalibCheckerboardTool checkerboardTool,
            Cognex.VisionPro.CalibFix.CogCalibNPointToNPointTool nPointTool,
            Cognex.VisionPro.ICogImage inputImage,
            bool needDistortionCorrection,
            ToolCalculateModelConstants toolMode,
            bool needCompensation,
            double compensationX,
            double compensationY,
            Dictionary<int, PointPair> nPoints,
            Dictionary<int, PointData> toolPoints,
            bool singleAxis,
            out double centerX,
            out double centerY,
            out double toolX,
            out double toolY,
            out RotatingModeConstants rotationMode,
            out string returnCommand,
            out string errorMessage)
        {

            // These defaults hold for every early return: NaN center and tool values, and
            // CounterRotating.
            errorMessage = string.Empty;
            centerX = double.NaN;
            centerY = double.NaN;
            toolX = double.NaN;
            toolY = double.NaN;
            rotationMode = RotatingModeConstants.CounterRotating;

            // Only the control code HNME is accepted.
            if (command.Control != "HNME")
            {
                errorMessage = Translate("CalibFailed") + ":" + Translate("CommandError");
                returnCommand = command.ToReturnCommand(false);

                return;
            }

            // At least 3 non-ignored pairs are needed. Rotation points are optional, but when any
            // are given, at least 3 of them must also be non-ignored.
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

            // This first calibration supplies the mapping used to convert the rotation points.
            CalibrateNPointTool(nPointTool, singleAxis, nPoints);

            if (toolPoints.Count > 0)
            {
                // The cast throws InvalidCastException unless the computed transform is a
                // CogTransform2DLinear.
                var linear = (Cognex.VisionPro.CogTransform2DLinear)nPointTool.Calibration.GetComputedUncalibratedFromCalibratedTransform();

                var toolPointsPixel = new Dictionary<int, PointData>();
                foreach (var item in toolPoints)
                {
                    if (!item.Value.NeedIgnore)
                    {
                        // Inverting the calibrated-to-uncalibrated transform carries each point
                        // from image space into calibrated space. R is copied unchanged, and
                        // ignored points are left out.
                        linear.Invert().MapPoint(item.Value.X, item.Value.Y, out double X, out double Y);
                        var temp = new PointData();
                        temp.X = X;
                        temp.Y = Y;
                        temp.R = item.Value.R;
                        toolPointsPixel.Add(item.Key, temp);
                    }
                }

                // The point with the lowest key is the reference for both the tool offset and the
                // mirroring of R.
                var firstPair = toolPointsPixel.OrderBy(x => x.Key).FirstOrDefault();

                PointData center = new PointData();

                if (toolMode == ToolCalculateModelConstants.MultiCircle)
                {

                    center = CircleCenterCal(ToolCalculateModelConstants.MultiCircle, toolPointsPixel);

                }
                else
                {
                    // The circle fit ignores R, so its center serves as the reference for choosing
                    // between the two pairwise results below.
                    var multipleCenter = CircleCenterCal(ToolCalculateModelConstants.MultiCircle, toolPointsPixel);
                    var singleCenter = CircleCenterCal(toolMode, toolPointsPixel);


                    // Reflects R about the first point's R, so first R 0 and others 10 and 20
                    // become -10 and -20, which tests the opposite rotation direction. These are
                    // the new PointData objects made above, so toolPoints itself is not changed.
                    foreach (var item in toolPointsPixel)
                    {
                        if (item.Key != firstPair.Key)
                            item.Value.R = 2 * firstPair.Value.R - item.Value.R;
                    }

                    var singleCenter2 = CircleCenterCal(toolMode, toolPointsPixel);

                    // The pairwise center closer to the circle-fit center wins. A tie goes to
                    // singleCenter2 and Grind.
                    if (Math.Sqrt(Math.Pow(singleCenter.X - multipleCenter.X, 2) + Math.Pow(singleCenter.Y - multipleCenter.Y, 2)) <
                        Math.Sqrt(Math.Pow(singleCenter2.X - multipleCenter.X, 2) + Math.Pow(singleCenter2.Y - multipleCenter.Y, 2)))
                    {
                        center = singleCenter;
                        rotationMode = RotatingModeConstants.CounterRotating;
                    }
                    else
                    {
                        center = singleCenter2;
                        rotationMode = RotatingModeConstants.Grind;
                    }
                }

                centerX = center.X;
                centerY = center.Y;

                // The tool offset runs from the first rotation point to the center in calibrated
                // units. For example, center (5, 3) and first point (2, 1) give (3, 2) before
                // compensation is added.
                toolX = center.X - firstPair.Value.X;
                toolY = center.Y - firstPair.Value.Y;

                if (needCompensation)
                {
                    toolX += compensationX;
                    toolY += compensationY;
                }

                // Uses the same filter and order as CalibrateNPointTool, so index i matches the
                // i-th pair added there.
                var nPointPair = nPoints.Where(x => !x.Value.NeedIgnore).OrderBy(x => x.Key).Select(x => x.Value).ToList();
                for (int i = 0; i < nPointTool.Calibration.NumPoints; i++)
                {
                    var robotX = nPointPair[i].RobotX;
                    var robotY = nPointPair[i].RobotY;

                    // Only the calibrated side changes: each robot position is shifted by the tool
                    // offset, and Calibrate then refits the mapping.
                    nPointTool.Calibration.SetRawCalibratedPoint(i, robotX - toolX, robotY - toolY);
                }
                nPointTool.Calibration.Calibrate();
            }

            // With correction, the checkerboard tool runs on the input image and its output
            // becomes the N-point calibration image.
            if (needDistortionCorrection)
            {
                checkerboardTool.InputImage = inputImage;
                checkerboardTool.Run();
                nPointTool.CalibrationImage = checkerboardTool.OutputImage;
            }
            else
            {
                nPointTool.CalibrationImage = inputImage;
            }
            nPointTool.RunParams.CalibratedSpaceName = "N-Point Calibration";
            // errorMessage is never set after the checks, so reaching this line reports success.
            // Exceptions from Calibrate or Run propagate to the caller.
            returnCommand = command.ToReturnCommand(string.IsNullOrWhiteSpace(errorMessage));
        }

        /// <summary>
        /// Unwraps the tools and the image and runs the VisionPro overload. It then feeds the
        /// N-point calibration image into the InputImage of the CalibData tool block, if there is
        /// one.
        /// </summary>
        public void CalibNPointEnd(DALMELIO.Core.HandEye.ICalibCommand command,
            DALMELIO.Core.HandEye.ICheckerboardData checkerboard,
            DALMELIO.Core.HandEye.ICalibData calibData,
            DALMELIO.Core.IVPImage image,
            bool needDistortionCorrection,
            ToolCalculateModelConstants toolMode,
            bool needCompensation,
            double compensationX,
            double compensationY,
            Dictionary<int, PointPair> nPoints,
            Dictionary<int, PointData> toolPoints,
            bool singleAxis,
            out double centerX,
            out double centerY,
            out double toolX,
            out double toolY,
            out RotatingModeConstants rotationMode,
            out string returnCommand,
            out string errorMessage)
        {

            var nPointTool = (calibData.NPoint as NPointData).Tool;
            var checkerboardTool = (checkerboard as CheckerboardData).Tool;
            var inputImage = ServiceManager.Instance.GetService<ICogService>().VPImageToICogImage(image).Control as ICogImage;

            CalibNPointEnd(command as DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye.CalibCommand,
                checkerboardTool,
                nPointTool,
                inputImage,
                needDistortionCorrection,
                toolMode,
                needCompensation,
                compensationX,
                compensationY,
                nPoints,
                toolPoints,
                singleAxis,
                out centerX,
                out centerY,
                out toolX,
                out toolY,
                out rotationMode,
                out returnCommand,
                out errorMessage);

            // This also runs after an early return, when nPointTool.CalibrationImage still holds
            // whatever image the tool had before the call.
            if (calibData is CalibData)
            {
                CogToolBlock toolBlock = (calibData as CalibData)?.ToolBlock;
                if (toolBlock != null)
                {
                    ((CogTrackedItemBase)toolBlock.Inputs["InputImage"]).Value = nPointTool.CalibrationImage;
                }
            }
        }

        /// <summary>
        /// Rebuilds the N-point calibration from scratch. It sets the degrees of freedom, replaces
        /// all point pairs with the non-ignored ones in key order and calibrates.
        /// </summary>
        private void CalibrateNPointTool(
            Cognex.VisionPro.CalibFix.CogCalibNPointToNPointTool nPointTool,
            bool singleAxis,
            Dictionary<int, PointPair> nPoints)
        {
            //如果需要单轴标定，它将计算模型设为 TX_TY_Theta，否则设为 TX_TY_SX_SY_Theta。
            if (singleAxis && nPointTool.Calibration.DOFsToCompute != Cognex.VisionPro.CalibFix.CogNPointToNPointDOFConstants.TX_TY_Theta)
            {
                nPointTool.Calibration.DOFsToCompute = Cognex.VisionPro.CalibFix.CogNPointToNPointDOFConstants.TX_TY_Theta;
            }
            else if (!singleAxis && nPointTool.Calibration.DOFsToCompute != Cognex.VisionPro.CalibFix.CogNPointToNPointDOFConstants.TX_TY_SX_SY_Theta)
            {
                nPointTool.Calibration.DOFsToCompute = Cognex.VisionPro.CalibFix.CogNPointToNPointDOFConstants.TX_TY_SX_SY_Theta;
            }

            // Key order fixes each pair's index, and CalibNPointEnd relies on that order when it
            // rewrites calibrated points by index.
            var nPointPair = nPoints.Where(x => !x.Value.NeedIgnore).OrderBy(x => x.Key).Select(x => x.Value).ToList();

            // Deleting index 0 until none remain clears the pairs left from earlier calls.
            while (nPointTool.Calibration.NumPoints > 0)
            {
                nPointTool.Calibration.DeletePointPair(0);
            }

            foreach (var item in nPointPair)
            {
                if (!item.NeedIgnore)
                {
                    nPointTool.Calibration.AddPointPair(item.ImageX, item.ImageY, item.RobotX, item.RobotY);
                }
            }

            nPointTool.Calibration.Calibrate();
            nPointTool.RunParams.CalibratedSpaceName = "N-Point Calibration";
        }

        private string Translate(string key)
        {
            // Every key is looked up under the Atom.Calibration. prefix, so CalibFailed becomes
            // Atom.Calibration.CalibFailed.
            return TranslateHelper.Translate("Atom.Calibration." + key, true, false);
        }

        /// <summary>
        /// Shared by every multi-circle fit on this instance; CircleCenterCal clears its points
        /// before each use.
        /// </summary>
        private Cognex.VisionPro.Caliper.CogFitCircleTool _fitCircleTool = new Cognex.VisionPro.Caliper.CogFitCircleTool();
    }
}
