/*
 * Computes the distance from a point feature to a plane feature and stores it as this measure's
 * result. It recomputes whenever either input is replaced or reports an update. Setting Point or
 * Plane stops monitoring the old source, stores and monitors the new one, then calls FigureOut.
 * FigureOut reports NaN and a failing, invalid result when either input is invalid. Otherwise it
 * stores the distance from Operator.PointToPlaneDistance, optionally made absolute, then judges
 * pass/fail and stamps the time. Clone builds a fresh instance and fills it through CopyFrom.
 */
using System;
using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Measure
{
    public class PointToPlaneMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - PointToPlaneMeasure"); }
        }

        public ModuleBase Create()
        {
            return new PointToPlaneMeasure();
        }
    }

    public class PointToPlaneMeasure : MeasureBase
    {
        PointData mPoint;
        PlaneData mPlane;
        bool mAbsoluteValue = true;

        [Setting(
            Type = SettingType.PointData,
            DisplayTitle = "LanlaZa.Feature.Point")]
        public PointData Point
        {
            set
            {
                // Reassigning the same object returns here, so monitoring is not removed and
                // re-added and no recompute runs.
                if (mPoint == value) { return; }
                // The old source is unhooked before the new one is stored; otherwise updates from
                // a point no longer in use would still reach this measure.
                RemoveSourceUpdateMonitor(mPoint);
                Set(ref mPoint, value, () => Point, true);
                MonitorSourceUpdate(mPoint, () => Point, true);
                // Runs even while Plane is still null; in that case FigureOut returns false and
                // leaves Result untouched.
                FigureOut();
            }

            get
            {
                return mPoint;
            }
        }

        [Setting(
            Type = SettingType.PlaneData,
            DisplayTitle = "LanlaZa.Feature.Plane")]
        public PlaneData Plane
        {
            set
            {
                if (mPlane == value) { return; }
                RemoveSourceUpdateMonitor(mPlane);
                Set(ref mPlane, value, () => Plane, true);
                MonitorSourceUpdate(mPlane, () => Plane, true);
                FigureOut();
            }

            get
            {
                return mPlane;
            }
        }

        [Setting(
            DisplayTitle = "LanlaZa.AbsoluteValue")]
        public bool AbsoluteValue
        {
            set
            {
                // Unlike Point and Plane, this setter calls no FigureOut itself; the constructor
                // registers this property through MonitorSinglePropertyUpdate.
                Set(ref mAbsoluteValue, value, () => AbsoluteValue, true);
            }

            get
            {
                return mAbsoluteValue;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool FigureOut()
        {
            // A missing input returns false and leaves Result as it was, including its timestamp.
            // An invalid input still returns true, with an invalid, failing result.
            if (Point == null || Plane == null) { return false; }

            if (!Point.Valid || !Plane.Valid)
            {
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                // Must before Result.Value = xxx;
                Result.Valid = true;

                if (AbsoluteValue)
                {
                    // With AbsoluteValue true, a distance of -0.3 from Operator is reported as
                    // 0.3; with it false, whatever sign Operator returns is kept.
                    Result.Value = Math.Abs(Algorithm.Operator.PointToPlaneDistance(Point, Plane));
                }
                else
                {
                    Result.Value = Algorithm.Operator.PointToPlaneDistance(Point, Plane);
                }
                
                // JudgePass runs after Value is set, so the pass decision sees the new distance.
                Result.JudgePass();
            }
            // Both the invalid and the valid branch reach this stamp.
            Result.SetTimestamp();

            return true;
        }

        public override ModuleBase Clone()
        {
            var measure = new PointToPlaneMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is PointToPlaneMeasure)
            {
                var item = from as PointToPlaneMeasure;

                // The inputs are assigned through the setters so that monitoring moves to the
                // copied sources and FigureOut runs. Result.CopyFrom on the next line then
                // overwrites whatever those recomputes produced with the source's result.
                Point = item.Point;
                Plane = item.Plane;
                Result.CopyFrom(item.Result);
                AbsoluteValue = item.AbsoluteValue;
            }
        }

        public PointToPlaneMeasure()
        {
            // The display name is the translated title followed by this module's Id.
            this.Name = Language.Translate("LanlaZa.Measure.PointToPlaneMeasure") + " " + Id;

            MonitorSinglePropertyUpdate(() => AbsoluteValue);
        }
    }
}
