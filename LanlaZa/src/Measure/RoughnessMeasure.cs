/*
 * Estimates surface roughness of a 3D model inside a rectangular region. A scratch copy of the
 * region is grown by WindowSize on every side, and the model's points are arranged into a grid.
 * For each interior grid point, the distance from the point to the mean of its (2·WindowSize+1)²
 * window is computed. Windows containing an invalid point are dropped. The sorted distances are
 * read at the (1 − FilterRatio) position. Assigning Model3D swaps update monitoring and
 * recomputes. Assigning Region swaps monitoring and relates the region's name to this module, but
 * does not recompute.
 */
using System;
using System.Threading.Tasks;
using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Measure
{
    public class RoughnessMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - RoughnessMeasure"); }
        }

        public ModuleBase Create()
        {
            return new RoughnessMeasure();
        }
    }

    public class RoughnessMeasure : MeasureBase
    {
        Model3D mModel3D;
        /// <summary>
        /// The default 5 means an 11×11 window of 121 points.
        /// </summary>
        int mWindowSize = 5;
        double mFilterRatio = 0.003;
        RectangleRegion mRegion;
        /// <summary>
        /// Scratch region reused by every FigureOut so that the user's Region is never altered by
        /// the expansion.
        /// </summary>
        RectangleRegion tempRegion = RectangleRegion.CreateInstance(false);

        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                if (mModel3D == value)
                {
                    return;
                }
                RemoveSourceUpdateMonitor(mModel3D);
                this.Set(ref mModel3D, value, () => Model3D, true);
                MonitorSourceUpdate(mModel3D, () => Model3D, true);
                FigureOut();
            }
        }

        [Setting(DisplayTitle = "LanlaZa.FilterWindowSize")]
        public int WindowSize
        {
            get { return mWindowSize; }
            set
            {
                // Values below 1 are clamped to 1, so the window always reaches at least one
                // neighbour on each side.
                if (value < 1)
                {
                    this.Set(ref mWindowSize, 1, () => WindowSize, true);
                    return;
                }
                this.Set(ref mWindowSize, value, () => WindowSize, true);
            }
        }

        [Setting(DisplayTitle = "LanlaZa.FilterRatio", MinCheck = true, MinValue = 0, MaxCheck = true, MaxValue = 1)]
        public double FilterRatio
        {
            get { return mFilterRatio; }
            set
            {
                if (value > 1)
                {
                    this.Set(ref mFilterRatio, 1.0, () => FilterRatio, true);
                    return;
                }
                if (value < 0)
                {
                    this.Set(ref mFilterRatio, 0.0, () => FilterRatio, true);
                    return;
                }
                this.Set(ref mFilterRatio, value, () => FilterRatio, true);
            }
        }

        [Setting(Type = SettingType.RectangleRegion, DisplayTitle = "LanlaZa.Region")]
        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion Region
        {
            get { return mRegion; }
            set
            {
                RemoveSourceUpdateMonitor(mRegion);
                this.Set(ref mRegion, value, () => Region, true);
                MonitorSourceUpdate(mRegion, () => Region, true);
                if (mRegion != null)
                {
                    mRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                }
            }
        }

        public override bool FigureOut()
        {
            // This and the later false returns leave Result untouched.
            if (Model3D == null || Model3D.Data == null)
            {
                return false;
            }

            int winSize = WindowSize;
            double filterRatio = FilterRatio;
            int rowNum = 0;
            int colNum = 0;

            tempRegion.CopyFrom(Region);
            tempRegion.UseXCordReference = false;
            tempRegion.UseYCordReference = false;
            // Grows the copy by winSize on each side in the region's own units, so points on the
            // original edge can still have a full window. For example, a width of 100 with winSize
            // 5 becomes 110.
            tempRegion.XStartRelative -= winSize;
            tempRegion.YStartRelative -= winSize;
            tempRegion.Width += 2 * winSize;
            tempRegion.Height += 2 * winSize;

            Point3p2[] points = Operator.ArrangeRegionPoints(Model3D, tempRegion, DirectionEnum.Rightward, 0, ref rowNum, ref colNum, 1, 1);
            // A full window needs at least 2·winSize+1 rows and columns, which is 11 for winSize
            // 5.
            if (rowNum <= 2 * winSize || colNum <= 2 * winSize)
            {
                return false;
            }

            // One slot per interior point. For example, a 110×110 grid with winSize 5 gives
            // 100×100 = 10000 slots.
            double[] distanceArray = new double[(rowNum - 2 * winSize) * (colNum - 2 * winSize)];
            for (int y = winSize; y < rowNum - winSize; y++)
            {
                int row = y;
                // Rows are processed one after another, and columns within a row run in parallel.
                // Each iteration writes only its own slot.
                Parallel.For(winSize, colNum - winSize, x =>
                {
                    Point3 center = points[x + row * colNum].Point3;
                    Point3 sum = new Point3();
                    int count = 0;
                    for (int i = x - winSize; i <= x + winSize; i++)
                    {
                        for (int j = row - winSize; j <= row + winSize; j++)
                        {
                            Point3p2 neighbor = points[i + j * colNum];
                            if (!neighbor.Valid)
                            {
                                // A window with any invalid point marks its slot as NaN, and
                                // that slot is left out of the sorted percentile.
                                distanceArray[x - winSize + (row - winSize) * (colNum - 2 * winSize)] = double.NaN;
                                return;
                            }
                            sum += neighbor.Point3;
                            count++;
                        }
                    }
                    // The mean includes the center point itself, so count is (2·winSize+1)²
                    // whenever this line is reached.
                    sum /= count;
                    distanceArray[x - winSize + (row - winSize) * (colNum - 2 * winSize)] = (center - sum).Norm();
                });
            }

            // Removes the NaN slots left by windows that contained invalid points.
            distanceArray = Array.FindAll(distanceArray, d => !double.IsNaN(d));
            if (distanceArray.Length == 0)
            {
                return false;
            }
            Array.Sort(distanceArray);
            Result.Valid = true;
            // Truncated percentile index. For example, 10000 values at ratio 0.003 give (int)(9999
            // × 0.997) = 9969. A ratio of 0 reads the largest value and a ratio of 1 the smallest.
            Result.Value = distanceArray[(int)((distanceArray.Length - 1) * (1 - filterRatio))];
            Result.JudgePass();
            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            RoughnessMeasure measure = new RoughnessMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is RoughnessMeasure)
            {
                RoughnessMeasure source = from as RoughnessMeasure;
                Model3D = source.Model3D;
                // Unlike Model3D, which is shared and triggers FigureOut, Region is cloned so the
                // two modules do not share one region object.
                Region = (RectangleRegion)source.Region.Clone();
                Result.CopyFrom(source.Result);
                WindowSize = source.WindowSize;
                FilterRatio = source.FilterRatio;
            }
        }

        public RoughnessMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.RoughnessMeasure") + " " + Id;
            // The default region is created with CreateInstance(true), so it has EnableKey called,
            // unlike the scratch tempRegion.
            Region = RectangleRegion.CreateInstance(true);
            MonitorSinglePropertyUpdate(() => WindowSize);
            MonitorSinglePropertyUpdate(() => FilterRatio);
        }
    }
}
