/*
 * Turns image channels into binary masks on the GPU and cleans them with a closing, which is a
 * dilation followed by an erosion. For a three-channel image, each channel is thresholded in place
 * through a shared lookup table, and then the three results are combined with AND into one mask.
 * Another kernel marks the pixels whose two-channel value has a nonzero entry in a 2D histogram. A
 * circular structuring element is generated on the device and then used by the dilation and
 * erosion kernels. Every device kernel uses a grid-stride loop, so any grid and block size covers
 * the whole image.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace BraveTro
{
    public partial class Process
    {
        #region FUNCTION PART
        private static unsafe void Threshold3Channel_GpuHost(byte[] data1Ptr, byte[] data2Ptr, byte[] data3Ptr, int imageWidth, int imageHeight, byte[] maskPtr, byte* minThresholdArray, byte* maxThresholdArray)
        {
            int imageSize = imageWidth * imageHeight;

            // The table in mTable_device_spi is rebuilt from each channel's min and max just
            // before that channel is thresholded. The steps therefore rely on the launches running
            // in call order, and both threshold arrays need at least three entries.
            gGpu.Launch(2, 128).GenThresholdTable_Gpu(mTable_device_spi, *(minThresholdArray + 0), *(maxThresholdArray + 0));
            // The channel is passed as both input and output, so its pixel values are overwritten
            // with the table's mask values.
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Threshold_Gpu(data1Ptr, imageWidth, imageHeight, mTable_device_spi, data1Ptr);

            gGpu.Launch(2, 128).GenThresholdTable_Gpu(mTable_device_spi, *(minThresholdArray + 1), *(maxThresholdArray + 1));
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Threshold_Gpu(data2Ptr, imageWidth, imageHeight, mTable_device_spi, data2Ptr);

            gGpu.Launch(2, 128).GenThresholdTable_Gpu(mTable_device_spi, *(minThresholdArray + 2), *(maxThresholdArray + 2));
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Threshold_Gpu(data3Ptr, imageWidth, imageHeight, mTable_device_spi, data3Ptr);

            // The three channel arrays now hold masks, and this launch combines them into maskPtr.
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Threshold3Channel_Gpu(data1Ptr, data2Ptr, data3Ptr, imageWidth, imageHeight, maskPtr);
        }

        [Cudafy.Cudafy]
        private static void Threshold3Channel_Gpu(Cudafy.GThread thread, byte[] mask1Ptr, byte[] mask2Ptr, byte[] mask3Ptr, int imageWidth, int imageHeight, byte[] maskPtr)
        {
            // Each thread starts at its global index and advances by the total number of threads
            // in the grid, so pixels beyond the thread count are still processed.
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int tidGrid = thread.blockDim.x * thread.gridDim.x;

            while (tid < imageWidth * imageHeight)
            {
                // A pixel gets 255 only when all three channel masks are 255, and any other value
                // in any channel gives 0.
                maskPtr[tid] = (255 != mask1Ptr[tid] || 255 != mask2Ptr[tid] || 255 != mask3Ptr[tid] ? (byte)0 : (byte)255);

                tid += tidGrid;
            }
        }

        [Cudafy.Cudafy]
        private static void Threshold_Gpu(Cudafy.GThread thread, byte[] dataPtr, int imageWidth, int imageHeight, byte[] tablePtr, byte[] maskPtr)
        {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int size = imageWidth * imageHeight;
            int tidGrid = thread.blockDim.x * thread.gridDim.x;
            while (tid < size)
            {
                // The pixel value selects the table entry, so the table needs 256 entries. For
                // example, a pixel of 100 takes the value of tablePtr[100].
                maskPtr[tid] = tablePtr[dataPtr[tid]];

                tid += tidGrid;
            }
        }

        [Cudafy.Cudafy]
        private static void Hist2DSegment_Gpu(Cudafy.GThread thread, byte[] channel1Ptr, byte[] channel2Ptr,
            int imageWidth, int imageHeight, byte[] hist2dPtr, byte[] maskPtr)
        {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int tidGrid = thread.blockDim.x * thread.gridDim.x;
            int imageLength = imageWidth * imageHeight;

            while (tid < imageLength)
            {
                int channel1 = (int)channel1Ptr[tid];
                int channel2 = (int)channel2Ptr[tid];
                // The index is built as channel1 + 256 * channel2, so hist2dPtr needs 65536
                // entries. For example, channel1 = 10 and channel2 = 3 give index 778.
                int index = (int)channel1 + (int)channel2 * 256;

                // A nonzero histogram bin makes the pixel 255, and an empty bin makes it 0. Each
                // write is skipped when the mask already holds that value.
                if (0 != hist2dPtr[index])
                {
                    if (maskPtr[tid] != 255)
                        maskPtr[tid] = (byte)255;
                }
                else
                {
                    if (maskPtr[tid] != 0)
                        maskPtr[tid] = (byte)0;
                }

                tid += tidGrid;
            }
        }

        private static void GenCircleKernel_GpuHost(byte[] kernelPtr, int kernelWidth, int kernelHeight, float radius)
        {
            if (null != kernelPtr)
            {
                gGpu.Free(kernelPtr);
                kernelPtr = null;
            }

            // Allocates width * height bytes on the device, which the launch below fills with the
            // circle.
            mKernel_device_spi = gGpu.Allocate<byte>(kernelWidth * kernelHeight); ;
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).GenCircleKernel_Gpu(mKernel_device_spi, kernelWidth, kernelHeight, radius);
        }

        [Cudafy.Cudafy]
        private static void GenCircleKernel_Gpu(Cudafy.GThread thread, byte[] kernelPtr, int kernelWidth, int kernelHeight, float radius)
        {
            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int tidGrid = thread.blockDim.x * thread.gridDim.x;
            int size = kernelWidth * kernelHeight;
            // The center lies midway between the first and last index on each axis, so an even
            // width gives a half-pixel center.
            float xo = (kernelWidth - 1) / 2.0f;
            float yo = (kernelHeight - 1) / 2.0f;
            float rr = radius * radius;

            while (tid < size)
            {
                int x = tid % kernelWidth;
                int y = tid / kernelWidth;
                // Points on the circle boundary count as inside. For example, with a 5x5 kernel
                // and radius 2, the center is (2,2). Cell (0,2) has a squared distance of 4 and
                // becomes 255, while corner (0,0) has 8 and becomes 0.
                if ((x - xo) * (x - xo) + (y - yo) * (y - yo) > rr)
                    kernelPtr[tid] = (byte)0;
                else
                    kernelPtr[tid] = (byte)255;

                tid += tidGrid;
            }
        }

        [Cudafy.Cudafy]
        private static void Dilate_Gpu(Cudafy.GThread thread, byte[] maskPtr, byte[] maskDstPtr, int maskWidth, int maskHeight,
            byte[] kernelPtr, int kernelWidth, int kernelHeight)
        {
            // A single-pixel kernel is treated as a no-op, so the destination keeps whatever the
            // caller copied into it.
            if (kernelHeight <= 1 && kernelWidth <= 1)
                return;

            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int tidGrid = thread.blockDim.x * thread.gridDim.x;
            int maskSize = maskWidth * maskHeight;
            // This is the kernel's anchor offset. A width of 5 gives 2, so the offsets run from -2
            // to 2, and a width of 4 gives 1, so they run from -1 to 2.
            int kernelWidthHalf = (kernelWidth - 1) / 2;
            int kernelHeightHalf = (kernelHeight - 1) / 2;


            while (tid < maskSize)
            {
                int tx = tid % maskWidth;
                int ty = tid / maskWidth;

                // Dilation scatters. Each set source pixel stamps the kernel's nonzero cells as
                // 255 into the destination, and nothing is ever cleared, so the destination must
                // already hold the source mask.
                if (maskPtr[tid] != 0)
                {
                    for (int kernelHeightIndex = 0; kernelHeightIndex < kernelHeight; ++kernelHeightIndex)
                    {
                        int kernelIndexOffset = kernelHeightIndex * kernelWidth;
                        int maskIndexOffset = (kernelHeightIndex - kernelHeightHalf + ty) * maskWidth;

                        // Rows outside the image are skipped, so the kernel is clipped at the
                        // borders instead of wrapping around.
                        if (kernelHeightIndex - kernelHeightHalf + ty < 0
                            || kernelHeightIndex - kernelHeightHalf + ty >= maskHeight)
                            continue;

                        for (int kernelWidthIndex = 0; kernelWidthIndex < kernelWidth; ++kernelWidthIndex)
                        {
                            int kernelIndex = kernelIndexOffset + kernelWidthIndex;
                            int maskIndex = maskIndexOffset + kernelWidthIndex - kernelWidthHalf + tx;

                            if (kernelWidthIndex - kernelWidthHalf + tx < 0
                            || kernelWidthIndex - kernelWidthHalf + tx >= maskWidth)
                                continue;

                            // Several threads can write 255 to the same destination pixel, and all
                            // of them write the same value.
                            if (kernelPtr[kernelIndex] != 0 && maskDstPtr[maskIndex] != 255)
                            {
                                maskDstPtr[maskIndex] = (byte)255;
                            }
                        }
                    }
                }

                tid += tidGrid;
            }
        }

        [Cudafy.Cudafy]
        private static void Erosion_Gpu(Cudafy.GThread thread, byte[] maskPtr, byte[] maskDstPtr, int maskWidth, int maskHeight,
            byte[] kernelPtr, int kernelWidth, int kernelHeight)
        {
            // A single-pixel kernel leaves the destination unchanged.
            if (kernelHeight <= 1 && kernelWidth <= 1)
                return;

            int tid = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int tidGrid = thread.blockDim.x * thread.gridDim.x;
            int maskSize = maskWidth * maskHeight;
            int kernelWidthHalf = (kernelWidth - 1) / 2;
            int kernelHeightHalf = (kernelHeight - 1) / 2;

            while (tid < maskSize)
            {
                int tx = tid % maskWidth;
                int ty = tid / maskWidth;

                // Erosion gathers. Only set pixels are tested, and a pixel is cleared in the
                // destination when any in-image neighbor under a nonzero kernel cell is not 255.
                if (maskPtr[tid] != 0)
                {
                    bool isMinus = true;

                    for (int kernelHeightIndex = 0; kernelHeightIndex < kernelHeight; ++kernelHeightIndex)
                    {
                        int kernelIndexOffset = kernelHeightIndex * kernelWidth;
                        int maskIndexOffset = (kernelHeightIndex - kernelHeightHalf + ty) * maskWidth;

                        // Neighbors outside the image are ignored instead of counted as unset, so
                        // shapes that touch the border are not worn away at the border.
                        if (kernelHeightIndex - kernelHeightHalf + ty < 0
                            || kernelHeightIndex - kernelHeightHalf + ty >= maskHeight)
                            continue;

                        for (int kernelWidthIndex = 0; kernelWidthIndex < kernelWidth; ++kernelWidthIndex)
                        {
                            int kernelIndex = kernelIndexOffset + kernelWidthIndex;
                            int maskIndex = maskIndexOffset + kernelWidthIndex - kernelWidthHalf + tx;

                            if (kernelWidthIndex - kernelWidthHalf + tx < 0
                            || kernelWidthIndex - kernelWidthHalf + tx >= maskWidth)
                                continue;

                            if (kernelPtr[kernelIndex] != 0 && maskPtr[maskIndex] != 255)
                            {
                                isMinus = false;
                                break;
                            }
                        }

                        // The first neighbor that is not set ends the scan of both loops.
                        if (!isMinus)
                        {
                            break;
                        }
                    }

                    // When isMinus is still true, every covered neighbor was set, and the pixel
                    // keeps whatever value the destination already holds.
                    if (!isMinus && maskPtr[tid] != 0)
                        maskDstPtr[tid] = (byte)0;
                }

                tid += tidGrid;
            }
        }

        private static void Closing_GpuHost(byte[] maskPtr, byte[] maskClonePtr, int maskWidth, int maskHeight,
            byte[] kernelPtr, int kernelWidth, int kernelHeight)
        {
            if (kernelHeight <= 1 && kernelWidth <= 1)
                return;

            int maskSize = (int)(maskWidth * maskHeight);
            // The clone holds the original mask as the dilation source. maskPtr keeps that same
            // data as the starting destination, because dilation only adds pixels.
            gGpu.CopyOnDevice(maskPtr, maskClonePtr);

            //! dilation
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Dilate_Gpu(maskClonePtr, maskPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);

            // The dilated result is copied into the clone so that erosion reads a fixed source
            // while it clears pixels in maskPtr, which also starts as the dilated mask.
            gGpu.CopyOnDevice(maskPtr, maskClonePtr);
            //! erosion
            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Erosion_Gpu(maskClonePtr, maskPtr, maskWidth, maskHeight, kernelPtr, kernelWidth, kernelHeight);
        }

        #endregion
    }
}
