/*
 * Extracts a straight profile along one edge of a rectangle region and fits a line to it.
 * FigureOut walks the region's XStart column when IsHorizontal is set, or its YStart row
 * otherwise, one pixel apart. For each position, GetModel3DData takes the median Z of a strip
 * running across the rectangle and keeps the starting pixel's X, Y and mask. Valid samples form
 * the output model. LinearFit over Z against Y or X then gives z1 and z2, the fitted heights at
 * the first and last sample.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LanlaZa.Framework;
using BraveTro;

namespace LanlaZa.Preprocess
{
    public class CrossSectionRectangle : PreprocessBase
    {
        private Model3D mInput3D;

        [Setting(Type = SettingType.Model3D, DisplayTitle = "LanlaZa.Model3D",
            SetFilter = true, FilterProperty = "Input3DFilter")]
        public Model3D Input3D
        {
            get
            {
                return mInput3D;
            }
            set
            {
                if (mInput3D == value)
                    return;
                RemoveSourceUpdateMonitor(mInput3D);
                Set(ref mInput3D, value, () => Input3D);
                MonitorSourceUpdate(mInput3D, () => Input3D);
            }
        }

        private bool mIsHorizontal;
        [Setting(DisplayTitle = "LanlaZa.Preprocess.CrossSectionIsHorizontal")]
        public bool IsHorizontal
        {
            get { return mIsHorizontal; }
            set
            {
                // Flipping the direction recomputes at once, since it changes both the sampling
                // edge and the median strip.
                if (Set(ref mIsHorizontal, value, () => IsHorizontal))
                {
                    FigureOut();
                }
            }
        }

        /// <summary>
        /// Fitted Z at the first and last valid sample; these are written only when FigureOut finds
        /// at least one valid sample and otherwise keep their earlier values.
        /// </summary>
        public double z1;
        public double z2;

        private RectangleRegion mRegion;
        [Setting(Type = SettingType.RectangleRegion, DisplayTitle= "LanlaZa.Region",
            BindingVisible = true, VisibleProperty = "RegionVisible")]
        [VisualElement(Type = VisualType.RectangleRegion)]

        public RectangleRegion Region
        {
            get { return mRegion; }
            set
            {
                // There is no equality check here, so assigning the same region drops and re-adds
                // its monitor and relates its name again.
                RemoveSourceUpdateMonitor(mRegion);
                Set(ref mRegion, value, () => Region);
                MonitorSourceUpdate(mRegion, () => Region);
                if ( mRegion != null )
                    mRegion.RelateNameWith(this, "", " " + Language.Translate("LanlaZa.Region"));
            }
        }

        private bool mRegionVisible = true;
        [Setting(Hidden = true)]
        public bool RegionVisible
        {
            get { return mRegionVisible;  }
            set
            {
                if ( Set (ref mRegionVisible, value, ()=>RegionVisible))
                {
                    // Visibility is mirrored into the region's Valid flag.
                    this.Region.Valid = mRegionVisible;
                }
            }
        }
        

        public CrossSectionRectangle()
        {
            Name = Language.Translate("LanlaZa.Preprocess.CrossSectionRectangle") + " " + Id;
            Input3D = (MSystem.GetInstance().Model3Ds.Count > 0) ? MSystem.GetInstance().Model3Ds[0] : null;
            Output3D = Model3D.CreateInstance(true);
            Output3D.IsCrossSection = true;
            // The region must exist before FigureOut, which reads its start, width and height.
            Region = RectangleRegion.CreateInstance(true);
            FigureOut();
        }

        public override bool FigureOut()
        {
            if (Input3D == null || Input3D.Data == null)
                return false;

            double dX;
            double dY;
            double xOffset;
            double yOffset;

            // Horizontal: the path runs along the XStart column for Height pixels, and each
            // sample's median strip runs along its row. Otherwise the path runs along the YStart
            // row for Width pixels, with strips running down columns.
            if (IsHorizontal)
            {
                xOffset = this.Region.XStart;
                dX = 0;

                yOffset = this.Region.YStart;
                dY = this.Region.Height;
            }
            else
            {
                xOffset = this.Region.XStart;
                dX =this.Region.Width;

                yOffset = this.Region.YStart;
                dY = 0;
            }

            double length = Math.Sqrt(dX * dX + dY * dY);

            float resolution = 1f;  // One pixel per data

            // As in the line case, truncating and adding one keeps both ends: a Width of 10.4
            // gives 11 samples, and a zero-length edge gives a NaN step and no samples.
            int sampleCount = (int)(length / resolution) + 1;

            DataPointFloat3DStruct[] data = new DataPointFloat3DStruct[Input3D.XResolution * Input3D.YResolution];
            int validDataCount = 0;

            // Generating cross section data
            for (int idx = 0; idx < sampleCount; ++idx)
            {
                double step = idx * resolution / length;
                double x = dX * step + xOffset;
                double y = dY * step + yOffset;

                // Use model3D synchronously
                DataPointFloat3DStruct p = GetModel3DData(Input3D, (float)x, (float)y);
                if (p.IsValid)
                {
                    data[validDataCount] = p;
                    validDataCount++;
                }
            }

            ManagedDataFrameFloat3DStruct floatFrame = default(ManagedDataFrameFloat3DStruct);
            floatFrame.Data = new DataPointFloat3DStruct[validDataCount];
            floatFrame.FrameInfo.DataInfo.XPixResolution = (ushort)Input3D.XResolution;
            floatFrame.FrameInfo.DataInfo.YPixResolution = (ushort)Input3D.YResolution;
            floatFrame.FrameInfo.DeviceInfo.XMax = Input3D.XMax;
            floatFrame.FrameInfo.DeviceInfo.YMax = Input3D.YMax;
            floatFrame.FrameInfo.DeviceInfo.ZMax = Input3D.ZMax;

            double[] xFitPt = new double[validDataCount];
            double[] zFitPt = new double[validDataCount];
            // Copies in parallel with each index independent; the fit's abscissa is the model's Y
            // for a horizontal profile and X otherwise.
            Parallel.For(0, validDataCount, (int i) =>
            {
                floatFrame.Data[i] = data[i];
                xFitPt[i] = IsHorizontal ? floatFrame.Data[i].Y : floatFrame.Data[i].X;
                zFitPt[i] = floatFrame.Data[i].Z;
            });


            Output3D.SetFrame(floatFrame);
            Output3D.SetTimestamp();
            
            double a;
            double b;
            // Runs even with no samples; z1 and z2 are then left untouched by the check below.
            LinearFit(xFitPt,zFitPt, out a, out b);

            if (validDataCount > 0)
            {
                this.z1 = xFitPt[0] * a + b;
                this.z2 = xFitPt[validDataCount-1] * a + b;
            }

            return true;
        }

        /// <summary>
        /// 最小二乘法用于直线拟合
        /// </summary>
        /// <param name="x">自变量输入</param>
        /// <param name="y">因变量输入</param>
        /// <param name="a">输出的斜率</param>
        /// <param name="b">输出的截距</param>

        public static void LinearFit(double[] x, double[] y, out double a, out double b)
        {
            // The sums give a = (n Σxy - Σx Σy) / (n Σxx - (Σx)² + 1e-10) and b = (Σy - a Σx) / n.
            // For x = {0, 1, 2} and y = {1, 3, 5}: Σx = 3, Σy = 9, Σxy = 13, Σxx = 5, so a = 12 /
            // 6 ≈ 2 and b = (9 - 6) / 3 = 1. The added 1e-10 avoids dividing by exactly zero when
            // all x values are equal.
            double lx = 0;
            double ly = 0;
            double lxy = 0;
            double lxx = 0;
            int n = x.Length;
            for (int i = 0; i < n; i++)
            {
                lx = lx + x[i];
                ly = ly + y[i];
                lxy = lxy + x[i] * y[i];
                lxx = lxx + x[i] * x[i];
            }
            a = (n * lxy - lx * ly) / (n * lxx - lx * lx+0.0000000001);

            b = (ly - a * lx) / n;
        }

        public object[] Input3DFilter
        {
            get
            {
                return new object[] { Output3D };
            }
        }

        /// <summary>
        /// Only the nearest pixel is used as the sample point. Its Z is replaced by a median across
        /// the region, while X, Y and Mask come from that pixel and Gray stays 0.
        /// </summary>
        private DataPointFloat3DStruct GetModel3DData(Model3D model3D, float x, float y)
        {
            DataPointFloat3DStruct data;
            data.Gray = 0;
            data.Mask = 0;
            data.X = 0;
            data.Y = 0;
            data.Z = 0;

            if (float.IsNaN(x) || float.IsNaN(y))
            {
                data.Mask |= (byte)(MaskType.Direction_Inward | MaskType.Direction_Outward | MaskType.InvalidData);
                return data;
            }

            // Use model3D synchronously
            int x_rounded = (int)Math.Round(x);
            int y_rounded = (int)Math.Round(y);
            if (
                x_rounded >= 0 && x_rounded < model3D.XResolution &&
                y_rounded >= 0 && y_rounded < model3D.YResolution
                )
            {
                // take middle z value along normal direction
                if (IsHorizontal)
                {
                    // take the middle z value along horizontal direction
                    List<float> zVals = new List<float>((int) Math.Round(this.Region.Height));
                    // Reads up to Width pixels rightward from the sample, stopping at the row's end.
                    for (int i = 0; i < this.Region.Width && i + x_rounded < model3D.XResolution; i++)
                    {
                        zVals.Add(model3D.Data[i + x_rounded + y_rounded * model3D.XResolution].Z);
                    }
                    // Median by sorting; index (Count - 1) / 2 takes the lower middle for an even
                    // count, for example the second of four values.
                    zVals.Sort();
                    data.Z = zVals[(zVals.Count-1)/2];

                }
                else
                {
                    // take the middle z value along vertical direction
                    List<float> zVals = new List<float>((int)Math.Round(this.Region.Width));
                    // Vertical strip: up to Height pixels with increasing row index from the
                    // sample, stopping at the last row; each row step adds XResolution to the
                    // index.
                    for (int i = 0; i < this.Region.Height && i + y_rounded < model3D.YResolution; i++)
                    {
                        zVals.Add(model3D.Data[x_rounded + ((i + y_rounded) * model3D.XResolution)].Z);
                    }
                    zVals.Sort();
                    data.Z = zVals[(zVals.Count - 1) / 2];
                }
                // X and Y stay those of the sample pixel, so the profile's positions lie on the
                // sampled edge itself.
                data.X = model3D.Data[x_rounded + y_rounded * model3D.XResolution].X;
                data.Y = model3D.Data[x_rounded + y_rounded * model3D.XResolution].Y;
                data.Mask = model3D.Data[x_rounded + y_rounded * model3D.XResolution].Mask;
            }
            else
            {
                data.Mask |= (byte)(MaskType.Direction_Inward | MaskType.Direction_Outward | MaskType.InvalidData);
            }

            return data;
        }
        public override ModuleBase Clone()
        {
            // Constructed first, which picks a default input, creates a region and computes once;
            // CopyFrom then copies the settings.
            CrossSectionRectangle module = new CrossSectionRectangle();
            module.CopyFrom(this);
            return module;
        }
    }
}
