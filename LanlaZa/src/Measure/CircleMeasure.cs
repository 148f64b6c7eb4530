/*
 * Turns a circle feature into a measured value, either its radius or its area depending on
 * MeasureType. The factory creates these modules under a translated title. Assigning Circle moves
 * update monitoring from the old circle to the new one and recomputes at once. FigureOut writes
 * Value, Valid and Pass into Result and then timestamps it.
 */
using System;
using LanlaZa.Framework;

namespace LanlaZa.Measure
{
    public class CircleMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - CircleMeasure"); }
        }

        public ModuleBase Create()
        {
            return new CircleMeasure();
        }
    }

    public class CircleMeasure : MeasureBase
    {
        CircleData mCircle;
        CircleMeasureType mMeasureType;

        [Setting(Type = SettingType.CircleData, DisplayTitle = "LanlaZa.Feature.Circle")]
        public CircleData Circle
        {
            get { return mCircle; }
            set
            {
                // Returning on the same reference avoids needlessly unregistering and
                // re-registering the monitor and running a recompute.
                if (mCircle == value)
                {
                    return;
                }
                // The old circle must be released before the swap and the new one watched after
                // it. Otherwise updates from the wrong source would reach this module.
                RemoveSourceUpdateMonitor(mCircle);
                this.Set(ref mCircle, value, () => Circle, true);
                MonitorSourceUpdate(mCircle, () => Circle, true);
                FigureOut();
            }
        }

        [Setting(DisplayTitle = "LanlaZa.MeasureType")]
        public CircleMeasureType MeasureType
        {
            get { return mMeasureType; }
            set { this.Set(ref mMeasureType, value, () => MeasureType, true); }
        }

        public override bool FigureOut()
        {
            // Without a circle, Result is left untouched and false is returned. An invalid circle,
            // by contrast, still produces a NaN result.
            if (Circle == null)
            {
                return false;
            }
            if (!Circle.Valid)
            {
                // An invalid source yields NaN, not valid and not passed, but Result is still
                // timestamped and FigureOut returns true.
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                Result.Valid = true;
                if (MeasureType == CircleMeasureType.Radius)
                {
                    Result.Value = Circle.Radius;
                }
                else
                {
                    // Area is πr²: a radius of 2 gives about 12.566.
                    Result.Value = Math.PI * Circle.Radius * Circle.Radius;
                }
                Result.JudgePass();
            }
            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            CircleMeasure measure = new CircleMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            // Other module types get only the base copy. Assigning Circle shares the source's
            // CircleData and runs FigureOut with this module's current MeasureType. The source's
            // Result then overwrites that.
            if (from is CircleMeasure)
            {
                CircleMeasure source = from as CircleMeasure;
                Circle = source.Circle;
                Result.CopyFrom(source.Result);
                MeasureType = source.MeasureType;
            }
        }

        public CircleMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.CircleMeasure") + " " + Id;
            MonitorSinglePropertyUpdate(() => MeasureType);
        }
    }
}
