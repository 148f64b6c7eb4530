/*
 * Samples a 3D model along a straight line in pixel space and stores the valid samples as a
 * compact cross-section model. The line comes either from an input line feature's start and end
 * pixels or from the module's own cross-section region, as chosen by UseLineFeature. FigureOut
 * walks the line one pixel apart and asks GetModel3DData for each position. That method either
 * reads the nearest pixel or interpolates a grid cell through BilinearInterpolation, optionally
 * retrying shifted cells. Changing the method or the line source recomputes at once, and the
 * constructor computes once after picking the system's first model as input.
 */
using System;

using BraveTro;
using System.Threading.Tasks;
using LanlaZa.Framework;

namespace LanlaZa.Preprocess
{
    public class CrossSection : PreprocessBase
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
                Set( ref mInput3D, value, ()=>Input3D);
                MonitorSourceUpdate(mInput3D, () => Input3D);
            }
        }

        /// <summary>
        /// Default sampling method; any value other than Round takes the interpolation branch, and
        /// only EnhanceNearEdgeInterpolation enables the two retry passes.
        /// </summary>
        private CrossSectionMethodType mCrossSectionMethodType = CrossSectionMethodType.NearEdgeInterpolation;
        [Setting(DisplayTitle = "LanlaZa.Preprocess.CrossSectionMethodType")]
        public CrossSectionMethodType CrossSectionMethodType
        {
            get { return mCrossSectionMethodType; }
            set
            {
                // Recomputes immediately on a real change, whereas the input setters only register
                // monitors.
                if (Set (ref mCrossSectionMethodType, value, ()=>CrossSectionMethodType)) 
                {
                    FigureOut();
                }
            }
        }

        private bool mUseLineFeature;
        [Setting(DisplayTitle = "LanlaZa.Preprocess.CrossSectionUseLineFeature")]
        public bool UseLineFeature
        {
            get { return mUseLineFeature; }
            set
            {
                if (Set( ref mUseLineFeature, value, ()=>UseLineFeature))
                {
                    FigureOut();
                }
            }
        }

        private LineData mInputLine;
        [Setting(Type = SettingType.LineData, DisplayTitle = "LanlaZa.Feature.Line",
            BindingVisible = true, VisibleProperty = "UseLineFeature"
            )]
        public LineData InputLine
        {
            get
            {
                return mInputLine;
            }
            set
            {
                // Skipping when unchanged keeps the monitor; otherwise the old one is removed
                // before Set and the new value is monitored when Set reports a change.
                if (mInputLine == value)
                    return;
                RemoveSourceUpdateMonitor(mInputLine);
                if (Set(ref mInputLine, value, ()=>InputLine))
                {
                    MonitorSourceUpdate(mInputLine,()=>InputLine);
                }
            }
        }

        private CrossSectionRegion mCrossSectionRegion;
        [Setting(Type = SettingType.CrossSectionRegion)]
        [VisualElement(Type = VisualType.CrossSectionRegion)]
        public CrossSectionRegion CrossSectionRegion
        {
            get { return mCrossSectionRegion; }
            set
            {
                if (mCrossSectionRegion == value)
                    return;
                RemoveSourceUpdateMonitor(mCrossSectionRegion);
                if ( Set(ref mCrossSectionRegion, value, ()=>CrossSectionRegion))
                {
                    MonitorSourceUpdate(mCrossSectionRegion,()=>CrossSectionRegion);
                }
            }
        }

        public CrossSection()
        {
            Name = Language.Translate("LanlaZa.Preprocess.CrossSection") + " " + Id;
            // Defaults to the first model the system holds, or null when there is none, in which
            // case FigureOut returns false.
            Input3D = (MSystem.GetInstance().Model3Ds.Count > 0) ? MSystem.GetInstance().Model3Ds[0] : null;
            Output3D = Model3D.CreateInstance(true);
            Output3D.IsCrossSection = true;
            // Created before FigureOut because the region is read whenever UseLineFeature is
            // false.
            CrossSectionRegion = CrossSectionRegion.CreateInstance(true);
            FigureOut();
        }

        public override bool FigureOut()
        {
            if ( Input3D == null || Input3D.Data == null )
                return false;

            // Pixel resolution between data point
            double dX;
            double dY;
            // X, Y coordinate of start point
            double xOffset;
            double yOffset;
            
            if ( UseLineFeature )
            {
                // With the line source selected but no line assigned, nothing is produced and the
                // previous output stays.
                if ( InputLine == null )
                    return false;
                
                dX = InputLine.EndPoint.XPixel - InputLine.StartPoint.XPixel;
                dY = InputLine.EndPoint.YPixel - InputLine.StartPoint.YPixel;

                xOffset = InputLine.StartPoint.XPixel;
                yOffset = InputLine.StartPoint.YPixel;
            }
            else 
            {
                dX = this.CrossSectionRegion.XEnd - this.CrossSectionRegion.XStart;
                dY = this.CrossSectionRegion.YEnd - this.CrossSectionRegion.YStart;

                xOffset = this.CrossSectionRegion.XStart;
                yOffset = this.CrossSectionRegion.YStart;
            }

            // Positions are in pixel units. For start (10, 20) and end (13, 24): dX = 3, dY = 4,
            // length = 5 and sampleCount = 6, at (10, 20), (10.6, 20.8), and so on up to (13, 24).
            double length = Math.Sqrt(dX * dX + dY * dY);
            
            float resolution = 1f;  // One pixel per data

            // Truncating and adding one includes both end points. A zero-length line gives one
            // sample whose step is 0 / 0 = NaN, so GetModel3DData marks it invalid and the output
            // is empty.
            int sampleCount = (int)(length / resolution) + 1;

            // Scratch buffer sized to the input grid; valid samples are packed at its front in
            // sampling order, and invalid ones are skipped.
            DataPointFloat3DStruct[] data = new DataPointFloat3DStruct[Input3D.XResolution * Input3D.YResolution];
            int validDataCount = 0;
            
            // Generating cross section data
            for (int idx = 0; idx < sampleCount; ++idx)
            {
                double step = idx * resolution / length;
                double x = dX * step + xOffset;
                double y = dY * step + yOffset;

                // Use model3D synchronously
                DataPointFloat3DStruct p = GetModel3DData(Input3D, (float)x, (float)y, CrossSectionMethodType);
                if (p.IsValid)
                {
                    data[validDataCount] = p;
                    validDataCount++;
                }
            }

            // The frame holds only the valid samples, with no gaps, and carries the input's grid
            // resolution and device maxima.
            ManagedDataFrameFloat3DStruct floatFrame = default(ManagedDataFrameFloat3DStruct);
            floatFrame.Data = new DataPointFloat3DStruct[validDataCount];
            floatFrame.FrameInfo.DataInfo.XPixResolution = (ushort)Input3D.XResolution;
            floatFrame.FrameInfo.DataInfo.YPixResolution = (ushort)Input3D.YResolution;
            floatFrame.FrameInfo.DeviceInfo.XMax = Input3D.XMax;
            floatFrame.FrameInfo.DeviceInfo.YMax = Input3D.YMax;
            floatFrame.FrameInfo.DeviceInfo.ZMax = Input3D.ZMax;
            // Each index is copied independently, so the parallel copy preserves sampling order.
            Parallel.For(0, validDataCount, (int i) =>
            {
                floatFrame.Data[i] = data[i];
            });

            Output3D.SetFrame(floatFrame);
            Output3D.SetTimestamp();
            return true;
        }

        public object[] Input3DFilter
        {
            get
            {
                return new object[] { Output3D };
            }
        }

        /// <summary>
        /// Returns one sample at a fractional pixel position. Gray stays 0 in every branch. Round
        /// copies the pixel's mask, while interpolation leaves the mask 0 unless it fails. NaN
        /// coordinates or positions off the grid give a point flagged with the three invalid bits.
        /// </summary>
        private DataPointFloat3DStruct GetModel3DData(Model3D model3D, float x, float y, CrossSectionMethodType crossSectionMethod)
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

            // Nearest-pixel lookup using Math.Round's default to-even rounding: x = 4.5 picks
            // column 4, and 5.5 picks column 6.
            if (crossSectionMethod == CrossSectionMethodType.Round)
            {
                // Use model3D synchronously
                int x_rounded = (int)Math.Round(x);
                int y_rounded = (int)Math.Round(y);
                if (
                    x_rounded >= 0 && x_rounded < model3D.XResolution &&
                    y_rounded >= 0 && y_rounded < model3D.YResolution
                    )
                {
                    data.X = model3D.Data[x_rounded + y_rounded * model3D.XResolution].X;
                    data.Y = model3D.Data[x_rounded + y_rounded * model3D.XResolution].Y;
                    data.Z = model3D.Data[x_rounded + y_rounded * model3D.XResolution].Z;
                    data.Mask = model3D.Data[x_rounded + y_rounded * model3D.XResolution].Mask;
                }
                else
                {
                    data.Mask |= (byte)(MaskType.Direction_Inward | MaskType.Direction_Outward | MaskType.InvalidData);
                }
            }
            else
            {
                double interpolatedX = double.NaN;
                double interpolatedY = double.NaN;
                double interpolatedZ = double.NaN;
                int xRes = model3D.XResolution;
                int yRes = model3D.YResolution;

                // Floor and ceiling bracket the position. When x or y is already whole they are
                // equal, and BilinearInterpolation then weights that single column or row 0.5 and
                // 0.5.
                int faddedX = (int)Math.Floor(x);
                int ceiledX = (int)Math.Ceiling(x);
                int ceiledY = (int)Math.Ceiling(y);
                int faddedY = (int)Math.Floor(y);

                int roundX = (int)Math.Round(x);
                int roundY = (int)Math.Round(y);

                // Pass 0 always runs; the enhanced method adds pass 1, which shifts the cell
                // horizontally, and pass 2, which shifts it vertically.
                int interpolationNum = 1;
                if (crossSectionMethod == CrossSectionMethodType.EnhanceNearEdgeInterpolation)
                {
                    interpolationNum = 3;
                }

                // Stops at the first pass whose result has no NaN. A NaN in any corner's
                // coordinates carries into the result, so the next pass tries another cell.
                for (int pass = 0; pass < interpolationNum; ++pass)
                {
                    int leftIndex, rightIndex, upIndex, bottomIndex;
                    if (pass == 0)
                    {
                        leftIndex = faddedX;
                        rightIndex = ceiledX;
                        upIndex = ceiledY;
                        bottomIndex = faddedY;
                    }
                    else if (pass == 1)
                    {
                        // Shifts toward the side x rounds to: x = 4.3 uses columns 3 and 4, while
                        // x = 4.7 uses columns 5 and 6, so the weight (4.7 - 5) / 1 = -0.3
                        // extrapolates outside the cell.
                        if (roundX == faddedX)
                        {
                            leftIndex = faddedX - 1;
                            rightIndex = faddedX;
                        }
                        else
                        {
                            leftIndex = ceiledX;
                            rightIndex = ceiledX + 1;
                        }
                        upIndex = ceiledY;
                        bottomIndex = faddedY;
                    }
                    else
                    {
                        leftIndex = faddedX;
                        rightIndex = ceiledX;
                        // The same idea vertically: y = 7.7 rounds to the ceiling and uses rows 8
                        // and 9, while y = 7.2 uses rows 6 and 7.
                        if (roundY == ceiledY)
                        {
                            upIndex = ceiledY + 1;
                            bottomIndex = ceiledY;
                        }
                        else
                        {
                            upIndex = faddedY;
                            bottomIndex = faddedY - 1;
                        }
                    }

                    // TLB
                    int TLBIndex = leftIndex + upIndex * xRes;
                    int TRBIndex = rightIndex + upIndex * xRes;
                    int BLBIndex = leftIndex + bottomIndex * xRes;
                    int BRBIndex = rightIndex + bottomIndex * xRes;

                    // Right is never below left and up is never below bottom, so these four checks
                    // put all four corners on the grid; a pass that fails them leaves the previous
                    // pass's values in place.
                    if (
                        leftIndex >= 0 && rightIndex < xRes &&
                        bottomIndex >= 0 && upIndex < yRes
                        )
                    {
                        double TLX = model3D.Data[TLBIndex].X;
                        double TLY = model3D.Data[TLBIndex].Y;
                        double TLZ = model3D.Data[TLBIndex].Z;
                        double TRX = model3D.Data[TRBIndex].X;
                        double TRY = model3D.Data[TRBIndex].Y;
                        double TRZ = model3D.Data[TRBIndex].Z;
                        double BLX = model3D.Data[BLBIndex].X;
                        double BLY = model3D.Data[BLBIndex].Y;
                        double BLZ = model3D.Data[BLBIndex].Z;
                        double BRX = model3D.Data[BRBIndex].X;
                        double BRY = model3D.Data[BRBIndex].Y;
                        double BRZ = model3D.Data[BRBIndex].Z;

                        BilinearInterpolation(x, y, leftIndex, rightIndex, upIndex, bottomIndex,
                                              TLX, TLY, TLZ, TRX, TRY,
                                              TRZ, BLX, BLY, BLZ, BRX,
                                              BRY, BRZ, out interpolatedX, out interpolatedY, out interpolatedZ
                            );

                        // If interpolation succeed
                        if (!(double.IsNaN(interpolatedX)
                            || double.IsNaN(interpolatedY)
                            || double.IsNaN(interpolatedZ)))
                            break;
                    }
                }
                
                // If no pass produced a full result, the sample is flagged invalid; its
                // coordinates are still written with whatever the passes left.
                if (double.IsNaN(interpolatedX) || double.IsNaN(interpolatedY) || double.IsNaN(interpolatedZ))
                {
                    data.Mask |= (byte)(MaskType.Direction_Inward | MaskType.Direction_Outward | MaskType.InvalidData);
                }
                
                data.X = (float)interpolatedX;
                data.Y = (float)interpolatedY;
                data.Z = (float)interpolatedZ;
            }
            return data;
        }

        /// <summary>
        /// Interpolates X, Y and Z with the same weights, first between the up and bottom rows,
        /// then between the left and right columns.
        /// </summary>
        private void BilinearInterpolation(double x, double y,
                                            int leftIndex,
                                            int rightIndex,
                                            int upIndex,
                                            int bottomIndex,
                                            double TLX, double TLY, double TLZ,
                                            double TRX, double TRY, double TRZ,
                                            double BLX, double BLY, double BLZ,
                                            double BRX, double BRY, double BRZ,
                                            out double bilinear_x,
                                            out double bilinear_y,
                                            out double bilinear_z
            )
        {
            // Weight of the up row. For y = 7.25 between rows 7 and 8 it is 0.25, so the bottom
            // row gets 0.75; equal rows give 0.5 each.
            double hRate = upIndex - bottomIndex == 0 ? 0.5 : (y - bottomIndex) / (upIndex - bottomIndex);
            double tmpHRate = 1.0 - hRate;

            // Height interpolation
            double LZ = hRate * TLZ + tmpHRate * BLZ;
            double RZ = hRate * TRZ + tmpHRate * BRZ;
            double LY = hRate * TLY + tmpHRate * BLY;
            double RY = hRate * TRY + tmpHRate * BRY;
            double LX = hRate * TLX + tmpHRate * BLX;
            double RX = hRate * TRX + tmpHRate * BRX;

            // Horizontal interpolation
            double wRate = rightIndex - leftIndex == 0 ? 0.5 : (x - leftIndex) / (rightIndex - leftIndex);

            // With x = 2.25 between columns 2 and 3, wRate = 0.25, so the result is 0.75 of the
            // left value plus 0.25 of the right.
            double tmpWRate = 1.0 - wRate;
            bilinear_z = tmpWRate * LZ + wRate * RZ;
            bilinear_y = tmpWRate * LY + wRate * RY;
            bilinear_x = tmpWRate * LX + wRate * RX;                
        }

        public override ModuleBase Clone()
        {
            // Goes through the constructor, which assigns a default input and region and computes
            // once, before CopyFrom copies the settings.
            CrossSection module = new CrossSection();
            module.CopyFrom(this);
            return module;
        }
    }
}
