/*
 * Host-side CPU routines that turn a frame's colour planes and 16-bit height (Z) values into a
 * byte mask, plus two Cudafy GPU kernels for HSV conversion and threshold tables. SPI_Cpu and
 * SPIChannel3_Cpu run the same chain. They build an initial mask from a 2D lookup table or from
 * per-channel thresholds, smooth it with closing, opening and dilation using circular kernels, and
 * filter it by local Z means around pixels of value 0. ProcessZOffset_Cpu then reclassifies each
 * pixel by its height against a neighbourhood reference, and a final Z-mean filter runs on pixels
 * of value 255. Temporary buffers come from Marshal.AllocHGlobal and are freed before each method
 * returns. The per-pixel passes split rows across Parallel.For.
 */
using System;
using System.Linq;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using System.Runtime.InteropServices;

namespace BraveTro
{
    /// <summary>
    /// Host Function
    /// </summary>
    public partial class Process
    {
        #region CPU function
        /// <summary>
        /// Builds one temporary mask per colour plane by passing it through a 256-entry table made
        /// from that plane's min and max bytes, then combines the three masks with bitwise AND.
        /// minThresholdArray and maxThresholdArray must each hold at least three bytes, element k
        /// belonging to plane k. With 0/255 masks, a pixel ends up 255 only when every plane passes
        /// its band.
        /// </summary>
        public static unsafe void Threshold3Channel_Cpu(byte* data1Ptr, byte* data2Ptr, byte* data3Ptr, int imageWidth, int imageHeight, byte* maskPtr, byte* minThresholdArray, byte* maxThresholdArray)
        {
            // Pixel count of one plane; each temporary mask is this many bytes, one byte per
            // pixel.
            int imageSize = imageWidth * imageHeight;

            //Channel 1
            byte* tablePtr1 = (byte*)Marshal.AllocHGlobal(256);
            // Each table is freed as soon as its plane has been thresholded, so at most one table
            // is live at a time.
            GenThresholdTable_Cpu(tablePtr1, *minThresholdArray, *maxThresholdArray);

            byte* mask1 = (byte*)Marshal.AllocHGlobal(imageSize);
            Threshold_Cpu(data1Ptr, imageWidth, imageHeight, tablePtr1, mask1);
            Marshal.FreeHGlobal((IntPtr)tablePtr1);

            //Channel 2
            byte* tablePtr2 = (byte*)Marshal.AllocHGlobal(256);
            // The second and third planes use the next entries of the same min and max arrays.
            GenThresholdTable_Cpu(tablePtr2, *(minThresholdArray + 1), *(maxThresholdArray + 1));

            byte* mask2 = (byte*)Marshal.AllocHGlobal(imageSize);
            Threshold_Cpu(data2Ptr, imageWidth, imageHeight, tablePtr2, mask2);
            Marshal.FreeHGlobal((IntPtr)tablePtr2);

            //Channel 3
            byte* tablePtr3 = (byte*)Marshal.AllocHGlobal(256);
            GenThresholdTable_Cpu(tablePtr3, *(minThresholdArray + 2), *(maxThresholdArray + 2));

            byte* mask3 = (byte*)Marshal.AllocHGlobal(imageSize);
            Threshold_Cpu(data3Ptr, imageWidth, imageHeight, tablePtr3, mask3);
            Marshal.FreeHGlobal((IntPtr)tablePtr3);

            //Combine Masks
            System.Threading.Tasks.Parallel.For(0, imageHeight, y =>
                {
                    // Rows are independent, so each Parallel.For iteration writes only its own row
                    // of maskPtr and needs no locking.
                    int offset = y * imageWidth;
                    int i = offset;
                    for (int x = 0; x < imageWidth; x++, ++i) { maskPtr[i] = (byte)((mask1[i] & mask2[i]) & mask3[i]); }
                });

            // All three per-channel masks stay alive until the combine step finishes, because it
            // reads all of them.
            Marshal.FreeHGlobal((IntPtr)mask1);
            Marshal.FreeHGlobal((IntPtr)mask2);
            Marshal.FreeHGlobal((IntPtr)mask3);
        }

        /// <summary>
        /// Implement two variable histogram by simple lookup table
        /// </summary>
        private static unsafe void Hist2DSegment_Cpu(byte* channel1Ptr, byte* channel2Ptr, int imageWidth, int imageHeight, byte* hist2dPtr, byte* maskPtr)
        {
            // hist2dPtr is read as a 256 x 256 table indexed by the pair of channel bytes, so it
            // must hold 65536 bytes. For example, channel1 = 3 and channel2 = 10 reads entry
            // 3*256+10 = 778.
            System.Threading.Tasks.Parallel.For(0, imageHeight, y =>
                {
                    int offset, i;
                    offset = y * imageWidth;
                    i = offset;
                    for (int x = 0; x < imageWidth; x++, ++i)
                    {
                        maskPtr[i] = hist2dPtr[channel1Ptr[i] * 256 + channel2Ptr[i]];
                    }
                });
        }

        /// <summary>
        /// Fills a kernelWidth x kernelHeight grid with 255 inside a circle and 0 outside. The
        /// centre sits at ((w-1)/2, (h-1)/2). For a 5 x 5 grid with radius 2, the centre is (2,2).
        /// Corner (0,0) has squared distance 8, which exceeds 4, so it gets 0. Cell (0,2) has
        /// squared distance exactly 4, so it gets 255.
        /// </summary>
        public static unsafe void GenCircleKernel_Cpu(byte* kernelPtr, int kernelWidth, int kernelHeight, float radius)
        {
            float centerX = (kernelWidth - 1) / 2.0f, centerY = (kernelHeight - 1) / 2.0f, radius2 = radius * radius;
            System.Threading.Tasks.Parallel.For(0, kernelHeight, y =>
                {
                    int offset, i;
                    offset = y * kernelWidth;
                    i = offset;
                    for (int x = 0; x < kernelWidth; x++)
                    {
                        float diffX = x - centerX;
                        float diffY = y - centerY;
                        float dist2 = diffX * diffX + diffY * diffY;
                        // The row start offset is computed once per row, and i simply advances
                        // across the row.
                        kernelPtr[i++] = dist2 <= radius2 ? (byte)255 : (byte)0;
                    }
                });
        }

        /// <summary>
        /// Pixels that are already 255 are skipped and their destination cell is not written. The
        /// caller must preload maskDstPtr with the source mask, which Closing_Cpu and Opening_Cpu
        /// do by copying first. A kernel of width and height 1 or less leaves the destination
        /// untouched.
        /// </summary>
        public static unsafe void Dilate_Cpu(byte* maskPtr, byte* maskDstPtr, int maskWidth, int maskHeight, byte* kernelPtr, int kernelWidth, int kernelHeight)
        {
            // Returns early only when both dimensions are 1 or less. A 1 x 5 kernel still runs.
            if (kernelHeight <= 1 && kernelWidth <= 1)
                return;
            // Integer half-size of the window. For a 5-wide kernel, (5-1)/2 = 2, so the window
            // spans curX-2..curX+2, clipped at the image edges.
            int kernelCenterX = (kernelWidth - 1) / 2, kernelCenterY = (kernelHeight - 1) / 2;
            //dilate for valid value
            System.Threading.Tasks.Parallel.For(0, maskHeight, curY =>
                {
                    int startX, endX, startY, endY;
                    startY = Math.Max(0, curY - kernelCenterY);
                    endY = Math.Min(maskHeight - 1, curY + kernelCenterY);
                    startX = 0;
                    for (int curX = 0; curX < maskWidth; ++curX)
                    {
                        startX = Math.Max(0, curX - kernelCenterX);
                        endX = Math.Min(maskWidth - 1, curX + kernelCenterX);

                        int i;
                        byte localMask;
                        int offset = curY * maskWidth + curX;
                        // Offset of the clipped window's bottom-right cell. For width 10 and
                        // half-size 2, pixel (x=3, y=4) sits at offset 43, its window ends at
                        // (5,6), giving 65.
                        int lastMaskPtrOffset = endY * maskWidth + endX;
                        if (*(maskPtr + offset) == 255) continue;
                        // Scans every byte in row-major order from the pixel's own offset through
                        // the window's last offset. The first 255 found makes the result 255. For
                        // the example above, that covers bytes 43..65.
                        for (localMask = 0, i = offset; i <= lastMaskPtrOffset; ++i)
                        {
                            if (*(maskPtr + i) == 255)
                            {
                                localMask = 255;
                                break;
                            }
                        }
                        *(maskDstPtr + offset) = localMask;
                    }
                });
        }

        /// <summary>
        /// Mirror of Dilate_Cpu. Pixels already 0 are skipped, and their destination is left as
        /// preloaded. Any other pixel becomes 0 if a 0 appears from its own offset through its
        /// window's last offset, and 255 otherwise. kernelPtr only sets the window size through its
        /// dimensions.
        /// </summary>
        public static unsafe void Erosion_Cpu(byte* maskPtr, byte* maskDstPtr, int maskWidth, int maskHeight, byte* kernelPtr, int kernelWidth, int kernelHeight)
        {
            if (kernelHeight <= 1 && kernelWidth <= 1)
                return;
            int kernelCenterX = (kernelWidth - 1) / 2, kernelCenterY = (kernelHeight - 1) / 2;
            //erosion for valid value
            System.Threading.Tasks.Parallel.For(0, maskHeight, curY =>
                {
                    int startX, endX, startY, endY;
                    startY = Math.Max(0, curY - kernelCenterY);
                    endY = Math.Min(maskHeight - 1, curY + kernelCenterY);
                    startX = 0;
                    for (int curX = 0; curX < maskWidth; ++curX)
                    {
                        startX = Math.Max(0, curX - kernelCenterX);
                        endX = Math.Min(maskWidth - 1, curX + kernelCenterX);

                        int i;
                        byte localMask;
                        int offset = curY * maskWidth + curX;
                        int lastMaskPtrOffset = endY * maskWidth + endX;
                        if (*(maskPtr + offset) == 0) continue;
                        // Starts from 255 and drops to 0 on the first zero byte found in the
                        // forward scan.
                        for (localMask = 255, i = offset; i <= lastMaskPtrOffset; ++i)
                        {
                            if (*(maskPtr + i) == 0)
                            {
                                localMask = 0;
                                break;
                            }
                        }
                        *(maskDstPtr + offset) = localMask;
                    }
                });
        }

        /// <summary>
        /// Dilates then erodes. The scratch copy is preloaded with the source, so cells Dilate_Cpu
        /// skips keep their source value. The dilated copy is then copied into the destination so
        /// cells skipped by Erosion_Cpu also hold a defined value.
        /// </summary>
        public static unsafe void Closing_Cpu(byte* maskPtr, byte* maskDstPtr, int maskWidth, int maskHeight, byte* kernelPtr, int kernelWidth, int kernelHeight)
        {
            // On a trivial kernel nothing is written to maskDstPtr. The SPI callers rely on having
            // copied the mask into the destination beforehand.
            if (kernelWidth <= 1 && kernelHeight <= 1)
                return;
            int imageSize = maskWidth * maskHeight;
            byte* maskCopyPtr = (byte*)Marshal.AllocHGlobal(imageSize);
            Utils.CopyMemory((IntPtr)maskCopyPtr, (IntPtr)maskPtr, (uint)imageSize);
            Dilate_Cpu(maskPtr, maskCopyPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);
            // Must come before Erosion_Cpu: erosion leaves 0-valued cells unwritten, and they must
            // already hold the dilated result.
            Utils.CopyMemory((IntPtr)maskDstPtr, (IntPtr)maskCopyPtr, (uint)imageSize);
            Erosion_Cpu(maskCopyPtr, maskDstPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);
            Marshal.FreeHGlobal((IntPtr)maskCopyPtr);
        }

        /// <summary>
        /// Same structure as Closing_Cpu with the order reversed: erosion into a preloaded scratch
        /// copy, a copy to the destination, then dilation from the scratch into the destination.
        /// </summary>
        public static unsafe void Opening_Cpu(byte* maskPtr, byte* maskDstPtr, int maskWidth, int maskHeight, byte* kernelPtr, int kernelWidth, int kernelHeight)
        {
            if (kernelWidth <= 1 && kernelHeight <= 1)
                return;
            int imageSize = maskWidth * maskHeight;
            byte* maskCopyPtr = (byte*)Marshal.AllocHGlobal(imageSize);
            Utils.CopyMemory((IntPtr)maskCopyPtr, (IntPtr)maskPtr, (uint)imageSize);
            Erosion_Cpu(maskPtr, maskCopyPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);
            Utils.CopyMemory((IntPtr)maskDstPtr, (IntPtr)maskCopyPtr, (uint)imageSize);
            Dilate_Cpu(maskCopyPtr, maskDstPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);
            Marshal.FreeHGlobal((IntPtr)maskCopyPtr);
        }

        /// <summary>
        /// Filters mask pixels equal to targetMaskValue by comparing their Z values with a mean of
        /// nearby Z values. A pixel is flipped to 255 - targetMaskValue when too few samples fall
        /// on the expected side of that mean. Z samples come from a private copy taken at entry,
        /// while the mask is updated in place. meanSize both sets the window half-width (its
        /// absolute value) and chooses the algorithm.
        /// </summary>
        private static unsafe void QuarterMean_Cpu(ushort* ushortZPtr, byte* maskPtr, int imageWidth, int imageHeight, int meanSize, byte targetMaskValue, bool getMinValue = true)
        {
            // Only meanSize 0 returns here. Values of -1 and 1 both use a half-width of 1 with the
            // window-border branch.
            if (meanSize < 1 && meanSize > -1)
                return;
            int absMeanSize = Math.Abs(meanSize);
            // Sizes below -1 use the diagonal-corner branch; everything else uses the
            // window-border branch.
            bool calculateQuarterMean = meanSize < -1;

            // Byte count of the Z buffer, two bytes per ushort sample.
            int imageSize = imageWidth * imageHeight * 2;
            ushort* ushortZClonePtr = (ushort*)Marshal.AllocHGlobal(imageSize);
            Utils.CopyMemory((IntPtr)ushortZClonePtr, (IntPtr)ushortZPtr, (uint)imageSize);
            System.Threading.Tasks.Parallel.For(0, imageHeight, curY =>
                {
                    int startX, endX, startY, endY;
                    startY = Math.Max(0, curY - absMeanSize);
                    endY = Math.Min(imageHeight - 1, curY + absMeanSize);
                    startX = 0;
                    for (int curX = 0; curX < imageWidth; ++curX)
                    {
                        startX = Math.Max(0, curX - absMeanSize);
                        endX = Math.Min(imageWidth - 1, curX + absMeanSize);
                        int widthInRange = endX - startX + 1, offset = curY * imageWidth + curX;

                        // Pixels whose mask differs from targetMaskValue are never examined or
                        // changed.
                        if (*(maskPtr + offset) != targetMaskValue)
                            continue;
                        if (calculateQuarterMean)
                        {
                            // Two quotas derived from the half-width. For absMeanSize 3:
                            // (int)(1.5+0.5) = 2 corners are required to proceed, and the diagonal
                            // check flips the pixel when fewer than 6-2 = 4 votes remain.
                            int lenQuarterWidth_Up = (int)(absMeanSize * 0.5f + 0.5f), lenLargerQuarterWidth_Down = absMeanSize * 2 - lenQuarterWidth_Up;
                            int leftTopDiagOffset = (curY - absMeanSize) * imageWidth + (curX - absMeanSize), leftDownDiagOffset = (endY + 1) * imageWidth + (curX - absMeanSize);
                            int rightTopDiagOffset = (curY - absMeanSize) * imageWidth + (endX + 1), rightDownDiagOffset = (endY + 1) * imageWidth + (endX + 1);

                            //Need to retrieve value of diagonal points
                            int pLeftTop, pRightTop, pLeftDown, pRightDown;
                            pLeftTop = (curY - absMeanSize) * imageWidth + curX;
                            pRightTop = curY * imageWidth + (endX + 1);
                            pLeftDown = endY * imageWidth + (curX - absMeanSize);
                            pRightDown = (curY + 1) * imageWidth + endX;
                            ushort[] d1Value = new ushort[4], d2Value = new ushort[4];
                            // Each of the four corner samples is taken from the Z copy only when
                            // its row and column tests pass and the related mask cell equals the
                            // target. Otherwise it counts as 0 and is ignored below.
                            d1Value[0] = (curY - absMeanSize) >= 0 && (curX - absMeanSize) >= 0 && *(maskPtr + pLeftTop) == targetMaskValue ? *(ushortZClonePtr + leftTopDiagOffset) : default(ushort);
                            d1Value[1] = (curY - absMeanSize) >= 0 && (curX + absMeanSize) < imageWidth && *(maskPtr + pRightTop) == targetMaskValue ? *(ushortZClonePtr + rightTopDiagOffset) : default(ushort);
                            d1Value[2] = (endY + 1) < imageHeight && (curX - absMeanSize) >= 0 && *(maskPtr + pLeftDown) == targetMaskValue ? *(ushortZClonePtr + leftDownDiagOffset) : default(ushort);
                            d1Value[3] = (endY + 1) < imageHeight && (curX + absMeanSize) < imageWidth && (*(maskPtr + pRightDown) == targetMaskValue) ? *(ushortZClonePtr + rightDownDiagOffset) : default(ushort);

                            //Condition difference of d1
                            int diffD1Count = 0, accumDiagValue = 0;
                            if (d1Value[0] > 0) { accumDiagValue += d1Value[0]; ++diffD1Count; }
                            if (d1Value[1] > 0) { accumDiagValue += d1Value[1]; ++diffD1Count; }
                            if (d1Value[2] > 0) { accumDiagValue += d1Value[2]; ++diffD1Count; }
                            if (d1Value[3] > 0) { accumDiagValue += d1Value[3]; ++diffD1Count; }
                            // A pixel with too few usable corners is left unchanged.
                            if (diffD1Count < lenQuarterWidth_Up) continue;

                            int diagOffsetStart = startY * imageWidth + curX;
                            int lastCalculateOffset = endY * imageWidth + endX;
                            // Integer mean of the usable corner Z values.
                            ushort localMean = (ushort)(accumDiagValue / diffD1Count);
                            // Walks down the main diagonal one row and one column per step (stride
                            // imageWidth+1), from the window's top row to its bottom-right offset.
                            // Each step reads the live Z buffer.
                            for (int i = diagOffsetStart; i <= lastCalculateOffset; i += (imageWidth + 1))
                            {
                                // Each target pixel on the diagonal that lies below the mean
                                // (getMinValue) or above it (otherwise) removes one vote from the
                                // corner count.
                                bool isPixelZValid = *(maskPtr + i) == targetMaskValue;
                                if (getMinValue)
                                { if (isPixelZValid && *(ushortZPtr + i) < localMean) --diffD1Count; }
                                else
                                { if (isPixelZValid && *(ushortZPtr + i) > localMean) --diffD1Count; }
                            }
                            if (diffD1Count < lenLargerQuarterWidth_Down)
                                *(maskPtr + offset) = (byte)(255 - targetMaskValue);
                            continue;
                        }

                        //Condition difference of d1
                        int d1Count = 0, accumD1Value = 0;
                        {
                            // Sums copied Z values of target pixels along the window's top and
                            // bottom rows, column by column across the clipped width. The loop
                            // always runs widthInRange times, so d1Count ends equal to it.
                            int startOffsetX = startX, step = 1, normalStepY = startY * imageWidth, lastStepY = endY * imageWidth;
                            for (int i = startOffsetX; d1Count < widthInRange; i += step, ++d1Count)
                            {
                                int y1 = normalStepY + i, y2 = lastStepY + i;
                                byte y1Value = *(maskPtr + y1), y2Value = *(maskPtr + y2);
                                if (y1Value == targetMaskValue) accumD1Value += *(ushortZClonePtr + y1);
                                if (y2Value == targetMaskValue) accumD1Value += *(ushortZClonePtr + y2);
                            }
                        }
                        if (d1Count <= 0 || d1Count != widthInRange) continue;

                        //Condition difference of d2
                        int d2Count = 0, accumD2Value = 0, d2OffsetRangeLength = endY - (curY + 1) + 1;
                        // With the pixel on the last row of the window there are no rows below it,
                        // and the side sampling is skipped.
                        if (d2OffsetRangeLength != 0)
                        {
                            // Starts from the window's top row when it is inside the image,
                            // otherwise from one row above the window's last row.
                            int startOffsetY = curY - absMeanSize >= 0 ? curY - absMeanSize : curY + absMeanSize - 1;
                            for (int i = startOffsetY + 1; d2Count < d2OffsetRangeLength; ++i, ++d2Count)
                            {
                                // Each step samples the window's left and right columns on row i,
                                // plus two cells addressed from imageHeight - d2Count - 1, adding
                                // copied Z values for those cells whose mask matches the target.
                                int mulX1 = i * imageWidth, mulX2 = imageHeight - d2Count - 1;
                                int x1 = startX + mulX1, x2 = endX + mulX1, x3 = mulX2 + startX, x4 = mulX2 + endX;
                                byte x1Value = *(maskPtr + x1), x2Value = *(maskPtr + x2), x3Value = *(maskPtr + x3), x4Value = *(maskPtr + x4);
                                if (x1Value == targetMaskValue) accumD2Value += *(ushortZClonePtr + x1);
                                if (x2Value == targetMaskValue) accumD2Value += *(ushortZClonePtr + x2);
                                if (x3Value == targetMaskValue) accumD2Value += *(ushortZClonePtr + x3);
                                if (x4Value == targetMaskValue) accumD2Value += *(ushortZClonePtr + x4);
                            }
                        }
                        if (d2Count < 0) continue;
                        {
                            // The mean divides by the sample slots plus one, and the total acts as
                            // a vote count. It loses one vote when the pixel's own Z is above the
                            // mean (getMinValue) or below it (otherwise).
                            int accumValuePos = accumD1Value + accumD2Value, countPos = d1Count + d2Count + 1;
                            ushort localMean = (ushort)(accumValuePos / countPos);
                            byte pixelZValue = *(maskPtr + offset);
                            if (pixelZValue == targetMaskValue)
                            {
                                if (getMinValue)
                                {
                                    if (*(ushortZPtr + offset) > localMean) --countPos;
                                }
                                else
                                {
                                    if (*(ushortZPtr + offset) < localMean) --countPos;
                                }
                            }
                            // The flip threshold is half the border width rounded up. For d1Count
                            // 7 that gives (7+1)>>1 = 4.
                            if (countPos < ((d1Count + 1) >> 1))
                                *(maskPtr + offset) = (byte)(255 - targetMaskValue);
                        }
                    }
                });
            Marshal.FreeHGlobal((IntPtr)ushortZClonePtr);
        }

        /// <summary>
        /// Full pipeline from frame data to a final mask. It splits the frame with GetDataPtr and
        /// segments two colour planes with the 2D table histMap. It then cleans the mask with
        /// closing, opening and dilation, filters the 0 pixels by local Z means, reclassifies
        /// pixels by height in ProcessZOffset_Cpu, and finally filters the 255 pixels. The
        /// resulting mask is freed at the end.
        /// </summary>
        private static unsafe void SPI_Cpu(HeadPackStructType frameInfo, byte* dataPtr, byte* histMap, float op1CloseKernelSize, float op2OpenKernelSize, float op3DilateKernelSize, float solderOffsetParam1, float solderOffsetParam2, uint offsetMode, int boardFilterSize = -10, int solderFilterSize = -3, uint hist2DChannelIndex1 = 0, uint hist2DChannelIndex2 = 2, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500)
        {
            //Initial Parameters
            ushort* inputZPtr = null;
            byte* normalImagePtr = null, rgbPtr = null;
            // GetDataPtr sets the Z, normal-image and colour pointers by reference from the frame
            // header and raw data.
            GetDataPtr(frameInfo, dataPtr, ref inputZPtr, ref normalImagePtr, ref rgbPtr);
            int xpixres = frameInfo.DataInfo.XPixResolution, ypixres = frameInfo.DataInfo.YPixResolution;
            int imageSize = xpixres * ypixres;

            //Mask ZValue
            byte* maskPtr = (byte*)Marshal.AllocHGlobal(imageSize);
            // Colour planes are stored back to back, imageSize bytes each, so a channel index
            // times imageSize selects a plane. The defaults 0 and 2 pick the first and third
            // planes.
            Hist2DSegment_Cpu((byte*)(rgbPtr + hist2DChannelIndex1 * imageSize), (byte*)(rgbPtr + hist2DChannelIndex2 * imageSize), xpixres, ypixres, histMap, maskPtr);

            //Morpliologic Closing Operation
            int op1KernelWidth = (int)op1CloseKernelSize * 2 + 1, op1KernelHeight = op1KernelWidth;
            // The cast applies before doubling, so a size of 2.7 gives width (2*2)+1 = 5, while
            // the circle radius stays 2.7. Sizes below 1 give width 1, and that step then leaves
            // the mask unchanged.
            byte* op1KernelPtr = (byte*)Marshal.AllocHGlobal(op1KernelWidth * op1KernelHeight);
            GenCircleKernel_Cpu(op1KernelPtr, op1KernelWidth, op1KernelHeight, op1CloseKernelSize);
            byte* maskBlockPtr = (byte*)Marshal.AllocHGlobal(imageSize);
            // The morphology routines read one buffer and write another that must already hold the
            // source, so the current mask is copied to the block buffer before every operation and
            // maskPtr serves as the preloaded destination.
            Utils.CopyMemory((IntPtr)maskBlockPtr, (IntPtr)maskPtr, (uint)imageSize);
            Closing_Cpu(maskBlockPtr, maskPtr, xpixres, ypixres, op1KernelPtr, op1KernelWidth, op1KernelHeight);
            Marshal.FreeHGlobal((IntPtr)op1KernelPtr);

            //Morpliologic Opening Operation
            int op2KernelWidth = (int)op2OpenKernelSize * 2 + 1, op2KernelHeight = op2KernelWidth;
            byte* op2KernelPtr = (byte*)Marshal.AllocHGlobal(op2KernelWidth * op2KernelHeight);
            GenCircleKernel_Cpu(op2KernelPtr, op2KernelWidth, op2KernelHeight, op2OpenKernelSize);
            Utils.CopyMemory((IntPtr)maskBlockPtr, (IntPtr)maskPtr, (uint)imageSize);
            Opening_Cpu(maskBlockPtr, maskPtr, xpixres, ypixres, op2KernelPtr, op2KernelWidth, op2KernelHeight);
            Marshal.FreeHGlobal((IntPtr)op2KernelPtr);

            //Morpliologic Dilate Operation
            int op3KernelWidth = (int)op3DilateKernelSize * 2 + 1, op3KernelHeight = op3KernelWidth;
            byte* op3KernelPtr = (byte*)Marshal.AllocHGlobal(op3KernelWidth * op3KernelHeight);
            GenCircleKernel_Cpu(op3KernelPtr, op3KernelWidth, op3KernelHeight, op3DilateKernelSize);
            Utils.CopyMemory((IntPtr)maskBlockPtr, (IntPtr)maskPtr, (uint)imageSize);
            Dilate_Cpu(maskBlockPtr, maskPtr, xpixres, ypixres, op3KernelPtr, op3KernelWidth, op3KernelHeight);
            Marshal.FreeHGlobal((IntPtr)op3KernelPtr);
            Marshal.FreeHGlobal((IntPtr)maskBlockPtr);

            //Quarter Mean Process
            QuarterMean_Cpu(inputZPtr, maskPtr, xpixres, ypixres, boardFilterSize, 0);

            //BypassZOffset
            ProcessZOffset_Cpu(inputZPtr, maskPtr, xpixres, ypixres, frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos, frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement, solderOffsetParam1, solderOffsetParam2, offsetMode,
                minNeighborCount, minMendNeighborCount, neighborSize, 0.2f);
            // Second filter pass targets pixels set to 255 by the height step. The largest-value
            // sense (getMinValue false) is used, and the default size -3 selects the
            // diagonal-corner branch.
            QuarterMean_Cpu(inputZPtr, maskPtr, xpixres, ypixres, solderFilterSize, (byte)255, false);
            Marshal.FreeHGlobal((IntPtr)maskPtr);
        }

        /// <summary>
        /// Reclassifies every pixel with nonzero Z to 0 or 255 by comparing its Z with a reference
        /// height (the gap). Pixels whose Z is 0 keep their mask value. All height parameters are
        /// converted from physical units into Z steps by dividing by zInc.
        /// </summary>
        private static unsafe void ProcessZOffset_Cpu(ushort* ushortZPtr, byte* maskPtr, int imageWidth, int imageHeight,
            float z0, float zInc, float solderOffsetParam1, float solderOffsetParam2,
            uint offsetMode, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500,
            float maxSolderHeightThreshould = 0.2f, uint neighborModel = 0)
        {
            int imageSize = imageWidth * imageHeight * 2;
            ushort* ushortZClonePtr = (ushort*)Marshal.AllocHGlobal(imageSize);
            Utils.CopyMemory((IntPtr)ushortZClonePtr, (IntPtr)ushortZPtr, (uint)imageSize);
            // Z step count corresponding to zero height. For example, z0 = -5 and zInc = 0.01 give
            // 500. This is the default reference when too few neighbours are found.
            ushort ushortZ0 = (ushort)(-z0 / zInc);
            int ushortSolderOffsetParam2 = (int)(solderOffsetParam2 / zInc), ushortTarget = (int)(solderOffsetParam1 / zInc);
            // The height limit in Z steps; 0.2 with zInc 0.01 gives 20.
            ushort diffUshortZThresh = (ushort)(maxSolderHeightThreshould / zInc);

            System.Threading.Tasks.Parallel.For(0, imageHeight, curY =>
            {
                // Neighbourhood half-size shrinks as neighborSize grows. A 640 x 480 image with
                // neighborSize 500 gives 307200/500 = 614, and it is never below 1.
                int neighborMaskSize = (int)Math.Max((imageWidth * imageHeight) / neighborSize, 1);
                int startX, endX, startY, endY;
                startY = Math.Max(0, curY - neighborMaskSize);
                endY = Math.Min(imageHeight - 1, curY + neighborMaskSize);
                startX = 0;
                for (int curX = 0; curX < imageWidth; ++curX)
                {
                    startX = Math.Max(0, curX - neighborMaskSize);
                    endX = Math.Min(imageWidth - 1, curX + neighborMaskSize);
                    int neighborWidth = imageWidth, offset = curY * imageWidth + curX;

                    //Initially Set ushortGap based on Z0Pos and Z Interval
                    ushort ushortZValue = *(ushortZPtr + offset);
                    // A zero Z value marks a pixel with no measurement. The gap is still computed
                    // for it, but its mask is not touched.
                    bool pixelInVaildZ = ushortZValue == 0;
                    float ZValue = ushortZValue * zInc;

                    ushort ushortGap = (ushort)ushortZ0;
                    int ushortNeighborMeanZValue = 0, minNeighborMenderThreshold = (int)minMendNeighborCount;

                    {
                        //Initialization
                        UInt32 neighborCount = 0, accumAdjPixels;
                        bool notFixed = true;
                        int i;
                        uint start_id, end_id;
                        {
                            //Scan End of the Scan Line
                            start_id = (uint)(offset + neighborModel);
                            end_id = (uint)(endY * neighborWidth + endX);

                            //Accumulate Valid Z
                            for (i = (int)start_id; i <= end_id;)
                            {
                                // Only cells whose mask is neither 0 nor 255 contribute to the
                                // neighbour mean.
                                if (!(*(maskPtr + i) == 255 || *(maskPtr + i) == 0))
                                {
                                    ushortNeighborMeanZValue += *(ushortZPtr + i);
                                    ++neighborCount;
                                    if (neighborCount >= minNeighborCount)
                                    { notFixed = false; break; }
                                }
                                // Every second byte offset is visited. neighborModel shifts the
                                // forward scan's starting offset by one and so changes which
                                // offsets are visited.
                                i += 2;
                            }

                            // When the forward scan reaches minNeighborCount samples, their mean
                            // becomes the gap.
                            if (notFixed == false) ushortGap = (ushort)(ushortNeighborMeanZValue / neighborCount);
                            else
                            {
                                //Try Scan Start of the Scan Line
                                start_id = (uint)(startY * neighborWidth + startX + neighborModel);
                                // The backward scan runs from the window's top-left offset up to
                                // the pixel. It keeps the sum and count already gathered, so
                                // samples from both scans are averaged together.
                                end_id = (uint)(offset);
                                for (i = (int)start_id; i <= end_id;)
                                {
                                    if (!(*(maskPtr + i) == 255 || *(maskPtr + i) == 0))
                                    {
                                        ushortNeighborMeanZValue += *(ushortZPtr + i);
                                        ++neighborCount;
                                        if (neighborCount >= minNeighborCount) { break; }
                                    }
                                    i += 2;
                                }
                                // If both scans together still fall short of minNeighborCount, the
                                // gap stays at the zero-height value.
                                if (neighborCount >= minNeighborCount) ushortGap = (ushort)(ushortNeighborMeanZValue / neighborCount);
                            }
                        }
                    }

                    {
                        if (pixelInVaildZ) continue;
                    }

                    {
                        //Handle with Normal Situation
                        switch (offsetMode)
                        {
                            case 0:
                                {
                                    ushort diffUshortZValue;
                                    // Mode 0: the absolute distance from the gap must lie between
                                    // solderOffsetParam2 and the height limit. When it does, the
                                    // pixel is 255 only if distance minus target, cast to ushort,
                                    // reaches param2 minus target. The cast wraps to a large value
                                    // when the distance is below the target.
                                    if ((((diffUshortZValue = (ushortZValue < ushortGap ? (ushort)(ushortGap - ushortZValue) : (ushort)(ushortZValue - ushortGap)))
                                            <= diffUshortZThresh)) && (diffUshortZValue >= ushortSolderOffsetParam2))
                                    {
                                        *(maskPtr + offset) = (byte)(((ushort)(diffUshortZValue - ushortTarget) >= ushortSolderOffsetParam2 - ushortTarget) ? 255 : 0);
                                        continue;
                                    }
                                    else
                                    {
                                        // Outside the band, a pixel still becomes 255 when its
                                        // distance is below the limit or below param2, and 0
                                        // otherwise.
                                        if (diffUshortZValue < diffUshortZThresh || diffUshortZValue < ushortSolderOffsetParam2)
                                        { *(maskPtr + offset) = (byte)255; continue; }
                                        *(maskPtr + offset) = (byte)0; continue;
                                    }
                                }
                            // Modes 1 and 2 zero one of the converted parameters and then share
                            // the band test below. Any other mode clears the pixel.
                            case 1: ushortSolderOffsetParam2 = 0; break;
                            case 2: ushortTarget = 0; break;
                            default: *(maskPtr + offset) = (byte)0; continue;
                        }
                        ushort diffUshortZValue1, diffUshortZValue2;
                        diffUshortZValue1 = (ushortZValue < ushortGap ? (ushort)(ushortGap - ushortZValue) : (ushort)(ushortZValue - ushortGap));
                        // Same ushort wrap as mode 0 when the distance is smaller than
                        // ushortTarget.
                        diffUshortZValue2 = (ushort)(diffUshortZValue1 - ushortTarget);
                        if (((diffUshortZValue1 <= diffUshortZThresh) && (diffUshortZValue1 >= ushortSolderOffsetParam2))
                            && (diffUshortZValue2 >= ushortSolderOffsetParam2 - ushortTarget))
                        {
                            *(maskPtr + offset) = (byte)(255);
                            continue;
                        }
                        else
                        {
                            *(maskPtr + offset) = (byte)(0);
                            continue;
                        }
                    }
                }
            });

            Marshal.FreeHGlobal((IntPtr)ushortZClonePtr);
        }

        /// <summary>
        /// Same pipeline as SPI_Cpu, but the initial mask comes from per-channel thresholds on the
        /// colour planes or on an HSV copy of them. The height step also receives the configurable
        /// height limit and a neighbour-scan shift chosen by mode.
        /// </summary>
        private static unsafe void SPIChannel3_Cpu(HeadPackStructType frameInfo, byte* dataPtr, float op1CloseKernelSize, float op2OpenKernelSize, float op3DilateKernelSize, byte* lowThresholdArray, byte* highThresholdArray, uint mode, float solderOffsetParam1, float solderOffsetParam2, uint offsetMode, int boardFilterSize = -10, int solderFilterSize = 3, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500, float maxSolderHeightThreshould = 0.2f)
        {
            //Initial Parameters
            ushort* inputZPtr = (ushort*)(0);
            byte* normalImagePtr = (byte*)(0), rgbPtr = (byte*)(0);
            GetDataPtr(frameInfo, dataPtr, ref inputZPtr, ref normalImagePtr, ref rgbPtr);
            int xpixres = frameInfo.DataInfo.XPixResolution, ypixres = frameInfo.DataInfo.YPixResolution;
            int imageSize = xpixres * ypixres;

            //Mask ZValue
            byte* maskPtr = (byte*)Marshal.AllocHGlobal(imageSize);
            // Odd modes threshold the colour planes directly; even modes threshold an HSV copy.
            // lowThresholdArray and highThresholdArray then hold one byte per plane.
            if (((mode % 2) != 0))
            {
                Threshold3Channel_Cpu(rgbPtr, (byte*)(rgbPtr + imageSize), (byte*)(rgbPtr + imageSize * 2), xpixres, ypixres, maskPtr, lowThresholdArray, highThresholdArray);
            }
            else
            {
                // The copy is the same three-plane size as the colour data. RgbToHsv_Cpu receives
                // both the colour planes and this copy, and the copy is what gets thresholded and
                // then freed.
                byte* hsvPtr = (byte*)Marshal.AllocHGlobal(3 * imageSize);
                Utils.CopyMemory((IntPtr)hsvPtr, (IntPtr)rgbPtr, (uint)(3 * imageSize));
                RgbToHsv_Cpu(rgbPtr, xpixres, ypixres, hsvPtr);
                Threshold3Channel_Cpu(hsvPtr, (byte*)(hsvPtr + imageSize), (byte*)(hsvPtr + imageSize * 2), xpixres, ypixres, maskPtr, lowThresholdArray, highThresholdArray);
                Marshal.FreeHGlobal((IntPtr)hsvPtr);
            }

            //Morpliologic Closing Operation
            int op1KernelWidth = (int)op1CloseKernelSize * 2 + 1, op1KernelHeight = op1KernelWidth;
            // Kernel sizing and the copy-then-operate sequence match SPI_Cpu.
            byte* op1KernelPtr = (byte*)Marshal.AllocHGlobal(op1KernelWidth * op1KernelHeight);
            GenCircleKernel_Cpu(op1KernelPtr, op1KernelWidth, op1KernelHeight, op1CloseKernelSize);
            byte* maskBlockPtr = (byte*)Marshal.AllocHGlobal(imageSize);
            Utils.CopyMemory((IntPtr)maskBlockPtr, (IntPtr)maskPtr, (uint)imageSize);
            Closing_Cpu(maskBlockPtr, maskPtr, xpixres, ypixres, op1KernelPtr, op1KernelWidth, op1KernelHeight);
            Marshal.FreeHGlobal((IntPtr)op1KernelPtr);

            //Morpliologic Opening Operation
            int op2KernelWidth = (int)op2OpenKernelSize * 2 + 1, op2KernelHeight = op2KernelWidth;
            byte* op2KernelPtr = (byte*)Marshal.AllocHGlobal(op2KernelWidth * op2KernelHeight);
            GenCircleKernel_Cpu(op2KernelPtr, op2KernelWidth, op2KernelHeight, op2OpenKernelSize);
            Utils.CopyMemory((IntPtr)maskBlockPtr, (IntPtr)maskPtr, (uint)imageSize);
            Opening_Cpu(maskBlockPtr, maskPtr, xpixres, ypixres, op2KernelPtr, op2KernelWidth, op2KernelHeight);
            Marshal.FreeHGlobal((IntPtr)op2KernelPtr);

            //Morpliologic Dilate Operation
            int op3KernelWidth = (int)op3DilateKernelSize * 2 + 1, op3KernelHeight = op3KernelWidth;
            byte* op3KernelPtr = (byte*)Marshal.AllocHGlobal(op3KernelWidth * op3KernelHeight);
            GenCircleKernel_Cpu(op3KernelPtr, op3KernelWidth, op3KernelHeight, op3DilateKernelSize);
            Utils.CopyMemory((IntPtr)maskBlockPtr, (IntPtr)maskPtr, (uint)imageSize);
            Dilate_Cpu(maskBlockPtr, maskPtr, xpixres, ypixres, op3KernelPtr, op3KernelWidth, op3KernelHeight);
            Marshal.FreeHGlobal((IntPtr)op3KernelPtr);
            Marshal.FreeHGlobal((IntPtr)maskBlockPtr);

            //QuarterMean Process
            QuarterMean_Cpu(inputZPtr, maskPtr, xpixres, ypixres, boardFilterSize, 0);

            //Way 1 : Solder + Board Mask
            //Set Mask for solder 
            ProcessZOffset_Cpu(inputZPtr, maskPtr, xpixres, ypixres, frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos, frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement, solderOffsetParam1, solderOffsetParam2, offsetMode,
                minNeighborCount, minMendNeighborCount, neighborSize, maxSolderHeightThreshould, (uint)((mode <= 1) ? 1 : 0));
            // The default solderFilterSize of 3 is positive, so unlike SPI_Cpu's default this
            // final pass uses the window-border branch with half-width 3.
            QuarterMean_Cpu(inputZPtr, maskPtr, xpixres, ypixres, solderFilterSize, (byte)255, false);
            Marshal.FreeHGlobal((IntPtr)maskPtr);
        }
        #endregion

        #region Test function
        /// <summary>
        /// Converts three planar byte arrays to HSV in place, with H in the first, S in the second
        /// and V in the third. Each thread handles every element at its global index plus multiples
        /// of the total thread count.
        /// </summary>
        [Cudafy]
        private static void RgbToHsv_Gpu(GThread thread, byte[] rPtr, byte[] gPtr, byte[] bPtr, int imageWidth, int imageHeight)
        {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            // Grid-wide stride: blockDim times gridDim threads share the image, so any launch size
            // covers all count pixels.
            int cacheIdx = thread.blockDim.x * thread.gridDim.x;
            int count = imageWidth * imageHeight;

            while (tid < count)
            {
                float r, g, b;
                r = (rPtr[tid] / 255.0F); ;
                g = (gPtr[tid] / 255.0F); ;
                b = (bPtr[tid] / 255.0F); ;

                float max, min, diff, h, s, v;
                max = GMath.Max(GMath.Max(b, g), r);
                min = GMath.Min(GMath.Min(b, g), r);

                diff = max - min;
                s = max == 0 ? 0 : diff / max;
                // Turns the range into the 60-degrees-per-unit factor. A grey pixel has range 0,
                // so the factor is 0 and hue is 0.
                diff = diff == 0 ? 0f : 60f / diff;
                if (max == r) h = (g - b) * diff;
                else if (max == g) h = 120 + (b - r) * diff;
                else h = 240 + (r - g) * diff;
                // Hue lies in 0..360 degrees and is halved below to fit a byte (0..180). For pure
                // red (1,0,0): S = 1, hue 0, stored as H 0, S 255, V 255. For pure blue, hue 240
                // is stored as 120.
                h = h < 0 ? h + 360 : h;

                rPtr[tid] = (byte)GMath.Round(h / 2.0f);
                gPtr[tid] = (byte)GMath.Round((s * 255.0f));
                bPtr[tid] = (byte)GMath.Round((max * 255.0f));
                tid += cacheIdx;
            }
        }

        /// <summary>
        /// Fills a 256-entry lookup table with 255 for byte values inside the band and 0 outside,
        /// using the same grid-stride loop as the HSV kernel.
        /// </summary>
        [Cudafy]
        private static void GenThresholdTable_Gpu(GThread thread, byte[] tablePtr, byte lowThreshold, byte highThreshold)
        {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int cacheIdx = thread.blockDim.x * thread.gridDim.x;

            while (tid < 256)
            {
                byte resultValue = 0;
                // Normal band: both thresholds are inclusive. With low 30 and high 90, values
                // 30..90 map to 255.
                if (lowThreshold < highThreshold)
                {
                    resultValue = (tid < lowThreshold || tid > highThreshold) ? (byte)0 : (byte)255;
                }
                else if (lowThreshold > highThreshold)
                {
                    // Reversed thresholds describe a wrapping band, useful for hue. With low 200
                    // and high 20, values 0..19 and 201..255 map to 255, while 20..200 map to 0.
                    // Equal thresholds accept every value.
                    resultValue = (tid < highThreshold || tid > lowThreshold) ? (byte)255 : (byte)0;
                }
                else resultValue = (byte)255;

                tablePtr[tid] = resultValue;
                tid += cacheIdx;
            }
        }
        #endregion
    }
}
