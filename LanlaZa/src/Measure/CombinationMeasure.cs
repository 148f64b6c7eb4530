/*
 * Combines the results of other measures into one value. CombinationMeasure reads every
 * MeasureResult in its collection and reduces their values into its own Result according to
 * CombinationMethod. The factory supplies a translated title and new instances. Any change to the
 * collection rebuilds the source-update monitors for the current members and recomputes at once
 * through FigureOut. The constructor runs that same step once on the empty collection before
 * subscribing to its changes.
 */
using System;
using System.Linq;
using LanlaZa.Framework;
using System.Collections.ObjectModel;
using System.Linq.Expressions;

namespace LanlaZa.Measure
{
    public class CombinationMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - CombinationMeasure"); }
        }

        public ModuleBase Create()
        {
            return new CombinationMeasure();
        }
    }

    public class CombinationMeasure : MeasureBase
    {
        private MeasurementCombinationMethodEnum mCombinationMethod;
        [Setting(DisplayTitle = "LanlaZa.CombinationMethod")]
        public MeasurementCombinationMethodEnum CombinationMethod
        {
            get
            {
                return mCombinationMethod;
            }
            set
            {
                Set(ref mCombinationMethod, value, () => CombinationMethod);
            }
        }

        private ObservableCollection<MeasureResult> mMeasureResults;

        /// <summary>
        /// 存入的MeasureResult都是已经被Tracker过的,
        /// 也就是说Measure.Source都会有值,
        /// 这里不会有新建的MeasureResult,
        /// 直接CopyFrom即可.
        /// </summary>
        [Setting(Type = SettingType.MeasureResult, IsCollection = true,
            DisplayTitle = "LanlaZa.MeasureResults", SetFilter = true, FilterProperty = "InputResultFilter")]
        public ObservableCollection<MeasureResult> MeasureResults
        {
            get
            {
                return mMeasureResults;
            }

            set
            {
                Set(ref mMeasureResults, value, () => MeasureResults);
            }
        }

        /// <summary>
        /// Returns a one-element array holding this measure's own Result; the MeasureResults
        /// Setting attribute names this property as its FilterProperty.
        /// </summary>
        public object[] InputResultFilter
        {
            get
            {
                return new System.Object[] { Result };
            }
        }

        public override bool FigureOut()
        {
            double minValue = double.MaxValue;
            double maxValue = double.MinValue;
            double summaryValue = 0;
            double minusValue = 0;
            int passCount = 0;
            int count = 0;
            foreach (MeasureResult resultMember in MeasureResults)
            {
                // A single invalid input makes the whole combination invalid: the value becomes
                // NaN, the result fails, and the method returns before JudgePass runs.
                if (!resultMember.Valid)
                {
                    Result.Value = double.NaN;
                    Result.Valid = false;
                    Result.Pass = false;
                    Result.SetTimestamp();
                    return true;
                }
                if (resultMember.Value < minValue)
                {
                    minValue = resultMember.Value;
                }
                if (resultMember.Value > maxValue)
                {
                    maxValue = resultMember.Value;
                }

                if (resultMember.Pass)
                {
                    passCount++;
                }

                summaryValue += resultMember.Value;
                // Minus subtracts every later value from the first one, so inputs 10, 3 and 2 give
                // 10 - 3 - 2 = 5.
                minusValue = count == 0 ? resultMember.Value : (minusValue - resultMember.Value);
                count++;
            }

            // With an empty collection the loop never runs and Result stays valid. Add, Minus and
            // PassCount give 0, Average gives 0/0 = NaN, Maximum gives double.MinValue, Minimum
            // gives double.MaxValue, and Range overflows to negative infinity.
            Result.Valid = true;

            // A method with no case here leaves Result.Value as it was before JudgePass runs.
            switch (CombinationMethod)
            {
                case MeasurementCombinationMethodEnum.Maximum:
                    Result.Value = maxValue;
                    break;
                case MeasurementCombinationMethodEnum.Minimum:
                    Result.Value = minValue;
                    break;
                case MeasurementCombinationMethodEnum.Average:
                    Result.Value = summaryValue / count;
                    break;
                case MeasurementCombinationMethodEnum.Range:
                    Result.Value = maxValue - minValue;
                    break;
                case MeasurementCombinationMethodEnum.Add:
                    Result.Value = summaryValue;
                    break;
                case MeasurementCombinationMethodEnum.Minus:
                    Result.Value = minusValue;
                    break;
                case MeasurementCombinationMethodEnum.PassCount:
                    Result.Value = passCount;
                    break;
            }

            Result.JudgePass();
            Result.SetTimestamp();

            return true;
        }

        public override ModuleBase Clone()
        {
            CombinationMeasure ret = new CombinationMeasure();
            ret.CopyFrom(this);
            return ret;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is CombinationMeasure)
            {
                CombinationMeasure combinationMeasure = from as CombinationMeasure;
                // Each Clear and Add fires CollectionChanged, so the monitors are rebuilt and
                // FigureOut reruns after every step. Result.CopyFrom afterwards replaces whatever
                // those runs computed with the source's result.
                MeasureResults.Clear();
                foreach (MeasureResult resultMember in combinationMeasure.MeasureResults)
                {
                    MeasureResults.Add(resultMember);
                }
                Result.CopyFrom(combinationMeasure.Result);
                CombinationMethod = combinationMeasure.CombinationMethod;
            }
        }

        public CombinationMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.CombinationMeasure") + " " + Id;
            MonitorSinglePropertyUpdate(() => CombinationMethod);
            MeasureResults = new ObservableCollection<MeasureResult>();
            SetSourceUpdateMonitor();
            MeasureResults.CollectionChanged += MeasureResults_CollectionChanged;
        }

        void MeasureResults_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();
        }

        private void SetSourceUpdateMonitor()
        {
            // Monitors are rebuilt from scratch on every call, with one registered for each member
            // currently in the collection.
            RemoveAllSourceUpdateMonitor();
            foreach (MeasureResult resultmember in MeasureResults)
            {
                MonitorSourceUpdate(resultmember, () => MeasureResults, true);
            }
            // Recomputing here means every add, remove or clear on the collection refreshes Result
            // immediately.
            FigureOut();
        }
    }
}
