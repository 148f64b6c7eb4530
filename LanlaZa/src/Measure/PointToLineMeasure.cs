/*
 * Measures the distance from a point to a line. The point is projected perpendicularly onto the
 * line into the reused mProjectPoint, and the Euclidean length from the point to that foot is
 * taken. The same two points are also written into DistanceLine, a visual element. Assigning Point
 * or Line swaps update monitoring and recomputes. OnNewFrame marks DistanceLine invalid until the
 * next successful FigureOut.
 */
using System;
using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Measure
{
    public class PointToLineMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - PointToLineMeasure"); }
        }

        public ModuleBase Create()
        {
            return new PointToLineMeasure();
        }
    }

    public class PointToLineMeasure : MeasureBase
    {
        PointData mPoint;
        LineData mLine;
        LineData mDistanceLine;
        /// <summary>
        /// Created once in the constructor as an unkeyed object and overwritten in place by every
        /// FigureOut.
        /// </summary>
        PointData mProjectPoint;

        [Setting(Type = SettingType.PointData, DisplayTitle = "LanlaZa.Feature.Point")]
        public PointData Point
        {
            get { return mPoint; }
            set
            {
                if (mPoint == value)
                {
                    return;
                }
                RemoveSourceUpdateMonitor(mPoint);
                this.Set(ref mPoint, value, () => Point, true);
                MonitorSourceUpdate(mPoint, () => Point, true);
                FigureOut();
            }
        }

        [Setting(Type = SettingType.LineData, DisplayTitle = "LanlaZa.Feature.Line")]
        public LineData Line
        {
            get { return mLine; }
            set
            {
                if (mLine == value)
                {
                    return;
                }
                RemoveSourceUpdateMonitor(mLine);
                this.Set(ref mLine, value, () => Line, true);
                MonitorSourceUpdate(mLine, () => Line, true);
                FigureOut();
            }
        }

        [VisualElement(Type = VisualType.LineData)]
        public LineData DistanceLine
        {
            get { return mDistanceLine; }
            set { this.Set(ref mDistanceLine, value, () => DistanceLine, true); }
        }

        public override void OnNewFrame()
        {
            base.OnNewFrame();
            // Hides the previous frame's distance line until FigureOut sets Valid again.
            DistanceLine.Valid = false;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool FigureOut()
        {
            // If either input is missing, neither Result nor DistanceLine is touched.
            if (Point == null || Line == null)
            {
                return false;
            }
            if (!Point.Valid || !Line.Valid)
            {
                // DistanceLine keeps whatever Valid it already had, such as false after
                // OnNewFrame, but is still timestamped below.
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                // Fills mProjectPoint with the foot of the perpendicular from Point onto Line.
                Operator.CalPointLinePerpendicularIntersectPoint(Point, Line, mProjectPoint);
                Result.Valid = true;
                double dx = mProjectPoint.X - Point.X;
                double dy = mProjectPoint.Y - Point.Y;
                double dz = mProjectPoint.Z - Point.Z;
                // Example: a point at (0,3,4) whose foot is (0,0,0) gives √(0 + 9 + 16) = 5.
                Result.Value = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                Result.JudgePass();
                // Connects the measured point to its foot on the line for display.
                DistanceLine.StartPoint = Point;
                DistanceLine.EndPoint = mProjectPoint;
                DistanceLine.Valid = true;
            }
            DistanceLine.SetTimestamp();
            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            PointToLineMeasure measure = new PointToLineMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is PointToLineMeasure)
            {
                PointToLineMeasure source = from as PointToLineMeasure;
                // Both inputs are shared by reference, and each assignment runs FigureOut. The
                // copy keeps its own mProjectPoint and DistanceLine from its constructor.
                Point = source.Point;
                Line = source.Line;
                Result.CopyFrom(source.Result);
            }
        }

        public PointToLineMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.PointToLineMeasure") + " " + Id;
            // Both helpers are created with CreateInstance(false), so neither has EnableKey
            // called.
            mProjectPoint = PointData.CreateInstance(false);
            DistanceLine = LineData.CreateInstance(false);
        }
    }
}
