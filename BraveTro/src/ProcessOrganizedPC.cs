/*
 * Runs masked median filtering over fixed-point Z height maps, on the CPU or through Cudafy GPU
 * kernels, and holds GPU kernels that refill listed pixels from the median of their neighbours.
 * PostProcessSegmentMedianFilter builds a 0/255 mask from a height band through a 64K lookup
 * table, then filters the pixels of each mask value in turn. On the GPU path, device buffers live
 * in static fields and are kept while the image size stays the same. FastMedianFilter_GpuHost
 * keeps its histogram buffers in the same way through ref arguments. The public overloads take
 * managed or unmanaged frames and turn them into the raw header-plus-pointer form.
 */
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using MathNet.Numerics.Statistics;
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace BraveTro {
    public partial class Process {

        /// <summary>
        /// 在GPU上执行基于直方图的中位数滤波。
        /// </summary>
        /// <param name="histZPrecision">此参数用于调整直方图的精确度。直方图的维度 = (maxZ - minZ) / (zInc * (histZPrecision / zInc));例如，偏大的histZPrecision会导致直方图整体维度偏小，因而降低运算效率。</param>
        static void FastMedianFilter_GpuHost(ushort[] ushortZDevice, ushort[] ushortZCloneDevice, byte[] maskDevice,
                                                int imageWidth, int imageHeight, 
                                                ref ushort[] histArrayDevice, ref Int32[] sumUshortZArrayDevice, ref ushort[] highLevelHistArrayDevice,
                                                ref int lastTotalArrayLen, ref int lastTotalHighLevelHistLen,
                                                float z0, float zInc, float minZ, float maxZ,
                                                int filterWinSize, float targetPercentage, float validPercentage = 0.5f, float histZPrecision = 0.0025f, byte targetMaskValue = 255)
        {
            // Copies the input Z buffer into the clone first, so the two buffers start out the
            // same before the kernel reads one and writes the other, as the argument notes at the
            // launch below show.
            gGpu.CopyOnDevice(ushortZDevice, ushortZCloneDevice);

            // Turns minZ into the same fixed-point units as the Z buffer. For example, minZ = -5,
            // z0 = -10 and zInc = 0.001 give (−5 − (−10)) / 0.001 = 5000.
            UInt16 ushortMinZFixedPoint = (UInt16)((minZ - z0) / zInc);

            // Clamps the bin width so it is never finer than one fixed-point step. This keeps
            // precisionStride at 1 or more, so the division in the histLen formula never divides
            // by zero.
            histZPrecision = histZPrecision < zInc ? zInc : histZPrecision;
            // Gives the number of fixed-point steps per histogram bin, truncated. For example,
            // 0.0025 / 0.001 = 2.5 becomes 2.
            UInt16 precisionStride = (UInt16)(histZPrecision / zInc);

            // Bin count covering [minZ, maxZ]. With maxZ − minZ = 10, zInc = 0.001 and stride 2,
            // this is ceil(10 / 0.002) = 5000 bins.
            int histLen = (int)Math.Ceiling((maxZ - minZ) / (zInc * precisionStride));

            // Sizes the buffers for histLen bins for each image column. A width of 1000 with 5000
            // bins needs 5,000,000 entries in both the histogram buffer and the Int32 sum buffer.
            int totalArrayLen = histLen * imageWidth;

            int shiftNum = 6;
            // Coarse histogram with one bin per 2^shiftNum = 64 fine bins, plus one so the partial
            // last group is covered. For example, 5000 >> 6 = 78, then +1 = 79.
            int highLevelHistLen = ((histLen) >> shiftNum) + 1;

            int totalHighLevelHistLen = highLevelHistLen * imageWidth;
            // 若图像宽固定，且filterWinSize固定（图像尺寸不变的情况下是固定值，否则是变量），下面这些if的代码段几乎也不会执行。
            if (lastTotalArrayLen != totalArrayLen) {
                // Records the new length so the next call with the same image width and bin count
                // skips the free and reallocate below. Both buffers are dropped together because
                // both are sized by totalArrayLen.
                lastTotalArrayLen = totalArrayLen;

                if (null != histArrayDevice) {
                    gGpu.Free(histArrayDevice);
                    histArrayDevice = null;
                }
                if (null != sumUshortZArrayDevice) {
                    gGpu.Free(sumUshortZArrayDevice);
                    sumUshortZArrayDevice = null;
                }
            }

            // The coarse histogram has its own length record, because it can change independently
            // of the fine one only through the rounding in highLevelHistLen.
            if (lastTotalHighLevelHistLen != totalHighLevelHistLen) {
                lastTotalHighLevelHistLen = totalHighLevelHistLen;

                if (null != highLevelHistArrayDevice) {
                    gGpu.Free(highLevelHistArrayDevice);
                    highLevelHistArrayDevice = null;
                }
            }

            // Allocates only what is still null, either on the first call or after the frees
            // above. Buffers owned through the ref arguments stay alive between calls, and the
            // caller must free them later.
            if(null == histArrayDevice)
                histArrayDevice = gGpu.Allocate<ushort>(totalArrayLen);
            if (null == sumUshortZArrayDevice)
                sumUshortZArrayDevice = gGpu.Allocate<Int32>(totalArrayLen);
            if (null == highLevelHistArrayDevice)
            highLevelHistArrayDevice = gGpu.Allocate<ushort>(totalHighLevelHistLen);

            {
                // The histograms accumulate counts, so they must be zeroed on every call. The
                // memset kernels use a grid-stride loop, so this fixed launch size covers arrays
                // of any length.
                dynamic sgThread = gGpu.Launch((int)Math.Ceiling(gMaxGridSizeX / 256f), 256);
                sgThread.MemsetUshort_Gpu(histArrayDevice, totalArrayLen, (ushort)0);
            }

            {
                dynamic sgThread = gGpu.Launch((int)Math.Ceiling(gMaxGridSizeX / 256f), 256);
                sgThread.MemsetUshort_Gpu(highLevelHistArrayDevice, totalHighLevelHistLen, (ushort)0);
            }

            {
                dynamic sgThread = gGpu.Launch((int)Math.Ceiling(gMaxGridSizeX / 256f), 256);
                sgThread.MemsetInt_Gpu(sumUshortZArrayDevice, totalArrayLen, 0);
            }
            // 最核心的算法执行
            {
                // Launches ceil(imageWidth / 10) blocks of 10 threads, giving at least imageWidth
                // threads in total. That matches the buffers, which are laid out per column.
                dynamic sgThread = gGpu.Launch((int)Math.Ceiling(imageWidth / 10f), 10);
                sgThread.FastMedianFilterTwoLevel_Gpu(ushortZDevice /* unfiltered Z buffer */, ushortZCloneDevice /* filtered Z buffer */, maskDevice, /* mask z buffer*/
                                                imageWidth, imageHeight,
                                                histArrayDevice, sumUshortZArrayDevice,
                                                histLen, highLevelHistArrayDevice,
                                                shiftNum, ushortMinZFixedPoint, precisionStride,
                                                filterWinSize, targetPercentage, validPercentage, targetMaskValue);
            }
        }

        #region 工具方法
        /// <summary>
        /// Fills array[0..arrayLen) with value. Each thread starts at its global index and steps by
        /// the total thread count until it passes arrayLen.
        /// </summary>
        [Cudafy]
        private static void MemsetUshort_Gpu(GThread thread, ushort[] array, int arrayLen, ushort value) {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            // Total number of threads in the grid, used as the stride of the loop. For example, 4
            // blocks of 256 threads give a stride of 1024, so thread 0 writes indices 0, 1024,
            // 2048 and so on.
            int cacheIndex = thread.blockDim.x * thread.gridDim.x;
            while (tid < arrayLen) {
                array[tid] = value;
                tid += cacheIndex;
            }
        }
        /// <summary>
        /// Same grid-stride fill as MemsetUshort_Gpu, but for Int32 arrays. The sum buffer needs it
        /// because its element type differs.
        /// </summary>
        [Cudafy]
        private static void MemsetInt_Gpu(GThread thread, Int32[] array, int arrayLen, int value) {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int cacheIndex = thread.blockDim.x * thread.gridDim.x;
            while (tid < arrayLen) {
                array[tid] = value;
                tid += cacheIndex;
            }
        }
        #endregion




        /// <summary>
        /// Returns without any change unless the frame is FixZMapSimple. Otherwise it filters the
        /// frame's Z data in place through dataPtr. The CPU branch and the GPU branch both run the
        /// mask-0 pass first when the thresholds differ, then the mask-255 pass.
        /// </summary>
        unsafe static void PostProcessSegmentMedianFilter(HeadPackStructType frameInfo, byte* dataPtr, float segmentLowThreshold, float segmentHighThreshold, float minZ, float maxZ,
                                                            int filterSize = 10, float filterTargetPercentage = 0.5f, float validPercentage = 0.2f, float histZPrecision = 0.0025f,
                                                            bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128) {
            if (DataFormatType.FixZMapSimple != frameInfo.DataInfo.DataFormat)
                return;

            int xResolution = frameInfo.DataInfo.XPixResolution;
            int yResolution = frameInfo.DataInfo.YPixResolution;

            // Pixel count, used for the mask allocation and for every device buffer and copy
            // below.
            int imageSize = xResolution * yResolution;

            float z0Pos = frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
            float zInc = frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;

            ushort* ushortZPtr = null;
            byte* heightWPtr_notUsed = null, colorWPtr_notUsed = null;
            // Only the ushort Z pointer is used here. The other two outputs are filled by
            // GetDataPtr but ignored.
            GetDataPtr(frameInfo, dataPtr, ref ushortZPtr, ref heightWPtr_notUsed, ref colorWPtr_notUsed);

            // 64K byte 查找表
            byte* threshold_table = (byte*)Marshal.AllocHGlobal(0xFFFF + 1);

            // One mask byte per pixel, filled by ThresholdUshort_Cpu and freed at the end of this
            // method on both the CPU and GPU paths.
            byte* maskPtr = (byte*)Marshal.AllocHGlobal(imageSize);

            // 生成阈值表并应用
            GenThresholdTableUshort_Cpu(threshold_table, (ushort)((segmentLowThreshold - z0Pos) / zInc), (ushort)((segmentHighThreshold - z0Pos) / zInc));
            // The thresholds are turned into fixed-point units, (threshold − z0Pos) / zInc, so the
            // table can be indexed directly by each raw ushort Z value to give that pixel's mask
            // byte.
            ThresholdUshort_Cpu(ushortZPtr, xResolution, yResolution, threshold_table, maskPtr);

            // The table is only needed to build the mask, so it is released here, before either
            // filter path runs.
            Marshal.FreeHGlobal((IntPtr)threshold_table);
            if (!UseGpu) {
                // 两个等式判断，确认是否需要进行降噪处理。
                if (segmentLowThreshold != segmentHighThreshold)
                    FastMedianFilter_Cpu(ushortZPtr, maskPtr, xResolution, yResolution, z0Pos, zInc, minZ, maxZ, filterSize, filterTargetPercentage, validPercentage, histZPrecision, (byte)0);

                // The 255-mask pass always runs. When segmentLowThreshold equals
                // segmentHighThreshold, this is the only pass.
                FastMedianFilter_Cpu(ushortZPtr, maskPtr, xResolution, yResolution, z0Pos, zInc, minZ, maxZ, filterSize, filterTargetPercentage, validPercentage, histZPrecision, (byte)255);
            } else {
                #region 使用GPU

                // Read once, so the same setting drives InitGpu and the decision to release the
                // device buffers after filtering.
                bool useGlobalBuffer = UseGlobalBuffer;
                try {
                    InitGpu(0, useGlobalBuffer);

                    #region 分配内存
                    unsafe {
                        // Device buffers are cached in static fields. They are dropped only when
                        // the pixel count changes, then allocated again just below.
                        if (mResolution_segmentMedianFilter != imageSize) {

                            mResolution_segmentMedianFilter = imageSize;

                            if (null != mUshortZ_device_segmentMedianFilter) {
                                gGpu.Free(mUshortZ_device_segmentMedianFilter);
                                mUshortZ_device_segmentMedianFilter = null;
                            }

                            if (null != mUshortZClone_device_segmentMedianFilter) {
                                gGpu.Free(mUshortZClone_device_segmentMedianFilter);
                                mUshortZClone_device_segmentMedianFilter = null;
                            }

                            if (null != mMask_device_segmentMedianFilter) {
                                gGpu.Free(mMask_device_segmentMedianFilter);
                                mMask_device_segmentMedianFilter = null;
                            }
                        }
                    }

                    if (mUshortZ_device_segmentMedianFilter == null)
                        mUshortZ_device_segmentMedianFilter = gGpu.Allocate<ushort>(imageSize);
                    if (mUshortZClone_device_segmentMedianFilter == null)
                        mUshortZClone_device_segmentMedianFilter = gGpu.Allocate<ushort>(imageSize);
                    if (mMask_device_segmentMedianFilter == null)
                        mMask_device_segmentMedianFilter = gGpu.Allocate<byte>(imageSize);

                    // Uploads the Z map and the mask from host memory, imageSize elements each.
                    // The clone buffer is filled on the device by FastMedianFilter_GpuHost itself.
                    gGpu.CopyToDevice((IntPtr)ushortZPtr, 0, mUshortZ_device_segmentMedianFilter, 0, imageSize);
                    gGpu.CopyToDevice((IntPtr)maskPtr, 0, mMask_device_segmentMedianFilter, 0, imageSize);
                    #endregion

                    // 两个等式判断，确认是否需要进行降噪处理。
                    if (segmentLowThreshold != segmentHighThreshold)
                        FastMedianFilter_GpuHost(mUshortZ_device_segmentMedianFilter, mUshortZClone_device_segmentMedianFilter, mMask_device_segmentMedianFilter,
                                                    xResolution, yResolution,
                                                    ref mHistArray_segmentMedianFilter, ref mSumUshortZArrayPtr_segmentMedianFilter, ref mHighLevelHistArrayPtr_segmentMedianFilter,
                                                    ref mTotalArrayLen_segmentMedianFilter, ref mTotalHighLevelHistLen_segmentMedianFilter,
                                                    z0Pos, zInc, minZ, maxZ, filterSize, filterTargetPercentage, validPercentage, histZPrecision, 0);

                    // Both passes share the same histogram buffers and length records through the
                    // static fields. Buffers sized for the first pass are reused by the second
                    // pass, because the sizes depend only on width and Z range.
                    FastMedianFilter_GpuHost(mUshortZ_device_segmentMedianFilter, mUshortZClone_device_segmentMedianFilter, mMask_device_segmentMedianFilter,
                                                xResolution, yResolution,
                                                ref mHistArray_segmentMedianFilter, ref mSumUshortZArrayPtr_segmentMedianFilter, ref mHighLevelHistArrayPtr_segmentMedianFilter,
                                                ref mTotalArrayLen_segmentMedianFilter, ref mTotalHighLevelHistLen_segmentMedianFilter,
                                                z0Pos, zInc, minZ, maxZ, filterSize, filterTargetPercentage, validPercentage, histZPrecision, 255);

                    // Only the first Z buffer is downloaded, so the host frame takes whatever that
                    // buffer holds after the two passes.
                    gGpu.CopyFromDevice(mUshortZ_device_segmentMedianFilter, 0, (IntPtr)ushortZPtr, 0, imageSize);

                    // When the global-buffer setting is off, the device memory is released after
                    // every frame. When it is on, the memory stays allocated for later calls.
                    if (!useGlobalBuffer) {
                        FreePostProcessSegmentMedianFilter_Gpu();
                    }
                } catch (Exception err) {
                    // Any exception is written to the console and not rethrown. The caller gets no
                    // error, and the frame data may not have been filtered.
                    Console.WriteLine(string.Format("opencl error: {0}", err.Message));
                }

                #endregion
            }
            // Freed after both branches, because the CPU and GPU paths both read maskPtr.
            Marshal.FreeHGlobal((IntPtr)maskPtr);
        }


        #region API
        /// <summary>
        /// Unpacks the unmanaged frame into its header and raw data pointer. The filter works in
        /// place on dataFrame.Data.
        /// </summary>
        public unsafe static void PostProcessSegmentMedianFilter(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, float segmentLowThreshold, float segmentHighThreshold, float minZ, float maxZ,
                                                                    uint filterSize = 10, float filterTargetPercentage = 0.5f, float validPercentage = 0.2f, float histZPrecision = 0.0025f,
                                                                    bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128) {
            PostProcessSegmentMedianFilter(dataFrame.FrameInfo, dataFrame.Data, segmentLowThreshold, segmentHighThreshold, minZ, maxZ, (int)filterSize,
                                            filterTargetPercentage, validPercentage, histZPrecision,
                                            UseGpu, gpuGridSize, gpuBlockSize);
        }
        /// <summary>
        /// Runs the filter on an unmanaged copy of the managed frame. It must copy the result back
        /// before FreeHGlobalMemory releases the unmanaged data.
        /// </summary>
        public static void PostProcessSegmentMedianFilter(ManagedDataFrameFixZMapSimpleStruct dataFrame, float segmentLowThreshold, float segmentHighThreshold, float minZ, float maxZ,
                                                                    uint filterSize = 10, float filterTargetPercentage = 0.5f, float validPercentage = 0.2f, float histZPrecision = 0.0025f,
                                                                    bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128) {
            var unmanagedDataFrame = dataFrame.ToUnmanagedFixZMapSimple();
            PostProcessSegmentMedianFilter(unmanagedDataFrame, segmentLowThreshold, segmentHighThreshold, minZ, maxZ, filterSize, filterTargetPercentage, validPercentage, histZPrecision, UseGpu, gpuGridSize, gpuBlockSize);
            unmanagedDataFrame.CopyToManagedFixZMapSimple(dataFrame);
            unmanagedDataFrame.FreeHGlobalMemory();
        }

        #region PostProcessMendByFeatures_Main
        /// <summary>
        /// Same managed-to-unmanaged round trip as the segment median wrapper. The mended data is
        /// copied back into dataFrame, then the temporary unmanaged memory is freed.
        /// </summary>
        public static void PostProcessMendByFeatures(ManagedDataFrameFixZMapSimpleStruct dataFrame, uint mendMode, uint channel1Diff, uint channel2Diff, uint channel3Diff, float validPtRate, float heightLowThreshold = 0, float heightHighThreshold = 0,
                                                            uint paramWinSize = 10,
                                                            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0) {
            UnmanagedDataFrameFixZMapSimpleStruct unmanagedDataFrame = dataFrame.ToUnmanagedFixZMapSimple();
            PostProcessMendByFeatures(unmanagedDataFrame, mendMode,
                                        channel1Diff, channel2Diff, channel3Diff,
                                        validPtRate, heightLowThreshold, heightHighThreshold, paramWinSize,
                                        useGpu, gpuGridSize, gpuBlockSize);
            unmanagedDataFrame.CopyToManagedFixZMapSimple(dataFrame);
            unmanagedDataFrame.FreeHGlobalMemory();
        }

        /// <summary>
        /// Passes the frame header and data pointer to the internal PostProcessMendByFeatures
        /// overload. Every parameter is passed through unchanged.
        /// </summary>
        public unsafe static void PostProcessMendByFeatures(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, uint mendMode, uint channel1Diff, uint channel2Diff, uint channel3Diff, float validPtRate, float heightLowThreshold = 0, float heightHighThreshold = 0,
                                                            uint paramWinSize = 10,
                                                            bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0) {
            PostProcessMendByFeatures(dataFrame.FrameInfo, dataFrame.Data, mendMode, channel1Diff, channel2Diff, channel3Diff, validPtRate, heightLowThreshold, heightHighThreshold, paramWinSize, useGpu, gpuGridSize, gpuBlockSize);
        }
        #endregion

        #endregion

        /// <summary>
        /// Frees each of the six device buffers that is set and resets it to null. Calling this
        /// twice is harmless, and the null fields signal that they must be allocated again.
        /// </summary>
        static void FreePostProcessMendByFeatures() {
            // 释放GPU上的内存
            if (fixedPointPtr_dev_global_MendByFeatures != null) {
                gGpu.Free(fixedPointPtr_dev_global_MendByFeatures);
                fixedPointPtr_dev_global_MendByFeatures = null;
            }
            if (fixedPointPtrNew_dev_global_MendByFeatures != null) {
                gGpu.Free(fixedPointPtrNew_dev_global_MendByFeatures);
                fixedPointPtrNew_dev_global_MendByFeatures = null;
            }

            if (grayWPtr_dev_global_MendByFeatures != null) {
                gGpu.Free(grayWPtr_dev_global_MendByFeatures);
                grayWPtr_dev_global_MendByFeatures = null;
            }
            if (grayRPtr_dev_global_MendByFeatures != null) {
                gGpu.Free(grayRPtr_dev_global_MendByFeatures);
                grayRPtr_dev_global_MendByFeatures = null;
            }
            if (grayGPtr_dev_global_MendByFeatures != null) {
                gGpu.Free(grayGPtr_dev_global_MendByFeatures);
                grayGPtr_dev_global_MendByFeatures = null;
            }
            if (grayBPtr_dev_global_MendByFeatures != null) {
                gGpu.Free(grayBPtr_dev_global_MendByFeatures);
                grayBPtr_dev_global_MendByFeatures = null;
            }
        }

        #region 内核代码
        /// <summary>
        /// For each pixel index in nanIndex_dev, collects the real Z of window neighbours whose
        /// single-channel gray value is within channel1Diff of the target pixel. If enough
        /// neighbours qualify, it writes their median back as fixed-point Z into fixedPointPtrNew.
        /// </summary>
        [Cudafy]
        private static void MendByWColor(GThread thread,
                                int xPixResolution, int yPixResolution, int zStride, int maskStride,
                                int channel1Diff, float validPtRate, int winSize, ushort[] fixedPointPtr, ushort[] fixedPointPtrNew, byte[] grayWPtr,
                                float z0, float zInc, float[] zSort_dev, int[] nanIndex_dev
                                ) {

            int threadId = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int cacheIndex = thread.blockDim.x * thread.gridDim.x;

            int imageSize = xPixResolution * yPixResolution;

            // Despite the name, this is the full window area. For example, winSize = 10 gives 21 ×
            // 21 = 441, the most values one pixel can store.
            int halfArrayLen = ((2 * winSize + 1) * (2 * winSize + 1));

            // Each thread gets its own halfArrayLen-sized slice of zSort_dev, so zSort_dev must
            // hold at least halfArrayLen times the number of launched threads.
            int startOffset = halfArrayLen * threadId;
            // Grid-stride loop over the list of pixels to mend. threadId is advanced at once, so a
            // later continue still moves to the next pixel.
            while (threadId < nanIndex_dev.Length) {
                int index = nanIndex_dev[threadId];
                int xOffset = index % xPixResolution;
                int yOffset = index / xPixResolution;
                threadId += cacheIndex;

                int j = 0;
                int nanCount = 0;
                for (int incX = -winSize; incX <= winSize; incX++) {

                    for (int incY = -winSize; incY <= winSize; incY++) {
                        int curXOffset = xOffset + incX;
                        int curYOffset = yOffset + incY;

                        // Neighbours outside the image are skipped and not counted as invalid.
                        // This lets the validity test below use a smaller denominator near the
                        // edges.
                        if (curXOffset < 0 || curXOffset >= xPixResolution || curYOffset < 0 || curYOffset >= yPixResolution) {
                            continue;
                        }

                        int curArrayIndex = curXOffset + curYOffset * xPixResolution;

                        // Raw values 0 and 65535 count as invalid samples. They are never used in
                        // the median and are taken out of the pool that validPtRate is measured
                        // against.
                        if (fixedPointPtr[curArrayIndex] == 0 || fixedPointPtr[curArrayIndex] == 65535) {
                            nanCount++;
                            continue;
                        }

                        int grayDiff = grayWPtr[index] - grayWPtr[curArrayIndex];
                        int grayDiffAbs = GMath.Abs(grayDiff);

                        if (grayDiffAbs <= channel1Diff) {
                            
                            // Stores real-world Z (raw × zInc + z0) rather than raw values. The
                            // median is later converted back with (z − z0) / zInc.
                            zSort_dev[j + startOffset] = fixedPointPtr[curArrayIndex] * zInc + z0;

                            ++j;
                        }
                    }
                }

                // Needs more than validPtRate of the valid window samples to pass the gray test.
                // For example, 441 cells, 41 invalid and a rate of 0.5 need j > 200. Otherwise the
                // pixel is left as it is.
                if (j <= (halfArrayLen - nanCount) * validPtRate)
                    continue;

                selectionSort_Gpu(zSort_dev, j - 1, startOffset);
                // Takes element ceil((j − 1) / 2) of the slice. For j = 201 that is index 100. The
                // cast to ushort truncates the converted value. Writing to fixedPointPtrNew keeps
                // other threads' results from changing the values read from fixedPointPtr.
                fixedPointPtrNew[index] = (ushort)(((zSort_dev[(int)(GMath.Ceiling((j - 1) * 0.5f)) + startOffset]) - z0) / zInc);
            }
        }

        /// <summary>
        /// Same procedure as MendByWColor, but a neighbour qualifies only when its R, G and B
        /// values are each within their own limit of the target pixel's values.
        /// </summary>
        [Cudafy]
        private static void MendByColor(GThread thread,
                                int xPixResolution, int yPixResolution, int zStride, int maskStride,
                                int channel1Diff, int channel2Diff, int channel3Diff, float validPtRate, int winSize, ushort[] fixedPointPtr, ushort[] fixedPointPtrNew,
                                byte[] grayRPtr, byte[] grayGPtr, byte[] grayBPtr,
                                float z0, float zInc, float[] zSort_dev, int[] nanIndex_dev
                                ) {

            int threadId = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int cacheIndex = thread.blockDim.x * thread.gridDim.x;

            int imageSize = xPixResolution * yPixResolution;

            int halfArrayLen = ((2 * winSize + 1) * (2 * winSize + 1));

            int startOffset = halfArrayLen * threadId;
            while (threadId < nanIndex_dev.Length) {
                int index = nanIndex_dev[threadId];
                int xOffset = index % xPixResolution;
                int yOffset = index / xPixResolution;
                threadId += cacheIndex;

                int j = 0;
                int nanCount = 0;
                for (int incX = -winSize; incX <= winSize; incX++) {

                    for (int incY = -winSize; incY <= winSize; incY++) {
                        int curXOffset = xOffset + incX;
                        int curYOffset = yOffset + incY;

                        if (curXOffset < 0 || curXOffset >= xPixResolution || curYOffset < 0 || curYOffset >= yPixResolution) {
                            continue;
                        }

                        int curArrayIndex = curXOffset + curYOffset * xPixResolution;

                        if (fixedPointPtr[curArrayIndex] == 0 || fixedPointPtr[curArrayIndex] == 65535) {
                            nanCount++;
                            continue;
                        }

                        int grayRDiff = grayRPtr[index] - grayRPtr[curArrayIndex];
                        int grayGDiff = grayGPtr[index] - grayGPtr[curArrayIndex];
                        int grayBDiff = grayBPtr[index] - grayBPtr[curArrayIndex];

                        int grayRDiffAbs = GMath.Abs(grayRDiff);
                        int grayGDiffAbs = GMath.Abs(grayGDiff);
                        int grayBDiffAbs = GMath.Abs(grayBDiff);

                        // All three channel tests must pass. A neighbour that is close in two
                        // channels but differs by more than channel3Diff in blue is left out.
                        if (grayRDiffAbs <= channel1Diff && grayGDiffAbs <= channel2Diff && grayBDiffAbs <= channel3Diff) {
                            
                            zSort_dev[j + startOffset] = fixedPointPtr[curArrayIndex] * zInc + z0;

                            ++j;
                        }
                    }
                }

                if (j <= (halfArrayLen - nanCount) * validPtRate)
                    continue;

                selectionSort_Gpu(zSort_dev, j - 1, startOffset);
                fixedPointPtrNew[index] = (ushort)(((zSort_dev[(int)(GMath.Ceiling((j - 1) * 0.5f)) + startOffset]) - z0) / zInc);
            }
        }

        /// <summary>
        /// Splits the valid neighbours of each listed pixel by whether their real Z lies in
        /// [heightLowThreshold, heightHighThreshold]. It then writes the median of one of the two
        /// groups, chosen by their relative sizes, into fixedPointPtrNew.
        /// </summary>
        [Cudafy]
        private static void MendByHeight(GThread thread,
                                int xPixResolution, int yPixResolution, int zStride, int maskStride,
                                float validPtRate, float heightLowThreshold, float heightHighThreshold, int winSize,
                                ushort[] fixedPointPtr, ushort[] fixedPointPtrNew, float z0, float zInc, float[] zLowSort_dev, float[] zHighSort_dev,
                                int[] nanIndex_dev
                                ) {

            int threadId = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int cacheIndex = thread.blockDim.x * thread.gridDim.x;

            int imageSize = xPixResolution * yPixResolution;

            int halfArrayLen = ((2 * winSize + 1) * (2 * winSize + 1));

            int startOffset = halfArrayLen * threadId;
            while (threadId < nanIndex_dev.Length) {
                int index = nanIndex_dev[threadId];
                int xOffset = index % xPixResolution;
                int yOffset = index / xPixResolution;
                threadId += cacheIndex;

                int j = 0;
                int nanCount = 0;
                // Counts valid neighbours outside the height band. Those neighbours go to
                // zHighSort_dev, which uses the same per-thread slice layout as zLowSort_dev.
                int notConPtCount = 0;
                for (int incX = -winSize; incX <= winSize; incX++) {

                    for (int incY = -winSize; incY <= winSize; incY++) {
                        int curXOffset = xOffset + incX;
                        int curYOffset = yOffset + incY;

                        if (curXOffset < 0 || curXOffset >= xPixResolution || curYOffset < 0 || curYOffset >= yPixResolution) {
                            continue;
                        }

                        int curArrayIndex = curXOffset + curYOffset * xPixResolution;

                        if (fixedPointPtr[curArrayIndex] == 0 || fixedPointPtr[curArrayIndex] == 65535) {
                            nanCount++;
                            continue;
                        }

                        float zTemp = fixedPointPtr[curArrayIndex] * zInc + z0;
                        if (zTemp <= heightHighThreshold && zTemp >= heightLowThreshold) {
                            
                            zLowSort_dev[j + startOffset] = fixedPointPtr[curArrayIndex] * zInc + z0;

                            ++j;

                        } else {
                            
                            zHighSort_dev[notConPtCount + startOffset] = fixedPointPtr[curArrayIndex] * zInc + z0;

                            ++notConPtCount;
                        }
                    }
                }

                // Unlike the colour kernels, this test compares all valid samples against the full
                // window area and does not subtract invalid ones. For example, 441 cells at a rate
                // of 0.5 need more than 220.5 valid neighbours.
                if (j + notConPtCount <= halfArrayLen * validPtRate)
                    continue;

                // The in-band group wins unless it is smaller than a fifth of the out-of-band
                // group. For example, 10 in-band and 40 out-of-band gives 10 >= 8, so the in-band
                // median is used. With 5 in-band, the out-of-band median is used instead.
                if (j >= notConPtCount * 0.2f) {
                    selectionSort_Gpu(zLowSort_dev, j - 1, startOffset);
                    fixedPointPtrNew[index] = (ushort)(((zLowSort_dev[(int)(GMath.Ceiling((j - 1) * 0.5f)) + startOffset]) - z0) / zInc);
                } else {
                    selectionSort_Gpu(zHighSort_dev, notConPtCount - 1, startOffset);
                    fixedPointPtrNew[index] = (ushort)(((zHighSort_dev[(int)(GMath.Ceiling((notConPtCount - 1) * 0.5f)) + startOffset]) - z0) / zInc);
                }
            }
        }
        #endregion

        /// <summary>
        /// Device-side selection sort, ascending and in place, over list[offset .. offset + length
        /// − 1]. For each position i, the inner loop finds the smallest remaining value and swaps
        /// it into place. It takes O(length²) time and uses no extra memory, which suits per-thread
        /// slices inside kernels.
        /// </summary>
        [Cudafy(eCudafyType.Device)]
        public static void selectionSort_Gpu(float[] list, int length, int offset) {
            float temp = 0;
            // The last position needs no pass, because once all earlier positions hold the
            // smallest values, the remaining one is already the largest.
            for (int i = 0; i < length - 1; i++) {
                float v = list[i + offset];
                int v2 = i;
                for (int j = i + 1; j < length; j++) {
                    if (v > list[j + offset]) {
                        v = list[j + offset];
                        v2 = j;
                    }
                }
                temp = list[i + offset];
                list[i + offset] = list[v2 + offset];
                list[v2 + offset] = temp;
            }
        }

        /// <summary>
        /// Recursive in-place quicksort of list[left..right] that uses list[left] as the pivot. An
        /// empty or one-element range returns at once.
        /// </summary>
        public static void quickSort(float[] list, int left, int right) {
            if (left >= right)
                return;

            //记录序列的第一个和最后一个索引
            int i = left;
            // The right-to-left scan runs first, so when i and j meet they rest on an element no
            // greater than the pivot. That element can then be swapped into list[left]. For
            // example, [3, 1, 4] stops with i = j = 1 and becomes [1, 3, 4].
            int j = right;
            //定义第一个为基准数
            float temp = list[left];
            //结束循环的条件为： i等于j；即数列由右至左、由左至右扫描完毕。

            while (i != j) {
                //从右往左扫描，寻找>=基准数的索引
                while (list[j] >= temp && i < j) {
                    j--;
                }
                //从左往右扫描，寻找<=基准数的索引
                while (list[i] <= temp && i < j) {
                    i++;
                }
                //找到后交换位置
                if (i < j) {
                    float t = list[i];
                    list[i] = list[j];
                    list[j] = t;
                }
            }
            //找到基准数的正确的位置，将基准数与此位置交换。
            list[left] = list[i];
            // After this swap, the pivot is in its final position i. Only the ranges on either
            // side of it still need sorting.
            list[i] = temp;
            //递归处理 list[left-基准数-1]
            quickSort(list, i + 1, right);
            //递归处理 list[基准数 +1-right]
            quickSort(list, left, i - 1);
        }
    }

}
