/*
 * Fits a circle to edge points found in a 3D model, searching either one circular region or
 * several rectangular regions, and publishes the fitted circle with a message giving its center.
 * Setting the model, switching the region mode or editing the regions calls
 * SetSourceUpdateMonitor, which re-registers the watched sources and marks only the active mode's
 * regions valid. FigureOut collects contour points, filters them with a threshold scaled by the
 * model's sample step, and writes the fit into the Circle object that Data exposes. The
 * constructor builds the regions before hooking the list's change event, so it assigns their names
 * once itself.
 */
using LanlaZa.Algorithm;
using LanlaZa.Framework;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace LanlaZa.Feature
{
    public class CircleFeature : FeatureBase
    {
        Model3D mModel3D;
        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                // Assigning the same model returns early, so neither the sources nor the fit are
                // redone. Any other value, null included, re-registers sources and runs FigureOut,
                // which returns false at once for a null model or one without data.
                if (mModel3D == value) return;
                Set(ref mModel3D, value, () => this.Model3D);
                SetSourceUpdateMonitor();
                FigureOut();
            }
        }

        bool mProjectToZ0Plane;
        [Setting(DisplayTitle = "LanlaZa.ProjectToZ0Plane")]
        public bool ProjectToZ0Plane
        {
            get { return mProjectToZ0Plane; }
            set
            {
                Set(ref mProjectToZ0Plane, value, () => this.ProjectToZ0Plane);
            }
        }


        bool mUseMultipleRegion;
        [Setting(DisplayTitle = "LanlaZa.UseMultipleRegion")]
        public bool UseMultipleRegion
        {
            get { return mUseMultipleRegion; }
            set
            {
                if (Set(ref mUseMultipleRegion, value, () => this.UseMultipleRegion))
                {
                    // Shows the single-region setting only while the rectangle list is unused. The
                    // monitors are rebuilt only when the value really changed.
                    SingleRegionVisible = !value;
                    SetSourceUpdateMonitor();
                }
            }
        }


        EdgeCircleRegion mRegion;
        [Setting(Type = SettingType.CircleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "SingleRegionVisible")]
        [VisualElement(Type = VisualType.CircleRegion)]
        public EdgeCircleRegion Region
        {
            get { return mRegion; }
            set
            {
                Set(ref mRegion, value, () => this.Region);
                SetSourceUpdateMonitor();
                // A null region is stored and monitored but gets no related name.
                if (mRegion != null)
                {
                    mRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                }
            }
        }

        ObservableCollection<EdgeRectangleRegion> mMultipleRegion;
        [Setting(Type = SettingType.RectangleRegion, IsCollection = true, DisplayTitle = "LanlaZa.MultipleRegion", BindingVisible = true, VisibleProperty = "UseMultipleRegion")]
        [VisualElement(Type = VisualType.RectangleRegion, IsCollection = true)]
        public ObservableCollection<EdgeRectangleRegion> MultipleRegion
        {
            get { return mMultipleRegion; }
            set
            {
                Set(ref mMultipleRegion, value, () => this.MultipleRegion);
                SetSourceUpdateMonitor();
            }
        }

        #region Visibility properties

        bool mSingleRegionVisible;
        [Setting(Hidden = true)]
        public bool SingleRegionVisible
        {
            get { return mSingleRegionVisible; }
            set { Set(ref mSingleRegionVisible, value, () => this.SingleRegionVisible); }
        }

        #endregion

        CircleData mCircle;
        [Setting(Hidden = true)]
        [VisualElement(Type = VisualType.CircleData)]
        public CircleData Circle
        {
            get { return mCircle; }
            set
            {
                // The name is related only when a different, non-null circle is stored.
                if (Set(ref mCircle, value, () => this.Circle)
                    && value != null)
                {
                    mCircle.RelateNameWith(this, "", "");
                }

            }
        }

        public override DataBase Data
        {
            get { return Circle; }
        }

        public override bool FigureOut()
        {
            Tools.InfoPrint("FeatureCircle " + Name + " FigureOut +++");

            if (Model3D == null || Model3D.Data == null)
                return false;

            // Sample step is twice XMax over XResolution, e.g. XMax 10 and XResolution 1000 give
            // 0.02. OutlierThreshold counts such steps, so a threshold of 5 becomes 0.1.
            double resolution = Model3D.XMax * 2.0f / Model3D.XResolution;

            Point3p2[] FilteredPoints = new Point3p2[0];
            if (UseMultipleRegion)
            {
                // Each rectangle is searched and filtered on its own before its points are
                // appended, so the outlier filter never compares points from different rectangles.
                foreach (EdgeRectangleRegion region in MultipleRegion)
                {
                    Point3p2[] newPoints = Operator.FindLineContours(Model3D, region, region.EdgeType, region.EdgeSearchDirection, region.WindowSize, region.EdgeOrder, region.EdgeNumber);
                    Point3p2[] newFilteredPoints = Operator.FilterContinuousContours(newPoints, region.OutlierThreshold * resolution, false);
                    FilteredPoints = FilteredPoints.Concat(newFilteredPoints).ToArray();
                }
            }
            else
            {
                Point3p2[] contours = Operator.FindCircleContours(Model3D, Region, Region.EdgeType, Region.EdgeSearchDirection,
                    Region.WindowSize, Region.EdgeOrder, Region.EdgeNumber, 2);
                FilteredPoints = Operator.FilterContinuousContours(contours, Region.OutlierThreshold * resolution, false);
            }
            // FitCircle writes into the existing Circle object instead of replacing it, so holders
            // of that object see the new values.
            Operator.FitCircle(FilteredPoints, Circle, ProjectToZ0Plane);
            // A fitted radius above 100000 pixels marks the circle invalid, but the message,
            // feature message and timestamp are still updated and true is returned.
            if (Circle.RadiusPixel > 100000)
            {
                Circle.Valid = false;
            }
            Circle.Message = "Circle Center: (" + Circle.Center.XPixel + ", " + Circle.Center.YPixel + ") pixel , ("
                + Circle.Center.X + ", " + Circle.Center.Y + ", " + Circle.Center.Z + ") mm";
            this.Message = Circle.Message;
            Circle.SetTimestamp();

            Tools.InfoPrint("FeatureCircle " + Name + " FigureOut ---");
            return true;
        }


        public override ModuleBase Clone()
        {
            CircleFeature newFC = new CircleFeature();
            newFC.CopyFrom(this);
            return newFC;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is CircleFeature)
            {
                CircleFeature from_FC = from as CircleFeature;
                // The model goes through its setter, so a different model triggers a fit here. The
                // region is cloned instead of shared, so editing the copy leaves the source
                // untouched.
                this.Model3D = from_FC.Model3D;
                this.Region = (EdgeCircleRegion)from_FC.Region.Clone();
                
                // Clearing and each add raise CollectionChanged, which renumbers the rectangle
                // names and rebuilds the monitors every time.
                MultipleRegion.Clear();
                foreach (EdgeRectangleRegion item in from_FC.MultipleRegion)
                {
                    MultipleRegion.Add((EdgeRectangleRegion)item.Clone());
                }
                
                this.ProjectToZ0Plane = from_FC.ProjectToZ0Plane;
                // Copied last. Its setter rebuilds monitors and region validity only when the
                // value differs from this instance's.
                this.UseMultipleRegion = from_FC.UseMultipleRegion;
            }
        }

        public CircleFeature() : base()
        {
            // Backing fields are set directly so the setters' side effects don't run before the
            // regions exist.
            mProjectToZ0Plane = true;
            mSingleRegionVisible = true;

            Name = Language.Translate("LanlaZa.Feature.Circle") + " " + Id.ToString();
            Circle = CircleData.CreateInstance(true);
            // Region is assigned while MultipleRegion is still null. The null checks in
            // SetSourceUpdateMonitor let that first call skip the list.
            Region = EdgeCircleRegion.CreateInstance(true);
            MultipleRegion = new ObservableCollection<EdgeRectangleRegion>();
            EdgeRectangleRegion newRect = EdgeRectangleRegion.CreateInstance(true);
            MultipleRegion.Add(newRect);


            MonitorSinglePropertyUpdate(() => ProjectToZ0Plane);
            MonitorSinglePropertyUpdate(() => UseMultipleRegion);
            SetSourceUpdateMonitor();

            RelateMultipleRegionNames();
            // The handler is attached after the first rectangle is added, which is why names are
            // related explicitly just above.
            MultipleRegion.CollectionChanged += MultipleRegion_CollectionChanged;
        }

        void MultipleRegion_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();
            RelateMultipleRegionNames();
        }

        void SetSourceUpdateMonitor()
        {
            // Monitors are rebuilt from scratch on every call. The active mode's regions are
            // watched, the other mode's regions are marked invalid, and the model is watched
            // whenever it is set.
            RemoveAllSourceUpdateMonitor();

            if (UseMultipleRegion)
            {
                if (MultipleRegion != null)
                {
                    foreach (EdgeRectangleRegion region in MultipleRegion)
                    {
                        MonitorSourceUpdate(region, () => MultipleRegion, true);
                    }
                }
            }
            else
            {
                MonitorSourceUpdate(Region, () => Region, true);
            }
            if (Region != null)
            {
                Region.Valid = !UseMultipleRegion;
            }
            if (MultipleRegion != null)
            {
                foreach (EdgeRectangleRegion region in MultipleRegion)
                {
                    region.Valid = UseMultipleRegion;
                }
            }
            if (Model3D != null) MonitorSourceUpdate(this.Model3D, () => this.Model3D, true);
        }

        void RelateMultipleRegionNames()
        {
            // Numbering starts at 1 and follows list order, so removing a rectangle renumbers
            // every later one.
            int index = 1;
            foreach (EdgeRectangleRegion region in MultipleRegion)
            {
                region.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.PartRegion") + " " + (index++).ToString());
            }
        }
    }
}
