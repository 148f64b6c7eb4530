/*
 * Base module that owns one MeasureResult. The constructor creates a keyed result, and the Result
 * setter relates each assigned result's name to this module. Each new frame marks the result
 * invalid, and Dispose disposes the result after the base module.
 */
using LanlaZa.Framework; // was DotNetApp, declared nowhere: what these files take from it stands here
using System;

namespace LanlaZa.Framework
{
    public abstract class MeasureBase : ModuleBase
    {
        [Setting(Type = SettingType.OutputMeasureResult, Order = SettingOrderEnum.Lower)]
        public MeasureResult Result
        {
            get
            {
                return mResult;
            }

            set
            {
                if(Set(ref mResult, value) && value != null)
                {
                    mResult.RelateNameWith(this);
                }
            }
        }


        public override void OnNewFrame()
        {
            base.OnNewFrame();
            Result.Valid = false;
        }



        #region Private Field
        private MeasureResult mResult;
        #endregion

        
        #region Ctor
        public MeasureBase()
        {
            // Going through the setter relates the new result's name with this module.
            Result = MeasureResult.CreateInstance(true);
        }
        #endregion

        #region Override
        public override void Dispose()
        {
            base.Dispose();
            if (Result != null)
                Result.Dispose();
        }
        #endregion
    }
}
