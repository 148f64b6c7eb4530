/*
 * Counts the valid region points that lie at least FilterHeight from a reference plane and turns
 * that count into an area. The factory hands out new modules, which start with the circle region
 * active. Setting Model3D, Plane, either region or UseRectangleRegion calls
 * SetSourceUpdateMonitor, which rewires the monitors to the current sources and runs FigureOut
 * once. FigureOut gets its points from the active region through Operator.ArrangeRegionPoints,
 * measures each valid one against the plane, and multiplies the count by the square of a pitch
 * derived from the model's X range and resolution.
 */
using LanlaZa.Algorithm;
using LanlaZa.Framework;
using System;
using System.Linq;


namespace LanlaZa.Measure
{
    /// <summary>
    /// Creates SectionalAreaMeasure modules for the module list.
    /// </summary>
    public class SectionalAreaMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - SectionalAreaMeasure"); }
        }

        /// <summary>
        /// A new module has UseRectangleRegion false, so its circle region is the one monitored and
        /// used.
        /// </summary>
        public ModuleBase Create()
        {
            return new SectionalAreaMeasure();
        }
    }


    /// <summary>
    /// Area of the region points lying at least FilterHeight from the reference plane, counted
    /// pixel by pixel.
    /// </summary>
    public class SectionalAreaMeasure : MeasureBase
    {
        private Model3D mModel3D;
        private PlaneData mPlane;
        /// <summary>
        /// With the default of 0, every valid point whose plane distance is zero or more is
        /// counted.
        /// </summary>
        private double mFilterHeight;

        /// <summary>
        /// This is false by default, so the circle region is active until the flag is set.
        /// </summary>
        private bool mUseRectangleRegion;
        private bool mUseCircleRegion;
        private CircleRegion mCircRegion;
        private RectangleRegion mRectRegion;


        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                if (Set(ref mModel3D, value))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(Type = SettingType.PlaneData, DisplayTitle = "LanlaZa.Feature.Plane")]
        public PlaneData Plane
        {
            get { return mPlane; }
            set
            {
                if (Set(ref mPlane, value))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(DisplayTitle = "LanlaZa.FilterHeight")]
        public double FilterHeight
        {
            get { return mFilterHeight; }
            set { Set(ref mFilterHeight, value); }
        }


        [Setting(DisplayTitle = "LanlaZa.UseRectangleRegion")]
        public bool UseRectangleRegion
        {
            get { return mUseRectangleRegion; }
            set
            {
                if (Set(ref mUseRectangleRegion, value))
                {
                    // The two region flags are kept mutually exclusive; UseCircleRegion is hidden
                    // and follows only this flag.
                    UseCircleRegion = !value;
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(Hidden = true)]
        public bool UseCircleRegion
        {
            get { return mUseCircleRegion; }
            set { Set(ref mUseCircleRegion, value); }
        }

        [Setting(Type = SettingType.CircleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "UseCircleRegion")]
        [VisualElement(Type = VisualType.CircleRegion)]
        public CircleRegion CircRegion
        {
            get { return mCircRegion; }
            set
            {
                if (Set(ref mCircRegion, value))
                {
                    SetSourceUpdateMonitor();
                    if (mCircRegion != null)
                    {
                        mCircRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                    }
                }
            }
        }

        [Setting(Type = SettingType.RectangleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "UseRectangleRegion")]
        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion RectRegion
        {
            get { return mRectRegion; }
            set
            {
                if (Set(ref mRectRegion, value))
                {
                    SetSourceUpdateMonitor();
                    if (mRectRegion != null)
                    {
                        mRectRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                    }
                }
            }
        }

        public override bool FigureOut()
        {
            Tools.InfoPrint("SectionalAreaMeasure " + Name + " FigureOut +++");
            // Result is not touched on this early return, so the previous value and validity
            // remain.
            if (Model3D == null || Model3D.Data == null || Plane == null)
            {
                return false;
            }

            // The setting is read once, so the whole loop compares against one threshold.
            double tmpFilterHeight = FilterHeight;
            Point3p2[] regionPoints;
            int cnt = 0;
            int count = 0;
            int mode = 0;
            // Pixel pitch is taken as XMax / (0.75 × XResolution); the count is multiplied by its
            // square.
            double pixelArea = Model3D.XMax / (0.75 * Model3D.XResolution);

            // An invalid plane gives NaN, Valid false and Pass false, yet the timestamp is still
            // set and the method returns true.
            if (Plane.Valid == false)
            {
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                // UseRectangleRegion decides which region supplies the points; apart from the
                // region, both calls pass the same arguments.
                if (UseRectangleRegion)
                {
                    regionPoints = Operator.ArrangeRegionPoints(Model3D, RectRegion, DirectionEnum.Rightward, 0, ref count, ref mode, 1, 1);
                }
                else
                {
                    regionPoints = Operator.ArrangeRegionPoints(Model3D, CircRegion, DirectionEnum.Rightward, 0, ref count, ref mode, 1, 1);
                }

                for (int i = 0; i < regionPoints.Length; i++)
                {
                    Point3p2 pt = regionPoints[i];
                    // Points not flagged Valid by ArrangeRegionPoints are skipped and add nothing
                    // to the area.
                    if (pt.Valid)
                    {
                        // Points at exactly FilterHeight are counted; the sign of the distance
                        // depends on PointToPlaneDistance.
                        if (Operator.PointToPlaneDistance(pt.Point3, Plane) >= tmpFilterHeight)
                        {
                            cnt++;
                        }
                    }
                }
                // The result is valid even when no point passes, which gives an area of 0.
                Result.Valid = true;
                // For example, 1000 points with a pitch of 0.1 give an area of 10.
                Result.Value = cnt * pixelArea * pixelArea;
                Result.JudgePass();
            }
            // The timestamp is set in both branches, including the invalid-plane one.
            Result.SetTimestamp();

            Tools.InfoPrint("SectionalAreaMeasure " + Name + " FigureOut ---");
            return true;
        }

        public override ModuleBase Clone()
        {
            SectionalAreaMeasure ret = new SectionalAreaMeasure();
            ret.CopyFrom(this);
            return ret;
        }

        /// <summary>
        /// The model and plane are shared by reference, while both regions are cloned so that the
        /// copy's regions can be moved on their own. Several of these setters can rerun
        /// SetSourceUpdateMonitor and FigureOut, and Result is copied last so that the source's
        /// result replaces any recalculated one.
        /// </summary>
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is SectionalAreaMeasure)
            {
                var m = from as SectionalAreaMeasure;

                this.Model3D = m.Model3D;
                this.Plane = m.Plane;
                this.RectRegion = (RectangleRegion)m.RectRegion.Clone();
                this.CircRegion = (CircleRegion)m.CircRegion.Clone();
                // This is assigned after both regions exist, so its setter can mark the matching
                // region valid and monitor it.
                this.UseRectangleRegion = m.UseRectangleRegion;
                this.FilterHeight = m.FilterHeight;
                this.Result.CopyFrom(m.Result);
            }
        }

        public SectionalAreaMeasure()
        {
            // The backing field is set directly, so this runs before the regions exist and no
            // setter side effects fire.
            mUseCircleRegion = true;
            Name = Language.Translate("LanlaZa.Measure.SectionalAreaMeasure") + " " + Id;
            // Each region setter runs SetSourceUpdateMonitor, and because no model is assigned
            // yet, the FigureOut inside it returns false at once.
            RectRegion = RectangleRegion.CreateInstance(true);
            CircRegion = CircleRegion.CreateInstance(true);

            MonitorSinglePropertyUpdate(()=>FilterHeight);
        }

        private void SetSourceUpdateMonitor()
        {
            // All monitors are cleared first, so a replaced model, plane or region no longer
            // triggers recalculation.
            RemoveAllSourceUpdateMonitor();
            if (UseRectangleRegion)
            {
                // Only the active region is monitored, so moving the inactive one does not
                // recompute the area.
                MonitorSourceUpdate(RectRegion, () => RectRegion);
            }
            else
            {
                MonitorSourceUpdate(CircRegion, () => CircRegion);
            }

            // Only the active region stays valid, so only that one is shown and monitored.
            if (CircRegion != null)
            {
                CircRegion.Valid = !UseRectangleRegion;
            }
            if (RectRegion != null)
            {
                RectRegion.Valid = UseRectangleRegion;
            }

            if (Model3D != null)
            {
                MonitorSourceUpdate(Model3D, () => Model3D);
            }

            if (Plane != null)
            {
                MonitorSourceUpdate(Plane, () => Plane);
            }

            // A recalculation runs right after rewiring, so the result already reflects the new
            // sources.
            FigureOut();
        }
    }
}
