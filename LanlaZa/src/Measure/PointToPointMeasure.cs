/*
 * Measures the distance between two point features, either in 3D, in the XY plane or along one
 * axis, as chosen by DistanceType. The factory creates instances. When Set reports a change to
 * Point1 or Point2, SetSourceUpdateMonitor clears this measure's source monitors, registers both
 * points again and recomputes. FigureOut writes NaN and an invalid, failing result when either
 * point is invalid. Otherwise it writes the chosen distance, then judges pass/fail and stamps the
 * time. Clone and CopyFrom reproduce the inputs, the result and DistanceType on a new instance.
 */
using System;
using LanlaZa.Framework;

namespace LanlaZa.Measure
{
    public class PointToPointMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - PointToPointMeasure"); }
        }

        public ModuleBase Create()
        {
            return new PointToPointMeasure();
        }
    }

    public class PointToPointMeasure : MeasureBase
    {
        PointData mPoint1 = null;
        PointData mPoint2 = null;
        DistanceType mDistanceType;

        [Setting(
            Type = SettingType.PointData,
            DisplayTitle = "LanlaZa.Point1")]
        public PointData Point1
        {
            set
            {
                // The monitors are rebuilt only when Set returns true. Both points are
                // re-registered together, so a change to one point keeps the other monitored.
                if (Set(ref mPoint1, value, () => Point1, true))
                {
                    SetSourceUpdateMonitor();
                }
            }

            get
            {
                return mPoint1;
            }
        }

        [Setting(
            Type = SettingType.PointData,
            DisplayTitle = "LanlaZa.Point2")]
        public PointData Point2
        {
            set
            {
                if (Set(ref mPoint2, value, () => Point2, true))
                {
                    SetSourceUpdateMonitor();
                }
            }

            get
            {
                return mPoint2;
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.DistanceType")]
        public DistanceType DistanceType
        {
            set
            {
                Set(ref mDistanceType, value, () => DistanceType, true);
            }

            get
            {
                return mDistanceType;
            }
        }

        public override bool FigureOut()
        {
            Tools.DebugPrint("PointToPointMeasure FigureOut +++");
            // When either point is null, the method returns false before the timestamp and the
            // remaining debug lines, leaving Result unchanged.
            if (Point1 == null || Point2 == null) { return false; }

            if (!Point1.Valid || !Point2.Valid)
            {
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                // Must before Result.Value = xxx;
                Result.Valid = true;

                // The differences are signed; the axis-only modes take their absolute value. For
                // example, with Point1 (1,2,3) and Point2 (4,6,3), dx=-3, dy=-4 and dz=0, so XYZ
                // gives 5, XY gives 5, X gives 3, Y gives 4 and Z gives 0.
                double distX = Point1.X - Point2.X;
                double distY = Point1.Y - Point2.Y;
                double distZ = Point1.Z - Point2.Z;
                if (DistanceType == DistanceType.XYZ) { Result.Value = Math.Sqrt(distX * distX + distY * distY + distZ * distZ); }
                else if (DistanceType == DistanceType.XY) { Result.Value = Math.Sqrt(distX * distX + distY * distY); }
                else if (DistanceType == DistanceType.X) { Result.Value = Math.Abs(distX); }
                else if (DistanceType == DistanceType.Y) { Result.Value = Math.Abs(distY); }
                else { Result.Value = Math.Abs(distZ); }
                
                // JudgePass is called after Value is set, so it judges the distance just computed.
                Result.JudgePass();
            }
            Tools.DebugPrint("PointToPointMeasure FigureOut @@@");

            // Reached from both the invalid and the valid branch, so an invalid result is still
            // timestamped.
            Result.SetTimestamp();

            Tools.DebugPrint("PointToPointMeasure FigureOut ---");

            return true;
        }

        public override ModuleBase Clone()
        {
            var measure = new PointToPointMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is PointToPointMeasure)
            {
                var item = from as PointToPointMeasure;

                // The setters re-monitor the copied points and recompute. Result.CopyFrom then
                // replaces those recomputed values with the source's result.
                Point1 = item.Point1;
                Point2 = item.Point2;
                Result.CopyFrom(item.Result);
                DistanceType = item.DistanceType;
            }
        }

        public PointToPointMeasure()
        {
            this.Name = Language.Translate("LanlaZa.Measure.PointToPointMeasure") + " " + Id;

            // The DistanceType setter calls no FigureOut itself; the property is registered here
            // through MonitorSinglePropertyUpdate instead.
            MonitorSinglePropertyUpdate(() => DistanceType);
        }

        /// <summary>
        /// Clears the source monitors with RemoveAllSourceUpdateMonitor and then registers both
        /// points, even when one of them is null. It ends with a recompute, which returns false
        /// without touching Result until both points are set.
        /// </summary>
        void SetSourceUpdateMonitor()
        {
            RemoveAllSourceUpdateMonitor();
            MonitorSourceUpdate(Point1, () => Point1, true);
            MonitorSourceUpdate(Point2, () => Point2, true);
            FigureOut();
        }
    }
}
