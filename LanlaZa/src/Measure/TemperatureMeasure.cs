/*
 * Reports the core or Temp0 temperature of the assigned model in degrees Celsius, with a short
 * message naming which one. Setting Model3D moves the update monitor to the new model and
 * recomputes at once. A TempType change only marks the module's timestamp, and that property is
 * also watched through MonitorSinglePropertyUpdate.
 */
using LanlaZa.Framework;
using System;
using System.Linq;


namespace LanlaZa.Measure
{
    public class TemperatureMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - TemperatureMeasure"); }
        }

        public ModuleBase Create()
        {
            return new TemperatureMeasure();
        }
    }

    /// <summary>
    /// Reports one of the sensor temperatures of the assigned model in degrees Celsius.
    /// </summary>
    public class TemperatureMeasure : MeasureBase
    {
        private Model3D mModel3D;
        private TempType mTempType;


        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                // Assigning the same model again returns here, so it neither re-registers a
                // monitor nor recomputes.
                if (mModel3D == value)
                {
                    return;
                }

                // The monitor on the old model is removed before switching, so it no longer
                // triggers this module.
                RemoveSourceUpdateMonitor(mModel3D);

                Set(ref mModel3D, value);
                MonitorSourceUpdate(mModel3D, () => Model3D);

                // The value is recomputed at once, so the result matches the new model.
                FigureOut();
            }
        }



        [Setting(DisplayTitle = "LanlaZa.TempType")]
        public TempType TempType
        {
            get { return mTempType; }
            set
            {
                if (Set(ref mTempType, value))
                {
                    // This timestamp belongs to the module itself; Result's own timestamp is set
                    // only in FigureOut.
                    SetTimestamp();
                }
            }
        }

        public override bool FigureOut()
        {
            if (Model3D == null)
            {
                return false;
            }

            // Valid is set before the switch, so any TempType other than the two listed gives a
            // valid result that keeps the previous value and message.
            Result.Valid = true;

            // Any other TempType leaves the value unchanged.
            switch (mTempType)
            {
                case TempType.TempCore:
                    Result.Value = Model3D.TempCore.TempValueC;
                    Result.Message = "TempCoreVal = " + Result.Value.ToString();
                    break;
                case TempType.Temp0:
                    Result.Value = Model3D.Temp0.TempValueC;
                    Result.Message = "Temp0Val = " + Result.Value.ToString();
                    break;
            }

            Result.JudgePass();
            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            var ret = new TemperatureMeasure();
            ret.CopyFrom(this);
            return ret;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is TemperatureMeasure)
            {
                var m = from as TemperatureMeasure;
                // This runs FigureOut with the source TempType before that TempType is copied
                // over.
                this.Model3D = m.Model3D;
                this.Result.CopyFrom(m.Result);
                // Result is copied before TempType, and a TempType change here only updates the
                // module timestamp.
                this.TempType = m.TempType;
            }
        }
        /// <summary>
        /// TempType keeps its enum default and no model is assigned, so nothing is computed until a
        /// model is set.
        /// </summary>
        public TemperatureMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.TemperatureMeasure") + " " + Id;

            MonitorSinglePropertyUpdate(()=>TempType);
        }
    }
}
