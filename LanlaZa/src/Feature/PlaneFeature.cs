/*
 * Computes two geometric results from a Model3D point grid: PlaneFeature fits or assigns a plane
 * over one or more rectangular regions, and PointFeature picks or averages a single point inside
 * one region, or copies fixed coordinates the user entered. Each feature owns one result object,
 * Plane or Point, created in its constructor and overwritten in place by every FigureOut call, so
 * the constructor must run before FigureOut can work. Setters for the model and regions
 * re-register source-update monitors and, in several cases, call FigureOut right away. Clone
 * builds a fresh feature and fills it with CopyFrom, and PointFeatureFactory creates new
 * PointFeature instances.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

using LanlaZa.Algorithm;
using LanlaZa.Framework;

namespace LanlaZa.Feature
{
    /// <summary>
    /// plane
    /// </summary>
    public class PlaneFeature : FeatureBase
    {
        #region member

        /// <summary>
        /// 3D Object
        /// </summary>
        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                // Reassigning the same model returns early, so monitors are not rebuilt and
                // FigureOut does not run again for nothing.
                if (mModel3D == value)
                {
                    return;
                }

                // The value is stored first, then SetSourceUpdateMonitor rebuilds every monitor so
                // the new model is watched, and FigureOut recomputes at once; FigureOut returns
                // false without touching Plane if the new model or its Data is null.
                this.Set(ref mModel3D, value, () => Model3D);
                SetSourceUpdateMonitor();
                FigureOut();
            }
        }
        private Model3D mModel3D = null;

        /// <summary>
        /// Plane type.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.PlaneType")]
        public PlaneType PlaneType
        {
            get { return mPlaneType; }
            set
            {
                // This setter does not recompute; the constructor registers PlaneType with
                // MonitorSinglePropertyUpdate instead.
                this.Set(ref mPlaneType, value, () => PlaneType);
            }
        }
        private PlaneType mPlaneType;

        /// <summary>
        /// filter ratio.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.FilterRatio", MinCheck = true, MinValue = 0.0, MaxCheck = true, MaxValue = 1.0)]
        public double FilterRatio
        {
            get { return mFilterRatio; }
            set
            {
                // Out-of-range input is clamped instead of rejected: 1.5 is stored as 1.0 and -0.2
                // as 0.0.
                if (value > 1.0)
                {
                    this.Set(ref mFilterRatio, 1.0, () => FilterRatio);
                }
                else if (value < 0.0)
                {
                    this.Set(ref mFilterRatio, 0.0, () => FilterRatio);
                }
                else
                {
                    this.Set(ref mFilterRatio, value, () => FilterRatio);
                }
            }
        }
        /// <summary>
        /// With this default of 0.1, FigureOut runs fitted points through Operator.FilterPoints
        /// unless the ratio is set to 0.
        /// </summary>
        private double mFilterRatio = 0.1;

        /// <summary>
        /// multiple regions to fit.
        /// </summary>
        [VisualElement(Type = VisualType.RectangleRegion, IsCollection = true)]
        [Setting(Type = SettingType.RectangleRegion, IsCollection = true, DisplayTitle = "LanlaZa.MultipleRegion")]
        public ObservableCollection<RectangleRegion> MultipleRegion
        {
            get { return mMultipleRegion; }
            set { this.Set(ref mMultipleRegion, value, () => MultipleRegion); }
        }
        private ObservableCollection<RectangleRegion> mMultipleRegion = null;

        /// <summary>
        /// PlaneData
        /// </summary>
        [VisualElement(Type = VisualType.PlaneData)]
        [Setting(Hidden = true)]
        public PlaneData Plane
        {
            get
            {
                return mPlane;
            }
            set
            {
                // The name link is made only when Set reports a change and the new plane is not
                // null.
                if(this.Set(ref mPlane, value, () => Plane) && value != null)
                {
                    this.mPlane.RelateNameWith(this, "", "");
                }
            }
        }
        private PlaneData mPlane = null;

        /// <summary>
        /// data of standard or measure data.
        /// </summary>
        public override DataBase Data
        {
            // Exposes the plane result through the base DataBase type.
            get { return Plane; }
        }
        #endregion

        #region FigureOut
        /// <summary>
        /// tow find out the source data.
        /// </summary>
        public override bool FigureOut()
        {
            // For the three axis types a fixed normal is written; otherwise valid points are
            // sampled from every region, optionally filtered, fitted, oriented, and ranked by
            // distance to the plane. Returns false only when no model data exist; a failed fit
            // still returns true, and the outcome is held in Plane.Valid.
            Tools.InfoPrint("FeaturePlane " + Name + " FigureOut +++");
            if (Model3D == null || Model3D.Data == null)
            {
                return false;
            }

            // The pixel bounding box is refreshed for every plane type, before the type is
            // checked.
            SetPlanePixel();

            // The mean, validity and extreme points are reset first, so a result from an earlier
            // call cannot survive a failed fit.
            Plane.XMean = 0;
            Plane.YMean = 0;
            Plane.ZMean = 0;
            Plane.Valid = false;
            Plane.HighestOfFitPoints = null;
            Plane.LowestOfFitPoints = null;

            // The axis types need no points: the normal is a unit axis and the mean stays at the
            // origin set above, e.g. X0Plane gives normal (1, 0, 0) through (0, 0, 0).
            if (PlaneType == PlaneType.X0Plane)
            {
                Plane.XNormal = 1.0;
                Plane.YNormal = 0.0;
                Plane.ZNormal = 0.0;
                Plane.Valid = true;
            }
            else if (PlaneType == PlaneType.Y0Plane)
            {
                Plane.XNormal = 0.0;
                Plane.YNormal = 1.0;
                Plane.ZNormal = 0.0;
                Plane.Valid = true;
            }
            else if (PlaneType == PlaneType.Z0Plane)
            {
                Plane.XNormal = 0.0;
                Plane.YNormal = 0.0;
                Plane.ZNormal = 1.0;
                Plane.Valid = true;
            }
            else
            {
                // Starts empty so the points of each region can be appended in region order.
                Point3p2[] fitPointsArray = new Point3p2[0];

                // Counts pixels inclusively, (Width + 1) * (Height + 1) per region, e.g. a 99 x 99
                // region counts as 10000.
                int pixelCount = 0;
                foreach (var region in MultipleRegion)
                {
                    pixelCount += (int)System.Math.Round((region.Width + 1) * (region.Height + 1));
                }

                int targetPixelCount = 10000;
                // The value grows with the square root of total area, relative to 10000 pixels:
                // 10000 pixels gives round(sqrt(10) + 0.5) = round(3.66) = 4, and 1000000 pixels
                // gives round(31.62 + 0.5) = 32.
                int fitPointCount = (int)System.Math.Round(System.Math.Sqrt((1.0 * pixelCount / targetPixelCount) * 10) + 0.5);
                // With no area, sqrt(0) + 0.5 = 0.5, and Math.Round rounds that to even, giving 0,
                // so the lower bound of 1 is needed.
                if (fitPointCount < 1)
                {
                    fitPointCount = 1;
                }
                foreach (var region in MultipleRegion)
                {
                    int xUsedCount = 0, yUsedCount = 0;
                    // The same fitPointCount is passed for both of the last two arguments; the
                    // used-count outputs are not read here.
                    Point3p2[] tPointsArray = Operator.ArrangeRegionPoints(Model3D, region, DirectionEnum.Rightward, 0,
                        ref xUsedCount, ref yUsedCount, fitPointCount, fitPointCount);
                    // Each pass copies the accumulated array again, so the result holds all
                    // regions' points in region order.
                    fitPointsArray = fitPointsArray.Concat(tPointsArray).ToArray();
                }

                var temporaryPoints = new System.Collections.Generic.List<Point3p2>();

                // Only points flagged Valid take part in the fit.
                for (int i = 0; i < fitPointsArray.Length; i++)
                {
                    if (fitPointsArray[i].Valid)
                    {
                        temporaryPoints.Add(fitPointsArray[i]);
                    }
                }

                // FitPoints holds every valid sampled point before filtering, so it can include
                // points that FilterPoints drops below.
                Plane.FitPoints = temporaryPoints.ToArray();

                // A FilterRatio of 0 skips filtering and fits all valid points.
                Point3p2[] filterPointsArray = FilterRatio > 0 ? Operator.FilterPoints(temporaryPoints.ToArray(), FilterRatio) : temporaryPoints.ToArray();
                // The result is read as normal x, y, z followed by mean x, y, z; when it is null,
                // Plane stays invalid with a zero mean and keeps its previous normal.
                double[] para = Operator.FitPlane(filterPointsArray);
                if (para != null)
                {
                    Plane.XNormal = para[0];
                    Plane.YNormal = para[1];
                    Plane.ZNormal = para[2];
                    Plane.XMean = para[3];
                    Plane.YMean = para[4];
                    Plane.ZMean = para[5];


                    // Orients the normal to a fixed sign, so the same plane always gives the same
                    // vector: Z positive, or Y positive when Z is 0, or X positive when both are
                    // 0, e.g. (0, 0, -1) becomes (0, 0, 1) and (0, -1, 0) becomes (0, 1, 0).
                    if (Plane.ZNormal < 0 || (Plane.ZNormal == 0 && Plane.YNormal < 0) || (Plane.ZNormal == 0 && Plane.YNormal == 0 && Plane.XNormal < 0))
                    {
                        Plane.XNormal = -1 * Plane.XNormal;
                        Plane.YNormal = -1 * Plane.YNormal;
                        Plane.ZNormal = -1 * Plane.ZNormal;
                    }

                    // Distances are taken against the plane just oriented, and only for the
                    // filtered points.
                    int length = filterPointsArray.Length;
                    var distances = new System.Double[length];
                    var pointIndexes = new System.Int32[length];

                    // Each iteration writes only its own index of both arrays, so the parallel
                    // loop shares no written slot.
                    Parallel.For(0, length, i =>
                    {
                        distances[i] = Operator.PointToPlaneDistance(filterPointsArray[i].Point3, Plane);
                        pointIndexes[i] = i;
                    });

                    // Array.Sort with a second array sorts the distances ascending and applies the
                    // same moves to pointIndexes, so pointIndexes[k] still names the point whose
                    // distance is now distances[k].
                    System.Array.Sort(distances, pointIndexes);

                    // The largest distance gives the highest point and the smallest gives the
                    // lowest.
                    Plane.HighestOfFitPoints = filterPointsArray[pointIndexes[length - 1]];
                    Plane.LowestOfFitPoints = filterPointsArray[pointIndexes[0]];

                    Plane.Valid = true;
                }
            }

            // Numbers use the default ToString, so their format follows the current culture.
            Plane.Message = "Normal : ("
                + Plane.XNormal.ToString() + ", "
                + Plane.YNormal.ToString() + ", "
                + Plane.ZNormal.ToString()
                + "), "
                + "Mean: ("
                + Plane.XMean.ToString() + ", "
                + Plane.YMean.ToString() + ", "
                + Plane.ZMean.ToString()
                + ")";

            // The feature's own message mirrors the plane's, for both axis and fitted results.
            this.Message = Plane.Message;
            Plane.SetTimestamp();
            Tools.InfoPrint("FeaturePlane " + Name + " FigureOut ---");
            // Returns true even when the fit failed; callers must check Plane.Valid.
            return true;
        }

        #endregion

        #region Clone

        /// <summary>
        /// clone the current object, by default, disable the key of clone object.
        ///  clone is unvisiable object.
        /// </summary>
        public override ModuleBase Clone()
        {
            // The constructor gives the copy its own Id-based name, Plane result and default
            // region before CopyFrom overwrites the settings.
            PlaneFeature plane = new PlaneFeature(); //do not set the name.
            plane.CopyFrom(this);

            return plane;
        }

        /// <summary>
        /// clone module.
        /// </summary>
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is PlaneFeature)
            {
                PlaneFeature fromPlane = from as PlaneFeature;
                // The model is shared by reference, not cloned; when it differs, its setter
                // rebuilds monitors and runs FigureOut.
                this.Model3D = fromPlane.Model3D;
                // The collection is emptied and refilled rather than replaced, so the
                // CollectionChanged subscription made in the constructor stays attached; each
                // Clear and Add fires it, rebuilding monitors and, unless loading, rerunning
                // FigureOut.
                this.MultipleRegion.Clear();
                foreach (var item in fromPlane.MultipleRegion)
                {
                    // Regions are deep-copied so that editing the copy's regions leaves the source
                    // untouched.
                    this.MultipleRegion.Add((RectangleRegion)item.Clone());
                }
                // Type and ratio are assigned after the regions, so the FigureOut runs set off
                // while regions are copied still use the copy's earlier type and ratio.
                this.PlaneType = fromPlane.PlaneType;
                this.FilterRatio = fromPlane.FilterRatio;
            }
        }
        #endregion

        #region life cycle
        /// <summary>
        /// constructor.
        /// </summary>
        public PlaneFeature()
        {
            // The display name is the translated label followed by this instance's Id.
            this.Name = Language.Translate("LanlaZa.Feature.Plane") + " " + this.Id;
            // Plane must exist before anything can call FigureOut, which writes to it without a
            // null check.
            this.Plane = PlaneData.CreateInstance(true);
            // Starts with one default region so a new feature already has an area to fit.
            this.MultipleRegion = new ObservableCollection<RectangleRegion>();
            RectangleRegion region = RectangleRegion.CreateInstance(true);
            this.MultipleRegion.Add(region);

            // Model3D and MultipleRegion are watched through SetSourceUpdateMonitor rather than
            // through these single-property registrations.
            MonitorSinglePropertyUpdate(() => PlaneType);
            MonitorSinglePropertyUpdate(() => FilterRatio);
            SetSourceUpdateMonitor();
            // Subscribing after the default region is added means that first Add does not run the
            // handler or FigureOut.
            MultipleRegion.CollectionChanged += MultipleRegion_CollectionChanged;
        }

        /// <summary>
        /// Any add, remove, clear or replace in the collection renumbers and re-monitors all
        /// regions.
        /// </summary>
        private void MultipleRegion_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();

            // Monitors are rebuilt even while loading, but the recompute is skipped until loading
            // ends.
            if (!ModelBase.IsLoading)
            {
                FigureOut();
            }
        }

        /// <summary>
        /// Drops every source monitor, then re-registers each region, numbered from 1 in its linked
        /// name (e.g. suffix " &lt;PartRegion&gt; 2" for the second), and the model when present;
        /// calling it again after any change keeps exactly the current sources watched.
        /// </summary>
        private void SetSourceUpdateMonitor()
        {
            this.RemoveAllSourceUpdateMonitor();
            if (MultipleRegion != null)
            {
                int index = 1;
                foreach (var item in MultipleRegion)
                {
                    item.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.PartRegion") + " " + (index++).ToString());

                    MonitorSourceUpdate(item, () => MultipleRegion, true);
                }
            }
            if (Model3D != null)
            {
                MonitorSourceUpdate(Model3D, () => Model3D, true);
            }
        }

        /// <summary>
        /// Stores the union of every region's bounding rectangle, clamped to the image. E.g.
        /// rectangles (x 10, y 20, w 30, h 40) and (50, 5, 10, 10) give min (10, 5) and max (60,
        /// 60), so Plane gets X 10, Y 5, width 50, height 55.
        /// </summary>
        private void SetPlanePixel()
        {
            int minX = System.Int32.MaxValue, minY = System.Int32.MaxValue, maxX = System.Int32.MinValue, maxY = System.Int32.MinValue;
            Rectangle rect;
            foreach (var region in MultipleRegion)
            {
                rect = Operator.GetMinRectangleOfRectangleRegion2D(region);

                if (rect.X < minX)
                {
                    minX = rect.X;
                }
                if (rect.Y < minY)
                {
                    minY = rect.Y;
                }
                if (rect.X + rect.Width > maxX)
                {
                    maxX = rect.X + rect.Width;
                }
                if (rect.Y + rect.Height > maxY)
                {
                    maxY = rect.Y + rect.Height;
                }
            }

            // Clamping limits the box to 0 through XResolution and 0 through YResolution, so parts
            // of regions lying outside the image are cut off.
            if (minX < 0)
            {
                minX = 0;
            }
            if (minY < 0)
            {
                minY = 0;
            }
            if (maxX > Model3D.XResolution)
            {
                maxX = Model3D.XResolution;
            }
            if (maxY > Model3D.YResolution)
            {
                maxY = Model3D.YResolution;
            }

            Plane.XPixel = minX;
            Plane.YPixel = minY;
            Plane.WidthPixel = maxX - minX;
            Plane.HeightPixel = maxY - minY;
        }
        #endregion
    }

    /// <summary>
    /// Point Factory class.
    /// </summary>
    public class PointFeatureFactory : IModuleFactory
    {
        #region IModuleFactory Members
        /// <summary>
        /// Gets Title
        /// </summary>
        public string Title
        {
            // The title is translated again on every read.
            get { return Language.Translate("LanlaZa.Feature.Feature - Point"); }
        }

        /// <summary>
        /// Create the instance of the element.
        /// </summary>
        public ModuleBase Create()
        {
            return new PointFeature();
        }
        #endregion
    }

    /// <summary>
    /// point feature.
    /// </summary>
    public class PointFeature : FeatureBase
    {
        #region member
        /// <summary>
        /// 3D Object
        /// </summary>
        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                // An unchanged model skips monitor changes and recomputing.
                if (mModel3D == value)
                {
                    return;
                }

                // The monitor on the old model is removed before the swap and the new one is added
                // after it, then FigureOut runs at once.
                this.RemoveSourceUpdateMonitor(this.mModel3D);
                this.Set(ref mModel3D, value, () => Model3D);
                this.MonitorSourceUpdate(this.mModel3D, () => Model3D, true);
                FigureOut();
            }
        }

        private Model3D mModel3D = null;

        /// <summary>
        /// point type.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.PointType")]
        public PointType PointType
        {
            get { return mPointType; }
            set
            {
                // Fixed hides the region and shows the fixed-coordinate settings, and every other
                // type does the reverse; RegionVisible also writes Region.Valid, so Region must
                // already be set.
                this.Set(ref mPointType, value, () => PointType);
                RegionVisible = (mPointType != PointType.Fixed);
                FixedPointVisible = !(RegionVisible);
            }
        }
        private PointType mPointType = PointType.Average;

        /// <summary>
        /// Upper filter ratio.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.UpperFilterRatio", MinCheck = true, MinValue = 0.0, MaxCheck = true, MaxValue = 1.0)]
        public double UpperFilterRatio
        {
            get { return mUpperFilterRatio; }
            set
            {
                // No clamping is done here; FigureOut resets out-of-range ratios before it uses
                // them.
                this.Set(ref mUpperFilterRatio, value, () => UpperFilterRatio);
            }
        }
        private double mUpperFilterRatio = 0.0;

        /// <summary>
        /// Lower filter ratio.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.LowerFilterRatio", MinCheck = true, MinValue = 0.0, MaxCheck = true, MaxValue = 1.0)]
        public double LowerFilterRatio
        {
            get { return mLowerFilterRatio; }
            set
            {
                this.Set(ref mLowerFilterRatio, value, () => LowerFilterRatio);
            }
        }
        private double mLowerFilterRatio = 0.0;

        /// <summary>
        /// Minimum point number ratio.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.MinimumPointNumberRatio", TitleTooltip = "LanlaZa.MinimumPointNumberRatioTooltip",
            MinCheck = true, MinValue = 0.0, MaxCheck = true, MaxValue = 1.0)]
        public double MinimumPointNumberRatio
        {
            get { return mMinimumPointNumberRatio; }
            set { this.Set(ref mMinimumPointNumberRatio, value, () => MinimumPointNumberRatio); }
        }
        /// <summary>
        /// By default at least 1 percent of the sampled cells must be valid for the point to be
        /// valid.
        /// </summary>
        private double mMinimumPointNumberRatio = 0.01;

        /// <summary>
        /// Rectangle region of point.
        /// </summary>
        [Setting(Type = SettingType.RectangleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "RegionVisible")]
        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion Region
        {
            get { return mRegion; }
            set
            {
                // Monitoring moves from the old region to the new one around the assignment.
                RemoveSourceUpdateMonitor(this.mRegion);
                this.Set(ref mRegion, value, () => Region);
                MonitorSourceUpdate(this.mRegion, () => Region, true);

                if (mRegion != null)
                {
                    mRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                }
            }
        }
        private RectangleRegion mRegion = null;

        /// <summary>
        /// X coordinate of fixed point.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.Xmm", BindingVisible = true, VisibleProperty = "FixedPointVisible")]
        public double X
        {
            get { return mX; }
            set { this.Set(ref mX, value, () => X); }
        }
        private double mX = 0.0;

        /// <summary>
        /// Y coordinate of fixed point.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.Ymm", BindingVisible = true, VisibleProperty = "FixedPointVisible")]
        public double Y
        {
            get { return mY; }
            set { this.Set(ref mY, value, () => Y); }
        }
        private double mY = 0.0;

        /// <summary>
        /// Z coordinate of fixed point.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.Zmm", BindingVisible = true, VisibleProperty = "FixedPointVisible")]
        public double Z
        {
            get { return mZ; }
            set { this.Set(ref mZ, value, () => Z); }
        }
        private double mZ = 0.0;

        /// <summary>
        /// X coordinate of fixed point in image.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.XPixel", BindingVisible = true, VisibleProperty = "FixedPointVisible")]
        public double XPixel
        {
            get { return mXPixel; }
            set { this.Set(ref mXPixel, value, () => XPixel); }
        }
        private double mXPixel = 0.0;

        /// <summary>
        /// Y coordinate of fixed point in image.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.YPixel", BindingVisible = true, VisibleProperty = "FixedPointVisible")]
        public double YPixel
        {
            get { return mYPixel; }
            set { this.Set(ref mYPixel, value, () => YPixel); }
        }
        private double mYPixel = 0.0;

        /// <summary>
        /// whether to show region(bind when the PointType is no Fixed).
        /// </summary>
        [Setting(Hidden = true)]
        public bool RegionVisible
        {
            get { return mRegionVisible; }
            set
            {
                if (this.Set(ref mRegionVisible, value, () => RegionVisible))
                {
                    // Region.Valid follows the visibility only when the flag actually changed.
                    Region.Valid = mRegionVisible;
                }
            }
        }
        private bool mRegionVisible = true;

        /// <summary>
        /// whether to show fixed point(bind when the PointType is Fixed).
        /// </summary>
        [Setting(Hidden = true)]
        public bool FixedPointVisible
        {
            get { return mFixedPointVisible; }
            set
            {
                this.Set(ref mFixedPointVisible, value, () => FixedPointVisible);
            }
        }
        private bool mFixedPointVisible = false;

        /// <summary>
        /// the PointData which is the result of PointFeature.
        /// </summary>
        [Setting(Hidden = true)]
        [VisualElement(Type = VisualType.PointData)]
        public PointData Point
        {
            get
            {
                return mPoint;
            }
            set
            {
                // A new non-null result is renamed after this feature and becomes the region's
                // reference filter; this dereferences mRegion, so Region must be set first.
                if (this.Set(ref mPoint, value, () => Point) && value != null)
                {
                    mPoint.RelateNameWith(this, "", "");
                    SetRegionReferenceFilter();
                }
            }
        }
        private PointData mPoint = null;

        /// <summary>
        /// data of standard or measure data.
        /// </summary>
        public override DataBase Data
        {
            get { return this.Point; }
        }
        #endregion

        #region FigureOut
        /// <summary>
        /// tow find out the source data.
        /// </summary>
        public override bool FigureOut()
        {
            // Fixed copies the entered coordinates; every other type samples the region, then
            // averages, trims or picks one point by sorted Z, or reads the centre pixel for
            // Center. Returns false only without model data.
            Tools.InfoPrint("PointFeature " + Name + " FigureOut +++");
            if (Model3D == null || Model3D.Data == null)
            {
                return false;
            }

            // Fixed ignores the region and the model's values, needing only that model data exist.
            if (this.PointType == PointType.Fixed)
            {
                Point.X = this.X;
                Point.Y = this.Y;
                Point.Z = this.Z;

                Point.XPixel = this.XPixel;
                Point.YPixel = this.YPixel;
                Point.Valid = true;
            }
            else
            {
                // Bad ratios are repaired through the setters, so the repaired values are kept and
                // notified: each outside 0 to 1 becomes 0, and if together they exceed 1 (e.g.
                // lower 0.6 plus upper 0.5) both become 0.
                if (UpperFilterRatio < 0 || UpperFilterRatio > 1)
                {
                    UpperFilterRatio = 0;
                }
                if (LowerFilterRatio < 0 || LowerFilterRatio > 1)
                {
                    LowerFilterRatio = 0;
                }
                if (LowerFilterRatio + UpperFilterRatio > 1)
                {
                    UpperFilterRatio = 0;
                    LowerFilterRatio = 0;
                }
                double z = 0, x = 0, y = 0, _2dx = 0, _2dy = 0;
                int count = 0;
                int pointCount = 0;
                int validPointCount = 0;
                // Z values and their indexes into points are gathered in parallel lists so they
                // can be sorted together later.
                System.Collections.Generic.List<double> oZList = new System.Collections.Generic.List<double>();
                System.Collections.Generic.List<int> pAList = new System.Collections.Generic.List<int>();
                int xUsedCount = 0, yUsedCount = 0;
                // Passing 1 and 1 samples the region densely; the used counts give the grid size
                // read below.
                Point3p2[] points = Operator.ArrangeRegionPoints(Model3D, Region, DirectionEnum.Rightward, 0,
                    ref xUsedCount, ref yUsedCount, 1, 1);
                for (int i = 0; i < yUsedCount; i++)
                {
                    for (int j = 0; j < xUsedCount; j++)
                    {
                        // pointCount counts every sampled cell and validPointCount only valid
                        // ones; their ratio is checked against MinimumPointNumberRatio, e.g. 5
                        // valid of 400 gives 0.0125, which passes the default 0.01.
                        pointCount++;
                        // Points are read column by column: with yUsedCount 3, row 1 of column 2
                        // is index 1 + 2 * 3 = 7.
                        double zValue = points[i + j * yUsedCount].Point3.Z;
                        bool valid = points[i + j * yUsedCount].Valid;
                        if (valid)
                        {
                            validPointCount++;
                            // A plain average with no trimming sums valid points directly and
                            // skips sorting; every other type collects them for the sort.
                            if (this.PointType == PointType.Average && this.UpperFilterRatio == 0.0 && this.LowerFilterRatio == 0.0)
                            {
                                z = z + zValue;

                                x = x + points[i + j * yUsedCount].Point3.X;
                                y = y + points[i + j * yUsedCount].Point3.Y;

                                _2dx = _2dx + points[i + j * yUsedCount].Point2.X;
                                _2dy = _2dy + points[i + j * yUsedCount].Point2.Y;

                                count++;
                            }
                            else
                            {
                                oZList.Add(zValue);
                                pAList.Add(i + j * yUsedCount);
                            }
                        }
                    }
                }

                //judge if valid point is more than MinimumPointNumberRatio
                bool isPointValid = pointCount == 0 ? false : (validPointCount / (pointCount * 1.0) >= this.MinimumPointNumberRatio);

                // Non-fast-path types, Center included, need at least one valid sampled point to
                // produce any result.
                if (oZList.Count > 0)
                {
                    double[] zArray = oZList.ToArray();
                    int[] pArray = pAList.ToArray();

                    // Sorting by Z applies the same moves to the indexes, so pArray[k] is the
                    // point with the k-th smallest Z.
                    System.Array.Sort(zArray, pArray);

                    if (this.PointType == PointType.Average)
                    {
                        // Trimmed mean: starts at floor(n * Lower) and stops before n * (1 -
                        // Upper); with n 10, Lower 0.2 and Upper 0.1, indexes 2 to 8 give seven
                        // points.
                        for (int i = (int)(pArray.Length * LowerFilterRatio); (i >= 0) && (i < pArray.Length * (1 - UpperFilterRatio)); i++)
                        {
                            z = z + points[pArray[i]].Point3.Z;

                            x = x + points[pArray[i]].Point3.X;
                            y = y + points[pArray[i]].Point3.Y;

                            _2dx = _2dx + points[pArray[i]].Point2.X;
                            _2dy = _2dy + points[pArray[i]].Point2.Y;

                            count++;
                        }
                    }
                    else
                    {
                        int index = -1;

                        if (this.PointType == PointType.MaximumZ)
                        {
                            // Skips the highest Upper fraction: n 10 with Upper 0.2 gives 10 - 1 -
                            // 2 = 7; Upper 1 gives -1, so no point is picked.
                            index = pArray.Length - 1 - (int)(UpperFilterRatio * pArray.Length);
                        }
                        else if (this.PointType == PointType.MinimumZ)
                        {
                            // Skips the lowest Lower fraction: n 10 with Lower 0.3 gives index 3.
                            index = (int)(LowerFilterRatio * pArray.Length);
                        }
                        else if (this.PointType == PointType.MedianZ)
                        {
                            // Midpoint of the untrimmed range by integer division: n 10, Upper
                            // 0.1, Lower 0.2 gives (9 - 1 + 2) / 2 = 5.
                            index = (pArray.Length - 1 - (int)(UpperFilterRatio * pArray.Length) + (int)(LowerFilterRatio * pArray.Length)) / 2;
                        }

                        if (this.PointType == PointType.Center)
                        {
                            // Center reads the model's own data row by row at the region's centre
                            // pixel, e.g. XStart 100 and Width 50 give x 125, and YStart 40 and
                            // Height 21 give y 50 after truncation, so offset is 50 * XResolution
                            // + 125.
                            int _2dX = (int)(Region.XStart + Region.Width / 2.0);
                            int _2dY = (int)(Region.YStart + Region.Height / 2.0);
                            int offset = _2dY * Model3D.XResolution + _2dX;

                            x = Model3D.Data[offset].X;
                            y = Model3D.Data[offset].Y;
                            z = Model3D.Data[offset].Z;

                            _2dx = _2dX;
                            _2dy = _2dY;

                            // That pixel's own validity replaces the valid-ratio result.
                            isPointValid = Model3D.Data[offset].IsValid;

                            count = 1;
                        }
                        else if (index >= 0 && index < pArray.Length)
                        {
                            z = points[pArray[index]].Point3.Z;

                            x = points[pArray[index]].Point3.X;
                            y = points[pArray[index]].Point3.Y;

                            _2dx = points[pArray[index]].Point2.X;
                            _2dy = points[pArray[index]].Point2.Y;

                            count = 1;
                        }
                    }
                }
                // Dividing by count turns the sums into averages, and for single-point types count
                // is 1, so the picked values pass unchanged.
                if (count > 0)
                {
                    Point.X = x / count;
                    Point.Y = y / count;
                    Point.Z = z / count;

                    Point.XPixel = _2dx / count;
                    Point.YPixel = _2dy / count;

                    Point.Valid = isPointValid;
                }
                else
                {
                    // Only the flag changes; the coordinates keep their previous values.
                    Point.Valid = false;
                }
            }
            Point.SetTimestamp();
            Tools.InfoPrint("PointFeature  " + Name + " FigureOut ---");
            return true;
        }
        #endregion

        #region Clone

        /// <summary>
        /// clone the current object, by default, disable the key of clone object.
        ///  clone is unvisiable object.
        /// </summary>
        public override ModuleBase Clone()
        {
            // The constructor gives the copy its own name, region and Point before CopyFrom
            // overwrites the settings.
            PointFeature point = new PointFeature(); //do not set the name.
            point.CopyFrom(this);

            return point;
        }

        /// <summary>
        /// clone module.
        /// </summary>
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is PointFeature)
            {
                PointFeature fromPoint = from as PointFeature;
                this.Model3D = fromPoint.Model3D;
                // The region is deep-copied, and its setter moves the monitor to the copy.
                this.Region = (RectangleRegion)fromPoint.Region.Clone();
                // PointType is set after Region, so the visibility setters act on the copied
                // region.
                this.PointType = fromPoint.PointType;
                this.UpperFilterRatio = fromPoint.UpperFilterRatio;
                this.LowerFilterRatio = fromPoint.LowerFilterRatio;
                this.MinimumPointNumberRatio = fromPoint.MinimumPointNumberRatio;
                this.X = fromPoint.X;
                this.Y = fromPoint.Y;
                this.Z = fromPoint.Z;
                this.XPixel = fromPoint.XPixel;
                this.YPixel = fromPoint.YPixel;
            }
        }
        #endregion

        #region life cycle
        /// <summary>
        /// constructor.
        /// </summary>
        public PointFeature()
        {
            this.Name = Language.Translate("LanlaZa.Feature.Point") + " " + this.Id;
            // Region must be set before Point, because the Point setter writes the region's
            // reference filters.
            this.Region = Framework.RectangleRegion.CreateInstance(true);
            this.Point = Framework.PointData.CreateInstance(true);
            // Model3D and Region are monitored in their own setters; these registrations cover the
            // plain settings.
            MonitorSinglePropertyUpdate(() => PointType);
            MonitorSinglePropertyUpdate(() => UpperFilterRatio);
            MonitorSinglePropertyUpdate(() => LowerFilterRatio);
            MonitorSinglePropertyUpdate(() => MinimumPointNumberRatio);
            MonitorSinglePropertyUpdate(() => X);
            MonitorSinglePropertyUpdate(() => Y);
            MonitorSinglePropertyUpdate(() => Z);
            MonitorSinglePropertyUpdate(() => XPixel);
            MonitorSinglePropertyUpdate(() => YPixel);
        }
        #endregion
        /// <summary>
        /// Sets both coordinate reference filters of the current region to a one-element array
        /// holding this feature's Point result.
        /// </summary>
        private void SetRegionReferenceFilter()
        {
            this.mRegion.XCordReferenceFilter = new object[]
            {
                Data
            };
            mRegion.YCordReferenceFilter = new object[]
            {
                Data
            };
        }
    }
}
