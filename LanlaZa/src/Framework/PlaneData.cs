/*
 * Holds a plane as a normal vector, a mean point and four integer pixel values, each set through
 * the base class's Set helper and tagged so that saving depends on SaveValue. Clone, CopyTo and
 * CreateInstance build or fill instances, with EnableKey called only when asked and only after the
 * values are in place. The fit-point properties are plain auto-properties that none of the copying
 * methods touch.
 */
using LanlaZa.Algorithm;

namespace LanlaZa.Framework
{
    public class PlaneData : DataBase
    {
        public PlaneData()
        {
        }

        double mXNormal = 0;
        double mYNormal = 0;

        /// <summary>
        /// ZNormal starts at 1 while XNormal and YNormal start at 0, so a fresh instance has the
        /// normal (0, 0, 1) and its mean point at the origin.
        /// </summary>
        double mZNormal = 1;

        double mXMean = 0;
        double mYMean = 0;
        double mZMean = 0;

        /// <summary>
        /// The pixel values start at 0, so a new instance has zero width and height until they are
        /// set.
        /// </summary>
        int mXPixel = 0;
        int mYPixel = 0;

        int mWidthPixel = 0;
        int mHeightPixel = 0;


        /// <summary>
        /// The other settings name this flag as their save condition. Clone and CopyTo do not copy
        /// it, so a copy starts with false.
        /// </summary>
        [Setting(Hidden = true)]
        public bool SaveValue { get; set; }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double XNormal
        {
            get { return mXNormal; }
            set { Set(ref mXNormal, value, () => XNormal, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double YNormal
        {
            get { return mYNormal; }
            set { Set(ref mYNormal, value, () => YNormal, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double ZNormal
        {
            get { return mZNormal; }
            set { Set(ref mZNormal, value, () => ZNormal, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double XMean
        {
            get { return mXMean; }
            set { Set(ref mXMean, value, () => XMean, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double YMean
        {
            get { return mYMean; }
            set { Set(ref mYMean, value, () => YMean, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public double ZMean
        {
            get { return mZMean; }
            set { Set(ref mZMean, value, () => ZMean, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public int XPixel
        {
            get { return mXPixel; }
            set { Set(ref mXPixel, value, () => XPixel, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public int YPixel
        {
            get { return mYPixel; }
            set { Set(ref mYPixel, value, () => YPixel, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public int WidthPixel
        {
            get { return mWidthPixel; }
            set { Set(ref mWidthPixel, value, () => WidthPixel, true); }
        }

        [Setting(Save = SaveType.Conditional, SaveConditionalProperty = "SaveValue")]
        public int HeightPixel
        {
            get { return mHeightPixel; }
            set { Set(ref mHeightPixel, value, () => HeightPixel, true); }
        }

        /// <summary>
        /// The constructor leaves these null, and neither Clone nor CopyTo carries them over.
        /// </summary>
        public Point3p2[] FitPoints { get; set; }
        public Point3p2 HighestOfFitPoints { get; set; }
        public Point3p2 LowestOfFitPoints { get; set; }

        /// <summary>
        /// Copies the ten settings and Valid through the property setters, so each assignment goes
        /// through Set on the new object. EnableKey runs last, and only when enableKey is true.
        /// </summary>
        public PlaneData Clone(bool enableKey)
        {
            PlaneData rt = new PlaneData();
            rt.XNormal = this.XNormal;
            rt.YNormal = this.YNormal;
            rt.ZNormal = this.ZNormal;
            rt.XMean = this.XMean;
            rt.YMean = this.YMean;
            rt.ZMean = this.ZMean;
            rt.XPixel = this.XPixel;
            rt.YPixel = this.YPixel;
            rt.WidthPixel = this.WidthPixel;
            rt.HeightPixel = this.HeightPixel;
            rt.Valid = this.Valid;
            if (enableKey) rt.EnableKey();
            return rt;
        }

        /// <summary>
        /// Overwrites the ten settings and Valid on an existing instance. The target keeps its own
        /// SaveValue and fit points, and a null target throws on the first assignment.
        /// </summary>
        public void CopyTo(PlaneData plane)
        {
            plane.XNormal = this.XNormal;
            plane.YNormal = this.YNormal;
            plane.ZNormal = this.ZNormal;
            plane.XMean = this.XMean;
            plane.YMean = this.YMean;
            plane.ZMean = this.ZMean;
            plane.XPixel = this.XPixel;
            plane.YPixel = this.YPixel;
            plane.WidthPixel = this.WidthPixel;
            plane.HeightPixel = this.HeightPixel;
            plane.Valid = this.Valid;
        }

        /// <summary>
        /// Same as calling the constructor, plus EnableKey when enableKey is true.
        /// </summary>
        public static PlaneData CreateInstance(bool enableKey)
        {
            PlaneData rt = new PlaneData();
            if (enableKey) rt.EnableKey();
            return rt;
        }
    }
}
