/*
 * Builds two annotated display records that show how far hand-eye calibration points deviate from
 * their targets: one for translation and one for rotation. Each record starts as a black 8-bit
 * image the size of the calibration image, with a "Robot" space appended from the inverted pixel
 * transform. It is then given an image frame, X/Y axes with tick labels, and per-point circles and
 * arrows coloured green or red against a tolerance. UpdateDefaultValue should run before the
 * Create methods, because it derives the display ratio, axis intervals and rotate-arrow length
 * they read. Every graphic ID goes into one of four lists, so the Update methods can remove and
 * redraw only the point graphics or only the axis graphics of an existing record.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Image;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    public class DeviationAnalysisData : IDeviationAnalysisData
    {
        #region Variable

        /// <summary>
        /// Tick spacing of the axes, in robot units; UpdateDefaultValue replaces these defaults
        /// with values snapped to _intervals.
        /// </summary>
        public double TranslateAxisIntervalX { get; set; } = 1;
        public double TranslateAxisIntervalY { get; set; } = 1;
        public double RotateAxisIntervalX { get; set; } = 1;
        public double RotateAxisIntervalY { get; set; } = 1;

        /// <summary>
        /// Axes span 90% of the image, mapped into robot space, so they stay inside the image
        /// frame.
        /// </summary>
        public const double AxisLengthRatio = 0.9;
        public const double DefaultCircleRadiusToWidthRatio = 0.01;
        public const double DefaultFirstPointRotateLengthRatio = 0.05;

        /// <summary>
        /// Scale factors that turn tolerances and deviations into drawn lengths;
        /// TranslateDisplayRatio is set by UpdateDefaultValue, RotateDisplayRatio is only ever set
        /// from outside.
        /// </summary>
        public double TranslateDisplayRatio { get; set; } = 1;
        public double RotateDisplayRatio { get; set; } = 1;

        public const string RobotSpaceName = "Robot";

        /// <summary>
        /// Must stay in ascending order: UpdateDefaultValue takes the first entry that is not below
        /// the raw spacing.
        /// </summary>
        private double[] _intervals = new double[] {
             0.001,
             0.002,
             0.005,
             0.01,
             0.02,
             0.05,
             0.1,
             0.15,
             0.2,
             0.25,
             0.3,
             0.5,
             1,
             1.5,
             2,
             2.5,
             5,
             10,
             15,
             20,
             25,
             30,
             35,
             40,
             45,
             50,
             100,
        }; // Calibrating axis unit interval (mm)

        /// <summary>
        /// IDs of graphics added to records, split by record and by points versus axes, so each
        /// group can be removed on its own.
        /// </summary>
        private List<Guid> _translatePointGeometries = new List<Guid>();
        private List<Guid> _rotatePointGeometries = new List<Guid>();
        private List<Guid> _translateAxisGeometries = new List<Guid>();
        private List<Guid> _rotateAxisGeometries = new List<Guid>();

        #endregion

        #region Properties

        public ICalibData CalibData { get; set; }
        public ICalibOriginData OriginData { get; set; }
        public double TranslateRMS { get; set; }
        public double MaxTranslateDeviation { get; set; }
        public double TranslateTolerance { get; set; }
        public double RotateRMS { get; set; }
        public double MaxRotateDeviation { get; set; }
        public double RotateTolerance { get; set; }
        public double DefaultRotateLength { get; set; }
        public VisionLibMode VisionLibMode { get; set; }
        
        /// <summary>
        /// Resolved anew on each read: Cognex mode returns the ICogService, any other mode the
        /// IVPAlgorithmService, each cast to IHandEyeCalibrationService.
        /// </summary>
        public IHandEyeCalibrationService CalibrationService =>
            VisionLibMode == VisionLibMode.Cognex ?
            (IHandEyeCalibrationService)ServiceManager.Instance.GetService<ICogService>() :
            (IHandEyeCalibrationService)ServiceManager.Instance.GetService<IVPAlgorithmService>();

        #endregion

        #region Method

        /// <summary>
        /// Needs CalibData, OriginData and a non-zero TranslateTolerance; recomputes
        /// TranslateDisplayRatio, all four axis intervals and DefaultRotateLength.
        /// </summary>
        public void UpdateDefaultValue()
        {
            //Update Display Ratio
            var transform = CalibData.TransformToPixel.Clone();
            // Works on an inverted clone of TransformToPixel so pixel-space vectors can be
            // measured in robot units.
            transform.Invert();
            var circleRadius = CalibData.ImageWidth * DefaultCircleRadiusToWidthRatio;
            var lengthInPixel = transform.Transform(new VPVector(circleRadius, 0)).GetLength();
            // Makes a circle of radius TranslateTolerance draw as 1% of the image width: width
            // 2000 gives 20 px; if that maps to 1.0 robot unit and the tolerance is 0.1, the ratio
            // is 10.
            TranslateDisplayRatio = (lengthInPixel) / TranslateTolerance;

            //Update Axis Interval
            TranslateAxisIntervalX = (OriginData.RobotPoints.Max(x => x.Item1) - OriginData.RobotPoints.Min(x => x.Item1)) * 1.5 / 10;
            // Each raw spacing is 15% of the robot points' extent on that axis (times 1.5, divided
            // by 10); Max and Min need a non-empty RobotPoints.
            TranslateAxisIntervalY = (OriginData.RobotPoints.Max(x => x.Item2) - OriginData.RobotPoints.Min(x => x.Item2)) * 1.5 / 10;
            bool AxisXUpdate = false;
            bool AxisYUpdate = false;
            // Snaps each raw spacing up to the first table entry not below it: an X extent of 40
            // gives 6, snapped to 10; a Y extent of 12 gives 1.8, snapped to 2. A raw value above
            // 100 matches nothing and is kept as computed.
            for (int i = 0; i < _intervals.Length; i++)
            {
                if (TranslateAxisIntervalX <= _intervals[i] && !AxisXUpdate)
                {
                    TranslateAxisIntervalX = _intervals[i];
                    AxisXUpdate = true;
                }
                if (TranslateAxisIntervalY <= _intervals[i] && !AxisYUpdate)
                {
                    TranslateAxisIntervalY = _intervals[i];
                    AxisYUpdate = true;
                }

                // The flags stop a later, larger entry from overwriting an earlier match, and the
                // loop ends once both axes are set.
                if (AxisXUpdate && AxisYUpdate)
                    break;
            }

            // The rotate record starts with the same spacing as the translate record.
            RotateAxisIntervalX = TranslateAxisIntervalX;
            RotateAxisIntervalY = TranslateAxisIntervalY;

            //Update Rotate Length
            var pixelValue = CalibData.ImageWidth * DefaultFirstPointRotateLengthRatio;
            // Robot-space length of 5% of the image width, used as the base length of the rotate
            // arrows.
            DefaultRotateLength = transform.Transform(new VPVector(pixelValue, 0)).GetLength();
        }

        /// <summary>
        /// Builds the translate record: blank image with robot space, then frame and axes, then the
        /// point graphics.
        /// </summary>
        public IRecord CreateTranslateRecord()
        {
            //Update Points
            CalibData.NPoint.GetPointsInNPointSpace(out List<(double, double)> robotPoints, out List<(double, double)> imagePoints);
            var transformToRobot = CalibData.TransformToPixel.Clone();
            transformToRobot.Invert();

            //Crete Record
            var record = new VPRecord
            {
                Name = "Translate",
                CustomWidth = CalibData.ImageWidth,
                CustomHeight = CalibData.ImageHeight
            };

            var image = new VPImage8Gray(CalibData.ImageWidth, CalibData.ImageHeight);
            using (Mat m = Mat.FromPixelData(image.Height, image.Width, OpenCvSharp.MatType.CV_8UC1, image.DataPtr, image.Stride))
                m.SetTo(new OpenCvSharp.Scalar(0), null);
            // Adds the "Robot" space under "Root" with the pixel-to-robot transform, so graphics
            // can be placed in robot coordinates.
            image.AppendSpace("Root", Guid.Empty.ToString(), RobotSpaceName, transformToRobot);
            record.SetImage(image);
            // Axis graphics first, tracked in _translateAxisGeometries, then points, tracked in
            // _translatePointGeometries.
            AddFovAndAxis(record, transformToRobot, TranslateAxisIntervalX, TranslateAxisIntervalY, ref _translateAxisGeometries);
            // The imagePoints out-list is passed as the first argument, so the circles are centred
            // on those points and the arrows point toward the robotPoints out-list.
            AddTranslatePoints(record, imagePoints, robotPoints);
            return record;
        }

        /// <summary>
        /// For each index, draws a tolerance circle at the first list's point and an arrow toward
        /// the second list's point, both in the image's current space. The second list needs at
        /// least as many entries as the first.
        /// </summary>
        private void AddTranslatePoints(IRecord record, List<(double, double)> robotPoints, List<(double, double)> imagePoints)
        {
            var vpRecord = record as VPRecord;
            var image = vpRecord.Image;
            var graphics = new List<VPGeometry>();

            for (int i = 0; i < robotPoints.Count; i++)
            {
                var robotPoint = robotPoints[i];
                var imagePoint = imagePoints[i];

                //Add Circle
                var dist = Math.Pow(Math.Pow(imagePoint.Item1 - robotPoint.Item1, 2) + Math.Pow(imagePoint.Item2 - robotPoint.Item2, 2), 0.5);
                // Green when the Euclidean deviation is within TranslateTolerance: a deviation of
                // (0.03, 0.04) gives 0.05, which is green against 0.1.
                var circleColor = dist <= TranslateTolerance ? "#ff00ff00" : "#ffff0000";
                // The radius is TranslateTolerance times the display ratio, so every circle has
                // the same drawn size, about 1% of image width after UpdateDefaultValue.
                var circle = new VPCircle(robotPoint.Item1, robotPoint.Item2, TranslateTolerance * TranslateDisplayRatio)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ff4dfef2",
                    SelectedColor = "#ff4dfef2",
                };
                graphics.Add(circle);
                _translatePointGeometries.Add(circle.ID);

                //Add ResultLine
                var resultLine = new VPVector(imagePoint.Item1 - robotPoint.Item1, imagePoint.Item2 - robotPoint.Item2) * TranslateDisplayRatio;
                var lineSegment = new VPLineSegment(robotPoint.Item1, robotPoint.Item2, robotPoint.Item1 + resultLine.X, robotPoint.Item2 + resultLine.Y)
                {
                    ShowArrow = true,
                    SpaceName = image.CurrentSpaceName,
                    Color = circleColor,
                    SelectedColor = circleColor
                };

                graphics.Add(lineSegment);
                _translatePointGeometries.Add(lineSegment.ID);
            }

            // All point graphics are added in one batch.
            vpRecord.AddResultGraphic(graphics);
        }

        /// <summary>
        /// Removes only this record's tracked point graphics, keeping the axes, then redraws from
        /// fresh N-point data. The IDs must be removed before the list is cleared, and the record
        /// must be a VPRecord, or the as-casts give null.
        /// </summary>
        public void UpdateTranslateRecord(IRecord record)
        {
            (record as VPRecord).RemoveResultGraphic((record as VPRecord).ResultGraphics.Where(x => _translatePointGeometries.Contains(x.ID)).ToList());
            _translatePointGeometries.Clear();
            CalibData.NPoint.GetPointsInNPointSpace(out List<(double, double)> robotPoints, out List<(double, double)> imagePoints);
            AddTranslatePoints(record, imagePoints, robotPoints);
        }

        /// <summary>
        /// Same construction as CreateTranslateRecord, but with the rotate intervals, the rotate ID
        /// lists and rotation graphics.
        /// </summary>
        public IRecord CreateRotateRecord()
        {
            //Update Points
            var transformToRobot = CalibData.TransformToPixel.Clone();
            transformToRobot.Invert();
            CalibData.NPoint.GetPointsInNPointSpace(out List<(double, double)> robotPoints, out List<(double, double)> imagePoints);

            //Crete Record
            var record = new VPRecord
            {
                Name = "Translate",
                CustomWidth = CalibData.ImageWidth,
                CustomHeight = CalibData.ImageHeight
            };

            var image = new VPImage8Gray(CalibData.ImageWidth, CalibData.ImageHeight);
            using (Mat m = Mat.FromPixelData(image.Height, image.Width, OpenCvSharp.MatType.CV_8UC1, image.DataPtr, image.Stride))
                m.SetTo(new OpenCvSharp.Scalar(0), null);
            image.AppendSpace("Root", Guid.Empty.ToString(), RobotSpaceName, transformToRobot);
            record.SetImage(image);
            AddFovAndAxis(record, transformToRobot, RotateAxisIntervalX, RotateAxisIntervalY, ref _rotateAxisGeometries);
            AddRotatePoints(record, imagePoints, robotPoints);
            return record;
        }

        /// <summary>
        /// Command i of OriginData.Commands is paired with point i of the first list, so Commands
        /// needs at least that many entries; the first command is the reference pose for every
        /// comparison.
        /// </summary>
        private void AddRotatePoints(IRecord record, List<(double, double)> robotPoints, List<(double, double)> imagePoints)
        {
            var vpRecord = record as VPRecord;
            var image = vpRecord.Image;
            var graphics = new List<VPGeometry>();

            //Create toolCoord result line
            var firstDoorX = double.Parse(OriginData.Commands.FirstOrDefault().X) - OriginData.ToolX;
            var firstDoorY = double.Parse(OriginData.Commands.FirstOrDefault().Y) - OriginData.ToolY;
            var firstDoorR = double.Parse(OriginData.Commands.FirstOrDefault().R);
            var rotateLength = DefaultRotateLength * RotateDisplayRatio;
            // The per-command arrow is twice the reference length, so when the angles match the
            // reference arrow lies along the first half of it.
            var rotateLengthRobot = rotateLength * 2;
            // One reference direction, built from the first command's R, is reused for every
            // point.
            var firstTargetLine = new VPVector(firstDoorR) * rotateLength;

            for (int i = 0; i < robotPoints.Count; i++)
            {
                var robotPoint = robotPoints[i];

                //Add First Point
                var firstCirclecolor = Math.Abs(firstDoorR - double.Parse(OriginData.Commands[i].R)) <= RotateTolerance ? "#ff00ff00" : "#ffff0000";
                var circle = new VPCircle(robotPoint.Item1, robotPoint.Item2, RotateTolerance * RotateDisplayRatio)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ff4dfef2",
                    SelectedColor = "#ff4dfef2",
                };

                graphics.Add(circle);
                _rotatePointGeometries.Add(circle.ID);

                //Add First RotateCoord
                var toolLine = new VPLineSegment(robotPoint.Item1, robotPoint.Item2, robotPoint.Item1 + firstTargetLine.X, robotPoint.Item2 + firstTargetLine.Y)
                {
                    ShowArrow = true,
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ff4dfef2",
                    SelectedColor = "#ff4dfef2",
                };

                graphics.Add(toolLine);
                _rotatePointGeometries.Add(toolLine.ID);

                //Add Orignal RotateCoord
                var robotRotateLine = new VPLineSegment(robotPoint.Item1, robotPoint.Item2, robotPoint.Item1 + (new VPVector(double.Parse(OriginData.Commands[i].R)) * rotateLengthRobot).X,
                    robotPoint.Item2 + (new VPVector(double.Parse(OriginData.Commands[i].R)) * rotateLengthRobot).Y)
                {
                    ShowArrow = true,
                    SpaceName = image.CurrentSpaceName,
                    Color = firstCirclecolor,
                    SelectedColor = firstCirclecolor
                };

                graphics.Add(robotRotateLine);
                _rotatePointGeometries.Add(robotRotateLine.ID);

                // Separate arrowhead at the end of that line, oriented along the same vector.
                var robotRotateArrow = new VPArrow(robotRotateLine.EndX, robotRotateLine.EndY, (new VPVector(double.Parse(OriginData.Commands[i].R)) * rotateLengthRobot).Rotation)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = firstCirclecolor,
                    SelectedColor = firstCirclecolor
                };

                graphics.Add(robotRotateArrow);
                _rotatePointGeometries.Add(robotRotateArrow.ID);
            }

            //Add Points
            foreach (var command in OriginData.Commands.Where(x => double.Parse(x.P) > robotPoints.Count).Select(x => (double.Parse(x.X) - OriginData.ToolX, double.Parse(x.Y) - OriginData.ToolY, double.Parse(x.R))))
            {
                // These are coloured by position rather than angle: green when within
                // TranslateTolerance of the first command, e.g. (100.03, 50.04) against (100, 50)
                // is 0.05 away.
                var circlecolor = Math.Pow(Math.Pow(command.Item1 - firstDoorX, 2) + Math.Pow(command.Item2 - firstDoorY, 2), 0.5) <= TranslateTolerance ? "#ff00ff00" : "#ffff0000";
                var circle = new VPCircle(command.Item1, command.Item2, RotateTolerance * RotateDisplayRatio)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ff4dfef2",
                    SelectedColor = "#ff4dfef2",
                };

                graphics.Add(circle);
                _rotatePointGeometries.Add(circle.ID);

                var robotRotateLine = new VPLineSegment(command.Item1, command.Item2,
                    command.Item1 + (new VPVector(command.Item3) * rotateLengthRobot).X,
                    command.Item2 + (new VPVector(command.Item3) * rotateLengthRobot).Y)
                {
                    ShowArrow = true,
                    SpaceName = image.CurrentSpaceName,
                    Color = circlecolor,
                    SelectedColor = circlecolor
                };

                graphics.Add(robotRotateLine);
                _rotatePointGeometries.Add(robotRotateLine.ID);

                var robotRotateArrow = new VPArrow(robotRotateLine.EndX, robotRotateLine.EndY,
                    (new VPVector(command.Item3) * rotateLengthRobot).Rotation)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = circlecolor,
                    SelectedColor = circlecolor
                };

                graphics.Add(robotRotateArrow);
                _rotatePointGeometries.Add(robotRotateArrow.ID);
            }

            // All rotate point graphics are added in one batch.
            vpRecord.AddResultGraphic(graphics);
        }

        /// <summary>
        /// Same remove-then-clear-then-redraw order as UpdateTranslateRecord, applied to the rotate
        /// point graphics.
        /// </summary>
        public void UpdateRotateRecord(IRecord record)
        {
            (record as VPRecord).RemoveResultGraphic((record as VPRecord).ResultGraphics.Where(x => _rotatePointGeometries.Contains(x.ID)).ToList());
            _rotatePointGeometries.Clear();
            CalibData.NPoint.GetPointsInNPointSpace(out List<(double, double)> robotPoints, out List<(double, double)> imagePoints);
            AddRotatePoints(record, imagePoints, robotPoints);
        }

        /// <summary>
        /// Rebuilds the frame, axes, labels and ticks of a translate record from the current
        /// TranslateAxisInterval values, leaving the point graphics in place; needed after those
        /// properties change.
        /// </summary>
        public void UpdateTranslateIntervals(IRecord record)
        {
            (record as VPRecord).RemoveResultGraphic((record as VPRecord).ResultGraphics.Where(x => _translateAxisGeometries.Contains(x.ID)).ToList());
            _translateAxisGeometries.Clear();

            var transformToRobot = CalibData.TransformToPixel.Clone();
            transformToRobot.Invert();
            AddFovAndAxis(record, transformToRobot, TranslateAxisIntervalX, TranslateAxisIntervalY, ref _translateAxisGeometries);
        }

        /// <summary>
        /// Rotate counterpart of UpdateTranslateIntervals, using the RotateAxisInterval values and
        /// _rotateAxisGeometries.
        /// </summary>
        public void UpdateRotateIntervals(IRecord record)
        {
            (record as VPRecord).RemoveResultGraphic((record as VPRecord).ResultGraphics.Where(x => _rotateAxisGeometries.Contains(x.ID)).ToList());
            _rotateAxisGeometries.Clear();

            var transformToRobot = CalibData.TransformToPixel.Clone();
            transformToRobot.Invert();
            AddFovAndAxis(record, transformToRobot, RotateAxisIntervalX, RotateAxisIntervalY, ref _rotateAxisGeometries);
        }

        /// <summary>
        /// Adds the image frame in Pixel space and yellow X/Y axes in the current space, then tick
        /// marks through CreateIntervals; every ID goes into axisGeometries.
        /// </summary>
        private void AddFovAndAxis(IRecord record, VPTransform transformToRobot, double axisIntervalX, double axisIntervalY, ref List<Guid> axisGeometries)
        {
            var vpRecord = record as VPRecord;
            var image = vpRecord.Image;
            var graphics = new List<VPGeometry>();

            //Add Fov Rect
            var fovRect = new VPRectAffine(vpRecord.CustomWidth / 2, vpRecord.CustomHeight / 2, vpRecord.CustomWidth, vpRecord.CustomHeight, default, default)
            {
                SpaceName = "Pixel",
                Color = "#ff4dfef2",
                SelectedColor = "#ff4dfef2",
            };

            graphics.Add(fovRect);
            axisGeometries.Add(fovRect.ID);

            //Add TransformAxis
            var rect2 = new VPRectAffine(vpRecord.CustomWidth / 2, vpRecord.CustomHeight / 2, vpRecord.CustomWidth * AxisLengthRatio, vpRecord.CustomHeight * AxisLengthRatio, default, default);
            // The 90% rectangle is mapped into robot space; the axes cross at its centre and end
            // on its edges.
            rect2 = rect2.Transform(transformToRobot);
            var lineXLine = new VPLine(rect2.CenterX, rect2.CenterY, 0);
            var lineYLine = new VPLine(rect2.CenterX, rect2.CenterY, 90);
            // Lines at 0 and 90 degrees through that centre; their hits on the rectangle edges
            // become the axis endpoints.
            var intersectionXPoints = FindLineRectangleIntersections(rect2.CenterX, rect2.CenterY, rect2.Width, rect2.Height, rect2.Rotation, lineXLine.X, lineXLine.Y, lineXLine.Rotation);
            var intersectionYPoints = FindLineRectangleIntersections(rect2.CenterX, rect2.CenterY, rect2.Width, rect2.Height, rect2.Rotation, lineYLine.X, lineYLine.Y, lineYLine.Rotation);
            // Only the first two intersections are used, so each line must hit the rectangle at
            // least twice.
            var intersectionP1 = intersectionXPoints[0];
            var intersectionP2 = intersectionXPoints[1];
            // Orders the endpoints by ascending X so the arrow points toward +X.
            if (intersectionP1.Item1 > intersectionP2.Item1) { intersectionP1 = intersectionXPoints[1]; intersectionP2 = intersectionXPoints[0]; }
            var thicknessAxis = 2;
            var lineSegmentX = new VPLineSegment(intersectionP1.Item1, intersectionP1.Item2, intersectionP2.Item1, intersectionP2.Item2) { ShowArrow = true, Thickness = thicknessAxis, SpaceName = image.CurrentSpaceName, Color = "#ffffff00", SelectedColor = "#ffffff00" };
            graphics.Add(lineSegmentX);
            axisGeometries.Add(lineSegmentX.ID);

            var arrowX = new VPArrow(intersectionP2.Item1, intersectionP2.Item2, new VPVector(intersectionP2.Item1 - intersectionP1.Item1, intersectionP2.Item2 - intersectionP1.Item2).Rotation) { Thickness = thicknessAxis, SpaceName = image.CurrentSpaceName, Color = "#ffffff00", SelectedColor = "#ffffff00" };
            graphics.Add(arrowX);
            axisGeometries.Add(arrowX.ID);

            // Places the X label 10 pixels beyond the tip, with that pixel length converted to
            // robot units.
            var textOffsetXX = new VPVector(intersectionP2.Item1 - intersectionP1.Item1, intersectionP2.Item2 - intersectionP1.Item2);
            textOffsetXX.Normalize();
            textOffsetXX *= transformToRobot.Transform(new VPVector(10, default)).GetLength();
            var labelX = new VPLabel(
                intersectionP2.Item1 + textOffsetXX.X, intersectionP2.Item2 + textOffsetXX.Y,
                new VPVector(intersectionP2.Item1 - intersectionP1.Item1, intersectionP2.Item2 - intersectionP1.Item2).Rotation,
                "X")
            { Alignment = LabelAlignment.MiddleCenter, FontSize = 18, SpaceName = image.CurrentSpaceName, Color = "#ffffff00", SelectedColor = "#ffffff00" };

            graphics.Add(labelX);
            axisGeometries.Add(labelX.ID);

            intersectionP1 = intersectionYPoints[0];
            intersectionP2 = intersectionYPoints[1];
            // Orders the Y endpoints by ascending Y so the arrow points toward +Y.
            if (intersectionP1.Item2 > intersectionP2.Item2) { intersectionP1 = intersectionYPoints[1]; intersectionP2 = intersectionYPoints[0]; }
            var lineSegmentY = new VPLineSegment(intersectionP1.Item1, intersectionP1.Item2, intersectionP2.Item1, intersectionP2.Item2) { ShowArrow = true, Thickness = thicknessAxis, SpaceName = image.CurrentSpaceName, Color = "#ffffff00", SelectedColor = "#ffffff00" };
            graphics.Add(lineSegmentY);
            axisGeometries.Add(lineSegmentY.ID);

            var arrowY = new VPArrow(intersectionP2.Item1, intersectionP2.Item2, new VPVector(intersectionP2.Item1 - intersectionP1.Item1, intersectionP2.Item2 - intersectionP1.Item2).Rotation) { Thickness = thicknessAxis, SpaceName = image.CurrentSpaceName, Color = "#ffffff00", SelectedColor = "#ffffff00" };
            graphics.Add(arrowY);
            axisGeometries.Add(arrowY.ID);

            var textOffsetXY = new VPVector(intersectionP2.Item1 - intersectionP1.Item1, intersectionP2.Item2 - intersectionP1.Item2);
            textOffsetXY.Normalize();
            // The Y label sits 25 pixels beyond its tip, again converted to robot units.
            textOffsetXY *= transformToRobot.Transform(new VPVector(25, default)).GetLength();

            var labelY = new VPLabel(
                intersectionP2.Item1 + textOffsetXY.X, intersectionP2.Item2 + textOffsetXY.Y,
                new VPVector(intersectionP2.Item1 - intersectionP1.Item1, intersectionP2.Item2 - intersectionP1.Item2).Rotation - 90,
                "Y")
            { Alignment = LabelAlignment.MiddleCenter, FontSize = 18, SpaceName = image.CurrentSpaceName, Color = "#ffffff00", SelectedColor = "#ffffff00" };

            graphics.Add(labelY);
            axisGeometries.Add(labelY.ID);

            //Add Axis
            vpRecord.AddResultGraphic(graphics);
            // The intersections are symmetric about the rectangle centre, so the segment midpoint
            // equals the centre passed here and the tick labels show absolute robot coordinates.
            CreateIntervals(record, lineSegmentX, axisIntervalX, rect2.CenterX, true, ref axisGeometries);
            CreateIntervals(record, lineSegmentY, axisIntervalY, rect2.CenterY, false, ref axisGeometries);
        }

        /// <summary>
        /// Draws pairs of ticks at plus and minus multiples of interval from the axis midpoint,
        /// each with a coordinate label, and records their IDs.
        /// </summary>
        private void CreateIntervals(IRecord record, VPLineSegment axis, double interval, double center, bool isAxisX, ref List<Guid> axisGeometries)
        {
            var vpRecord = record as VPRecord;
            var image = vpRecord.Image;
            var graphics = new List<VPGeometry>();
            // Ticks per side: an axis of length 90 with interval 10 gives 4, and the loop below
            // then draws at ±10, ±20 and ±30.
            int maxLine = (int)(axis.GetLength() / interval / 2);
            // Tick length is 5 pixels, converted into current-space units.
            var lineLength = image.GetTransform("Pixel", image.CurrentSpaceName).Transform(new VPVector(5, default)).GetLength();
            var textRotateOffset = isAxisX ? 90 : -90;
            var rotation = axis.ToLine().Rotation;

            // Starts at 1 because the centre has no tick and stops before maxLine; an interval
            // over half the axis length draws nothing.
            for (int i = 1; i < maxLine; i++)
            {
                var offset = interval * i;

                //Add Positive Interval
                var tempX1 = axis.MidX + offset;
                var tempY1 = axis.MidY;
                var tempX2 = axis.MidX + offset;
                var tempY2 = axis.MidY + lineLength;
                if (!isAxisX)
                {
                    tempX1 = axis.MidX;
                    tempY1 = axis.MidY + offset;
                    tempX2 = axis.MidX + lineLength;
                    tempY2 = axis.MidY + offset;
                }

                var lineSegment = new VPLineSegment(tempX1, tempY1, tempX2, tempY2)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ffffff00",
                    SelectedColor = "#ffffff00",
                };

                graphics.Add(lineSegment);
                axisGeometries.Add(lineSegment.ID);

                var label = new VPLabel(
                        tempX2, tempY2, rotation + textRotateOffset, (center + offset).ToString("0.###"))
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ffffff00",
                    SelectedColor = "#ffffff00",
                    Alignment = LabelAlignment.MiddleRight
                };

                graphics.Add(label);
                axisGeometries.Add(label.ID);

                //Add Negative Interval
                tempX1 = axis.MidX - offset;
                tempY1 = axis.MidY;
                tempX2 = axis.MidX - offset;
                tempY2 = axis.MidY + lineLength;
                if (!isAxisX)
                {
                    tempX1 = axis.MidX;
                    tempY1 = axis.MidY - offset;
                    tempX2 = axis.MidX + lineLength;
                    tempY2 = axis.MidY - offset;
                }

                lineSegment = new VPLineSegment(tempX1, tempY1, tempX2, tempY2)
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ffffff00",
                    SelectedColor = "#ffffff00"
                };

                graphics.Add(lineSegment);
                axisGeometries.Add(lineSegment.ID);

                label = new VPLabel(
                        tempX2, tempY2, rotation + textRotateOffset, (center - offset).ToString("0.###"))
                {
                    SpaceName = image.CurrentSpaceName,
                    Color = "#ffffff00",
                    SelectedColor = "#ffffff00",
                    Alignment = LabelAlignment.MiddleRight
                };

                graphics.Add(label);
                axisGeometries.Add(label.ID);
            }

            vpRecord.AddResultGraphic(graphics);
        }

        /// <summary>
        /// Returns where an infinite line crosses a rotated rectangle's edges; angles are in
        /// degrees. A 100×50 rectangle at the origin, unrotated, hit by a 0-degree line through the
        /// origin gives (-50,0) and (50,0); a 45-degree line gives (-25,-25) and (25,25).
        /// </summary>
        public static List<(double, double)> FindLineRectangleIntersections(
    double rectCenterX, double rectCenterY, double rectWidth, double rectHeight, double rectRotation,
    double lineX, double lineY, double lineRotation)
        {
            // Convert rotation angles from degrees to radians
            double rectRotationRad = rectRotation * Math.PI / 180;
            double lineRotationRad = lineRotation * Math.PI / 180;

            // Calculate cosine and sine of the rectangle rotation angle
            double cosTheta = Math.Cos(-rectRotationRad);
            double sinTheta = Math.Sin(-rectRotationRad);

            // Transform line origin to the rectangle's local coordinate system
            (double, double) Transform(double x, double y) =>
                (cosTheta * (x - rectCenterX) - sinTheta * (y - rectCenterY),
                 sinTheta * (x - rectCenterX) + cosTheta * (y - rectCenterY));

            // The line point is rotated by minus the rectangle rotation about its centre, so the
            // edges become axis-aligned.
            var transformedLinePoint = Transform(lineX, lineY);
            double transformedLineX = transformedLinePoint.Item1;
            double transformedLineY = transformedLinePoint.Item2;

            // Calculate the slope of the line in the rectangle's local coordinate system
            double lineSlope = Math.Tan(lineRotationRad - rectRotationRad);

            // Prepare a list to store intersection points
            List<(double, double)> intersections = new List<(double, double)>();

            // Calculate half dimensions of the rectangle
            double halfWidth = rectWidth / 2;
            double halfHeight = rectHeight / 2;

            // Find intersections with the rectangle's edges
            (double, double) FindIntersection(double edgeX, double edgeY) =>
                (edgeX, edgeY);

            // Intercept of y = slope·x + b in the local frame.
            double lineB = transformedLineY - lineSlope * transformedLineX;

            // Check intersections with the left and right edges
            foreach (double edgeX in new[] { -halfWidth, halfWidth })
            {
                double y = lineSlope * edgeX + lineB;
                if (y >= -halfHeight && y <= halfHeight)
                {
                    intersections.Add(FindIntersection(edgeX, y));
                }
            }

            // Check intersections with the top and bottom edges
            if (Math.Abs(lineSlope) > 1e-6) // Avoid division by zero
            {
                foreach (double edgeY in new[] { -halfHeight, halfHeight })
                {
                    double x = (edgeY - lineB) / lineSlope;
                    if (x >= -halfWidth && x <= halfWidth)
                    {
                        intersections.Add(FindIntersection(x, edgeY));
                    }
                }
            }

            // Transform intersections back to the original coordinate system
            cosTheta = Math.Cos(rectRotationRad);
            sinTheta = Math.Sin(rectRotationRad);
            (double, double) InverseTransform(double x, double y) =>
                (cosTheta * x - sinTheta * y + rectCenterX,
                 sinTheta * x + cosTheta * y + rectCenterY);

            for (int i = 0; i < intersections.Count; i++)
            {
                intersections[i] = InverseTransform(intersections[i].Item1, intersections[i].Item2);
            }

            return intersections;
        }

        #endregion
    }
}
