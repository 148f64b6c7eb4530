using System;
using System.Collections.Generic;
namespace LanlaZa.Framework
{
    /// <summary>
    /// circle data
    /// </summary>
    public class CircleData : DataBase
    {
        #region radius

        /// <summary>
        /// circle center.
        /// </summary>
        [Setting]
        public PointData Center
        {
            get { return mCenter; }
            set { this.Set(ref mCenter, value, () => Center); }
        }
        private PointData mCenter = null;

        /// <summary>
        /// circle normal.
        /// </summary>
        [Setting]
        public PointData Normal
        {
            get { return mNormal; }
            set { this.Set(ref mNormal, value, () => Normal); }
        }
        private PointData mNormal = null;

        /// <summary>
        /// circle radius
        /// </summary>
        public double Radius
        {
            get { return mRadius; }
            set { this.Set(ref mRadius, value, () => Radius); }
        }
        private double mRadius = 0.0; //mm

        /// <summary>
        /// circle radius in image
        /// </summary>
        public double RadiusPixel
        {
            get { return mRadiusPixel; }
            set { this.Set(ref mRadiusPixel, value, () => RadiusPixel); }
        }
        private double mRadiusPixel = 0.0; //pixel
        #endregion

        #region CopyTo

        /// <summary>
        /// copy current radius data to target one.
        /// </summary>
        public void CopyTo(CircleData to)
        {
            if (to == null)
            {
                return;
            }

            to.Radius = Radius;
            to.RadiusPixel = RadiusPixel;

            // Center and Normal must be non-null on both sides; instances made by CreateInstance
            // always have both.
            this.Center.CopyTo(to.Center);
            this.Normal.CopyTo(to.Normal);

            // Valid is copied last, so the target is marked valid only once all values are in
            // place.
            to.Valid = Valid;
        }
        #endregion

        #region Clone

        /// <summary>
        /// clone a CircleData
        /// </summary>
        /// <param name="enableKey">whether to enable the key of the clone.</param>
        public CircleData Clone(bool enableKey)
        {
            CircleData data = CreateInstance(enableKey);
            CopyTo(data);
            return data;
        }
        #endregion

        #region Create instance
        /// <summary>
        /// Create instance.
        /// </summary>
        public new static CircleData CreateInstance(bool enableKey)
        {
            CircleData ret = new CircleData();
            // Center and Normal are always allocated, so CopyTo can rely on them. They take on the
            // key setting of the circle.
            ret.Center = new PointData();
            ret.Normal = new PointData();
            if (enableKey)
            {
                ret.EnableKey();

                ret.Center.EnableKey();
                ret.Normal.EnableKey();
            }

            return ret;
        }
        #endregion
    }
}
