/*
 * Measures how flat a fitted plane is. Each fit point's distance to the plane is taken, the
 * distances are sorted and trimmed by FilterRatio at both ends, and the mean of the highest kept
 * distances minus the mean of the lowest is reported. ExtremeValNum sets how many values are
 * averaged at each end. Assigning Plane swaps update monitoring and recomputes. FilterRatio and
 * ExtremeValNum are clamped in their setters and registered for property monitoring.
 * Result.Message records the pixel and 3D coordinates of the two extreme points.
 */
using System;
using System.Threading.Tasks;
using LanlaZa.Framework;
using LanlaZa.Algorithm;

namespace LanlaZa.Measure
{
    public class FlatnessMeasureFactory : IModuleFactory
    {
        public string Title
        {
            get { return Language.Translate("LanlaZa.Measure.Measure - FlatnessMeasure"); }
        }

        public ModuleBase Create()
        {
            return new FlatnessMeasure();
        }
    }

    public class FlatnessMeasure : MeasureBase
    {
        PlaneData mPlane;
        /// <summary>
        /// The default 0.003 discards 0.3% of the points, split between the low and high ends.
        /// </summary>
        double mFilterRatio = 0.003;
        int mExtremeValNum = 1;

        [Setting(Type = SettingType.PlaneData, DisplayTitle = "LanlaZa.Feature.Plane")]
        public PlaneData Plane
        {
            get { return mPlane; }
            set
            {
                if (mPlane == value)
                {
                    return;
                }
                RemoveSourceUpdateMonitor(mPlane);
                this.Set(ref mPlane, value, () => Plane, true);
                MonitorSourceUpdate(mPlane, () => Plane, true);
                FigureOut();
            }
        }

        [Setting(DisplayTitle = "LanlaZa.FilterRatio", MinCheck = true, MinValue = 0, MaxCheck = true, MaxValue = 1)]
        public double FilterRatio
        {
            get { return mFilterRatio; }
            set
            {
                // Out-of-range input is clamped into [0, 1] instead of rejected, matching the
                // attribute's Min and Max.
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

        [Setting(DisplayTitle = "LanlaZa.ExtremeValNum", MinCheck = true, MinValue = 1, MaxCheck = false)]
        public int ExtremeValNum
        {
            get { return mExtremeValNum; }
            set
            {
                // At least one value is always averaged at each end.
                if (value < 1)
                {
                    this.Set(ref mExtremeValNum, 1, () => ExtremeValNum, true);
                    return;
                }
                this.Set(ref mExtremeValNum, value, () => ExtremeValNum, true);
            }
        }

        public override bool FigureOut()
        {
            if (Plane == null)
            {
                return false;
            }
            // Missing fit points are treated like an invalid plane: NaN, not valid, not passed.
            if (!Plane.Valid || Plane.FitPoints == null)
            {
                Result.Value = double.NaN;
                Result.Valid = false;
                Result.Pass = false;
            }
            else
            {
                Point3p2[] fitPoints = Plane.FitPoints;
                int pointNum = fitPoints.Length;
                double[] distances = new double[pointNum];
                int[] pointIndexes = new int[pointNum];
                // Each iteration writes only its own index, so the parallel writes never overlap.
                Parallel.For(0, pointNum, i =>
                {
                    distances[i] = Operator.PointToPlaneDistance(fitPoints[i].Point3, Plane);
                    pointIndexes[i] = i;
                });
                // Sorting the index array alongside the distances lets pointIndexes map each
                // sorted position back to its original fit point.
                Array.Sort(distances, pointIndexes);

                // Example: 1000 points at ratio 0.003 keep 997. Then minIndex = 3/2 = 1 and
                // maxIndex = 1997/2 - 1 = 997, spanning 997 entries. A ratio of 1 would keep 0,
                // which is raised to 1 so both indexes meet at the middle.
                int keepNum = (int)Math.Round(pointNum * (1 - FilterRatio));
                if (keepNum == 0)
                {
                    keepNum = 1;
                }
                int minIndex = (pointNum - keepNum) / 2;
                int maxIndex = (pointNum + keepNum) / 2 - 1;
                Point3p2 maxPoint = fitPoints[pointIndexes[maxIndex]];
                Point3p2 minPoint = fitPoints[pointIndexes[minIndex]];

                double maxSum = 0;
                double minSum = 0;
                int maxCount = 0;
                int minCount = 0;
                // Sums upward from minIndex over at most ExtremeValNum entries, also stopping at
                // keepNum. With ExtremeValNum 3 and minIndex 1, that is distances[1..3].
                for (int i = minIndex; i < minIndex + ExtremeValNum && i < keepNum; i++)
                {
                    minSum += distances[i];
                    minCount++;
                }
                // Sums downward from maxIndex over at most ExtremeValNum entries, stopping before
                // index 0. With maxIndex 997 and a count of 3, that is 997, 996 and 995.
                for (int i = maxIndex; i > maxIndex - ExtremeValNum && i > 0; i--)
                {
                    maxSum += distances[i];
                    maxCount++;
                }

                Result.Valid = true;
                // Example: a top mean of 0.012 and a bottom mean of -0.008 give a flatness of
                // 0.020.
                Result.Value = maxSum / maxCount - minSum / minCount;
                // The reported points are the single points at maxIndex and minIndex, not the
                // averaged values. 3D coordinates are rounded to 5 decimals.
                Result.Message = "Max: [" + maxPoint.Point2.X.ToString() + "," + maxPoint.Point2.Y.ToString() + "]("
                    + Math.Round(maxPoint.Point3.X, 5).ToString() + "," + Math.Round(maxPoint.Point3.Y, 5).ToString() + "," + Math.Round(maxPoint.Point3.Z, 5).ToString()
                    + "), Min: [" + minPoint.Point2.X.ToString() + "," + minPoint.Point2.Y.ToString() + "]("
                    + Math.Round(minPoint.Point3.X, 5).ToString() + "," + Math.Round(minPoint.Point3.Y, 5).ToString() + "," + Math.Round(minPoint.Point3.Z, 5).ToString() + ")";
                Result.JudgePass();
            }
            Result.SetTimestamp();
            return true;
        }

        public override ModuleBase Clone()
        {
            FlatnessMeasure measure = new FlatnessMeasure();
            measure.CopyFrom(this);
            return measure;
        }

        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is FlatnessMeasure)
            {
                FlatnessMeasure source = from as FlatnessMeasure;
                // Assigning Plane shares the source's PlaneData and runs FigureOut before
                // FilterRatio and ExtremeValNum are copied over.
                Plane = source.Plane;
                Result.CopyFrom(source.Result);
                FilterRatio = source.FilterRatio;
                ExtremeValNum = source.ExtremeValNum;
            }
        }

        public FlatnessMeasure()
        {
            Name = Language.Translate("LanlaZa.Measure.FlatnessMeasure") + " " + Id;
            MonitorSinglePropertyUpdate(() => FilterRatio);
            MonitorSinglePropertyUpdate(() => ExtremeValNum);
        }
    }
}
