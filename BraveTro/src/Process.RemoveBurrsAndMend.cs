/*
 * Removes isolated "burr" points from a depth frame in place, and provides the entry points for
 * the mend step. PostProcessRemoveBurrs turns its level parameters into distance and count
 * thresholds. It then either forwards to the CPU routine, or copies the frame's mask bytes and z
 * values to the GPU, runs MarkBurrs to produce one mark byte per pixel, and clears z and the mask
 * byte of each marked pixel in host memory. Device buffers are either allocated per call or kept
 * in static fields across calls; the two Free methods release those static buffers and null the
 * fields. The PostProcessMend overloads reduce each frame type to a header plus a raw byte pointer
 * and forward to the overload taking those two.
 */
using System;
using System.Linq;

namespace BraveTro
{
    public unsafe partial class Process
    {
        #region suppress burrs
        // Mask stride the persistent burr buffers were last allocated for.
        private static int maskStrideRemoveBurrs_global;

        /// <summary>
        /// Edits the frame behind dataPtr in place. Every threshold is computed on the host and
        /// passed to the kernel as plain values, so the kernel never reads frameInfo. useGpu
        /// selects the CUDA path; otherwise the CPU routine receives the same window and level
        /// parameters.
        /// </summary>
        private static void PostProcessRemoveBurrs(
            HeadPackStructType frameInfo, byte* dataPtr,
            uint paramWinSize = 5,
            uint paramWinSize2 = 2,
            uint paramSlopeLevel = 50,
            uint paramNeighborCloseLevel = 50,
            uint paramNeighborNumLevel = 50,
            uint paramEdgeSuppressLevel = 50,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0
            )
        {
            int winSize = (int)paramWinSize;
            int winSize2 = (int)paramWinSize2;
            // The frame is left unchanged on both the CPU and GPU paths when this check fails. The
            // kernel keeps one bit per window offset in a 64-bit value, using bits up to 2 *
            // winSize, so winSize 31 reaches bit 62 at most.
            if (winSize > 31 || paramNeighborCloseLevel == 0 || paramNeighborNumLevel == 0)
            {
                return;
            }
            //paramslope can be 0, but neighborclose can not be 0
            if (useGpu)
            {
                // Get input
                DataFormatType dataFormat = frameInfo.DataInfo.DataFormat;
                bool isFloatPoint = dataFormat == DataFormatType.FloatPointCloud;
                bool isFixZMapSimple = dataFormat == DataFormatType.FixZMapSimple;
                byte* maskPtr = dataPtr;
                ushort* zFixedPointPtr = (ushort*)dataPtr;
                float* zFloatPointPtr = (float*)dataPtr;

                int xPixResolution = frameInfo.DataInfo.XPixResolution;
                int yPixResolution = frameInfo.DataInfo.YPixResolution;
                float z0Pos = frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos;
                float zInc = frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
                // Scales every distance threshold by XMax / xPixResolution, multiplied by 1.6.
                float convFactor = 1.6f * frameInfo.DeviceInfo.XMax / xPixResolution;
                // Two linear ranges meet near level 50. Level 0 gives 20 * convFactor, level 49
                // gives 1.38 * convFactor, level 50 gives 1 * convFactor, and level 100 gives 0.
                float neiborThreshold = paramNeighborCloseLevel < 50 ? (20 - 0.38f * paramNeighborCloseLevel) * convFactor : (2 - 0.02f * paramNeighborCloseLevel) * convFactor;
                // Level 0 gives 20 * convFactor, level 49 gives 5.3 * convFactor, level 50 gives 5
                // * convFactor, and level 100 gives 0.
                float neiborSlopeThreshold = paramSlopeLevel < 50 ? (20 - 0.3f * paramSlopeLevel) * convFactor : (10 - 0.1f * paramSlopeLevel) * convFactor;
                // With the defaults (winSize 5, level 50) this is 5 * 50 / 25 = 10 confirmed
                // neighbours out of a possible 4 * winSize = 20.
                int neiborCntThreshold = (int)(winSize * paramNeighborNumLevel / 25L);
                // With the defaults this is (0.5 + 1) * 5 = 7.5, truncated to 7. Level 0 gives 0,
                // so the side test can never mark a pixel.
                int sideNeiborCntThreshold = (int)(paramEdgeSuppressLevel < 50 ? 0.03 * paramEdgeSuppressLevel * winSize : (0.01 * paramEdgeSuppressLevel + 1) * winSize);
                bool useGlobalBuffer = UseGlobalBuffer;

                // Index, in z elements, of the z value inside one point record: 3 for both point
                // cloud formats, 1 for FixZMap, and 0 otherwise.
                int zOffset = dataFormat == DataFormatType.FloatPointCloud
                                   ? 3
                                   : (dataFormat == DataFormatType.FixPointCloud
                                          ? 3
                                          : (dataFormat == DataFormatType.FixZMap ? 1 : 0));
                // Number of z-typed elements per point: 4 for both point cloud formats, 2 for
                // FixZMap, and 1 otherwise.
                int zStride = dataFormat == DataFormatType.FloatPointCloud
                                   ? 4
                                   : (dataFormat == DataFormatType.FixPointCloud
                                          ? 4
                                          : (dataFormat == DataFormatType.FixZMap ? 2 : 1));
                int maskOffset = 1;
                // Bytes per point record: 4 floats are 16 bytes, otherwise zStride ushorts. The
                // mask value is byte 1 of each record.
                int maskStride = isFloatPoint ? 16 : zStride * 2;
                int nTotalPoint = xPixResolution * yPixResolution;
                // Host copy of the per-pixel marks, where 1 means the pixel is cleared.
                byte[] markArr = new byte[nTotalPoint];
                byte[] markArr_dev;
                byte[] maskPtr_dev;
                ushort[] zFixedPointPtr_dev;
                float[] zFloatPointPtr_dev;

                // Must run before any gGpu call below.
                InitGpu(0, useGlobalBuffer);
                if (useGlobalBuffer)
                {
                    // Persistent device buffers are reused across calls. They are freed and
                    // reallocated only when the point count or stride changes or none exist yet.
                    if (markArr_dev_global_removeBurrs == null || sizeRemoveBurrs_global != nTotalPoint || maskStrideRemoveBurrs_global != maskStride)
                    {
                        if (markArr_dev_global_removeBurrs != null)
                            FreePostProcessRemoveBurrs();
                        markArr_dev_global_removeBurrs = gGpu.Allocate<byte>(nTotalPoint);
                        maskPtr_dev_global_removeBurrs = gGpu.Allocate<byte>(maskStride * nTotalPoint);
                        zFixedPointPtr_dev_global_removeBurrs = gGpu.Allocate<ushort>(zStride * nTotalPoint);
                        zFloatPointPtr_dev_global_removeBurrs = gGpu.Allocate<float>(zStride * nTotalPoint);
                    }
                    markArr_dev = markArr_dev_global_removeBurrs;
                    maskPtr_dev = maskPtr_dev_global_removeBurrs;
                    zFixedPointPtr_dev = zFixedPointPtr_dev_global_removeBurrs;
                    zFloatPointPtr_dev = zFloatPointPtr_dev_global_removeBurrs;
                    sizeRemoveBurrs_global = nTotalPoint;
                    // zStride is not compared, but maskStride takes a different value (16, 8, 4 or
                    // 2) for each zStride combination, so an unchanged maskStride means the z
                    // buffers still fit.
                    maskStrideRemoveBurrs_global = maskStride;
                }
                else
                {
                    // Frees any persistent buffers left by an earlier call made in global-buffer
                    // mode, before allocating buffers that live for this call only.
                    FreePostProcessRemoveBurrs();
                    // do not need to copy from host to device: markArr
                    markArr_dev = gGpu.Allocate<byte>(nTotalPoint);
                    maskPtr_dev = gGpu.Allocate<byte>(maskStride * nTotalPoint);
                    zFixedPointPtr_dev = gGpu.Allocate<ushort>(zStride * nTotalPoint);
                    zFloatPointPtr_dev = gGpu.Allocate<float>(zStride * nTotalPoint);
                }

                // FixZMapSimple has no mask byte, and the kernel reads maskPtr only for other
                // formats, so the device mask buffer is left uncopied.
                if (!isFixZMapSimple)
                {
                    #region copy host to device: memcpy(maskPtr_dev, maskPtr, maskStride * nTotalPoint * sizeof(byte));
                    byte[] hostMaskArray = new byte[maskStride * nTotalPoint];
                    fixed (byte* p = hostMaskArray)
                    {
                        Utils.CopyMemory((IntPtr)p, (IntPtr)maskPtr, (uint)(maskStride * nTotalPoint * sizeof(byte)));
                    }
                    gGpu.CopyToDevice(hostMaskArray, maskPtr_dev);
                    #endregion
                }
                // Only one of the two z buffers is filled; the kernel reads the float buffer only
                // for FloatPointCloud and the ushort buffer only otherwise.
                if (!isFloatPoint)
                {
                    #region copy host to device: memcpy(zFixedPointPtr_dev, zFixedPointPtr, zStride * nTotalPoint * sizeof(ushort));
                    ushort[] hostZArray = new ushort[zStride * nTotalPoint];
                    fixed (ushort* p = hostZArray)
                    {
                        Utils.CopyMemory((IntPtr)p, (IntPtr)zFixedPointPtr, (uint)(zStride * nTotalPoint * sizeof(ushort)));
                    }
                    gGpu.CopyToDevice(hostZArray, zFixedPointPtr_dev);
                    #endregion
                }
                else
                {
                    #region copy host to device: memcpy(zFloatPointPtr_dev, zFloatPointPtr, zStride * nTotalPoint * sizeof(float));
                    float[] hostZArray = new float[zStride * nTotalPoint];
                    fixed (float* p = hostZArray)
                    {
                        Utils.CopyMemory((IntPtr)p, (IntPtr)zFloatPointPtr, (uint)(zStride * nTotalPoint * sizeof(float)));
                    }
                    gGpu.CopyToDevice(hostZArray, zFloatPointPtr_dev);
                    #endregion
                }
                // use an experienced CUDA configuration
                if (gpuGridSize == 0) gpuGridSize = (uint)(gMultiProcessorCount * 2);
                // A zero grid or block size means "choose automatically": twice the multiprocessor
                // count, and the maximum threads per block.
                if (gpuBlockSize == 0) gpuBlockSize = (uint)gMaxThreadsPerBlock;

                // Trim CUDA configuration if necessary
                if (gpuGridSize > gMaxGridSizeX) gpuGridSize = (uint)gMaxGridSizeX;
                if (gpuBlockSize > gMaxThreadsPerBlock) gpuBlockSize = (uint)gMaxThreadsPerBlock;

                // Call local/global buffer
                gGpu.Launch((int)gpuGridSize, (int)gpuBlockSize).MarkBurrs(
                    xPixResolution, yPixResolution,
                    (byte)(isFloatPoint ? 1 : 0), (byte)(isFixZMapSimple ? 1 : 0),
                    z0Pos, zInc, zOffset, zStride, maskOffset, maskStride,
                    neiborThreshold, neiborSlopeThreshold,
                    neiborCntThreshold, sideNeiborCntThreshold,
                    winSize, winSize2,
                    markArr_dev, maskPtr_dev, zFixedPointPtr_dev, zFloatPointPtr_dev);

                // The kernel writes 0 or 1 to every entry, so marks left from an earlier frame in
                // a reused global buffer cannot leak through.
                gGpu.CopyFromDevice(markArr_dev, markArr);

                // Release local buffer
                if (!useGlobalBuffer)
                {
                    gGpu.Free(maskPtr_dev);
                    gGpu.Free(zFixedPointPtr_dev);
                    gGpu.Free(zFloatPointPtr_dev);
                    gGpu.Free(markArr_dev);
                }

                // Rows run in parallel. Each iteration writes only its own row's z and mask
                // positions, so rows never touch each other's data.
                System.Threading.Tasks.Parallel.For(
                    0,
                    yPixResolution,
                    (i) =>
                        {
                            for (int j = 0; j < xPixResolution; j++)
                            {
                                // Same index formula the kernel uses, so a mark at pixel (j, i)
                                // clears exactly the z value the kernel tested.
                                int writePosition = j * zStride + i * zStride * xPixResolution + zOffset;

                                if (markArr[j + i * xPixResolution] == 1)
                                {
                                    if (isFloatPoint)
                                    {
                                        zFloatPointPtr[writePosition] = 0;
                                    }
                                    else
                                    {
                                        zFixedPointPtr[writePosition] = 0;
                                    }
                                    // Clearing the mask byte as well takes the point out of the
                                    // frame's valid set, in addition to zeroing its z value.
                                    if (!isFixZMapSimple)
                                        maskPtr[j * maskStride + i * maskStride * xPixResolution + maskOffset] = 0;
                                }
                            }
                        });
            }
            else
            {
                // The grid and block sizes are not forwarded because the CPU routine takes no
                // launch configuration.
                PostProcessRemoveBurrs_Cpu(
                    frameInfo, dataPtr,
                    paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel);
            }
        }

        /// <summary>
        /// Each buffer is freed only if its field is set, and the field is then nulled. A second
        /// call therefore does nothing, and the allocation check in PostProcessRemoveBurrs sees
        /// null and allocates again.
        /// </summary>
        private static void FreePostProcessRemoveBurrs()
        {
            if (maskPtr_dev_global_removeBurrs != null)
            {
                gGpu.Free(maskPtr_dev_global_removeBurrs);
                maskPtr_dev_global_removeBurrs = null;
            }
            if (zFixedPointPtr_dev_global_removeBurrs != null)
            {
                gGpu.Free(zFixedPointPtr_dev_global_removeBurrs);
                zFixedPointPtr_dev_global_removeBurrs = null;
            }
            if (zFloatPointPtr_dev_global_removeBurrs != null)
            {
                gGpu.Free(zFloatPointPtr_dev_global_removeBurrs);
                zFloatPointPtr_dev_global_removeBurrs = null;
            }
            if (markArr_dev_global_removeBurrs != null)
            {
                gGpu.Free(markArr_dev_global_removeBurrs);
                markArr_dev_global_removeBurrs = null;
            }
        }

        /// <summary>
        /// GPU kernel that decides, per pixel, whether it is a burr. A candidate pixel is kept only
        /// if enough pairs of neighbours, along its row and along its column, lie on a line that
        /// passes close to its own z and is not too steep. The result is written to markArr as 1
        /// (remove) or 0 (keep).
        /// </summary>
        [Cudafy.Cudafy]
        private static void MarkBurrs(
            Cudafy.GThread thread,
            int xPixResolution, int yPixResolution,
            byte isFloatPoint_byte, byte isFixZMapSimple_byte,
            float z0Pos, float zInc,
            int zOffset, int zStride, int maskOffset, int maskStride,
            float neiborThreshold, float neiborSlopeThreshold,
            int neiborCntThreshold, int sideNeiborCntThreshold,
            int winSize, int winSize2,
            byte[] markArr, byte[] maskPtr, ushort[] zFixedPointPtr, float[] zFloatPointPtr)
        {
            // Grid-stride loop: each thread starts at its global index and advances by the total
            // thread count, so any grid size covers all nTotalPoint pixels.
            int pixIdx = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int offset = thread.blockDim.x * thread.gridDim.x;
            int nTotalPoint = xPixResolution * yPixResolution;

            while (pixIdx < nTotalPoint)
            {
                int xx, yy;
                xx = pixIdx % xPixResolution;
                yy = pixIdx / xPixResolution;

                // Advanced before any continue below, so skipping a pixel still moves on to the
                // next one.
                pixIdx += offset; // the next one of to-be-handled item


                if ((xx + (yy * xPixResolution)) >= nTotalPoint)
                {
                    continue;
                }

                // Reset first, so every path that skips this pixel leaves it unmarked.
                markArr[xx + (yy * xPixResolution)] = (byte)(0);
                bool isFloatPoint = (isFloatPoint_byte != (byte)(0));
                bool isFixZMapSimple = (isFixZMapSimple_byte != (byte)(0));

                int writePosition = xx * zStride + yy * zStride * xPixResolution + zOffset;
                // Fixed formats are converted to the same units as float z. For example, a raw
                // 1000 with zInc 0.01 and z0Pos -5 gives 5.
                float XYZ = isFloatPoint
                    ? zFloatPointPtr[writePosition]
                    : (zFixedPointPtr[writePosition]) * zInc + z0Pos;
                int maskPosition = xx * maskStride + yy * maskStride * xPixResolution + maskOffset;

                // For FixZMapSimple, the pixel qualifies when its raw z is neither 0 nor 65535.
                // For other formats, it qualifies when the low three bits of its mask byte are 0.
                bool bAlwaysRemove = (isFixZMapSimple && zFixedPointPtr[writePosition] != 0 && zFixedPointPtr[writePosition] != 65535) || (!isFixZMapSimple && (maskPtr[maskPosition] & 0x07) == 0);

                // Only pixels meeting the bAlwaysRemove condition are tested further; every other
                // pixel stays 0.
                if (!bAlwaysRemove)
                {
                    continue;
                }

                // Bit k of markArea stands for neighbour offset k - winSize. Bit winSize (offset
                // 0) is never set, because both loops skip offset 0.
                ulong markArea = (ulong)0;
                int sselfy = 0;
                int sselfz = 0;
                int ssidey = 0;
                int ssidez = 0;
                ulong confirmY;
                // Horizontal pass: yOffset and zOffset2 are two column offsets from the centre
                // pixel, forming a neighbour pair.
                for (int yOffset = -winSize; yOffset < winSize; yOffset++)
                {
                    confirmY = 1UL << (yOffset + winSize);
                    if (yOffset == 0) { continue; };
                    // The partner offset ranges over the next winSize2 offsets, capped at winSize.
                    // With winSize2 2 and yOffset -1, zOffset2 is 0 (skipped) then 1, giving the
                    // pair (-1, +1).
                    for (int zOffset2 = yOffset + 1; zOffset2 < yOffset + 1 + winSize2 && zOffset2 <= winSize; zOffset2++)
                    {
                        ulong confirmZ = 1UL << (zOffset2 + winSize);
                        if (zOffset2 == 0) { continue; };

                        // A pair whose two offsets are both already confirmed adds no new bits, so
                        // it is not re-tested.
                        if (((markArea & confirmY) != 0) && ((markArea & confirmZ) != 0)) { /*Together*/ continue; } // already confirmed case, skip it

                        var writePositionY = writePosition + yOffset * zStride;
                        var writePositionZ = writePosition + zOffset2 * zStride;

                        var maskPositionY = maskPosition + yOffset * maskStride;
                        var maskPositionZ = maskPosition + zOffset2 * maskStride;

                        float yz0, yz1;
                        // Both neighbours must lie in the same row. Without this check, the flat
                        // index could wrap into the adjacent row.
                        if (xx + yOffset >= 0 && xx + yOffset < xPixResolution && xx + zOffset2 >= 0 && xx + zOffset2 < xPixResolution)
                        {
                            yz0 = isFloatPoint
                                                ? zFloatPointPtr[writePositionY]
                                                : (zFixedPointPtr[writePositionY]) * zInc + z0Pos;

                            yz1 = isFloatPoint == true
                                                ? zFloatPointPtr[writePositionZ]
                                                : (zFixedPointPtr[writePositionZ]) * zInc + z0Pos;

                            var bYZAlwaysRemove = (isFixZMapSimple && zFixedPointPtr[writePositionY] != 0 && zFixedPointPtr[writePositionY] != 65535) || (!isFixZMapSimple && (maskPtr[maskPositionY] & 0x07) == 0);
                            var bZAlwaysRemove = (isFixZMapSimple && zFixedPointPtr[writePositionZ] != 0 && zFixedPointPtr[writePositionZ] != 65535) || (!isFixZMapSimple && (maskPtr[maskPositionZ] & 0x07) == 0);

                            // The first test interpolates the line through the two neighbours at
                            // offset 0 and compares it with the centre. For example, offsets -1
                            // and +1 with z 10 and 12 give 10 + 1 * 2 / 2 = 11; a centre z of 11.5
                            // differs by 0.5. The second test bounds the z difference between the
                            // two neighbours. Each test also requires its neighbour to meet the
                            // bAlwaysRemove condition.
                            if (
                                (
                                    bYZAlwaysRemove
                                        ? Cudafy.GMath.Abs(((-yOffset) * (yz1 - yz0) / (zOffset2 - yOffset)) + yz0 - XYZ) < neiborThreshold
                                        : false
                                ) &&
                                (
                                    bZAlwaysRemove
                                        ? Cudafy.GMath.Abs(yz1 - yz0) < neiborSlopeThreshold
                                        : false
                                )
                            )
                            {
                                markArea |= confirmY;
                                markArea |= confirmZ;

                                // One confirmed partner is enough for this yOffset; the loop moves
                                // on to the next yOffset.
                                break;
                            }
                        }
                    }
                }

                // Bits 0 to winSize-1 are offsets -winSize to -1 (left); bits winSize+1 to 2 *
                // winSize are offsets 1 to winSize (right). sselfy counts confirmed left
                // neighbours and sselfz confirmed right ones.
                for (int i2 = 0; i2 < winSize; i2++)
                {
                    ulong neiborBitindex1 = 1UL << i2;
                    ulong neiborBitindex2 = 1UL << (i2 + 1 + winSize);
                    if ((markArea & neiborBitindex1) != 0) { sselfy++; }
                    if ((markArea & neiborBitindex2) != 0) { sselfz++; }
                }
                // Cleared so the vertical pass starts with no confirmed offsets; the horizontal
                // counts are already saved.
                markArea = (ulong)0;
                for (int yOffset = -winSize; yOffset < winSize; yOffset++)
                {
                    confirmY = 1UL << (yOffset + winSize);

                    if (yOffset == 0) { continue; };
                    for (int zOffset2 = yOffset + 1; zOffset2 < yOffset + 1 + winSize2 && zOffset2 <= winSize; zOffset2++)
                    {
                        ulong confirmZ = 1UL << (zOffset2 + winSize);
                        if (zOffset2 == 0) { continue; };

                        if (((markArea & confirmY) != 0) && ((markArea & confirmZ) != 0)) { /*Together*/ continue; }

                        // Vertical pass: offsets step a whole row of records, so they move along
                        // the pixel's column.
                        var writePositionY = writePosition + yOffset * zStride * xPixResolution;
                        var writePositionZ = writePosition + zOffset2 * zStride * xPixResolution;

                        var maskPositionY = maskPosition + yOffset * maskStride * xPixResolution;
                        var maskPositionZ = maskPosition + zOffset2 * maskStride * xPixResolution;

                        float yz0, yz1;
                        // Both neighbour rows must lie inside the frame.
                        if (yy + yOffset >= 0 && yy + yOffset < yPixResolution && yy + zOffset2 >= 0 && yy + zOffset2 < yPixResolution)
                        {
                            yz0 = isFloatPoint
                                                ? zFloatPointPtr[writePositionY]
                                                : (zFixedPointPtr[writePositionY]) * zInc + z0Pos;

                            yz1 = isFloatPoint
                                                ? zFloatPointPtr[writePositionZ]
                                                : (zFixedPointPtr[writePositionZ]) * zInc + z0Pos;

                            var bYZAlwaysRemove = (isFixZMapSimple && zFixedPointPtr[writePositionY] != 0 && zFixedPointPtr[writePositionY] != 65535) || (!isFixZMapSimple && (maskPtr[maskPositionY] & 0x07) == 0);
                            var bZAlwaysRemove = (isFixZMapSimple && zFixedPointPtr[writePositionZ] != 0 && zFixedPointPtr[writePositionZ] != 65535) || (!isFixZMapSimple && (maskPtr[maskPositionZ] & 0x07) == 0);

                            if (
                                (
                                    bYZAlwaysRemove
                                        ? Cudafy.GMath.Abs(((-yOffset) * (yz1 - yz0) / (zOffset2 - yOffset)) + yz0 - XYZ) < neiborThreshold
                                        : false
                                ) &&
                                (
                                    bZAlwaysRemove
                                        ? Cudafy.GMath.Abs(yz1 - yz0) < neiborSlopeThreshold
                                        : false
                                )
                            )
                            {
                                markArea |= confirmY;
                                markArea |= confirmZ;
                                break;
                            }
                        }
                    }
                }
                // ssidey counts confirmed neighbours above and ssidez confirmed neighbours below,
                // using the same bit layout as the horizontal count.
                for (int i2 = 0; i2 < winSize; i2++)
                {
                    ulong neiborBitindex1 = 1UL << i2;
                    ulong neiborBitindex2 = 1UL << (i2 + 1 + winSize);
                    if ((markArea & neiborBitindex1) != 0) { ssidey++; }
                    if ((markArea & neiborBitindex2) != 0) { ssidez++; }
                }


                // Marked if too few neighbours were confirmed in total, or if the stronger side of
                // each axis is weak. With the defaults, counts 3, 2, 2, 1 total 8 < 10, so the
                // pixel is marked; counts 5, 5, 0, 0 total 10 but give 5 + 0 = 5 < 7, so it is
                // also marked.
                if (sselfy + sselfz + ssidey + ssidez < neiborCntThreshold || Cudafy.GMath.Max(sselfy, sselfz) + Cudafy.GMath.Max(ssidey, ssidez) < sideNeiborCntThreshold)
                {
                    markArr[xx + (yy * xPixResolution)] = (byte)(1);
                }
            }
            return;
        }
        #endregion

        #region mend
        /// <summary>
        /// Releases the persistent mend device buffers, checking and nulling each field in the same
        /// way as FreePostProcessRemoveBurrs, so repeated calls are harmless.
        /// </summary>
        private static void FreePostProcessMend()
        {
            if (maskPtr_dev_global_Mend != null)
            {
                gGpu.Free(maskPtr_dev_global_Mend);
                maskPtr_dev_global_Mend = null;
            }

            if (fixedPointPtr_dev_global_Mend != null)
            {
                gGpu.Free(fixedPointPtr_dev_global_Mend);
                fixedPointPtr_dev_global_Mend = null;
            }

            if (floatPointPtr_dev_global_Mend != null)
            {
                gGpu.Free(floatPointPtr_dev_global_Mend);
                floatPointPtr_dev_global_Mend = null;
            }

            if (fixedPointPtrNew_dev_global_Mend != null)
            {
                gGpu.Free(fixedPointPtrNew_dev_global_Mend);
                fixedPointPtrNew_dev_global_Mend = null;
            }

            if (floatPointPtrNew_dev_global_Mend != null)
            {
                gGpu.Free(floatPointPtrNew_dev_global_Mend);
                floatPointPtrNew_dev_global_Mend = null;
            }

            if (dilate_horiClosestNeiborDisMorePtr_dev_global_Mend != null)
            {
                gGpu.Free(dilate_horiClosestNeiborDisMorePtr_dev_global_Mend);
                dilate_horiClosestNeiborDisMorePtr_dev_global_Mend = null;
            }

            if (dilate_vertiClosestNeiborDisMorePtr_dev_global_Mend != null)
            {
                gGpu.Free(dilate_vertiClosestNeiborDisMorePtr_dev_global_Mend);
                dilate_vertiClosestNeiborDisMorePtr_dev_global_Mend = null;
            }
        }

        /// <summary>
        /// Wraps the raw pointer and header into an undefined-format frame and hands it to the
        /// native routine. The format is taken from FrameInfo, not from the frame type.
        /// </summary>
        private static void PostProcessMend_Cpu(
            HeadPackStructType frameInfo,
            byte* dataPtr,
            uint paramWinSize,
            uint method,
            uint paramWinSize2
            )
        {
            // Arguments go in native order, with method before paramWinSize2; the public overloads
            // list paramWinSize2 last.
            ObvoToS_Process_PostProcessMend(
                new UnmanagedDataFrameUndefinedStruct() { Data = dataPtr, FrameInfo = frameInfo },
                paramWinSize,
                method,
                paramWinSize2);
        }

        /// <summary>
        /// Every overload below passes its parameters through unchanged and differs only in how it
        /// obtains the byte pointer to the point data.
        /// </summary>
        public static void PostProcessMend(
            UnmanagedDataFrameUndefinedStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            PostProcessMend(dataFrame.FrameInfo, dataFrame.Data, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
        }

        public static void PostProcessMend(
            UnmanagedDataFrameFloat3DStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            PostProcessMend(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
        }

        public static void PostProcessMend(
            UnmanagedDataFrameFix3DStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            PostProcessMend(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
        }

        public static void PostProcessMend(
            UnmanagedDataFrameFixZMapStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            PostProcessMend(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
        }

        public static void PostProcessMend(
            UnmanagedDataFrameFixZMapSimpleStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            // The simple z-map frame exposes its data as Z rather than Data, and that ushort
            // buffer is what gets processed.
            PostProcessMend(dataFrame.FrameInfo, (byte*)dataFrame.Z, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
        }

        public static void PostProcessMend(
            ManagedDataFrameFloat3DStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            // Pins the managed array so the garbage collector cannot move it while native or GPU
            // code uses the raw pointer; the pointer is valid only inside this block.
            fixed (DataPointFloat3DStruct* p = dataFrame.Data)
            {
                PostProcessMend(dataFrame.FrameInfo, (byte*)p, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
            }
        }

        public static void PostProcessMend(
            ManagedDataFrameFix3DStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            fixed (DataPointFix3DStruct* p = dataFrame.Data)
            {
                PostProcessMend(dataFrame.FrameInfo, (byte*)p, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
            }
        }

        public static void PostProcessMend(
            ManagedDataFrameFixZMapStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            fixed (DataPointFixZMapStruct* p = dataFrame.Data)
            {
                PostProcessMend(dataFrame.FrameInfo, (byte*)p, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
            }
        }

        public static void PostProcessMend(
            ManagedDataFrameFixZMapSimpleStruct dataFrame,
            uint paramWinSize = 5,
            uint method = 1,
            bool useGpu = false,
            uint gpuGridSize = 0,
            uint gpuBlockSize = 0,
            uint paramWinSize2 = 3
            )
        {
            fixed (ushort* p = dataFrame.Z)
            {
                PostProcessMend(dataFrame.FrameInfo, (byte*)p, paramWinSize, method, useGpu, gpuGridSize, gpuBlockSize, paramWinSize2);
            }
        }
        #endregion
    }
}
