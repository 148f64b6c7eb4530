/*
 * Smooths and rescales a height map of 16-bit Z codes held on the GPU, guided by a byte mask.
 * Opening_GpuHost launches Erosion_Gpu and then Dilate_Gpu on the mask, and gives each pass a
 * fresh on-device snapshot of the mask. QuarterMean_GpuHost and ProcessZOffset_GpuHost first copy
 * the device Z buffer in mUshortZ_device_spi into mUshortZClone_device_spi. Each then launches a
 * [Cudafy] kernel that reads neighbours only from that clone and writes into the Z buffer, so no
 * thread sees another thread's output. Z codes 0 and 65535 count as having no measurement, and
 * both kernels visit pixels with a grid-stride loop sized by gGpuGridSize and gGpuBlockSize.
 */
namespace BraveTro
{
    using System;

    using Cudafy;
    using Cudafy.Host;
    using Cudafy.Translator;

    public partial class Process
    {
        /// <summary>
        /// All arrays are device arrays. maskPtr is both the input and the final output, and
        /// maskClonePtr is scratch space of at least the same length. After the call, maskClonePtr
        /// holds the mask as it stood between the two passes.
        /// </summary>
        private static void Opening_GpuHost(byte[] maskPtr, byte[] maskClonePtr, int maskWidth, int maskHeight, byte[] kernelPtr, int kernelWidth, int kernelHeight)
        {
            // A kernel of a single pixel leaves the mask unchanged, so both passes are skipped.
            if (kernelHeight <= 1 && kernelWidth <= 1)
            {
                // The test joins both sides with AND, so a 1 x 5 or 5 x 1 kernel still runs both
                // passes. The mask is left as is only when neither side exceeds one.
                return;
            }

            //定义临时内存储存目标图像数据(避免在原内存上Dilate或Erode时因时空不一致造成的问题)
            gGpu.CopyOnDevice(maskPtr, maskClonePtr);
            // The snapshot goes in as the first argument and maskPtr as the second, so this pass
            // writes into maskPtr while the snapshot stays fixed for the whole launch.
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Erosion_Gpu(maskClonePtr, maskPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);

            // The snapshot is refreshed from the eroded mask. Without this copy the second kernel
            // would read the mask from before erosion.
            gGpu.CopyOnDevice(maskPtr, maskClonePtr);
            // Erosion followed by dilation with the same kernel is a morphological opening: specks
            // smaller than the kernel disappear, and larger regions keep roughly their extent.
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Dilate_Gpu(maskClonePtr, maskPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);
        }

        /// <summary>
        /// Works on the Z buffer held in mUshortZ_device_spi, with mUshortZClone_device_spi as its
        /// snapshot. meanSize, targetMaskValue and getMinValue pass through to QuarterMean_Gpu,
        /// where the sign of meanSize picks the mode.
        /// </summary>
        private static void QuarterMean_GpuHost(ushort[] ushortZPtr, byte[] maskPtr, int imageWidth, int imageHeight, int meanSize, byte targetMaskValue = 255, Boolean getMinValue = true)
        {
            // The snapshot must be taken before the launch, because the kernel overwrites the Z
            // buffer in place. Pixels the kernel skips keep the values copied here.
            gGpu.CopyOnDevice(mUshortZ_device_spi, mUshortZClone_device_spi);

            // The kernel takes getMinValue as a uint and compares it against 1 and 0, so the
            // Boolean is mapped onto those two values.
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).QuarterMean_Gpu(mUshortZ_device_spi, mUshortZClone_device_spi, maskPtr, imageWidth, imageHeight, meanSize, targetMaskValue, getMinValue == true ? 1 : 0);
        }

        /// <summary>
        /// Computes a masked box mean for each pixel. A meanSize of magnitude m gives a square
        /// window with offsets -m to m-1 on each axis, so 2m by 2m samples; m = 2 gives offsets
        /// -2..1 and 16 samples. A positive meanSize, or -1, writes the plain mean. A meanSize
        /// below -1 writes the mean of only the samples below the plain mean (getMinValue 1) or
        /// above it (getMinValue 0).
        /// </summary>
        [Cudafy]
        private static void QuarterMean_Gpu(GThread thread, ushort[] ushortZPtr, ushort[] ushortZClonePtr, byte[] maskPtr, int imageWidth, int imageHeight, int meanSize, byte targetMaskValue, uint getMinValue = 1)
        {
            // Only meanSize 0 meets both conditions. In that case nothing is written, and the Z
            // buffer stays equal to its clone.
            if (meanSize < 1 && meanSize > -1)
            {
                // Every thread returns here, so no pixel is touched.
                return;
            }

            // The window radius uses the magnitude; the sign only selects the mode, through
            // bKeepSolder.
            int meanSize0 = (int)GMath.Abs(meanSize);
            // The test is strictly less than -1, so meanSize -1 gives radius 1 in the plain-mean
            // mode, not the split mode.
            Boolean bKeepSolder = (meanSize < -1);

            // Global thread index, which is the first flat pixel index this thread handles.
            int x = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;

            // Despite its name, this is the thread count of the whole grid (threads per block
            // times blocks). Stepping by it visits each pixel exactly once, whatever the launch
            // size.
            int threadsPerBlock = thread.blockDim.x * thread.gridDim.x;

            // Pixels are stored row-major with imageWidth pixels per row, as the % and / below
            // rely on.
            int imageLength = imageWidth * imageHeight;

            while (x < imageLength)
            {
                // Column and row of the flat index; for example, x = 1030 with imageWidth 1000
                // gives column 30, row 1. Bounds are checked in 2D so that a window never wraps
                // onto the next or previous row.
                int xWidth = x % imageWidth;
                int xHeight = x / imageWidth;

                // Only pixels whose mask equals targetMaskValue and whose snapshot code is valid
                // are rewritten. Every other pixel keeps the value already in ushortZPtr.
                if ((targetMaskValue == maskPtr[x]) && (0 != ushortZClonePtr[x] && 65535 != ushortZClonePtr[x]))
                {
                    // The sum of qualifying window codes is kept in int, and count tallies them.
                    int zOffsetWithoutZero = 0;
                    int count = 0;

                    // Flat offset of the current window row relative to x. It starts at the top
                    // row and grows by one image width per row, so each sample sits at x +
                    // rowOffset + columnOffset.
                    int yOffset0 = -meanSize0 * imageWidth;
                    // Rows run from -meanSize0 up to meanSize0 - 1, the same half-open range as
                    // the columns.
                    int y = -meanSize0;

                    for (; y < meanSize0; y++)
                    {
                        for (int offsetX = -meanSize0; offsetX < meanSize0; offsetX++)
                        {
                            // Samples that would fall outside the image are skipped rather than
                            // clamped, so windows near an edge hold fewer samples.
                            if (xHeight + y < 0 || xHeight + y >= imageHeight || xWidth + offsetX < 0 || xWidth + offsetX >= imageWidth)
                            {
                                continue;
                            }

                            // Since the 2D test passed, this flat index lies inside the buffer and
                            // on the intended row.
                            int index = x + yOffset0 + offsetX;

                            // Neighbours are pooled by the same rule as the centre: same mask
                            // value and a valid code. The centre itself lies inside the window at
                            // offset (0,0), so it always counts and count is at least one here.
                            if (targetMaskValue == maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                            {
                                zOffsetWithoutZero += ushortZClonePtr[index];
                                count++;
                            }
                        }

                        yOffset0 += imageWidth;
                    }

                    //more nozero-neighbour
                    if (0 == count)
                    {
                    }
                    else
                    {
                        // Plain mode writes the truncated integer mean; for example, samples 100,
                        // 101 and 104 give 305 / 3 = 101.
                        if (!bKeepSolder)
                        {
                            ushortZPtr[x] = (ushort)(zOffsetWithoutZero / count);
                        }
                        else
                        {
                            ///bKeepSolder==true,shouldn't touch bondpad/circuit surface

                            int zOffsetWithoutZero2 = 0;
                            int count2 = 0;

                            // The plain mean becomes the split point for a second pass. For
                            // example, samples 100, 100, 200 and 200 give 150.
                            ushort avgZNeighborOffset = (ushort)(zOffsetWithoutZero / count);
                            // The window is walked again from the top row, with the same bounds
                            // and mask tests, now filtering against the split point.
                            yOffset0 = -meanSize0 * imageWidth;
                            y = -meanSize0;

                            for (; y < meanSize0; y++)
                            {
                                for (int offsetX = -meanSize0; offsetX < meanSize0; offsetX++)
                                {
                                    if (xHeight + y < 0 || xHeight + y >= imageHeight || xWidth + offsetX < 0 || xWidth + offsetX >= imageWidth)
                                    {
                                        continue;
                                    }

                                    int index = x + yOffset0 + offsetX;

                                    if (targetMaskValue == maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                    {
                                        // getMinValue 1 keeps samples strictly below the split and
                                        // 0 keeps those strictly above. With the example above,
                                        // these give 100 and 200. Any other value keeps none.
                                        if (1 == getMinValue)
                                        {
                                            if (ushortZClonePtr[index] < avgZNeighborOffset)
                                            {
                                                zOffsetWithoutZero2 += ushortZClonePtr[index];
                                                count2++;
                                            }
                                        }
                                        else if (0 == getMinValue)
                                        {
                                            if (ushortZClonePtr[index] > avgZNeighborOffset)
                                            {
                                                zOffsetWithoutZero2 += ushortZClonePtr[index];
                                                count2++;
                                            }
                                        }
                                    }
                                }

                                yOffset0 += imageWidth;
                            }

                            // Nothing is kept when every sample in the window is equal, or when
                            // getMinValue is neither 0 nor 1. In that case the plain mean is
                            // written.
                            if (0 == count2)
                            {
                                ushortZPtr[x] = avgZNeighborOffset;
                            }
                            else
                            {
                                // The truncated mean of the kept side lies below the split in min
                                // mode and above it in max mode.
                                ushortZPtr[x] = (ushort)(zOffsetWithoutZero2 / count2);
                            }
                        }
                    }
                }

                // Moves on to this thread's next pixel, one grid-width of threads further along.
                x += threadsPerBlock;
            }
        }

        /// <summary>
        /// Same snapshot-then-launch pattern as QuarterMean_GpuHost, on the same device fields. The
        /// uint counts are cast to int to match the kernel signature. maxSolderHeightThreshould is
        /// in the same length unit as z0 and zInc.
        /// </summary>
        private static void ProcessZOffset_GpuHost(ushort[] ushortZPtr, byte[] maskPtr, int imageWidth, int imageHeight, float z0, float zInc, float solderOffsetParam1, float solderOffsetParam2, uint offsetMode, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500, float maxSolderHeightThreshould = 0.200f, uint neighborModel = 0)
        {
            // The kernel reads only this snapshot. Pixels it skips keep the values copied here.
            gGpu.CopyOnDevice(mUshortZ_device_spi, mUshortZClone_device_spi);

            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).ProcessZOffset_Gpu(mUshortZ_device_spi, mUshortZClone_device_spi, maskPtr, imageWidth, imageHeight, z0, zInc, solderOffsetParam1, solderOffsetParam2, offsetMode,
                (int)minNeighborCount, (int)minMendNeighborCount, (int)neighborSize, maxSolderHeightThreshould, neighborModel);
        }

        /// <summary>
        /// For each mask-255 pixel, it writes that pixel's height above its surroundings, and sets
        /// every other pixel to the code for height zero. The reference level is the pixel's own
        /// code, or, if that code is invalid, the mean of valid mask-255 codes along its row and
        /// column. It then gathers valid codes outside the mask within the threshold band of that
        /// level, along eight directions. The difference is rescaled linearly (offsetMode 0) or by
        /// a power law (other modes).
        /// </summary>
        [Cudafy]
        private static void ProcessZOffset_Gpu(GThread thread, ushort[] ushortZPtr, ushort[] ushortZClonePtr, byte[] maskPtr, int imageWidth, int imageHeight, float z0, float zInc, float solderOffsetParam1, float solderOffsetParam2, uint offsetMode,
            Int32 minNeighborCount = 10, Int32 minMendNeighborCount = 5, Int32 neighborSize = 500, float maxSolderHeightThreshould = 0.200f, uint neighborModel = 0)
        {
            // As in QuarterMean_Gpu, this is a grid-stride loop over flat pixel indices, with a
            // stride of the grid's total thread count.
            int x = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;

            int threadsPerBlock = thread.blockDim.x * thread.gridDim.x;

            int imageLength = imageWidth * imageHeight;

            ///z0,zinc calc to ushort value

            ushort z0Ushort = (ushort)(-z0 / zInc);// calc value of z equals 0.0
            // z0Ushort above is the code for height zero; for example, z0 = -1.0 and zInc = 0.001
            // give 1000. In offsetMode 0, solderOffsetParam2 is an additive height converted to
            // codes (0.01 becomes 10), and solderOffsetParam1 is a plain gain.
            int zWithSolderOffset = (int)(solderOffsetParam2 / zInc);
            // In the other offsetModes, solderOffsetParam1 is instead the power-law scale
            // converted to codes (0.1 becomes 100), and solderOffsetParam2 is the exponent.
            int zWithSolderOffset2 = (int)(solderOffsetParam1 / zInc);

            // The acceptance band for background samples, in codes; the default 0.2 with zInc
            // 0.001 gives 200.
            ushort maxSolderHeightThreshouldValue = (ushort)(maxSolderHeightThreshould / zInc);

            // Each thread handles pixels x, x + stride, and so on, until it passes the last pixel.
            while (x < imageLength)
            {
                // Column and row for the 2D bounds tests below, which stop indices from wrapping
                // to adjacent rows.
                int xWidth = x % imageWidth;
                int xHeight = x / imageWidth;

                //solder neighbor cell
                if (255 == maskPtr[x])
                {
                    // sum_tmp and the counters are uint. count and count_x first serve the mend
                    // search, for the row and the column respectively.
                    uint sum_tmp = (uint)0;
                    uint count = (uint)0;
                    uint count_x = (uint)0;

                    // The reference level for this pixel, used to accept or reject background
                    // samples. A valid own code is used unchanged.
                    ushort neighborMean = ushortZClonePtr[x];

                    // Mend step: an invalid centre code is replaced by the mean of valid mask-255
                    // codes, found by walking outward along the row and then along the column.
                    if (ushortZClonePtr[x] == 0 || ushortZClonePtr[x] == 65535)
                    {
                        //find x-axis ref neighbor

                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            // Step n tests the pixel n to the right and n to the left. The walk
                            // ends after neighborSize - 1 steps or once count exceeds
                            // minMendNeighborCount.
                            int index = x + neighborCountX;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth))
                            {
                                if (255 == maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    sum_tmp += ushortZClonePtr[index];
                                    count++;
                                }
                            }

                            index = x - neighborCountX;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth))
                            {
                                if (255 == maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    sum_tmp += ushortZClonePtr[index];
                                    count++;
                                }
                            }

                            // The check follows both sides of a step, so count can end at
                            // minMendNeighborCount + 1 or + 2, for example 6 or 7 with the default
                            // 5.
                            if (count > minMendNeighborCount)
                            {
                                break;
                            }
                        }

                        // The column walk follows the same rule with its own counter, so each line
                        // stops independently while both feed one sum.
                        for (Int32 neighborCountY = 1; neighborCountY < neighborSize; neighborCountY++)
                        {
                            // Offset of n rows. x ± n * imageWidth stays in the same column, and
                            // the row test below keeps it inside the buffer.
                            int yOffset = imageWidth * neighborCountY;

                            int index = x + yOffset;

                            if ((xHeight + neighborCountY > 0) && (xHeight + neighborCountY < imageHeight))
                            {
                                if (255 == maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    sum_tmp += ushortZClonePtr[index];
                                    count_x++;
                                }
                            }

                            index = x - yOffset;

                            if ((xHeight - neighborCountY > 0) && (xHeight - neighborCountY < imageHeight))
                            {
                                if (255 == maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    sum_tmp += ushortZClonePtr[index];
                                    count_x++;
                                }
                            }

                            // The column walk stops on its own count, independent of how many
                            // samples the row walk found.
                            if (count_x > minMendNeighborCount)
                            {
                                break;
                            }
                        }

                        // Neither line has a valid mask-255 code, so the pixel is skipped.
                        // ushortZPtr keeps the 0 or 65535 copied into it by the host.
                        if (0 == (count_x + count))
                        {
                            //no good neighbor
                            x += threadsPerBlock;

                            continue;
                        }

                        // Pooled mean of both walks; for example, 3000 over 4 row samples and 2100
                        // over 3 column samples give 5100 / 7 = 728.
                        neighborMean = (ushort)(sum_tmp / (count_x + count));
                    }

                    // Reset for the background search; count from the mend walk is not read again.
                    sum_tmp = (uint)0;
                    count_x = (uint)0;

                    // The background search accepts valid codes outside the 255 mask that differ
                    // from neighborMean by at most maxSolderHeightThreshouldValue. A sample 250
                    // codes away is ignored under a 200-code band.
                    if (0 == neighborModel)
                    {
                        // neighborModel 0: at each distance n, the eight directions are tried in
                        // turn (right, left, down, up, down-right, up-left, up-right, down-left).
                        // The search stops as soon as more than minNeighborCount samples are
                        // accepted, so the nearest rings win regardless of direction.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int index = x + neighborCountX;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            // The stop is checked after every direction, so it can happen
                            // mid-ring. count_x then ends at exactly minNeighborCount + 1.
                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            index = x - neighborCountX;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            // Vertical and diagonal steps reuse n as the row distance, so each
                            // diagonal step moves n columns and n rows at once.
                            int yOffset = imageWidth * neighborCountX;

                            index = x + yOffset;

                            if ((xHeight + neighborCountX > 0) && (xHeight + neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            index = x - yOffset;

                            if ((xHeight - neighborCountX > 0) && (xHeight - neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            // Down-right diagonal; both the column test and the row test must
                            // hold.
                            index = x + neighborCountX + yOffset;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth) && (xHeight + neighborCountX > 0) && (xHeight + neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            index = x - neighborCountX - yOffset;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth) && (xHeight - neighborCountX > 0) && (xHeight - neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            index = x + neighborCountX - yOffset;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth) && (xHeight - neighborCountX > 0) && (xHeight - neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }

                            index = x - neighborCountX + yOffset;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth) && (xHeight + neighborCountX > 0) && (xHeight + neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_x++;
                                    }
                                }
                            }

                            if (count_x > minNeighborCount)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Other neighborModel values walk each of the eight directions separately.
                        // count_y counts one direction's accepted samples and count_x the total,
                        // so samples spread over every side instead of clustering on the nearest
                        // one.
                        uint count_y = 0;

                        // The per-direction stop count is a quarter of minNeighborCount, floored
                        // at one. Each direction stops once count_y exceeds it.
                        minNeighborCount /= 4;

                        minNeighborCount = (Int32)GMath.Max(1, minNeighborCount);
                        // Rightward walk along the row.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int index = x + neighborCountX;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        // count_y restarts for each direction, while count_x and sum_tmp keep
                        // accumulating.
                        count_y = (uint)0;
                        // Leftward walk along the row.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int index = x - neighborCountX;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        count_y = (uint)0;
                        // Downward walk along the column.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int yOffset = imageWidth * neighborCountX;

                            int index = x + yOffset;

                            if ((xHeight + neighborCountX > 0) && (xHeight + neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        count_y = (uint)0;
                        // Upward walk along the column.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int yOffset = imageWidth * neighborCountX;

                            int index = x - yOffset;

                            if ((xHeight - neighborCountX > 0) && (xHeight - neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        count_y = (uint)0;
                        // Down-right diagonal, n columns and n rows per step.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int yOffset = imageWidth * neighborCountX;

                            int index = x + neighborCountX + yOffset;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth) && (xHeight + neighborCountX > 0) && (xHeight + neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        count_y = (uint)0;
                        // Up-left diagonal.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int yOffset = imageWidth * neighborCountX;

                            int index = x - neighborCountX - yOffset;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth) && (xHeight - neighborCountX > 0) && (xHeight - neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        count_y = (uint)0;
                        // Up-right diagonal.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int yOffset = imageWidth * neighborCountX;

                            int index = x + neighborCountX - yOffset;

                            if ((xWidth + neighborCountX > 0) && (xWidth + neighborCountX < imageWidth) && (xHeight - neighborCountX > 0) && (xHeight - neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }

                        count_y = (uint)0;
                        // Down-left diagonal.
                        for (Int32 neighborCountX = 1; neighborCountX < neighborSize; neighborCountX++)
                        {
                            int yOffset = imageWidth * neighborCountX;

                            int index = x - neighborCountX + yOffset;

                            if ((xWidth - neighborCountX > 0) && (xWidth - neighborCountX < imageWidth) && (xHeight + neighborCountX > 0) && (xHeight + neighborCountX < imageHeight))
                            {
                                if (255 != maskPtr[index] && (0 != ushortZClonePtr[index] && 65535 != ushortZClonePtr[index]))
                                {
                                    if (GMath.Abs((Int32)ushortZClonePtr[index] - neighborMean) > maxSolderHeightThreshouldValue)
                                    {
                                    }
                                    else
                                    {
                                        sum_tmp += ushortZClonePtr[index];
                                        count_y++;
                                        count_x++;
                                    }
                                }
                            }

                            if (count_y > minNeighborCount)
                            {
                                break;
                            }
                        }
                    }

                    // No background sample was accepted. The result is the code for exactly the
                    // band height above zero, for example 1000 + 200 = 1200, and the offset
                    // rescaling below is not applied.
                    if (count_x == (uint)0)
                    {
                        ushortZPtr[x] = (ushort)(z0Ushort + maxSolderHeightThreshouldValue);

                        x += threadsPerBlock;
                        continue;
                    }

                    // Height above surroundings is neighborMean minus the background mean, added
                    // to z0Ushort and passed through GMath.Max with z0Ushort. For example,
                    // z0Ushort 1000, neighborMean 1500 and background mean 1400 give 1100, which
                    // is 100 codes above zero.
                    ushortZPtr[x] = (ushort)GMath.Max((float)z0Ushort, (ushort)(z0Ushort + neighborMean - (int)(sum_tmp / count_x)));
                    // With h as the code above z0Ushort, offsetMode 0 gives z0Ushort +
                    // solderOffsetParam1 * h + zWithSolderOffset; h 100, gain 1.1 and offset 10
                    // give 1120. Other modes give z0Ushort + s * (h / s)^solderOffsetParam2 with s
                    // = zWithSolderOffset2; s 100, h 25 and exponent 0.5 give 1050, and h equal to
                    // s stays unchanged.
                    ushortZPtr[x] = 0 == offsetMode ? (ushort)(z0Ushort + solderOffsetParam1 * (ushortZPtr[x] - z0Ushort) + zWithSolderOffset) : (ushort)(z0Ushort + zWithSolderOffset2 * GMath.Pow((float)(ushortZPtr[x] - z0Ushort) / zWithSolderOffset2, solderOffsetParam2));
                }
                else
                {
                    // Pixels outside the 255 mask are set to height zero whatever their original
                    // code, so only mask-255 pixels carry height in the output.
                    ushortZPtr[x] = z0Ushort;
                }

                x += threadsPerBlock;
            }
        }
    }
}
