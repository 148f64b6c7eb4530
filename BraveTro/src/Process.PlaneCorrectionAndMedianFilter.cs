/*
 * Corrects a Z height map against reference planes fitted from marks, and provides background
 * thresholding and a sliding-window median filter for raw ushort heights. Plane correction runs
 * through PostProcessPlaneCorrection. The managed overload converts the frame to an unmanaged
 * copy. The private overload builds per-pixel XYZ and mask buffers, clones and offsets the mark
 * corners, and computes three floats per mark. GetGridNormList then fills a grid of six floats per
 * cell, which NormMendIter and NormFilter refine before ProcessZBaseMark runs over every image
 * row. The median filter keeps per-column coarse and fine histograms on the CPU and in a Cudafy
 * GPU kernel, whose shared device buffers FreePostProcessSegmentMedianFilter_Gpu releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using System.Drawing;

namespace BraveTro
{
    public partial class Process
    {
        #region Private Members
        /// <summary>
        /// A grid finding method based on combination of finding the furthest cross position of several consecutive points.
        /// </summary>
        public static List<short> GetGridNearestMarkList(int imageWidth, int imageHeight, short[][] markCoordinateList, int gridX, int gridY, int planeRegionGridSize = 240, float minPlaneMarkDistanceRatio = 1.1f, float minGridMarksDistanceRatio = float.MaxValue)
        {
            // Each entry of markCoordinateList is read as cell x, cell y, pixel x, pixel y. The
            // list must not be empty, because valueArray[0] is read without a check.
            int totalMarkCount = markCoordinateList.Length;
            // dx and dy are the cell centre in pixels, clamped to the image size. With a grid size
            // of 240, gridX 2 and gridY 1 give dx = 480 + 120 = 600 and dy = 240 + 120 = 360.
            int dx = Math.Min(gridX * planeRegionGridSize + (planeRegionGridSize >> 1), imageWidth);
            int dy = Math.Min(gridY * planeRegionGridSize + (planeRegionGridSize >> 1), imageHeight);

            float[] valueArray = new float[totalMarkCount];
            int[] coordinateList = new int[totalMarkCount * 2];
            for (int i = 0; i < totalMarkCount; i++)
            {
                int cellX = markCoordinateList[i][0] - gridX;
                int cellY = markCoordinateList[i][1] - gridY;
                int markDeltaX = markCoordinateList[i][2] - dx;
                int markDeltaY = markCoordinateList[i][3] - dy;
                // The score is the Chebyshev distance in cells plus the pixel distance to the
                // centre divided by 10000. Cells therefore rank first, and pixel distance only
                // breaks ties while it stays under 10000. A mark one cell away and 300 px from the
                // centre scores 1.03.
                valueArray[i] = (float)(Math.Max(Math.Abs(cellX), Math.Abs(cellY)) + Math.Sqrt(markDeltaX * markDeltaX + markDeltaY * markDeltaY) / 10000d);

                // Offsets from the cell centre are stored so the extent tests below work in
                // centre-relative pixels.
                coordinateList[i * 2] = markCoordinateList[i][2] - dx;
                coordinateList[i * 2 + 1] = markCoordinateList[i][3] - dy;
            }

            // sort for planarity result extraction
            int[] sortedValueArray = SortWithIndex(valueArray, valueArray.Length);
            List<short> resultMarkList = new List<short>();

            // An empty list is returned when the value at index 0 exceeds 2. A mark two cells away
            // already scores above 2 unless it sits exactly on the centre, so in practice a mark
            // within one cell is required.
            if (valueArray[0] > 2) return resultMarkList;

            int debugCount = 0;
            int minX = coordinateList[sortedValueArray[0] * 2];
            int minY = coordinateList[sortedValueArray[0] * 2 + 1];
            int maxX = coordinateList[sortedValueArray[0] * 2];
            int maxY = coordinateList[sortedValueArray[0] * 2 + 1];

            int deltaX = 0;
            int deltaY = 0;

            List<Point> allPointList = new List<Point>();

            bool[] foundExtre = new bool[8];
            // With the default ratio of float.MaxValue, the coverage test counts as already passed
            // and crossDistance is never used.
            bool foundNeighborMarkGrid = minGridMarksDistanceRatio == float.MaxValue ? true : false;
            // With the defaults, minDistance = (int)(1.1 * 240) = 264 pixels, the smallest side
            // the mark spread must reach.
            int minDistance = (int)(minPlaneMarkDistanceRatio * planeRegionGridSize);
            int crossDistance = (int)(minGridMarksDistanceRatio * planeRegionGridSize);

            for (int i = 0; i < totalMarkCount; i++)
            {
                if (valueArray[i] > debugCount)
                {
                    debugCount++;
                }
                // Marks are taken in score order, and both their indices and pixel points
                // accumulate until the spread is wide enough.
                resultMarkList.Add((short)sortedValueArray[i]);
                allPointList.Add(new Point((int)markCoordinateList[sortedValueArray[i]][2], (int)markCoordinateList[sortedValueArray[i]][3]));
                deltaX = coordinateList[sortedValueArray[i] * 2];
                deltaY = coordinateList[sortedValueArray[i] * 2 + 1];
                minX = minX < deltaX ? minX : deltaX;
                minY = minY < deltaY ? minY : deltaY;
                maxX = maxX > deltaX ? maxX : deltaX;
                maxY = maxY > deltaY ? maxY : deltaY;

                if (resultMarkList.Count < 3) continue; // if there are only 2 points, the boundingBox will be a minimum line. This will cause error in the later process.

                // The axis-aligned extent test skips the rotated-rectangle fit until both extents
                // exceed minDistance.
                if (maxX - minX <= minDistance || maxY - minY <= minDistance) continue;

                RotatedRectangle boundingBox = FindMinimumRotatedRectangle(allPointList);
                // Both sides of the fitted rectangle must reach minDistance before coverage is
                // checked.
                if (boundingBox.Width < minDistance || boundingBox.Height < minDistance) continue;
                
                double angle = boundingBox.Angle / 180d * Math.PI;

                // These are the half-extents of the axis-aligned box around the rotated rectangle:
                // half width times |cos| plus half height times |sin|, and the reverse for Y. A
                // 400 by 300 rectangle at 90 degrees gives 150 and 200.
                double boundingBox2XSize = Math.Abs(boundingBox.Width * 0.5 * Math.Cos(angle)) + Math.Abs(boundingBox.Height * 0.5 * Math.Sin(angle));
                double boundingBox2YSize = Math.Abs(boundingBox.Width * 0.5 * Math.Sin(angle)) + Math.Abs(boundingBox.Height * 0.5 * Math.Cos(angle));
                // The cell centre counts as covered when it lies within those half-extents plus
                // crossDistance of the rectangle's X and Y, in both axes.
                if (foundNeighborMarkGrid == false && Math.Abs(dx - boundingBox.X) <= boundingBox2XSize + crossDistance
                    && Math.Abs(dy - boundingBox.Y) <= boundingBox2YSize + crossDistance)
                    foundNeighborMarkGrid = true;
                // The first rectangle that passes the size tests ends this pass whether or not it
                // covers the centre. If none passes, every mark has been added and the second pass
                // has nothing left to try.
                break;
            }

            // Further marks are added one at a time to the same point list, and the rectangle is
            // refitted after each. The pass stops at the first rectangle that covers the cell
            // centre.
            if (!foundNeighborMarkGrid)
            {
                List<short> markList = new List<short>();

                for (int i = resultMarkList.Count; i < totalMarkCount; i++)
                {
                    markList.Add((short)sortedValueArray[i]);

                    allPointList.Add(new Point((int)markCoordinateList[sortedValueArray[i]][2], (int)markCoordinateList[sortedValueArray[i]][3]));

                    RotatedRectangle boundingBox = FindMinimumRotatedRectangle(allPointList);
                    if (boundingBox.Width < minDistance || boundingBox.Height < minDistance) continue;

                    double angle = boundingBox.Angle / 180d * Math.PI;

                    double boundingBox2XSize = Math.Abs(boundingBox.Width * 0.5 * Math.Cos(angle)) + Math.Abs(boundingBox.Height * 0.5 * Math.Sin(angle));
                    double boundingBox2YSize = Math.Abs(boundingBox.Width * 0.5 * Math.Sin(angle)) + Math.Abs(boundingBox.Height * 0.5 * Math.Cos(angle));
                    if (foundNeighborMarkGrid == false && Math.Abs(dx - boundingBox.X) <= boundingBox2XSize + crossDistance
                        && Math.Abs(dy - boundingBox.Y) <= boundingBox2YSize + crossDistance)
                    {
                        foundNeighborMarkGrid = true;
                        break;
                    }
                }

                // The extra marks are kept only when coverage was reached; otherwise the
                // first-pass list is returned unchanged.
                if (foundNeighborMarkGrid)
                {
                    foreach (short m in markList)
                        resultMarkList.Add(m);
                }
            }
            return resultMarkList;
        }
        #endregion

        #region Process Functions - GPU
        /// <summary>
        /// Splits the image into ceil(width / size) by ceil(height / size) cells and fills
        /// gridNormMap with six floats per cell, one row of cells per parallel iteration.
        /// gridNormMap is allocated here, and the caller must free it with Marshal.FreeHGlobal.
        /// gridSizeX and gridSizeY report its dimensions.
        /// </summary>
        private static unsafe void GetGridNormList(float* xyzPtr, bool* maskPtr, int imageWidth, int imageHeight, 
            ushort[] markXArray, ushort[] markYArray, int markPointLen, int markWidth, int markHeight,
            int planeRegionGridSize, 
            float minPlaneMarkDistanceRatio, float minGridMarksDistanceRatio, float* markPointFeatureArrayPtr, 
            ref float* gridNormMap, ref int gridSizeX, ref int gridSizeY)
        {
            #region Init
            GridProcessVariables gridVars = new GridProcessVariables();

            gridVars.imageWidth = imageWidth;
            gridVars.imageHeight = imageHeight;

            gridVars.planeRegionGridSize = planeRegionGridSize;
            gridVars.minPlaneMarkDistanceRatio = minPlaneMarkDistanceRatio;
            gridVars.minGridMarksDistanceRatio = minGridMarksDistanceRatio;
            gridVars.markPointFeatureArrayPtr = markPointFeatureArrayPtr;

            // The mark list is built once before the row loop so that every row reads the same
            // per-mark cell and pixel entries.
            gridVars.markCoordinateList = calculateMarkCoordinates(gridVars.imageWidth, gridVars.imageHeight, markXArray, markYArray, markPointLen, markWidth, markHeight, gridVars.planeRegionGridSize);

            int halfPlaneRegionGridSize = gridVars.planeRegionGridSize >> 1;

            // Example: a 1280 by 1024 image with size 240 gives 6 by 5 cells, 30 cells in all, and
            // 30 * 6 * 4 = 720 bytes.
            gridVars.gridWidth = (int)Math.Ceiling(gridVars.imageWidth * 1.0f / gridVars.planeRegionGridSize);
            int gridHeight = (int)Math.Ceiling(gridVars.imageHeight * 1.0f / gridVars.planeRegionGridSize);

            int totalGridCount = gridHeight * gridVars.gridWidth;
            gridNormMap = (float*)Marshal.AllocHGlobal(totalGridCount * 4 * 6); // PinMap-size Array in single-precision float 
            gridSizeX = gridVars.gridWidth;
            gridSizeY = gridHeight;

            // The temporary buffer has the same size as gridNormMap and reaches the row loop
            // through gridVars.
            gridVars.gridNormListTemp = (float*)Marshal.AllocHGlobal(totalGridCount * 4 * 6);
            #endregion

            #region Process
            // ! For loop is heavy, be careful of objects copying
            Parallel.For(0, gridHeight, loopVar =>
            {
                // All iterations share the single gridVars instance captured by the lambda.
                gridVars.GetGridNormYLoop(loopVar);
            });

            // Parallel.For returns only after every row has finished, so this copy sees the
            // complete grid. The temporary buffer is freed right after.
            Utils.CopyMemory((IntPtr)gridNormMap, (IntPtr)gridVars.gridNormListTemp, (uint)(4 * totalGridCount * 6));

            Marshal.FreeHGlobal((IntPtr)gridVars.gridNormListTemp);
            #endregion
        }

        /// <summary>
        /// Runs ProcessZBaseHeightLoop once per image row in parallel, sharing z0, zInc, the range
        /// limits, the offset mode and the solder parameters through one zBaseVars instance.
        /// gridNormList must come from the same planeRegionGridSize, because gridSizeX is
        /// recomputed here.
        /// </summary>
        private static unsafe void ProcessZBaseMark(float* xyzPtr, bool* maskPtr, ushort* ushortZPtr, int imageWidth, int imageHeight, 
            float z0, float zInc, float* gridNormList, int planeRegionGridSize, 
            float rangeCheckMinZ = -5.0f, float rangeCheckMaxZ = 5.0f, uint offsetMode = 0, 
            float solderOffsetParam1 = 1, float solderOffsetParam2 = 0)
        {
            #region Init
            ProcessZBaseVariables zBaseVars = new ProcessZBaseVariables();

            zBaseVars.xyzPtr = xyzPtr;
            zBaseVars.maskPtr = maskPtr;
            zBaseVars.ushortZPtr = ushortZPtr;
            zBaseVars.imageWidth = imageWidth;
            zBaseVars.z0 = z0;
            zBaseVars.zInc = zInc;
            
            zBaseVars.gridNormList = gridNormList;

            zBaseVars.planeRegionGridSize = planeRegionGridSize;
            zBaseVars.rangeCheckMinZ = rangeCheckMinZ;
            zBaseVars.rangeCheckMaxZ = rangeCheckMaxZ;
            zBaseVars.offsetMode = offsetMode;
            zBaseVars.solderOffsetParam1 = solderOffsetParam1;
            zBaseVars.solderOffsetParam2 = solderOffsetParam2;

            // Uses the same ceiling as GetGridNormList: width 1280 and size 240 give 6, matching
            // the grid width of the map passed in.
            zBaseVars.gridSizeX = (int)Math.Ceiling(zBaseVars.imageWidth * 1.0 / zBaseVars.planeRegionGridSize);
            int gridSizeY = (int)Math.Ceiling(imageHeight * 1.0 / zBaseVars.planeRegionGridSize);
            #endregion

            #region Process
            Parallel.For(0, imageHeight, loopVar =>
            {
                zBaseVars.ProcessZBaseHeightLoop(loopVar);
            });
            #endregion
        }

        #endregion

        #region Finalize Functions
        /// <summary>
        /// Does nothing unless the frame holds FixZMapSimple data. Otherwise it builds the XYZ and
        /// mask buffers, prepares the marks and their features, builds and refines the grid, runs
        /// the Z pass over dataPtr, and frees the four unmanaged buffers involved.
        /// </summary>
        private static unsafe void PostProcessPlaneCorrection(HeadPackStructType frameInfo, byte* dataPtr, ushort[] markTopLeftXArray, ushort[] markTopLeftYArray, int markTopLeftPointLen, int markWidth, int markHeight, short markOffsetX = 0, short markOffsetY = 0, int planeRegionGridSize = 240, float minPlaneMarkDistanceRatio = 1.1f, float minGridMarksDistanceRatio = 1f, float rangeCheckMinZ = -5, float rangeCheckMaxZ = 5, uint offsetMode = 0, float solderOffsetParam1 = 1, float solderOffsetParam2 = 0)
        {
            #region Variables
            PostProcessPlaneCorrectionVariables mPostProcessVariables = new PostProcessPlaneCorrectionVariables();
            mPostProcessVariables.markWidth = markWidth;
            mPostProcessVariables.markHeight = markHeight;
            #endregion

            #region Init
            if (frameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple)
            {
                return;
            }

            mPostProcessVariables.imageWidth = frameInfo.DataInfo.XPixResolution;
            mPostProcessVariables.imageHeight = frameInfo.DataInfo.YPixResolution;

            int imageSize = mPostProcessVariables.imageWidth * mPostProcessVariables.imageHeight;

            uint fov_x;
            uint fov_y;
            // Binned frames use the binned sensor size as the field of view; all other frames use
            // the full sensor size.
            if (frameInfo.BasicSetings.BinningState == 1)
            {
                fov_x = frameInfo.DeviceInfo.SensorBinningWidth;
                fov_y = frameInfo.DeviceInfo.SensorBinningHeight;
            }
            else
            {
                fov_x = frameInfo.DeviceInfo.SensorWidth;
                fov_y = frameInfo.DeviceInfo.SensorHeight;
            }

            // The pixel pitch spreads twice X0Pos across the field of view. Y uses a negative
            // pitch, so y falls as the row index grows.
            mPostProcessVariables.xInc = Math.Abs(frameInfo.PostProcessSettings.PointScaleSetting.X0Pos * 2) / fov_x;
            mPostProcessVariables.yInc = -Math.Abs(frameInfo.PostProcessSettings.PointScaleSetting.Y0Pos * 2) / fov_y;
            mPostProcessVariables.zInc = frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            // The ROI start ratio is on a 0 to 255 scale and is clamped so the ROI fits inside the
            // field of view. Example: fov 2048, ratio 128 and width 1024 give min(1028, 1024) =
            // 1024 pixels of offset.
            mPostProcessVariables.x0 = frameInfo.PostProcessSettings.PointScaleSetting.X0Pos + mPostProcessVariables.xInc * Math.Min((long)(fov_x * (frameInfo.BasicSetings.ROIX0Ratio) / 255), fov_x - mPostProcessVariables.imageWidth);
            mPostProcessVariables.y0 = -frameInfo.PostProcessSettings.PointScaleSetting.Y0Pos + mPostProcessVariables.yInc * Math.Min((long)(fov_y * (frameInfo.BasicSetings.ROIY0Ratio) / 255), fov_y - mPostProcessVariables.imageHeight);
            mPostProcessVariables.z0 = frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;

            // Three floats per pixel, so the buffer is width * height * 12 bytes.
            mPostProcessVariables.xyzPtr = (float*)Marshal.AllocHGlobal(mPostProcessVariables.imageWidth * mPostProcessVariables.imageHeight * (3 * 4));
            mPostProcessVariables.maskPtr = (bool*)Marshal.AllocHGlobal(mPostProcessVariables.imageWidth * mPostProcessVariables.imageHeight);
            // ushortZPtr points at the frame's own data without a copy, so any writes through it
            // change the frame itself.
            mPostProcessVariables.ushortZPtr = (ushort*)dataPtr;


            mPostProcessVariables.floatXList = new float[mPostProcessVariables.imageWidth];
            // The column pass fills floatXList completely before the row pass starts, because
            // Parallel.For returns only after every column is done.
            Parallel.For(0, mPostProcessVariables.imageWidth, mPostProcessVariables.GenFloatXListLoop);
            Parallel.For(0, mPostProcessVariables.imageHeight, mPostProcessVariables.GenXYZHeightLoop);

            { 
                // The mark arrays are copied so the offset below never changes the caller's
                // arrays.
                mPostProcessVariables.markTopLeftXArrayClone = new ushort[markTopLeftXArray.Length];
                Array.Copy(markTopLeftXArray, mPostProcessVariables.markTopLeftXArrayClone, markTopLeftXArray.Length);

                mPostProcessVariables.markTopLeftYArrayClone = new ushort[markTopLeftYArray.Length];
                Array.Copy(markTopLeftYArray, mPostProcessVariables.markTopLeftYArrayClone, markTopLeftYArray.Length); 
            }

            // Offset Mark Points if Marked
            if (markOffsetX != 0 || markOffsetY != 0)
            {
                // Only the first markTopLeftPointLen entries are shifted, so that count must not
                // exceed the array lengths.
                for (int y = 0; y < markTopLeftPointLen; y++)
                {
                    int x = mPostProcessVariables.markTopLeftXArrayClone[y] + markOffsetX;
                    int yBase = mPostProcessVariables.markTopLeftYArrayClone[y] + markOffsetY;

                    // Each shifted top-left corner is clamped to [0, size - 1 - mark size].
                    // Example: width 1280, mark width 40, x 1250 and offset 30 give min(1280,
                    // 1239) = 1239. A negative upper bound ends as 0 through the outer Max.
                    mPostProcessVariables.markTopLeftXArrayClone[y] = (ushort)GMath.Max(0, GMath.Min(x, mPostProcessVariables.imageWidth - 1 - mPostProcessVariables.markWidth));
                    mPostProcessVariables.markTopLeftYArrayClone[y] = (ushort)GMath.Max(0, GMath.Min(yBase, mPostProcessVariables.imageHeight - 1 - mPostProcessVariables.markHeight));
                }
            }


            // Three floats per mark, filled in parallel with one iteration per mark.
            mPostProcessVariables.markPointFeatureArrayPtr = (float*)Marshal.AllocHGlobal(markTopLeftPointLen * (3) * 4);
            Parallel.For(0, markTopLeftPointLen, mPostProcessVariables.ProcessXYZfromRange);
            #endregion

            #region Grid range
            #region NormGrid
            float* gridNormList = null;
            int gridWidth = 0;
            int gridHeight = 0;
            // GetGridNormList allocates gridNormList, which is then mended and filtered in place
            // before the Z pass reads it.
            GetGridNormList(mPostProcessVariables.xyzPtr, mPostProcessVariables.maskPtr, mPostProcessVariables.imageWidth, mPostProcessVariables.imageHeight
                , mPostProcessVariables.markTopLeftXArrayClone, mPostProcessVariables.markTopLeftYArrayClone, markTopLeftPointLen, mPostProcessVariables.markWidth, mPostProcessVariables.markHeight
                , planeRegionGridSize, minPlaneMarkDistanceRatio, minGridMarksDistanceRatio, mPostProcessVariables.markPointFeatureArrayPtr, ref gridNormList, ref gridWidth, ref gridHeight);
            NormMendIter(mPostProcessVariables.xyzPtr, mPostProcessVariables.imageWidth, mPostProcessVariables.imageHeight, planeRegionGridSize, gridNormList, gridWidth, gridHeight);
            NormFilter(gridNormList, gridWidth, gridHeight);
            #endregion
            #endregion

            #region ProcessZAxis
            // The Z pass takes the frame's Z0Pos and ZIncrement, the same values stored as z0 and
            // zInc above.
            ProcessZBaseMark(mPostProcessVariables.xyzPtr, mPostProcessVariables.maskPtr, mPostProcessVariables.ushortZPtr, mPostProcessVariables.imageWidth, mPostProcessVariables.imageHeight, frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos, frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement, gridNormList,
                planeRegionGridSize, rangeCheckMinZ, rangeCheckMaxZ, offsetMode, solderOffsetParam1, solderOffsetParam2);
            #endregion

            #region DisposePostProcessVariables
            // Frees the four unmanaged buffers, including the grid allocated by GetGridNormList.
            // dataPtr belongs to the frame and is left alone.
            Marshal.FreeHGlobal((IntPtr)mPostProcessVariables.xyzPtr);
            Marshal.FreeHGlobal((IntPtr)mPostProcessVariables.maskPtr);
            Marshal.FreeHGlobal((IntPtr)mPostProcessVariables.markPointFeatureArrayPtr);
            Marshal.FreeHGlobal((IntPtr)gridNormList);
            #endregion
        }
        
        public static unsafe void PostProcessPlaneCorrection(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, ushort[] markTopLeftXArray, ushort[] markTopLeftYArray, int markTopLeftPointLen, int markWidth, int markHeight, short markOffsetX = 0, short markOffsetY = 0, uint planeRegionGridSize = 240, float minPlaneMarkDistanceRatio = 1.1f, float minGridMarksDistanceRatio = 1f, float rangeCheckMinZ = -5, float rangeCheckMaxZ = 5, uint offsetMode = 0, float solderOffsetParam1 = 1, float solderOffsetParam2 = 0)
        {
            // Passes the unmanaged frame's header and data pointer on, casting planeRegionGridSize
            // from uint to int.
            PostProcessPlaneCorrection(dataFrame.FrameInfo, dataFrame.Data, markTopLeftXArray, markTopLeftYArray, markTopLeftPointLen, markWidth, markHeight, markOffsetX, markOffsetY, (int)planeRegionGridSize, minPlaneMarkDistanceRatio, minGridMarksDistanceRatio, rangeCheckMinZ, rangeCheckMaxZ, offsetMode, solderOffsetParam1, solderOffsetParam2);
        }

        public static void PostProcessPlaneCorrection(ManagedDataFrameFixZMapSimpleStruct dataFrame, ushort[] markTopLeftXArray, ushort[] markTopLeftYArray, int markTopLeftPointLen, int markWidth, int markHeight, short markOffsetX = 0, short markOffsetY = 0, uint planeRegionGridSize = 240, float minPlaneMarkDistanceRatio = 1.1f, float minGridMarksDistanceRatio = 1f, float rangeCheckMinZ = -5, float rangeCheckMaxZ = 5, uint offsetMode = 0, float solderOffsetParam1 = 1, float solderOffsetParam2 = 0)
        {
            // The managed frame is converted to an unmanaged copy, corrected, and copied back
            // before the copy is freed. Freeing before the copy back would lose the result.
            UnmanagedDataFrameFixZMapSimpleStruct unmanagedFrame = dataFrame.ToUnmanagedFixZMapSimple();
            PostProcessPlaneCorrection(unmanagedFrame, markTopLeftXArray, markTopLeftYArray, markTopLeftPointLen, markWidth, markHeight, markOffsetX, markOffsetY, planeRegionGridSize, minPlaneMarkDistanceRatio, minGridMarksDistanceRatio, rangeCheckMinZ, rangeCheckMaxZ, offsetMode, solderOffsetParam1, solderOffsetParam2);
            unmanagedFrame.CopyToManagedFixZMapSimple(dataFrame);
            unmanagedFrame.FreeHGlobalMemory();
        }

        #endregion

        #region GPU_Module

        /// <summary>
        /// Frees each of the six shared device buffers that is set and nulls its field, so a
        /// repeated call skips buffers already freed.
        /// </summary>
        private static void FreePostProcessSegmentMedianFilter_Gpu()
        {
            if (mMask_device_segmentMedianFilter != null)
            {
                gGpu.Free(mMask_device_segmentMedianFilter);
                mMask_device_segmentMedianFilter = null;
            }

            if (mUshortZ_device_segmentMedianFilter != null)
            {
                gGpu.Free(mUshortZ_device_segmentMedianFilter);
                mUshortZ_device_segmentMedianFilter = null;
            }

            if (mUshortZClone_device_segmentMedianFilter != null)
            {
                gGpu.Free(mUshortZClone_device_segmentMedianFilter);
                mUshortZClone_device_segmentMedianFilter = null;
            }

            if (mHistArray_segmentMedianFilter != null)
            {
                gGpu.Free(mHistArray_segmentMedianFilter);
                mHistArray_segmentMedianFilter = null;
            }

            if (mHighLevelHistArrayPtr_segmentMedianFilter != null)
            {
                gGpu.Free(mHighLevelHistArrayPtr_segmentMedianFilter);
                mHighLevelHistArrayPtr_segmentMedianFilter = null;
            }

            if (mSumUshortZArrayPtr_segmentMedianFilter != null)
            {
                gGpu.Free(mSumUshortZArrayPtr_segmentMedianFilter);
                mSumUshortZArrayPtr_segmentMedianFilter = null;
            }
        }
        #endregion

        #region Background Removal
        /// <summary>
        /// Fills one table entry for each of the 65536 ushort values in parallel, so tablePtr must
        /// hold 65536 bytes. Both thresholds are shared through one bVars instance.
        /// </summary>
        public static unsafe void GenThresholdTableUshort_Cpu(byte* tablePtr, ushort lowThreshold, ushort highThreshold)
        {
            BackgroundRemovalThresholdVariables bVars = new BackgroundRemovalThresholdVariables();
            bVars.tablePtr = tablePtr;
            bVars.lowThreshold = lowThreshold;
            bVars.highThreshold = highThreshold;
            Parallel.For(0, 65536, loopVar =>
            {
                bVars.GenThresholdTableUshortLoopVar(loopVar);
            });
        }

        /// <summary>
        /// Runs ThresholdUshortLoopVar once per image row in parallel, sharing the data, table and
        /// mask pointers. imageHeight only bounds the loop and is not stored.
        /// </summary>
        public static unsafe void ThresholdUshort_Cpu(ushort* dataPtr, int imageWidth, int imageHeight, byte* tablePtr, byte* maskPtr)
        {
            BackgroundRemovalThresholdVariables bVars = new BackgroundRemovalThresholdVariables();
            bVars.dataPtr = dataPtr;
            bVars.imageWidth = imageWidth;
            bVars.tablePtr = tablePtr;
            bVars.maskPtr = maskPtr;

            Parallel.For(0, imageHeight, loopVar =>
            {
                bVars.ThresholdUshortLoopVar(loopVar);
            });
        }

        #endregion

        #region Median Filter
        /// <summary>
        /// Prepares the shared settings and scratch buffers for a column-parallel sliding-window
        /// median over raw ushort heights, runs FastMedianFilterWidthLoop once per column, and then
        /// frees the buffers. ushortZClonePtr holds a copy of the heights taken before filtering.
        /// </summary>
        private static unsafe void FastMedianFilter_Cpu(ushort* ushortZPtr, byte* maskPtr, int imageWidth, int imageHeight, float z0, float zInc, float minZ, float maxZ, int filterWinSize, float targetPercentage, float minValidPercentage = 0.5f, float histZPrecision = 0.0025f, byte targetMaskValue = 255)
        {
            #region Init
            MedianFilterVariables mfVar = new MedianFilterVariables();
            mfVar.ushortZPtr = ushortZPtr;
            mfVar.maskPtr = maskPtr;
            mfVar.imageWidth = imageWidth;
            mfVar.imageHeight = imageHeight;
            mfVar.filterWinSize = filterWinSize;
            mfVar.targetPercentage = targetPercentage;
            mfVar.targetMaskValue = targetMaskValue;

            // minZ is converted to raw units relative to z0 and truncated. Example: minZ -5, z0
            // -10 and zInc 0.25 give 20.
            mfVar.minUshortZ = (ushort)((minZ - z0) / zInc);

            // Raising histZPrecision to at least zInc makes ushortZStep at least 1, so bin indices
            // never divide by zero.
            histZPrecision = histZPrecision < zInc ? zInc : histZPrecision;

            // Example: zInc 0.001 and precision 0.0025 give a step of 2 raw units after
            // truncation. minZ -5 and maxZ 5 then give about 5000 bins.
            mfVar.ushortZStep = (ushort)(histZPrecision / zInc);
            mfVar.pixelArrayLen = (int)Math.Ceiling((maxZ - minZ) / (zInc * mfVar.ushortZStep));

            int imageSize = imageWidth * imageHeight;
            mfVar.ushortZClonePtr = (ushort*)Marshal.AllocHGlobal(imageSize * 2);
            Utils.CopyMemory((IntPtr)mfVar.ushortZClonePtr, (IntPtr)mfVar.ushortZPtr, (uint)(imageSize * 2));

            // Each column gets its own slice of pixelArrayLen bins in both the count and sum
            // arrays, so parallel columns never share bins.
            int arrayLen = mfVar.pixelArrayLen * mfVar.imageWidth;
            mfVar.histArrayPtr = (ushort*)Marshal.AllocHGlobal(arrayLen * 2);
            mfVar.sumUshortZArrayPtr = (int*)Marshal.AllocHGlobal(arrayLen * 4);

            // A shift of 6 groups 64 fine bins into one coarse bin; 5000 fine bins give (5000 >>
            // 6) + 1 = 79 coarse bins.
            mfVar.highLevelShift = 6;
            mfVar.highLevelHistLen = (mfVar.pixelArrayLen >> mfVar.highLevelShift) + 1;
            int highLevelArrayLen = mfVar.imageWidth * mfVar.highLevelHistLen;
            mfVar.highLevelHistArrayPtr = (ushort*)Marshal.AllocHGlobal(highLevelArrayLen * 2);

            // The window is 2 * filterWinSize pixels on each side, 4 * filterWinSize² pixels in
            // all. With filterWinSize 5 and 0.5, at least 50 of 100 pixels must be valid.
            mfVar.minValidCount = (int)(4 * mfVar.filterWinSize * mfVar.filterWinSize * minValidPercentage);
            #endregion

            #region Process
            Parallel.For(0, mfVar.imageWidth, mfVar.FastMedianFilterWidthLoop);
            #endregion

            #region Return to Main Memory
            Marshal.FreeHGlobal((IntPtr)mfVar.highLevelHistArrayPtr);

            Marshal.FreeHGlobal((IntPtr)mfVar.ushortZClonePtr);

            Marshal.FreeHGlobal((IntPtr)mfVar.histArrayPtr);

            Marshal.FreeHGlobal((IntPtr)mfVar.sumUshortZArrayPtr);
            #endregion
        }

        #region Gpu Version
        /// <summary>
        /// One thread filters one column, walking down its rows and keeping histograms of the 2w by
        /// 2w window in its own slices of the three arrays. Reads come from ushortZClonePtr and
        /// writes go to ushortZPtr, so columns written by other threads never change a window. The
        /// slices must be zero on entry, because the first rebuild adds onto them.
        /// </summary>
        [Cudafy]
        private static void FastMedianFilterTwoLevel_Gpu(GThread thread, ushort[] ushortZPtr, ushort[] ushortZClonePtr, byte[] maskPtr, int imageWidth, int imageHeight, ushort[] histArrayPtr, int[] sumUshortZArrayPtr, int pixelArrayLen, ushort[] highLevelHistArrayPtr, int highLevelShift, ushort minUshortZ, ushort ushortZStep, int filterWinSize, float targetPercentage, float validPercentage, byte targetMaskValue)
        {
            if (filterWinSize == 0) return;

            // Threads past imageWidth compute indexes but skip all work through the x < imageWidth
            // test.
            int x = (thread.threadIdx.x) + (thread.blockIdx.x * (thread.blockDim.x));

            int arrayStart = pixelArrayLen * x;
            int highLevelArrayLen = (pixelArrayLen >> highLevelShift) + 1;
            int highLevelArrayStart = highLevelArrayLen * x;

            int minValidCount = (int)(4 * filterWinSize * filterWinSize * validPercentage);

            if (x < imageWidth)
            {
                int index = 0;
                int totalCount = 0;

                // resetArray means the histograms are empty and must be rebuilt from the full
                // window at the next valid pixel.
                bool resetArray = true;
                for (int y = 0; y < imageHeight; y++)
                {
                    int surfaceIndex = x + index;

                    #region Full Update arrays when an invalid pixel is encountered
                    if (resetArray)
                    {
                        totalCount = 0;
                        // A pixel is valid when its height is neither 0 nor ushort.MaxValue and
                        // its mask equals targetMaskValue. Only a valid centre pixel starts a
                        // rebuild.
                        if (ushortZClonePtr[surfaceIndex] != 0 && ushortZClonePtr[surfaceIndex] != ushort.MaxValue && maskPtr[surfaceIndex] == targetMaskValue)
                        {
                            resetArray = false;

                            int wy = -filterWinSize * imageWidth;

                            // The window spans rows y - w to y + w - 1 and columns x - w to x + w
                            // - 1, one more before the centre than after.
                            for (int j = -filterWinSize; j < filterWinSize; j++)
                            {
                                for (int i = -filterWinSize; i < filterWinSize; i++)
                                {
                                    int surfaceIndex2 = i + wy + surfaceIndex;

                                    // The bounds tests come first in the ||, so the mask and
                                    // height reads happen only for indices inside the image.
                                    if (y + j < 0 || x + i < 0 || y + j >= imageHeight || x + i >= imageWidth || maskPtr[surfaceIndex2] != targetMaskValue
                                        || ushortZClonePtr[surfaceIndex2] == 0 || ushortZClonePtr[surfaceIndex2] == ushort.MaxValue)
                                        continue;

                                    totalCount++;

                                    // The raw height becomes a fine bin index, clamped so that
                                    // heights outside the range land in the first or last bin.
                                    // Example: minUshortZ 1000, step 2 and height 1011 give bin 5.
                                    int value = (ushortZClonePtr[surfaceIndex2] - minUshortZ) / ushortZStep;

                                    value = (int)GMath.Min(GMath.Max(0, value), pixelArrayLen - 1);

                                    sumUshortZArrayPtr[arrayStart + value] += ushortZClonePtr[surfaceIndex2];
                                    histArrayPtr[arrayStart + value] += 1;
                                    highLevelHistArrayPtr[highLevelArrayStart + (value >> highLevelShift)] += 1;
                                }
                                wy += imageWidth;
                            }
                        }
                    }
                    #endregion
                    #region Update arrays by removing-adding pixels
                    else
                    {
                        if (ushortZClonePtr[surfaceIndex] != 0 && ushortZClonePtr[surfaceIndex] != ushort.MaxValue && maskPtr[surfaceIndex] == targetMaskValue)
                        {
                            //CHECK FIRST ROW TO REMOVE VALUE
                            int wy = (-1 - filterWinSize) * imageWidth;

                            // Moving from y - 1 to y drops row y - 1 - w and adds row y + w - 1.
                            // Example: w 2 and y 10 remove row 7 and add row 11, leaving rows 8 to
                            // 11.
                            for (int i = -filterWinSize; i < filterWinSize; i++)
                            {
                                if (y - 1 - filterWinSize >= 0 && y - 1 - filterWinSize < imageHeight)
                                {
                                    int surfaceIndex2 = wy + surfaceIndex + i;

                                    if (x + i < 0 || x + i >= imageWidth || maskPtr[surfaceIndex2] != targetMaskValue
                                        || ushortZClonePtr[surfaceIndex2] == 0 || ushortZClonePtr[surfaceIndex2] == ushort.MaxValue)
                                        continue;

                                    totalCount--;

                                    int value = (ushortZClonePtr[surfaceIndex2] - minUshortZ) / ushortZStep;

                                    value = (int)GMath.Min(GMath.Max(0, value), pixelArrayLen - 1);

                                    sumUshortZArrayPtr[arrayStart + value] -= ushortZClonePtr[surfaceIndex2];
                                    histArrayPtr[arrayStart + value] -= 1;
                                    highLevelHistArrayPtr[highLevelArrayStart + (value >> highLevelShift)] -= 1;
                                }
                            }

                            //CHECK LAST ROW TO ADD VALUE
                            int dy = (filterWinSize - 1) * imageWidth;
                            for (int i = -filterWinSize; i < filterWinSize; i++)
                            {
                                // A row outside the image is skipped whole, and columns outside it
                                // are skipped by the same ordered checks as in the rebuild.
                                if (y + filterWinSize - 1 >= 0 && y + filterWinSize - 1 < imageHeight)
                                {
                                    int surfaceIndex2 = dy + surfaceIndex + i;

                                    if (x + i < 0 || x + i >= imageWidth || maskPtr[surfaceIndex2] != targetMaskValue
                                        || ushortZClonePtr[surfaceIndex2] == 0 || ushortZClonePtr[surfaceIndex2] == ushort.MaxValue)
                                        continue;

                                    totalCount++;

                                    int value = (ushortZClonePtr[surfaceIndex2] - minUshortZ) / ushortZStep;

                                    value = (int)GMath.Min(GMath.Max(0, value), pixelArrayLen - 1);

                                    sumUshortZArrayPtr[arrayStart + value] += ushortZClonePtr[surfaceIndex2];
                                    histArrayPtr[arrayStart + value] += 1;
                                    highLevelHistArrayPtr[highLevelArrayStart + (value >> highLevelShift)] += 1;
                                }

                            }
                        }
                        // reset arrays
                        else
                        {
                            // An invalid centre pixel clears all three slices, keeping them zero
                            // for the next rebuild, and leaves totalCount at 0 so this pixel is
                            // not written.
                            resetArray = true;
                            totalCount = 0;
                            for (int i = 0; i < pixelArrayLen; i++)
                            {
                                histArrayPtr[arrayStart + i] = 0;
                            }
                            for (int i = 0; i < pixelArrayLen; i++)
                            {
                                sumUshortZArrayPtr[arrayStart + i] = 0;
                            }
                            for (int i = 0; i < highLevelArrayLen; i++)
                            {
                                highLevelHistArrayPtr[highLevelArrayStart + i] = 0;
                            }
                        }

                    }
                    #endregion

                    // totalCount is nonzero only at a valid centre pixel, so invalid pixels keep
                    // their input value.
                    if (totalCount > 0)
                    {
                        #region Buggy Advanced Filter Version -ByPass Backup
                        if (totalCount >= minValidCount)
                        {
                            // The coarse histogram is summed until the count passes totalCount *
                            // targetPercentage; that coarse bin's count is then taken back and its
                            // fine bins are summed from its first index. With 60 pixels and 0.5
                            // the target is 30: coarse counts 20 and 25 pass it in the second
                            // coarse bin, whose fine bins are then scanned from a running count of
                            // 20.
                            int targetTotalCount = (int)(totalCount * targetPercentage);

                            int totalReuseCount = 0;
                            for (int ra = 0; ra < highLevelArrayLen; ra++)
                            {
                                totalReuseCount += highLevelHistArrayPtr[highLevelArrayStart + ra];

                                if (totalReuseCount > targetTotalCount)
                                {
                                    int sampleArrayIndex = ra << highLevelShift; // check back high-level Hist array indexes
                                    totalReuseCount -= highLevelHistArrayPtr[highLevelArrayStart + ra]; //minus count to get under-by-number hist element

                                    for (int a = sampleArrayIndex; a < pixelArrayLen; a++)
                                    {
                                        totalReuseCount += histArrayPtr[arrayStart + a];

                                        if (totalReuseCount > targetTotalCount)
                                        {
                                            // The output is the mean raw height of the fine bin
                                            // that passes the target. That bin's count is nonzero,
                                            // because only a bin with a count can raise the
                                            // running total past the target.
                                            ushortZPtr[surfaceIndex] = (ushort)(sumUshortZArrayPtr[arrayStart + a] / histArrayPtr[arrayStart + a]);
                                            break;
                                        }
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // With fewer valid pixels than minValidCount, the pixel is set to 0.
                            ushortZPtr[surfaceIndex] = 0;
                        }
                        #endregion
                    }

                    // index advances by one image row, so surfaceIndex stays x plus the current
                    // row offset.
                    index += imageWidth;
                }
            }
        }
        #endregion
        #endregion
    }
}
