/*
 * Aligns a 3D point grid to a stored reference by matching key points taken from point and line
 * features, then resamples the grid. A build-reference action turns the current features into key
 * points and checks that they span more than a line. It keeps them both as a cached array and as
 * saved point copies. Each FigureOut call derives key points from the same features again and asks
 * for a rigid transform from them to the reference. It then moves every valid input point through
 * a coordinate matrix and a pixel matrix plus a fixed pixel offset, and fills small holes by
 * averaging neighbours. Without a built reference both matrices are identity, so only the offset
 * applies.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LanlaZa.Algorithm;
using System.Collections.Specialized;
using LanlaZa.Framework;
using BraveTro;

namespace LanlaZa.Preprocess
{
    public class FeatureBasedAlignment : PreprocessBase
    {
        /// <summary>
        /// Source grid; FigureOut indexes its Data with the output's resolution, which AllocateData
        /// takes from this grid when the lengths differ.
        /// </summary>
        private Model3D mInput3D;
        /// <summary>
        /// Point and line features in order; the order matters because GetKeyPoints pairs each line
        /// with the feature directly before or after it.
        /// </summary>
        private ObservableCollection<DataBase> mFeatures;
        private int mXTranslationPixel;
        private int mYTranslationPixel;
        /// <summary>
        /// Reference key points kept as PointData under a hidden setting; GetKeyPointsFromSaved
        /// rebuilds the cached array from them when the cache is null.
        /// </summary>
        private ObservableCollection<PointData> mSavedReferenceKeyPoints;
        /// <summary>
        /// Set by BuildReferenceKeyPoints only when the key points are not all collinear, or copied
        /// from another module in CopyFrom; FigureOut computes a transform only while it is true.
        /// </summary>
        private bool mReferenceBuilt;
        /// <summary>
        /// Button counter: any change of its value triggers a rebuild, and it is excluded from
        /// saving.
        /// </summary>
        private int mBuildReference;

        #region Setting Parameters

        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D", SetFilter = true, FilterProperty = "Input3DFilter")]
        public Model3D Input3D
        {
            get
            {
                return mInput3D;
            }
            set
            {
                // Monitors are re-registered only when Set reports a new value, so the new input
                // grid, not the old one, is watched.
                if (Set(ref mInput3D, value))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(Type = SettingType.CombinedFeatureData, IsCollection = true, DisplayTitle = "LanlaZa.Features", CombinedFeatureDataTypes = new SettingType[] { SettingType.PointData, SettingType.LineData })]
        public ObservableCollection<DataBase> Features
        {
            get
            {
                return mFeatures;
            }
            set
            {
                Set(ref mFeatures, value);
            }
        }

        /// <summary>
        /// Whole-pixel shift added to every transformed column index in FigureOut after the pixel
        /// matrix; e.g. 3 moves a point that maps to column 10 into column 13.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.XTranslationPixel")]
        public int XTranslationPixel
        {
            get
            {
                return mXTranslationPixel;
            }
            set
            {
                Set(ref mXTranslationPixel, value);
            }
        }

        /// <summary>
        /// Row counterpart of XTranslationPixel, added after the pixel matrix.
        /// </summary>
        [Setting(DisplayTitle = "LanlaZa.YTranslationPixel")]
        public int YTranslationPixel
        {
            get
            {
                return mYTranslationPixel;
            }
            set
            {
                Set(ref mYTranslationPixel, value);
            }
        }

        [Setting(Hidden = true)]
        public ObservableCollection<PointData> SavedReferenceKeyPoints
        {
            get
            {
                return mSavedReferenceKeyPoints;
            }
            set
            {
                Set(ref mSavedReferenceKeyPoints, value);
            }
        }

        [Setting(Type = SettingType.StatusIndicator, DisplayTitle = "LanlaZa.ReferenceBuilt")]
        public bool ReferenceBuilt
        {
            get
            {
                return mReferenceBuilt;
            }
            set
            {
                Set(ref mReferenceBuilt, value);
            }
        }

        [Setting(Type = SettingType.Button, DisplayTitle = "LanlaZa.BuildReference", Save = SaveType.No)]
        public int BuildReference
        {
            get
            {
                return mBuildReference;
            }
            set
            {
                // Any change of value rebuilds the reference from the current Features; assigning
                // the same value again does nothing.
                if (Set(ref mBuildReference, value))
                {
                    BuildReferenceKeyPoints();
                }
            }
        }

        /// <summary>
        /// Filter named by Input3D's Setting attribute; it returns an array holding only this
        /// module's own Output3D.
        /// </summary>
        public object[] Input3DFilter
        {
            get { return new object[] { Output3D }; }
        }

        #endregion Setting Parameters

        #region Interface functions

        /// <summary>
        /// Returns false without touching the output when there is no input grid; otherwise it
        /// resets and rewrites every output point and stamps the output.
        /// </summary>
        public override bool FigureOut()
        {
            double xTrans = XTranslationPixel;
            double yTrans = YTranslationPixel;

            if (Input3D == null || Input3D.Data == null)
            {
                return false;
            }


            // The output is reallocated only on a length mismatch; an existing array of the right
            // size is reused, and its contents are fully reset below.
            if (Output3D.Data == null || Output3D.Data.Length != Input3D.Data.Length)
            {
                Output3D.AllocateData(Input3D);
            }


            // Stays two nulls when no reference is built, which falls through to the identity
            // matrices below.
            Mat3[] matrices = new Mat3[2];
            if (ReferenceBuilt)
            {
                // The cache can be null when ReferenceBuilt was set without
                // BuildReferenceKeyPoints running in this instance, so it is rebuilt from the
                // saved PointData copies.
                if (mReferenceKeyPoints_3p2 == null)
                {
                    mReferenceKeyPoints_3p2 = GetKeyPointsFromSaved();
                }

                // Current key points come from the live features through the same GetKeyPoints
                // rules that were used when the reference was built.
                Point3p2[] keyPoints = GetKeyPoints(Features.ToArray());

                // Maps the current key points onto the reference; the first matrix is applied to
                // X/Y coordinates and the second to pixel column/row indices.
                matrices = Operator.CalculateRigidTransform(keyPoints, mReferenceKeyPoints_3p2);
            }

            Mat3 mTransformationMatrix_3d = matrices[0];
            Mat3 mTransformationMatrix_2d = matrices[1];

            // Identity fallback when either matrix is missing, so the output is the input shifted
            // by XTranslationPixel and YTranslationPixel only.
            if (mTransformationMatrix_3d == null || mTransformationMatrix_2d == null)
            {
                mTransformationMatrix_3d = new Mat3(1, 0, 0, 0, 1, 0, 0, 0, 1);
                mTransformationMatrix_2d = new Mat3(1, 0, 0, 0, 1, 0, 0, 0, 1);
            }


            #region Transform Point By Point

            // The output size drives both the source indexing and the bounds check.
            int xSize = Output3D.XResolution;
            int ySize = Output3D.YResolution;

            //初始化，皆设为无效
            System.Threading.Tasks.Parallel.For(0, Output3D.Data.Length, i =>
            {
                Output3D.Data[i].Gray = 0;
                Output3D.Data[i].Mask = 7;
            });

            //将原始点平移旋转，填入数组
            System.Threading.Tasks.Parallel.For(0, xSize, i=>
            {
                // Per-worker locals: each parallel iteration takes one source column i and walks
                // every row j of it.
                int index;
                DataPointFloat3DStruct dataPoint;
                double newX, newY, newZ;
                double newXIndex, newYIndex;

                int newXIndexInt, newYIndexInt;

                for (int j = 0; j < ySize; j++)
                {
                    dataPoint = Input3D.Data[i + j * xSize];
                    if (dataPoint.IsValid)
                    {
                        // Only X and Y go through the coordinate matrix, as a 2D affine map whose
                        // third column is the translation; Z is carried over unchanged.
                        newX = dataPoint.X * mTransformationMatrix_3d[0][0] + dataPoint.Y * mTransformationMatrix_3d[0][1] + mTransformationMatrix_3d[0][2];
                        newY = dataPoint.X * mTransformationMatrix_3d[1][0] + dataPoint.Y * mTransformationMatrix_3d[1][1] + mTransformationMatrix_3d[1][2];
                        newZ = dataPoint.Z;
                        // The pixel position comes from the source indices, not from X/Y, through
                        // the pixel matrix plus the fixed offsets; e.g. identity with offsets 3
                        // and -2 sends pixel (10,5) to (13,3).
                        newXIndex = i * mTransformationMatrix_2d[0][0] + j * mTransformationMatrix_2d[0][1] + mTransformationMatrix_2d[0][2] + xTrans;
                        newYIndex = i * mTransformationMatrix_2d[1][0] + j * mTransformationMatrix_2d[1][1] + mTransformationMatrix_2d[1][2] + yTrans;

                        // Rounded to the nearest pixel; targets outside the grid are dropped, so a
                        // shift pushes points off one edge and leaves the opposite edge empty.
                        newXIndexInt = (int)Math.Round(newXIndex);
                        newYIndexInt = (int)Math.Round(newYIndex);
                        if (newXIndexInt >= 0 && newXIndexInt < xSize && newYIndexInt >= 0 && newYIndexInt < ySize)
                        {
                            index = newXIndexInt + newYIndexInt * xSize;
                            Output3D.Data[index].X = (float)newX;
                            Output3D.Data[index].Y = (float)newY;
                            Output3D.Data[index].Z = (float)newZ;
                            Output3D.Data[index].Gray = dataPoint.Gray;
                            Output3D.Data[index].Mask = dataPoint.Mask;
                        }
                    }
                }
            });
            #endregion Transform Point By Point

            #region Fill empty points by average adjacent valid points

            // Border pixels are skipped (i and j start at 1 and stop one short), so the left,
            // right, up and down neighbours are always in range.
            System.Threading.Tasks.Parallel.For(1, xSize - 1, i =>
            {
                int[] step = new int[] { -1, 1, -xSize, xSize };
                int index;
                int adjacentIndex;
                int count;
                double x, y, z, gray;
                byte mask;

                for (int j = 1; j < ySize - 1; j++)
                {
                    index = i + j * xSize;
                    count = 0;
                    x = 0;
                    y = 0;
                    z = 0;
                    gray = 0;
                    mask = 0;
                    // Sums the valid neighbours; the mask ends as that of the last valid neighbour
                    // in the order left, right, up, down.
                    for (int k = 0; k < step.Length; k++)
                    {
                        adjacentIndex = index + step[k];
                        if (Output3D.Data[adjacentIndex].IsValid)
                        {
                            count++;
                            x += Output3D.Data[adjacentIndex].X;
                            y += Output3D.Data[adjacentIndex].Y;
                            z += Output3D.Data[adjacentIndex].Z;
                            gray += Output3D.Data[adjacentIndex].Gray;
                            mask = Output3D.Data[adjacentIndex].Mask;
                        }
                    }
                    if (!Output3D.Data[index].IsValid) //新的点为空
                    {
                        // A hole is filled only when at least three of its four neighbours are
                        // valid; e.g. neighbours with Z 1, 2 and 3 give Z 2, while two valid
                        // neighbours leave the hole empty.
                        if (count > 2)
                        {
                            Output3D.Data[index].X = (float)(x / count);
                            Output3D.Data[index].Y = (float)(y / count);
                            Output3D.Data[index].Z = (float)(z / count);
                            Output3D.Data[index].Gray = (byte)(gray / count);
                            Output3D.Data[index].Mask = mask;
                        }
                    }
                }
            });

            #endregion

            Output3D.SetTimestamp();
            return true;
        }



        /// <summary>
        /// Builds a fresh instance and then applies CopyFrom, so the clone gets its own Name,
        /// Output3D and collections from the constructor.
        /// </summary>
        public override ModuleBase Clone()
        {
            FeatureBasedAlignment newModule = new FeatureBasedAlignment();
            newModule.CopyFrom(this);
            return newModule;
        }

        /// <summary>
        /// Input3D and the feature objects are shared with the source, while the saved reference
        /// points are cloned and the old ones disposed; the cached key-point array is rebuilt from
        /// the clones.
        /// </summary>
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);

            if (from is FeatureBasedAlignment)
            {
                FeatureBasedAlignment _from = from as FeatureBasedAlignment;

                Input3D = _from.Input3D;
                // Cleared and refilled in place rather than replaced, so the CollectionChanged
                // hook stays attached and each add re-registers the monitors.
                Features.Clear();
                foreach (var item in _from.Features)
                {
                    Features.Add(item);
                }
                foreach (var item in SavedReferenceKeyPoints)
                {
                    item.Dispose();
                }
                SavedReferenceKeyPoints.Clear();
                PointData p;
                foreach (var item in _from.SavedReferenceKeyPoints)
                {
                    p = item.Clone(true);
                    SavedReferenceKeyPoints.Add(p);
                }
                // Rebuilt even when the source has no reference; it is then empty, and FigureOut
                // ignores it while ReferenceBuilt is false.
                mReferenceKeyPoints_3p2 = GetKeyPointsFromSaved();

                XTranslationPixel = _from.XTranslationPixel;
                YTranslationPixel = _from.YTranslationPixel;
                // Copied after the saved points and the cache it describes.
                ReferenceBuilt = _from.ReferenceBuilt;
            }
        }

        #endregion Interface functions

        #region Constructor

        /// <summary>
        /// Creates the owned output grid and empty collections, and hooks feature changes so that
        /// adding or removing a feature re-registers the source monitors.
        /// </summary>
        public FeatureBasedAlignment()
        {
            Name = Language.Translate("LanlaZa.Preprocess.FeatureBasedAlignment") + " " + Id;
            Output3D = Model3D.CreateInstance(true);
            Features = new ObservableCollection<DataBase>();

            SavedReferenceKeyPoints = new ObservableCollection<PointData>();

            Features.CollectionChanged += Features_CollectionChanged;
        }
        #endregion Constructor

        #region Event Handling

        private void Features_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SetSourceUpdateMonitor();
        }

        /// <summary>
        /// Drops every monitor, then registers one per current feature plus one for the input grid,
        /// so the watched set matches Features and Input3D; it runs on each feature change and on
        /// each new Input3D.
        /// </summary>
        private void SetSourceUpdateMonitor()      
        {
            RemoveAllSourceUpdateMonitor();
            foreach (var item in Features)
            {
                MonitorSourceUpdate(item, () => Features, true);
            }
            MonitorSourceUpdate(Input3D, () => Input3D, true);
        }

        #endregion
        #region Private functions
        /// <summary>
        /// True only for more than two points where some point from the third on is not collinear
        /// with the first two within tolerance 0.001; e.g. (0,0), (1,0), (2,0) gives false, and
        /// adding (0,1) gives true. Null or shorter input gives false.
        /// </summary>
        bool IsReferenceBuilt(Point3p2[] keyPoints)
        {
            bool isDone = false;
            if (keyPoints != null && keyPoints.Length > 2)
            {
                Point3 firstPoint = keyPoints[0].Point3;
                Point3 secondPoint = keyPoints[1].Point3;
                for (int i = 2; !isDone && i < keyPoints.Length; i++)
                {
                    Point3 currentPoint = keyPoints[i].Point3;
                    if (!Operator.IsCollinear(firstPoint, secondPoint, currentPoint, 0.001))
                    {
                        isDone = true;
                    }
                }
            }
            return isDone;
        }

        /// <summary>
        /// ReferenceBuilt is cleared first, so it stays false if key-point extraction throws; the
        /// cache keeps the new points even when the check fails, but saved copies are made only for
        /// a passing set.
        /// </summary>
        private void BuildReferenceKeyPoints()
        {
            ReferenceBuilt = false;
            mReferenceKeyPoints_3p2 = GetKeyPoints(Features.ToArray());
            ReferenceBuilt = IsReferenceBuilt(mReferenceKeyPoints_3p2);

            // Old saved points are disposed before clearing, so a failed build leaves no saved
            // reference.
            foreach (var item in SavedReferenceKeyPoints)
            {
                item.Dispose();
            }
            SavedReferenceKeyPoints.Clear();

            if (ReferenceBuilt)
            {
                PointData newPoint;
                foreach (var item in mReferenceKeyPoints_3p2)
                {
                    // Each copy is flagged SaveValue before it is filled from its key point.
                    newPoint = PointData.CreateInstance(true);
                    newPoint.SaveValue = true;
                    item.CopyToPointData(newPoint);
                    SavedReferenceKeyPoints.Add(newPoint);
                }
            }
        }

        /// <summary>
        /// Cached reference key points read by FigureOut; set by BuildReferenceKeyPoints, by
        /// CopyFrom, or lazily from SavedReferenceKeyPoints.
        /// </summary>
        Point3p2[] mReferenceKeyPoints_3p2;
        /// <summary>
        /// One key point per saved PointData, in saved order; the array is empty when nothing is
        /// saved.
        /// </summary>
        private Point3p2[] GetKeyPointsFromSaved()
        {
            Point3p2[] keyPoints = new Point3p2[SavedReferenceKeyPoints.Count];
            for (int i = 0; i < keyPoints.Length; i++)
            {
                keyPoints[i] = new Point3p2(SavedReferenceKeyPoints[i]);
            }
            return keyPoints;
        }

        /// <summary>
        /// Walks the features in order. A valid point adds itself with Z forced to 0. A valid line
        /// pairs with a valid point or line neighbour, preferring the one before it, and adds two
        /// derived points. It adds a third point when the neighbour came after the line, and that
        /// neighbour is then skipped. Invalid features and lines with no usable neighbour add
        /// nothing.
        /// </summary>
        private Point3p2[] GetKeyPoints(DataBase[] features)
        {
            List<Point3p2> points = new List<Point3p2>();
            DataBase item;
            LineData line;
            DataBase neighbor;
            bool isBefore;
            PointData linePoint;
            LineData lineNeighbor;
            double a2;
            for (int i = 0; i < features.Length; i++)
            {
                item = features[i];
                if (item.Valid)
                {
                    if (item is PointData)
                    {
                        Point3p2 keyPoint = new Point3p2(item as PointData);
                        keyPoint.Point3.Z = 0;
                        points.Add(keyPoint);
                    }
                    else if (item is LineData)
                    {
                        neighbor = null;
                        isBefore = true;
                        if (i > 0)
                        {
                            neighbor = features[i - 1];
                            // A neighbour that is neither a point nor a line, or is invalid, is
                            // discarded so that the next feature can be tried.
                            if (!(neighbor is PointData || neighbor is LineData) || !neighbor.Valid)
                            {
                                neighbor = null;
                            }
                        }
                        // The following feature is tried only when the previous one is missing or
                        // unusable; isBefore records which side was taken.
                        if (neighbor == null && i < features.Length - 1)
                        {
                            isBefore = false;
                            neighbor = features[i + 1];
                            if (!(neighbor is PointData || neighbor is LineData) || !neighbor.Valid)
                            {
                                neighbor = null;
                            }
                        }
                        if (neighbor != null)
                        {
                            // Works on clones with Z zeroed, so the source line is left unchanged
                            // and all geometry is planar.
                            line = (item as LineData).Clone(false);
                            line.StartPoint.Z = 0;
                            line.EndPoint.Z = 0;
                            if (neighbor is PointData)
                            {
                                linePoint = (neighbor as PointData).Clone(false);
                                linePoint.Z = 0;

                                PointData startPoint = line.StartPoint;
                                PointData intersectPoint = PointData.CreateInstance(false);

                                // Foot of the perpendicular from the neighbour point onto the
                                // line.
                                Operator.CalPointLinePerpendicularIntersectPoint(
                                        linePoint,
                                        line,
                                        intersectPoint);

                                // a2 is the squared X/Y distance from the point to the foot.
                                // ratio3d scales the foot-minus-start vector to that length, and
                                // ratio2dDouble does the same for pixels using the same a2. E.g.
                                // point (0,2) with line start (-3,0): foot (0,0), a2 4,
                                // foot-to-start distance 3, ratio3d 2/3, so the new point lies 2
                                // units along the line, at (2,0) or (-2,0).
                                a2 = (intersectPoint.X - linePoint.X) * (intersectPoint.X - linePoint.X) +
                                    (intersectPoint.Y - linePoint.Y) * (intersectPoint.Y - linePoint.Y);
                                double ratio3d = Math.Sqrt(a2 / (((intersectPoint.X - startPoint.X) * (intersectPoint.X - startPoint.X)) +
                                    ((intersectPoint.Y - startPoint.Y) * (intersectPoint.Y - startPoint.Y))));

                                double ratio2dDouble = Math.Sqrt(a2 / (((intersectPoint.XPixel - startPoint.XPixel) * (intersectPoint.XPixel - startPoint.XPixel)) +
                                    ((intersectPoint.YPixel - startPoint.YPixel) * (intersectPoint.YPixel - startPoint.YPixel))));

                                Point3p2 linePointP = new Point3p2(linePoint);
                                Point3p2 startPointP = new Point3p2(startPoint);
                                Point3p2 intersectPointP = new Point3p2(intersectPoint);
                                Point3p2 tempPoint = new Point3p2();
                                Point3p2 tempLine1 = new Point3p2();
                                Point3p2 tempLine2 = new Point3p2();

                                // The Z sign of (point - foot) ^ (candidate - foot) then picks the
                                // side; a non-positive value mirrors the candidate to the other
                                // direction along the line, so the side follows the point's
                                // position rather than the line's start.
                                tempPoint.Point3 = intersectPointP.Point3 + (intersectPointP.Point3 - startPointP.Point3) * ratio3d;

                                tempLine1.Point3 = linePointP.Point3 - intersectPointP.Point3;
                                tempLine2.Point3 = tempPoint.Point3 - intersectPointP.Point3;
                                Point3 crossProduct3d = tempLine1.Point3 ^ tempLine2.Point3;
                                if (crossProduct3d.Z <= 0) //方向相反
                                {
                                    tempPoint.Point3 = intersectPointP.Point3 - (intersectPointP.Point3 - startPointP.Point3) * ratio3d;
                                }

                                // Same construction in pixel coordinates, where the sign of the 2D
                                // ^ result chooses the side independently of the 3D choice.
                                tempPoint.Point2 = intersectPointP.Point2 + (intersectPointP.Point2 - startPointP.Point2) * ratio2dDouble;

                                tempLine1.Point2 = linePointP.Point2 - intersectPointP.Point2;
                                tempLine2.Point2 = tempPoint.Point2 - intersectPointP.Point2;
                                double crossProduct2d = tempLine1.Point2 ^ tempLine2.Point2;
                                if (crossProduct2d <= 0)
                                {
                                    tempPoint.Point2 = intersectPointP.Point2 - (intersectPointP.Point2 - startPointP.Point2) * ratio2dDouble;
                                }

                                // The foot and the along-line point are always added; the point
                                // itself is added here only when it came after the line, and i++
                                // skips it so it is not added twice.
                                points.Add(intersectPointP);
                                points.Add(tempPoint);
                                if (!isBefore)
                                {
                                    points.Add(linePointP);
                                    i++;
                                }
                            }
                            else if (neighbor is LineData)
                            {
                                lineNeighbor = (neighbor as LineData).Clone(false);
                                lineNeighbor.StartPoint.Z = 0;
                                lineNeighbor.EndPoint.Z = 0;

                                PointData intersectPoint = PointData.CreateInstance(false);

                                // Intersection of the two lines in the X/Y plane; when it is
                                // invalid or there is no input grid, this line contributes
                                // nothing.
                                Operator.CalLinesIntersectPoint_XYPlane(line, lineNeighbor, intersectPoint);

                                if (intersectPoint.Valid && Input3D != null && Input3D.Data != null)
                                {                                       
                                    // The offsets are a fifth of Input3D.XMax in coordinates and a
                                    // tenth of XResolution in pixels (integer division); e.g. XMax
                                    // 100 gives 20 units and XResolution 1000 gives 100 pixels.
                                    double sepDistance = Input3D.XMax / 5f;
                                    int sepPixel = Input3D.XResolution / 10;

                                    PointData line1OriginPoint = line.StartPoint;
                                    PointData line2OriginPoint = lineNeighbor.StartPoint;

                                    Point3p2 line1Origin = new Point3p2(line1OriginPoint);
                                    Point3p2 line2Origin = new Point3p2(line2OriginPoint);
                                    Point3p2 intersectP = new Point3p2(intersectPoint);
                                    Point3p2 keyP1 = new Point3p2();
                                    Point3p2 keyP2 = new Point3p2();
                                    Point3p2 dis1 = new Point3p2();
                                    Point3p2 dis2 = new Point3p2();

                                    // Each ratio rescales its line's intersection-minus-start
                                    // vector to the offset, so keyP1 and keyP2 lie that far beyond
                                    // the intersection, away from their start points; e.g. a start
                                    // 50 units away with a 20-unit offset gives ratio 0.4.
                                    double sep10_3d = (double)sepDistance / Math.Sqrt((intersectPoint.X - line1OriginPoint.X) * (intersectPoint.X - line1OriginPoint.X) + (intersectPoint.Y - line1OriginPoint.Y) * (intersectPoint.Y - line1OriginPoint.Y));
                                    double sep20_3d = (double)sepDistance / Math.Sqrt((intersectPoint.X - line2OriginPoint.X) * (intersectPoint.X - line2OriginPoint.X) + (intersectPoint.Y - line2OriginPoint.Y) * (intersectPoint.Y - line2OriginPoint.Y));
                                    double sep10_2d = (double)sepPixel / Math.Sqrt((intersectPoint.XPixel - line1OriginPoint.XPixel) * (intersectPoint.XPixel - line1OriginPoint.XPixel) + (intersectPoint.YPixel - line1OriginPoint.YPixel) * (intersectPoint.YPixel - line1OriginPoint.YPixel));
                                    double sep20_2d = (double)sepPixel / Math.Sqrt((intersectPoint.XPixel - line2OriginPoint.XPixel) * (intersectPoint.XPixel - line2OriginPoint.XPixel) + (intersectPoint.YPixel - line2OriginPoint.YPixel) * (intersectPoint.YPixel - line2OriginPoint.YPixel));

                                    keyP1.Point3 = intersectP.Point3 + (intersectP.Point3 - line1Origin.Point3) * sep10_3d;
                                    keyP2.Point3 = intersectP.Point3 + (intersectP.Point3 - line2Origin.Point3) * sep20_3d;

                                    keyP1.Point2 = intersectP.Point2 + (intersectP.Point2 - line1Origin.Point2) * sep10_2d;
                                    keyP2.Point2 = intersectP.Point2 + (intersectP.Point2 - line2Origin.Point2) * sep20_2d;

                                    // keyP1's side is then fixed against whichever axis gives the
                                    // larger ^ magnitude with dis1, flipping it when that value is
                                    // not positive, separately for coordinates and pixels.
                                    Point3 xPositive = new Point3(1, 0, 0);
                                    Point3 yPositive = new Point3(0, 1, 0);
                                    Point2 xPositive2 = new Point2(1, 0);
                                    Point2 yPositive2 = new Point2(0, 1);

                                    dis1.Point3 = keyP1.Point3 - intersectP.Point3;
                                    dis1.Point2 = keyP1.Point2 - intersectP.Point2;
                                    dis2.Point3 = keyP2.Point3 - intersectP.Point3;
                                    dis2.Point2 = keyP2.Point2 - intersectP.Point2;
                                    Point3 xCrossProduct = dis1.Point3 ^ xPositive;
                                    Point3 yCrossProduct = dis1.Point3 ^ yPositive;
                                    Point3 maxProduct = Math.Abs(xCrossProduct.Z) > Math.Abs(yCrossProduct.Z) ? xCrossProduct : yCrossProduct;

                                    double x2dCross = dis1.Point2 ^ xPositive2;
                                    double y2dCross = dis1.Point2 ^ yPositive2;
                                    double max2dPos = Math.Abs(x2dCross) > Math.Abs(y2dCross) ? x2dCross : y2dCross;
                                    if (maxProduct.Z <= 0) //方向相反
                                    {
                                        keyP1.Point3 = intersectP.Point3 - (intersectP.Point3 - line1Origin.Point3) * sep10_3d;
                                        dis1.Point3 = keyP1.Point3 - intersectP.Point3;
                                    }
                                    if (max2dPos <= 0)
                                    {
                                        keyP1.Point2 = intersectP.Point2 - (intersectP.Point2 - line1Origin.Point2) * sep10_2d;
                                        dis1.Point2 = keyP1.Point2 - intersectP.Point2;
                                    }

                                    // keyP2 is flipped so that dis1 ^ dis2 is positive, which
                                    // gives the second direction a fixed turn relative to the
                                    // first.
                                    Point3 maxProduct3d = dis1.Point3 ^ dis2.Point3;
                                    double maxProduct2d = dis1.Point2 ^ dis2.Point2;
                                    if (maxProduct3d.Z <= 0) //方向相反
                                    {
                                        keyP2.Point3 = intersectP.Point3 - (intersectP.Point3 - line2Origin.Point3) * sep20_3d;
                                    }
                                    if (maxProduct2d <= 0)
                                    {
                                        keyP2.Point2 = intersectP.Point2 - (intersectP.Point2 - line2Origin.Point2) * sep20_2d;
                                    }

                                    // The intersection and keyP1 are always added; keyP2 is added
                                    // only when the neighbour line came after, and i++ then skips
                                    // that line.
                                    points.Add(intersectP);
                                    points.Add(keyP1);
                                    if (!isBefore)
                                    {
                                        points.Add(keyP2);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return points.ToArray();
        }
        #endregion
    }
}
