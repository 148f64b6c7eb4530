/*
 * Keeps a rectangle region's start position and rotation in two forms. The relative values are the
 * editable settings. The absolute ones (XStart, YStart, RotateAngle) are hidden settings that
 * accept writes only while IsLoading. Writing a relative value recomputes the absolute one through
 * UpdatePosition or UpdateRotate, which delegate the arithmetic to Operator and can also run in
 * reverse to derive relative values from absolute ones. Width and Height are clamped at zero,
 * OnBinningStateChanged rescales the region when binning changes, and InitRegion places new
 * regions using the first Model3D held by MSystem.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using LanlaZa.Algorithm;
using BraveTro;

namespace LanlaZa.Framework
{
    public class RectangleRegion : RegionBase
    {
        /// <summary>
        /// Within this class and outside loading, the absolute angle is written only by
        /// UpdateRotate, CopyFrom and InitRegion.
        /// </summary>
        protected double mRotateAngle;
        
        [Setting(Hidden = true)]
        public double RotateAngle
        {
            get {
                return mRotateAngle;
            }

            set
            {
                // Any write made outside loading is dropped without notice, so the absolute angle
                // stays derived from the relative angle and its reference.
                if (IsLoading)
                {
                    mRotateAngle = value;
                }
            }
        }

        private double mRotateAngleRelative;

        [Setting]
        public double RotateAngleRelative
        {
            get {
                return mRotateAngleRelative;
            }

            set
            {
                if (value == mRotateAngleRelative) return;
                Set(ref mRotateAngleRelative, value, () => RotateAngleRelative);
                // Unlike the start-position setters, this one recomputes the absolute angle even
                // while loading.
                UpdateRotate();
            }
        }

        private double mWidth;

        [Setting]
        public double Width
        {
            get {
                return mWidth;
            }

            set
            {
                if (value == mWidth) return;
                // The equality test above uses the unclamped value, so assigning -3 when the width
                // is already 0 still reaches Set with 0 and stamps the region.
                Set(ref mWidth, value < 0? 0 : value, () => Width);
                SetTimestamp();
            }
        }

        private double mHeight;

        [Setting]
        public double Height
        {
            get {
                return mHeight;
            }

            set
            {
                if (value == mHeight) return;
                Set(ref mHeight, value < 0 ? 0 : value, () => Height);
                SetTimestamp();
            }
        }
        
        private double mXStart;
                
        [Setting(Hidden = true)]
        public double XStart
        {
            get {
                return mXStart;
            }

            set
            {
                // Same rule as RotateAngle: outside loading, the absolute start comes from
                // XStartRelative through UpdatePosition, not from this setter.
                if (IsLoading)
                {
                    mXStart = value;
                }
            }
        }

        private double mXStartRelative;

        [Setting]
        public double XStartRelative
        {
            get {
                return mXStartRelative;
            }

            set
            {
                if (value == mXStartRelative) return;
                if (Set(ref mXStartRelative, value, () => XStartRelative))
                {
                    // During loading, the absolute start is read back through XStart's own setter,
                    // so it is not recomputed from the relative value here.
                    if (!IsLoading)
                    {
                        UpdatePosition();
                    }
                }
            }
        }
        
        private double mYStart;

        [Setting(Hidden = true)]
        public double YStart
        {
            get {
                return mYStart;
            }

            set
            {
                if (IsLoading)
                {
                    mYStart = value;
                }
            }
        }

        private double mYStartRelative;

        [Setting]
        public double YStartRelative
        {
            get {
                return mYStartRelative;
            }

            set
            {
                if (value == mYStartRelative) return;
                if (Set(ref mYStartRelative, value, () => YStartRelative))
                {
                    if (!IsLoading)
                    {
                        UpdatePosition();
                    }
                }
            }
        }

        public override void OnBinningStateChanged(BinningStateEnum oldBinningState, BinningStateEnum newBinningState)
        {
            // Without a known previous state there is no scale to convert from, so the geometry is
            // left as it is.
            if (oldBinningState == BinningStateEnum.Unknown)
            {
                return;
            }

            if (oldBinningState != newBinningState)
            {
                // Switching to 2x2 binning halves the coordinates, and any other change doubles
                // them. Values are truncated to whole numbers: XStartRelative 101 and Width 35
                // become 50 and 17, and switching back gives 100 and 34, so a round trip can lose
                // a pixel.
                double ratio = newBinningState == BinningStateEnum.Binning2x2 ? 1.0 / 2 : 2;

                // Each of the four setters below can call SetTimestamp; all four run between
                // MuteTimestamp and UnmuteTimestamp.
                MuteTimestamp();

                int xStart = (int)(XStartRelative * ratio);
                int yStart = (int)(YStartRelative * ratio);
                int width = (int)(Width * ratio);
                int height = (int)(Height * ratio);

                // Assigning through the properties rather than the fields lets the start-position
                // setters recompute the absolute start through UpdatePosition when not loading.
                XStartRelative = xStart;
                YStartRelative = yStart;
                Width = width;
                Height = height;

                UnmuteTimestamp();
            }
        }

        public override void CopyFrom(RegionBase from)
        {
            base.CopyFrom(from);
            if (from == null) return;
            // Sources that are not rectangle regions leave every rectangle field unchanged.
            if (from is RectangleRegion)
            {
                RectangleRegion rectangleRegion = from as RectangleRegion;
                // Absolute and relative values, reference flags and reference objects are all
                // copied as fields, so no setter recomputes positions or stamps the timestamp
                // during the copy.
                mXStart = rectangleRegion.XStart;
                mYStart = rectangleRegion.YStart;
                mHeight = rectangleRegion.Height;
                mWidth = rectangleRegion.Width;
                mRotateAngle = rectangleRegion.RotateAngle;
                mRotateAngleRelative = rectangleRegion.RotateAngleRelative;
                mUseRotateReference = rectangleRegion.UseRotateReference;
                mRotateReference = rectangleRegion.RotateReference;
                mRotateReferCord = rectangleRegion.RotateReferCord;
                mXStartRelative = rectangleRegion.XStartRelative;
                mYStartRelative = rectangleRegion.YStartRelative;
                mXCordReference = rectangleRegion.XCordReference;
                mYCordReference = rectangleRegion.YCordReference;
                mUseXCordReference = rectangleRegion.UseXCordReference;
                mUseYCordReference = rectangleRegion.UseYCordReference;
            }
        }

        public override RegionBase Clone()
        {
            // Keyed regions clone to keyed regions, and CreateInstance's default geometry is then
            // overwritten by CopyFrom.
            RectangleRegion to = CreateInstance(Key != ModelBase.NullKey);
            to.CopyFrom(this);

            return to;
        }

        public static RectangleRegion CreateInstance(bool enableKey)
        {
            RectangleRegion ret = new RectangleRegion();
            ret.Valid = true;
            ret.SaveValid = true;

            InitRegion(ret);
            
            if (enableKey)
            {
                ret.EnableKey();
            }

            return ret;
        }

        /// <summary>
        /// 处理部分没有使用绑定语法的Region,在现有的Model3D中寻找目标位置.建议使用绑定.
        /// part of regions is created without binding syntax which can't get the Measure.Source,
        /// and have to find a matched Model3D from the mSystem instance.binding syntax is recommonended.
        /// </summary>
        /// <param name="region"></param>
        public static void InitRegion(RectangleRegion region)
        {
            int xStart = 50;
            int yStart = 50;
            float zBottom = -1000;
            float zTop = 1000;
            int width = 200;
            int height = 200;

            // Only the first Model3D registered with MSystem is consulted, and only when its Data
            // is set; otherwise the fixed defaults above stand.
            Model3D model = MSystem.GetInstance().Model3Ds.Count > 0 ?
                MSystem.GetInstance().Model3Ds[0] : null;

            if (model != null && model.Data != null)
            {
                // The region is a tenth of the model's resolution and roughly centred on it. With
                // an XResolution of 1281, the width is 128 and xStart is (int)(640 - 64.05) = 575,
                // because XResolution / 2 is integer division.
                width = (int)(0.1 * model.XResolution);
                height = (int)(0.1 * model.YResolution);
                xStart = (int)(model.XResolution / 2 - 0.05 * model.XResolution);
                yStart = (int)(model.YResolution / 2 - 0.05 * model.YResolution);
                // The Z range spans the model's full depth, from -ZMax to ZMax.
                zBottom = -model.ZMax;
                zTop = model.ZMax;
            }

            // References are switched off, so absolute and relative values are written equal and
            // no Operator call is needed to derive one from the other.
            region.mUseXCordReference = false;
            region.mUseYCordReference = false;
            region.mXStartRelative = xStart;
            region.mYStartRelative = yStart;
            region.UseRotateReference = false;
            region.mRotateAngleRelative = 0;

            region.mRotateAngle = 0;
            region.mXStart = xStart;
            region.mYStart = yStart;
            region.mZStart = zBottom;
            region.mZEnd = zTop;
            region.mWidth = width;
            region.mHeight = height;
        }

        protected override void UpdateRotate(bool reverselyUpdate = false, bool setTimestamp = true)
        {
            bool updateLeading = false;
            if (!reverselyUpdate)
            {
                double relate;
                // In the forward direction, Operator derives the absolute angle from the relative
                // one and the reference, and the absolute field changes only when Operator reports
                // updateLeading.
                Operator.UpdateRotateStart(UseRotateReference, mRotateAngle, mRotateAngleRelative, RotateReference, RotateReferCord, out updateLeading, out relate);
                if (updateLeading)
                {
                    mRotateAngle = relate;
                    if (setTimestamp) SetTimestamp();
                }
            }
            else
            {
                double absolute;
                // In the reverse direction, Operator's last output, named absolute, becomes the
                // relative angle, rounded by Math.Round, which rounds halves to even, so 12.5
                // gives 12. updateLeading is not consulted here, and the comparison uses the
                // unrounded output, so 12.4 against a stored 12 sets 12 again and stamps.
                Operator.UpdateRotateRelative(UseRotateReference, mRotateAngle, mRotateAngleRelative, RotateReference, RotateReferCord, out updateLeading, out absolute);
                if (RotateAngleRelative != absolute)
                {
                    // Set writes the field directly, so the RotateAngleRelative setter and its
                    // UpdateRotate call are not re-entered.
                    Set(ref mRotateAngleRelative, System.Math.Round(absolute), () => RotateAngleRelative);
                    if (setTimestamp) SetTimestamp();
                }
            }
        }

        protected override void UpdatePosition(bool reverselyUpdate = false, bool setTimestamp = true)
        {
            bool updateLeading = false;
            if (reverselyUpdate == false)
            {
                // mXStart and mYStart are passed by ref, so Operator writes the absolute start
                // itself; updateLeading here only decides whether the timestamp is stamped.
                Operator.UpdatePositionStart(UseXCordReference, UseYCordReference, ref mXStart, ref mYStart,
                    mXStartRelative, mYStartRelative, XCordReference, YCordReference, out updateLeading);
                if (updateLeading)
                {
                    if (setTimestamp) SetTimestamp();
                }
            }
            else
            {
                double xStartRelative, yStartRelative;
                Operator.UpdatePositionReletive(UseXCordReference, UseYCordReference, mXStart, mYStart,
                    mXStartRelative, mYStartRelative, XCordReference, YCordReference, out updateLeading, out xStartRelative, out yStartRelative);
                if (updateLeading)
                {
                    // Writing the relative fields through Set rather than the properties keeps
                    // their setters from calling UpdatePosition again.
                    Set(ref mXStartRelative, xStartRelative, () => XStartRelative);
                    Set(ref mYStartRelative, yStartRelative, () => YStartRelative);
                    if (setTimestamp) SetTimestamp();
                }
            }
        }
    }
}
