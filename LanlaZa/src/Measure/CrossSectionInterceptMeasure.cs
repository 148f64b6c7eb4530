/*
 * Measures the height change along a straight profile through a 3D model grid, using a fitted
 * line. FigureOut samples the model along one edge of Region: along Y when IsHorizontal is set,
 * otherwise along X. GetModel3DData turns each sample into a point whose Z is the median across
 * the region's other extent. The Z values are trimmed by the lower and upper ratios and fitted by
 * LinearFit, and the fitted rise between the first and last valid samples becomes Result.Value.
 * Changing Model3D or Region rebuilds the source monitors and recomputes at once, while the other
 * three settings are registered with the base monitor in the constructor.
 */
using LanlaZa.Framework;
using MathNet.Numerics.LinearAlgebra;
using BraveTro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace LanlaZa.Measure
{
    public class CrossSectionInterceptMeasure : MeasureBase
    {
        private Model3D mModel3D;
        private bool mIsHorizontal;
        /// <summary>
        /// Fractions of the Z-sorted samples that bound the range kept for fitting; the defaults
        /// 0.05 and 0.95 drop the lowest and highest few percent.
        /// </summary>
        private double mUpperFilterRatio;
        private double mLowerFilterRatio;
        private RectangleRegion mRegion;
        /// <summary>
        /// Mirrored into Region.Valid by the RegionVisible setter.
        /// </summary>
        private bool mRegionVisible;


        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D")]
        public Model3D Model3D
        {
            get { return mModel3D; }
            set
            {
                // Monitors are rebuilt and the result recomputed only when Set reports a change.
                if (Set(ref mModel3D, value))
                {
                    SetSourceUpdateMonitor();
                }
            }
        }

        [Setting(DisplayTitle = "LanlaZa.Measure.CrossSectionIsHorizontal")]
        public bool IsHorizontal
        {
            get { return mIsHorizontal; }
            set { Set(ref mIsHorizontal, value); }
        }

        [Setting(DisplayTitle = "LanlaZa.UpperFilterRatio", MinCheck = true, MinValue = 0, MaxCheck = true, MaxValue = 1)]
        public double UpperFilterRatio
        {
            get { return mUpperFilterRatio; }
            set { Set(ref mUpperFilterRatio, value); }
        }

        [Setting(DisplayTitle = "LanlaZa.LowerFilterRatio", MinCheck = true, MinValue = 0, MaxCheck = true, MaxValue = 1)]
        public double LowerFilterRatio
        {
            get { return mLowerFilterRatio; }
            set { Set(ref mLowerFilterRatio, value); }
        }

        [Setting(Type = SettingType.RectangleRegion, DisplayTitle = "LanlaZa.Region", BindingVisible = true, VisibleProperty = "RegionVisible")]
        [VisualElement(Type = VisualType.RectangleRegion)]
        public RectangleRegion Region
        {
            get { return mRegion; }
            set
            {
                if (Set(ref mRegion, value))
                {
                    SetSourceUpdateMonitor();
                    if (mRegion != null)
                    {
                        mRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
                    }
                }
            }
        }

        [Setting(Hidden = true)]
        public bool RegionVisible
        {
            get { return mRegionVisible; }
            set
            {
                if (Set(ref mRegionVisible, value))
                {
                    // Hiding the region in the settings also marks it invalid, and showing it
                    // marks it valid again.
                    Region.Valid = mRegionVisible;
                }
            }
        }

        /// <summary>
        /// Defaults are written to the fields directly, so no change handling runs for them.
        /// Assigning Region through its setter then registers the monitors and runs FigureOut,
        /// which returns false here because Model3D is still null.
        /// </summary>
        public CrossSectionInterceptMeasure()
        {
            mUpperFilterRatio = 0.95;
            mLowerFilterRatio = 0.05;
            mRegionVisible = true;

            Name = Language.Translate("LanlaZa.Measure.CrossSectionInterceptMeasure") + " " + Id;
            Region = RectangleRegion.CreateInstance(true);

            // These three settings go to the base class's property monitor; Model3D and Region are
            // handled by SetSourceUpdateMonitor instead.
            MonitorSinglePropertyUpdate(()=>IsHorizontal);
            MonitorSinglePropertyUpdate(()=>UpperFilterRatio);
            MonitorSinglePropertyUpdate(()=>LowerFilterRatio);
        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns></returns>
        public override ModuleBase Clone()
        {
            CrossSectionInterceptMeasure ret = new CrossSectionInterceptMeasure();
            ret.CopyFrom(this);
            return ret;
        }

        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="from"></param>
        public override void CopyFrom(ModuleBase from)
        {
            base.CopyFrom(from);
            if (from is CrossSectionInterceptMeasure)
            {
                var m = from as CrossSectionInterceptMeasure;

                // Each setter below may rebuild monitors and run FigureOut, and copying Result
                // last makes the copied result the final one. The model is shared by reference,
                // while the region gets its own Clone instead of the same instance.
                this.Model3D = m.Model3D;
                this.IsHorizontal = m.IsHorizontal;
                this.UpperFilterRatio = m.UpperFilterRatio;
                this.LowerFilterRatio = m.LowerFilterRatio;
                this.Region = (RectangleRegion)m.Region.Clone();
                this.Result.CopyFrom(m.Result);
            }
        }

        /// <summary>
        /// 计算结果
        /// </summary>
        /// <returns></returns>
        public override bool FigureOut()
        {
            Tools.InfoPrint("CrossSectionInterceptMeasure " + Name + " FigureOut +++");
            double k = 0, b = 0, length = 0;
            // Reset first so every early return below leaves 0 rather than an earlier length.
            Result.Value = 0;

            if (Model3D == null || Model3D.Data == null)
            {
                return false;
            }

            double regionXStart, regionWidth, regionYStart, regionHeight;
            // Horizontal mode samples a line at XStart running over Region.Height from YStart,
            // with the width zeroed. Otherwise it samples a line at YStart running along
            // Region.Width. The other extent is still used, because GetModel3DData takes a median
            // across it.
            if (IsHorizontal)
            {
                regionXStart = Region.XStart;
                regionWidth = 0;
                regionYStart = Region.YStart;
                regionHeight = Region.Height;
            }
            else
            {
                regionXStart = Region.XStart;
                regionWidth = Region.Width;
                regionYStart = Region.YStart;
                regionHeight = 0;
            }

            // tmpl is the profile length and regionLength the sample count at one-pixel spacing: a
            // height of 10 gives tmpl 10 and 11 samples at offsets 0 to 10. A zero extent gives
            // tmpl 0, one sample and step 0/0 = NaN, which GetModel3DData rejects.
            var tmpl = Math.Sqrt(regionWidth * regionWidth + regionHeight * regionHeight);
            float dPixelSize = 1;
            int regionLength = (int)(tmpl / dPixelSize) + 1;

            /* 收集拟合的数据点 */
            DataPointFloat3DStruct[] modelData = new DataPointFloat3DStruct[Model3D.XResolution * Model3D.YResolution];
            // modelData is sized to the whole grid so it can hold any number of samples; only the
            // first validCount entries are filled, in sampling order.
            int validCount = 0;
            for (int i = 0; i < regionLength; i++)
            {
                var step = i * dPixelSize / tmpl;
                var x = regionWidth * step + regionXStart;
                var y = regionHeight * step + regionYStart;
                var dpt = GetModel3DData(Model3D, (float)x, (float)y);
                // Invalid samples are skipped, which keeps modelData packed from index 0.
                if (dpt.IsValid)
                {
                    modelData[validCount] = dpt;
                    validCount++;
                }
            }

            // With no valid sample the value stays 0 and Result.Valid is left as it was.
            if (validCount == 0)
            {
                return false;
            }

            /* 复制有效数据  */
            double[] xFitPt = new double[validCount]; //拟合的横坐标数据点数组
            double[] zFitPt = new double[validCount];//拟合的纵坐标数据点数组

            // In horizontal mode the fit's abscissa is the model Y coordinate, otherwise X, and Z
            // is always the ordinate. Each index is written by one iteration only, so the parallel
            // loops need no locking.
            if (IsHorizontal)
            {
                System.Threading.Tasks.Parallel.For(0, validCount,
               i =>
               {
                   xFitPt[i] = modelData[i].Y;
                   zFitPt[i] = modelData[i].Z;
               });
            }
            else
            {
                System.Threading.Tasks.Parallel.For(0, validCount,
               i =>
               {
                   xFitPt[i] = modelData[i].X;
                   zFitPt[i] = modelData[i].Z;
               });
            }

            // These indices into the Z-sorted samples bound the kept range. For validCount 11 with
            // ratios 0.05 and 0.95, minIndex is (int)0.5 = 0, maxIndex is (int)9.5 = 9 and
            // filterCount is 10, so the single highest Z is dropped.
            int minIndex = (int)((validCount - 1) * LowerFilterRatio); //下限序号
            int maxIndex = (int)((validCount - 1) * UpperFilterRatio); //上限序号
            int filterCount = maxIndex - minIndex + 1;  //有效数据长度

            double[] xFitPtRet = xFitPt;
            double[] zFitPtRet = zFitPt;


            // Trimming runs only when the indices are in range, ordered and actually drop
            // something; ratios of 0 and 1 keep every point and skip the sort.
            if (minIndex >= 0 && maxIndex < validCount && minIndex <= maxIndex && filterCount != validCount)
            {
                /* 按照Z值大小排序 */
                xFitPtRet = new double[filterCount];
                zFitPtRet = new double[filterCount];

                // Sorts zFitPt ascending and reorders xFitPt with it, so each abscissa stays
                // paired with its Z; these two arrays lose their sampling order.
                Array.Sort(zFitPt, xFitPt);
                /* 截取需要参与拟合的点 */
                Array.Copy(xFitPt, minIndex, xFitPtRet, 0, filterCount);
                Array.Copy(zFitPt, minIndex, zFitPtRet, 0, filterCount);
            }

            /* 拟合*/
            LinearFit(xFitPtRet, zFitPtRet, out k, out b);

            // modelData is not touched by the sort, so indices 0 and validCount-1 are still the
            // first and last valid samples along the profile. The result is the fitted Z rise
            // between them, |k| times their coordinate span: a slope of 0.1 over a span of 50
            // gives 5.
            double ystart = 0, ystop = 0;
            if (IsHorizontal)
            {
                ystart = modelData[0].Y * k + b;
                ystop = modelData[validCount - 1].Y * k + b;
            }
            else
            {
                ystart = modelData[0].X * k + b;
                ystop = modelData[validCount - 1].X * k + b;
            }

            length = Math.Abs(ystop - ystart);

            Result.Value = length;
            // Only the successful path marks the result valid, judges it and stamps the time.
            Result.Valid = true;
            Result.JudgePass();
            Result.SetTimestamp();
            return true;
        }

        /// <summary>
        /// 最小二乘线性拟合
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public static void LinearFit(double[] x, double[] y, out double a, out double b)
        {
            // Ordinary least squares for y = a·x + b from four running sums. For x {0,1,2} and y
            // {1,3,5}: n is 3, Σx 3, Σy 9, Σxy 13 and Σx² 5, so a = (39−27)/(15−9) = 2 and b =
            // (9−6)/3 = 1.
            double xSum = 0.0;
            double ySum = 0.0;
            double xySum = 0.0;
            double x2Sum = 0.0;
            int length = x.Length;
            for (int i = 0; i < length; i++)
            {
                xSum += x[i];
                ySum += y[i];
                xySum += x[i] * y[i];
                x2Sum += x[i] * x[i];
            }

            // The 1e-10 term keeps the denominator nonzero when all x are equal, as with a single
            // point. The numerator is then 0 too, so the slope is 0 and b is the mean of y.
            a = (length * xySum - xSum * ySum) / (length * x2Sum - xSum * xSum + 0.00000000010);  //斜率
            b = (ySum - a * xSum) / length;                       //截距
        }

        /// <summary>
        /// 获得模型的数据
        /// </summary>
        /// <param name="model3D"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private DataPointFloat3DStruct GetModel3DData(Model3D model3D, float x, float y)
        {
            // Starts from an all-zero point so early returns carry no leftover coordinates.
            DataPointFloat3DStruct data = new DataPointFloat3DStruct();
            data.Gray = 0;
            data.Mask = 0;
            data.X = 0;
            data.Y = 0;
            data.Z = 0;

            /* Not a Number */
            if (float.IsNaN(x) || float.IsNaN(y))
            {
                // NaN coordinates come from a zero-length profile; the point is returned with the
                // low three mask bits set.
                data.Mask |= 7;
                return data;
            }

            // Sample positions are rounded to the nearest grid cell, and cells outside the grid
            // get the same mask as NaN.
            int iXAxialDis = (int)Math.Round(x);
            int iYAxialDis = (int)Math.Round(y);

            /* 做一点保护 */
            if (iXAxialDis < 0 || iXAxialDis >= model3D.XResolution || iYAxialDis < 0 || iYAxialDis >= model3D.YResolution)
            {
                data.Mask |= 7;
                return data;
            }

            // The model data is row-major, so a cell's index is column + row * XResolution.
            // Horizontal mode reads Region.Width cells to increasing columns along the sample's
            // row and stops at the grid's last column.
            if (IsHorizontal)
            {
                List<float> zHeightsInOnePixel = new List<float>((int)Math.Round(Region.Height));
                for (int dy = 0; dy < Region.Width; dy++)
                {
                    if (dy + iXAxialDis < model3D.XResolution)
                    {
                        int index = dy + iXAxialDis + iYAxialDis * model3D.XResolution;
                        zHeightsInOnePixel.Add(model3D.Data[index].Z);
                    }
                }
                zHeightsInOnePixel.Sort();

                // The lower median after sorting: 4 values give index (4−1)/2 = 1 and 5 values
                // give index 2, so a single stray height in the strip cannot set the sample's Z.
                data.Z = zHeightsInOnePixel[(zHeightsInOnePixel.Count - 1) / 2];
            }
            else
            {
                // Vertical mode reads Region.Height cells to increasing rows along the sample's
                // column and stops at the grid's last row.
                List<float> zHeightsInOnePixel = new List<float>((int)Math.Round(Region.Width));
                for (int dy = 0; dy < Region.Height; dy++)
                {
                    if (dy + iYAxialDis < model3D.YResolution)
                    {
                        int index = iXAxialDis + (dy + iYAxialDis) * model3D.XResolution;
                        zHeightsInOnePixel.Add(model3D.Data[index].Z);
                    }
                }
                zHeightsInOnePixel.Sort();
                data.Z = zHeightsInOnePixel[(zHeightsInOnePixel.Count - 1) / 2];
            }

            // X, Y and the mask come from the sampled cell itself; only Z is the strip median.
            data.X = model3D.Data[iXAxialDis + iYAxialDis * model3D.XResolution].X;
            data.Y = model3D.Data[iXAxialDis + iYAxialDis * model3D.XResolution].Y;
            data.Mask = model3D.Data[iXAxialDis + iYAxialDis * model3D.XResolution].Mask;

            return data;
        }

        /// <summary>
        /// 设置刷新监听
        /// </summary>
        private void SetSourceUpdateMonitor()
        {
            // Old monitors are cleared first so a replaced model or region is no longer watched.
            RemoveAllSourceUpdateMonitor();

            MonitorSourceUpdate(Region, () => Region);
            // Model3D may still be null before one is chosen, so only a set model is watched. The
            // call after this recomputes at once and returns false while there is no model.
            if (Model3D != null)
            {
                MonitorSourceUpdate(Model3D, () => Model3D);
            }

            /* 手动计算一次 */
            FigureOut();
        }
    }
}
