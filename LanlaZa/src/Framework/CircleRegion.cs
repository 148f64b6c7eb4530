/*
 * Models an annular sector region: a ring between InnerRadius and OuterRadius around a center
 * point, starting at a start angle and spanning SweepAngle degrees, over the Z range kept by
 * RegionBase. The center and the start angle each exist twice. The user edits a relative value,
 * and UpdatePosition and UpdateRotate derive the absolute value from it through
 * LanlaZa.Algorithm.Operator and the optional references in RegionBase. Editing a relative value
 * runs the forward update. Changing a reference runs the reverse update, which rewrites the
 * relative value from the absolute one. The absolute setters only write while loading.
 */
using LanlaZa.Framework; // was DotNetApp, declared nowhere: what these files take from it stands here
using LanlaZa.Algorithm;
using System;
using System.Linq;
// was MSizectorS.Constant, declared nowhere: its enums and constants stand in LanlaZa.Framework

namespace LanlaZa.Framework
{
    //描述带角度的圆环
    public class CircleRegion : RegionBase
    {
        #region Private Field
        /// <summary>
        /// Absolute center X. It is written by the forward UpdatePosition through a ref parameter,
        /// by CopyFrom, and by the CenterX setter only while loading.
        /// </summary>
        private double mCenterX;
        /// <summary>
        /// Relative center X edited by the user. The forward update maps it to mCenterX, and the
        /// reverse update recomputes it from mCenterX.
        /// </summary>
        private double mCenterXRelative;
        private double mCenterY;
        private double mCenterYRelative;

        /// <summary>
        /// Both radii are scaled together with the relative center when the binning state changes;
        /// see OnBinningStateChanged.
        /// </summary>
        private double mInnerRadius;
        private double mOuterRadius;
        #endregion

        #region Public Property
        [Setting(Hidden = true)]
        public double CenterX
        {
            get
            {
                return mCenterX;
            }
            set
            {

                // Outside loading, assignments are ignored, so the absolute center can only follow
                // the relative one through UpdatePosition.
                if (IsLoading)
                    mCenterX = value;
            }
        }

        [Setting]
        public double CenterXRelative
        {
            get
            {
                return mCenterXRelative;
            }
            set
            {
                // An equal value exits early, so no position update or notification happens.
                if (value == mCenterXRelative)
                    return;
                // The forward update is skipped while loading, so the absolute CenterX read from
                // settings is kept as stored.
                if (Set(ref mCenterXRelative, value) && !IsLoading)
                    UpdatePosition();
            }
        }

        [Setting(Hidden = true)]
        public double CenterY
        {
            get
            {
                return mCenterY;
            }
            set
            {
                // Same load-only rule as CenterX.
                if (IsLoading)
                    mCenterY = value;
            }
        }

        [Setting]
        public double CenterYRelative
        {
            get
            {
                return mCenterYRelative;
            }
            set
            {
                if (value == mCenterYRelative)
                    return;
                // Mirrors CenterXRelative: a changed value runs the forward update only outside
                // loading.
                if (Set(ref mCenterYRelative, value) && !IsLoading)
                    UpdatePosition();
            }
        }


        [Setting(Hidden = true)]
        public double InnerRadius
        {
            get
            {
                return mInnerRadius;
            }

            set
            {
                // Negative values are rejected, and so is an inner radius above the outer one,
                // except while loading. mOuterRadius starts at 0, so without the exemption any
                // positive inner radius read before the outer one would be dropped.
                if (value < 0 || (value > mOuterRadius && !IsLoading))
                    return;
                Set(ref mInnerRadius, value);
                // SetTimestamp runs on every accepted assignment, even when Set reports no change.
                SetTimestamp();
            }
        }

        [Setting(Hidden = true)]
        public double OuterRadius
        {
            get
            {
                return mOuterRadius;
            }

            set
            {
                // Zero or negative outer radii are always rejected, and the check against the
                // inner radius is waived while loading, as in InnerRadius. Example: with inner 20
                // and outer 50, setting outer to 10 outside loading leaves it at 50.
                if (value <= 0 || (value < mInnerRadius && !IsLoading))
                    return;
                Set(ref mOuterRadius, value);

                SetTimestamp();
            }
        }

        /// <summary>
        /// Absolute start angle, derived by the forward UpdateRotate; its setter writes only while
        /// loading.
        /// </summary>
        protected float mStartAngle;
        [Setting(Hidden = true)]
        public float StartAngle
        {
            get
            {
                return mStartAngle;
            }

            set
            {
                if(IsLoading)
                    mStartAngle = value;
            }
        }
        private double mStartAngleRelative;
        [Setting]
        public double StartAngleRelative
        {
            get
            {
                return mStartAngleRelative;
            }

            set
            {
                // Unlike the relative center setters, a changed value here runs the forward
                // UpdateRotate even while loading.
                if (value == mStartAngleRelative)
                    return;
                Set(ref mStartAngleRelative, value);
                UpdateRotate();
            }
        }

        /// <summary>
        /// Sweep has no range check, and every assignment bumps the timestamp, changed or not.
        /// </summary>
        private float mSweepAngle;
        [Setting]
        public float SweepAngle
        {
            get
            {
                return mSweepAngle;
            }
            set
            {
                Set(ref mSweepAngle, value);
                SetTimestamp();
            }
        }

        #endregion

        #region Override
        /// <summary>
        /// Rescales the relative center and both radii when the binning switches. Example: outer
        /// radius 50 and relative center (320, 240) become 25 and (160, 120) on switching to
        /// Binning2x2, and double back on leaving it.
        /// </summary>
        public override void OnBinningStateChanged(BinningStateEnum oldBinningState, BinningStateEnum newBinningState)
        {
            // Nothing is scaled when leaving the Unknown state or when the state did not change.
            if (oldBinningState == BinningStateEnum.Unknown) return;
            if (oldBinningState == newBinningState) return;
            // Any target state other than Binning2x2 gets factor 2.0.
            var factor = newBinningState == BinningStateEnum.Binning2x2 ? 0.5 : 2.0;

            // The four writes go straight to the fields, bypassing the radius checks, between
            // MuteTimestamp and UnmuteTimestamp.
            MuteTimestamp();
            mCenterXRelative *= factor;
            mCenterYRelative *= factor;
            mOuterRadius = OuterRadius * factor;
            mInnerRadius = InnerRadius * factor;
            UnmuteTimestamp();
        }

        /// <summary>
        /// The base part (binning, Z range, Valid) is copied first, so a source of another region
        /// type still passes on those values.
        /// </summary>
        public override void CopyFrom(RegionBase from)
        {
            base.CopyFrom(from);
            if (from == null)
                return;
            if (!(from is CircleRegion))
                return;

            var from_ = from as CircleRegion;
            // Fields are assigned directly, so none of the setters' checks, position updates or
            // monitor registrations run. The rotation reference fields are not copied by this
            // method.
            mCenterX = from_.CenterX;
            mCenterY = from_.CenterY;
            mOuterRadius = from_.OuterRadius;
            mInnerRadius = from_.InnerRadius;
            mCenterXRelative = from_.CenterXRelative;
            mCenterYRelative = from_.CenterYRelative;
            mStartAngle = from_.StartAngle;
            mStartAngleRelative = from_.StartAngleRelative;
            mSweepAngle = from_.SweepAngle;

            mXCordReference = from_.XCordReference;
            mYCordReference = from_.YCordReference;
            mUseXCordReference = from_.UseXCordReference;
            mUseYCordReference = from_.UseYCordReference;
        }

        /// <summary>
        /// The clone gets a key only when this region has one, then takes its values through
        /// CopyFrom.
        /// </summary>
        public override RegionBase Clone()
        {
            var instance = CreateInstance(Key != NullKey);
            instance.CopyFrom(this);
            return instance;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Factory for a valid, saveable region already filled with the defaults of InitRegion.
        /// </summary>
        public static CircleRegion CreateInstance(bool enableKey)
        {
            CircleRegion instance = new CircleRegion();
            instance.Valid = true;
            instance.SaveValid = true;
            InitRegion(instance);
            if (enableKey)
                instance.EnableKey();
            return instance;
        }
        
        /// <summary>
        /// Places a full ring (start 0, sweep 360, no inner hole) at the middle of the first 3D
        /// model if that model has data. Example: a 640x480 model gives center (320, 240), outer
        /// radius 48 and Z from -ZMax to ZMax.
        /// </summary>
        public static void InitRegion(CircleRegion region)
        {
            // Fallbacks used when no model with data exists: center (100, 100), outer radius 50, Z
            // from -1000 to 1000.
            int x = 100, y = 100, outerR = 50;
            float zMin = -1000, zMax = 1000;
            var model = MSystem.GetInstance().Model3Ds.Count > 0 ? MSystem.GetInstance().Model3Ds[0] : null;
            if (model != null && model.Data != null)
            {
                x = model.XResolution / 2;
                y = model.YResolution / 2;
                outerR = (int)(0.1 * model.YResolution);
                zMin = -model.ZMax;
                zMax = model.ZMax;
            }

            // The reference flags are cleared through their fields before the center is set, so
            // the forward UpdatePosition run by the center setters sees both references disabled.
            region.StartAngleRelative = 0;
            region.SweepAngle = 360;
            region.mUseXCordReference = false;
            region.mUseYCordReference = false;
            region.CenterXRelative = x;
            region.CenterYRelative = y;
            // The outer radius is set before the inner one, so the inner check compares against
            // the new outer value.
            region.OuterRadius = outerR;
            region.InnerRadius = 0;
            region.ZStart = zMin;
            region.ZEnd = zMax;
        }
        #endregion

        /// <summary>
        /// 旋转角度更新
        /// </summary>
        /// <param name="reverselyUpdate">为true时更新mStartAngleRelative</param>
        protected override void UpdateRotate(bool reverselyUpdate = false, bool setTimestamp = true)
        {
            bool success = false;
            
            if (!reverselyUpdate)
            {
                double result;
                // Forward direction: the operator combines the relative angle with the rotate
                // reference and reports success; the absolute angle and timestamp change only on
                // success.
                LanlaZa.Algorithm.Operator.UpdateRotateStart(UseRotateReference, mStartAngle, mStartAngleRelative,
                    RotateReference, RotateReferCord, out success, out result);
                
                if (success)   //只有更新值发生时才进行时间值的变更,并通知各个监听器
                {
                    mStartAngle = (float)result;
                    if (setTimestamp)
                        SetTimestamp();
                }
            }
            else
            {
                double result;
                LanlaZa.Algorithm.Operator.UpdateRotateRelative(UseRotateReference, mStartAngle, mStartAngleRelative,
                    RotateReference, RotateReferCord, out success, out result);

                if (success)   //只有更新值发生时才进行时间值的变更,并通知各个监听器
                {
                    // Reverse results are rounded with Math.Round, whose default rounds halves to
                    // even: 12.5 becomes 12 and 13.5 becomes 14.
                    Set(ref mStartAngleRelative, Math.Round(result));
                    if (setTimestamp)
                        SetTimestamp();
                }
            }
            
        }


        /// <summary>
        /// 圆心位置
        /// </summary>
        /// <param name="reverselyUpdate">为true时更新mCenterXRelative, mCenterYRelative</param>
        protected override void UpdatePosition(bool reverselyUpdate = false, bool setTimestamp = true)
        {
            bool success = false;
            
            if (!reverselyUpdate)
            {
                // Forward direction: the operator writes mCenterX and mCenterY in place through
                // ref, and success only decides whether the timestamp is bumped.
                LanlaZa.Algorithm.Operator.UpdatePositionStart(UseXCordReference, UseYCordReference,
                    ref mCenterX, ref mCenterY,
                    mCenterXRelative, mCenterYRelative,
                    XCordReference, YCordReference, out success);

                //只有更新值发生时才进行时间值的变更,并通知各个监听器
                if (success)
                    if (setTimestamp)
                        SetTimestamp();
            }
            else
            {
                double resultX, resultY;
                // Reverse direction: new relative values are computed from the absolute center and
                // references. The absolute center is passed by value and stays unchanged.
                LanlaZa.Algorithm.Operator.UpdatePositionReletive(UseXCordReference, UseYCordReference,
                    mCenterX, mCenterY,
                    mCenterXRelative, mCenterYRelative,
                    XCordReference, YCordReference,
                    out success, out resultX, out resultY);
                if (success)   //只有更新值发生时才进行时间值的变更,并通知各个监听器
                {
                    // The change notification names the relative center, so bindings on it refresh.
                    Set(ref mCenterXRelative, resultX, () => CenterXRelative);
                    Set(ref mCenterYRelative, resultY, () => CenterYRelative);
                    if (setTimestamp)
                        SetTimestamp();
                }

            }

        }


    }
}
