/*
 * Holds one measured value with its tolerance check and a rolling statistics window. Assigned
 * values are optionally rectified linearly and passed through Tools.SignificantDigit before
 * storing. JudgePass compares the stored value against the nominal value widened by the two
 * tolerances. When statistics are enabled, OnPreTimestampChanged calls AddRecord, which counts the
 * judgement. For a valid value, AddRecord also recomputes minimum, maximum, mean, range and
 * standard deviation over the last MaxStatisticRecords values, then raises StatisticsUpdate.
 */
using LanlaZa.Framework; // was DotNetApp, declared nowhere: what these files take from it stands here
// was MSizectorS.Constant, declared nowhere: its enums and constants stand in LanlaZa.Framework
using System;
using System.Collections.Generic;
using System.Linq;

namespace LanlaZa.Framework
{
    public class MeasureResult : DataBase
    {
        #region Public Property
        /// <summary>
        /// Set by JudgePass. AddRecord counts Pass as it stands, so JudgePass must run before the
        /// timestamp changes for PassCount to reflect the current value.
        /// </summary>
        public bool Pass
        {
            get { return mPass; }
            set
            {
                Set(ref mPass, value);
            }
        }

        public double Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // Rectification is linear: with RectifyRatio 2 and RectifyOffset 0.5, a raw 3
                // becomes 6.5 before the SignificantDigit step. The defaults (ratio 1.0, offset 0)
                // leave values as given.
                var val = UseRectify ? value * mRectifyRatio + RectifyOffset : value;
                //避免精度不够, 导致规格内测量值却判断为NG的情况
                var digit = Tools.SignificantDigit(val, 5);
                Set(ref mValue, digit);
            }
        }

        [Setting]
        public bool UseRectify
        {
            get
            {
                return mUseRectify;
            }
            set
            {
                Set(ref mUseRectify, value);
            }
        }

        [Setting]
        public double RectifyRatio
        {
            get { return mRectifyRatio; }
            set
            {
                Set(ref mRectifyRatio, value);
            }
        }

        [Setting]
        public double RectifyOffset
        {
            get { return mRectifyOffset; }
            set
            {
                Set(ref mRectifyOffset, value);
            }
        }

        [Setting]
        public double NominalValue
        {
            get
            {
                return mNominalValue;
            }
            set
            {
                Set(ref mNominalValue, value);
            }
        }

        /// <summary>
        /// Tolerances are distances from NominalValue: the lower one is subtracted and the upper
        /// one added. The defaults of 9999 on each side accept almost any value around a nominal of
        /// 0.
        /// </summary>
        [Setting]
        public double UpperTolerence
        {
            get
            {
                return mUpperTolerence;
            }
            set
            {
                Set(ref mUpperTolerence, value);
            }
        }

        [Setting]
        public double LowerTolerence
        {
            get
            {
                return mLowerTolerence;
            }
            set
            {
                Set(ref mLowerTolerence, value);
            }
        }

        [Setting]
        public UnitEnum Unit
        {
            get
            {
                return mUnit;
            }
            set
            {
                Set(ref mUnit, value);
            }
        }

        [Setting]
        public bool EnabelStatistics
        {
            get
            {
                return mEnabelStatistics;
            }

            set
            {
                Set(ref mEnabelStatistics, value);
            }
        }

        /// <summary>
        /// Window size for statistics. Lowering it trims the oldest records on the next AddRecord,
        /// and 0 or less empties the window.
        /// </summary>
        [Setting]
        public int MaxStatisticRecords
        {
            get
            {
                return mMaxStatisticRecords;
            }

            set
            {
                Set(ref mMaxStatisticRecords, value);
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public double MinimumValue
        {
            get
            {
                return mMinimumValue;
            }

            set
            {
                Set(ref mMinimumValue, Tools.SignificantDigit(value, 5));
            }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public double MaximumValue
        {
            get
            {
                return mMaximumValue;
            }

            set
            {
                Set(ref mMaximumValue, Tools.SignificantDigit(value, 5));
            }
        }

        /// <summary>
        /// 平均值
        /// </summary>
        public double AverageValue
        {
            get
            {
                return mAverageValue;
            }

            set
            {
                Set(ref mAverageValue, Tools.SignificantDigit(value, 5));
            }
        }

        /// <summary>
        /// 跨度, 极差
        /// </summary>
        public double Range
        {
            get
            {
                return mRange;
            }

            set
            {
                Set(ref mRange, Tools.SignificantDigit(value, 5));
            }
        }

        /// <summary>
        /// 标准差
        /// </summary>
        public double Std
        {
            get
            {
                return mStd;
            }

            set
            {
                Set(ref mStd, Tools.SignificantDigit(value, 5));
            }
        }

        /// <summary>
        /// 合格数
        /// </summary>
        public ulong PassCount
        {
            get
            {
                return mPassCount;
            }

            set
            {
                Set(ref mPassCount, value);
            }
        }

        /// <summary>
        /// 总数
        /// </summary>
        public ulong TotalCount
        {
            get
            {
                return mTotalCount;
            }

            set
            {
                Set(ref mTotalCount, value);
            }
        }

        #endregion

        #region Public Method
        /// <summary>
        /// Pass requires Valid and a value within [NominalValue - LowerTolerence, NominalValue +
        /// UpperTolerence], bounds included. Example: nominal 10, lower 0.1 and upper 0.2 accept
        /// 9.9 to 10.2. A NaN value fails both comparisons and never passes.
        /// </summary>
        public bool JudgePass()
        {
            if (Value >= (NominalValue - LowerTolerence) && Value <= (NominalValue + UpperTolerence) && Valid)
            {
                Pass = true;
            }
            else
            {
                Pass = false;
            }
            return Pass;
        }

        /// <summary>
        /// Statistics return to NaN and the counts to 0 through the setters, and one
        /// StatisticsUpdate notification then tells listeners to refresh together.
        /// </summary>
        public void ResetStatistics()
        {
            MaximumValue = double.NaN;
            MinimumValue = double.NaN;
            AverageValue = double.NaN;
            Range = double.NaN;
            Std = double.NaN;
            PassCount = 0;
            TotalCount = 0;
            if (mRecords != null)
                mRecords.Clear();
            OnPropertyChanged("StatisticsUpdate");
        }

        /// <summary>
        /// Copies configuration only: rectification, nominal value, tolerances, unit and statistics
        /// settings. The measured value, pass state, statistics and records are left as they are.
        /// Fields are written directly, so the setters' notifications do not run.
        /// </summary>
        public void CopyFrom(MeasureResult from)
        {
            if (from == null)
                return;

            mUseRectify = from.UseRectify;
            mRectifyRatio = from.RectifyRatio;
            mRectifyOffset = from.RectifyOffset;
            mNominalValue = from.NominalValue;

            mUpperTolerence = from.UpperTolerence;
            mLowerTolerence = from.LowerTolerence;
            mUnit = from.Unit;
            mEnabelStatistics = from.EnabelStatistics;
            mMaxStatisticRecords = from.MaxStatisticRecords;
            
        }

        /// <summary>
        /// The clone is keyed only if this result is keyed.
        /// </summary>
        public MeasureResult Clone()
        {
            var instance = CreateInstance(Key != NullKey);
            instance.CopyFrom(this);
            return instance;
        }
        #endregion

        #region Override
        /// <summary>
        /// Each call adds one record when statistics are enabled, after the base handling.
        /// </summary>
        protected override void OnPreTimestampChanged()
        {
            base.OnPreTimestampChanged();
            if (EnabelStatistics)
            {
                AddRecord();
            }
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Defaults: ratio 1, tolerances of 9999 on each side, unit mm, and statistics on with a
        /// 100-value window. Statistics start as NaN until the first valid record.
        /// </summary>
        private double mRectifyRatio = 1.0;
        private double mUpperTolerence = 9999;
        private double mLowerTolerence = 9999;
        private UnitEnum mUnit = UnitEnum.mm;
        private bool mEnabelStatistics = true;
        private int mMaxStatisticRecords = 100;

        private double mMinimumValue = double.NaN;
        private double mMaximumValue = double.NaN;
        private double mAverageValue = double.NaN;
        private double mRange = double.NaN;
        private double mStd = double.NaN;

        /// <summary>
        /// Both counters grow on every call, valid or not, so TotalCount counts judgements and not
        /// only recorded values. An invalid or NaN value then only raises StatisticsUpdate, leaving
        /// the window and statistics unchanged.
        /// </summary>
        private void AddRecord()
        {
            if (mRecords == null)
            {
                mRecords = new List<double>();
            }
            TotalCount++;
            if (Pass)
            {
                PassCount++;
            }
            
            if (double.IsNaN(Value) || !Valid)
            {
                OnPropertyChanged("StatisticsUpdate");
                return;
            }
            // The value is added first, and the frame check below may then remove the previous
            // entry: a second valid value in the same frame replaces the first one.
            mRecords.Add(Value);

            //避免同一帧中, 多次测量, 造成统计结果有重复数据
            if (mLastRecordFrmNum == MSystem.FrameNumber && mRecords.Count > 1)
                mRecords.RemoveAt(mRecords.Count - 2);
            mLastRecordFrmNum = MSystem.FrameNumber;

            // Oldest entries are removed until the window is back at MaxStatisticRecords, which may
            // have been lowered since the last call.
            while (mRecords.Count > 0 && mRecords.Count > MaxStatisticRecords)
            {
                mRecords.RemoveAt(0);
            }

            // Statistics use a snapshot of the window and the population standard deviation
            // (divide by n). Example: window 1, 2, 3 gives min 1, max 3, range 2, mean 2 and std
            // sqrt(2/3) ≈ 0.8165.
            double[] values = mRecords.ToArray();
            // An empty window (MaxStatisticRecords of 0 or less) skips both the statistics and
            // StatisticsUpdate.
            if (values.Length > 0)
            {
                double std = 0;
                //求方差
                double sum = 0;
                // Starting at the opposite extremes lets the first element set both max and min.
                double max = double.MinValue;
                double min = double.MaxValue;
                for (int i = 0; i < values.Length; i++)
                {
                    var val = values[i];
                    if (val > max)
                        max = val;
                    if (val < min)
                        min = val;

                    sum += val;

                }
                // From here on, sum holds the mean.
                sum /= values.Length;
                for (int i = 0; i < values.Length; i++)
                {
                    var val = values[i] - sum;
                    std += val * val;
                }
                std = Math.Sqrt(std / values.Length);

                MaximumValue = max;
                MinimumValue = min;
                AverageValue = sum;
                Range = max - min;
                Std = std;
                OnPropertyChanged("StatisticsUpdate");
            }
        }

        /// <summary>
        /// Created lazily by AddRecord; ResetStatistics clears it only if it exists.
        /// </summary>
        private List<double> mRecords;
        /// <summary>
        /// Frame number of the last recorded value, used to drop same-frame duplicates. It starts
        /// at 0.
        /// </summary>
        private ulong mLastRecordFrmNum;
        private bool mPass;
        private double mValue;
        private bool mUseRectify;
        private double mRectifyOffset;

        private double mNominalValue;

        private ulong mPassCount;

        private ulong mTotalCount;

        /// <summary>
        /// Creates a result with default settings; the key is enabled only on request.
        /// </summary>
        public static MeasureResult CreateInstance(bool enableKey)
        {
            MeasureResult result = new MeasureResult();
            if (enableKey)
                result.EnableKey();
            return result;
        }
        #endregion
    }
}
