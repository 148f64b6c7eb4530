#define GPU
#if DEBUG
#else
#define MULTICORE
#endif

using System;
using System.Runtime.InteropServices;
using Cudafy;
using Cudafy.Host;


namespace BraveTro
{
    public partial class Process
    {
        static void MeanFilter_GpuHost(ushort[] ushortZPtr, int imageWidth, int imageHeight, int filterSize = 3)
        {
            gGpu.CopyOnDevice<ushort>(mUshortZ_device_spi, mUshortZClone_device_spi);

            gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).MeanFilter_Gpu(mUshortZ_device_spi, mUshortZClone_device_spi, imageWidth, imageHeight, filterSize);
        }

        [Cudafy]
        static void MeanFilter_Gpu(GThread thread, ushort[] ushortZPtr, ushort[] ushortZClonePtr, int imageWidth, int imageHeight, int filterSize = 3)
        {
            if (filterSize == 0)
            {
                return;
            }

            int i = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int offset = thread.blockDim.x * thread.gridDim.x;
            int imageSize = imageWidth * imageHeight;
            int imageX, imageY;
            int count;
            int sum;

            while (i < imageSize)
            {
                imageX = i % imageWidth;
                imageY = i / imageWidth;

                if (ushortZClonePtr[i] == 0 || ushortZClonePtr[i] == 65535)
                {
                    return;
                }

                count = 0;
                sum = 0;
                for (int y = -filterSize; y < filterSize; y++)
                {
                    for (int x = -filterSize; x < filterSize; x++)
                    {
                        if ((imageY + y) < 0 || (imageY + y) >= imageHeight || (imageX + x) < 0 || (imageX + x) >= imageWidth)
                        {
                            continue;
                        }

                        int neighborIndex = i + y * imageWidth + x;
                        if (ushortZClonePtr[neighborIndex] != 0 && ushortZClonePtr[neighborIndex] != 65535)
                        {
                            count++;
                            sum += ushortZClonePtr[neighborIndex];
                        }
                    }
                }

                ushortZPtr[i] = (ushort)(sum / count);
                i += offset;
            }
        }

        unsafe static void FreePostProcessSPI_Gpu()
        {
            if (mUshortZ_device_spi != null)
            {
                gGpu.Free(mUshortZ_device_spi);
                mUshortZ_device_spi = null;
            }
            if (mUshortZClone_device_spi != null)
            {
                gGpu.Free(mUshortZClone_device_spi);
                mUshortZClone_device_spi = null;
            }
            if (mMask_device_spi != null)
            {
                gGpu.Free(mMask_device_spi);
                mMask_device_spi = null;
            }
            if (mMaskClone_device_spi != null)
            {
                gGpu.Free(mMaskClone_device_spi);
                mMaskClone_device_spi = null;
            }
            if (mFeatureChannel1_device_spi != null)
            {
                gGpu.Free(mFeatureChannel1_device_spi);
                mFeatureChannel1_device_spi = null;
            }
            if (mFeatureChannel2_device_spi != null)
            {
                gGpu.Free(mFeatureChannel2_device_spi);
                mFeatureChannel2_device_spi = null;
            }
            if (mFeatureChannel3_device_spi != null)
            {
                gGpu.Free(mFeatureChannel3_device_spi);
                mFeatureChannel3_device_spi = null;
            }
            if (mTable_device_spi != null)
			{
				gGpu.Free(mTable_device_spi);
                mTable_device_spi = null;
            }
            if (mHist2DMap_device != null)
			{
				gGpu.Free(mHist2DMap_device);
                mHist2DMap_device = null;
            }
            if (mKernel_device_spi != null)
            {
                gGpu.Free(mKernel_device_spi);
                mKernel_device_spi = null;
            }
        }

        unsafe static void PostProcessSPI(HeadPackStructType frameInfo, byte* dataPtr, byte[] hist2DMapHost, float op1CloseKernelSize, float op2OpenKernelSize, float op3DilateKernelSize,
            float solderOffsetParam1 = 1.0f, float solderOffsetParam2 = 0.0f, uint offsetMode = 0, int boardFilterSize = -10, int solderFilterSize = -3,
            uint hist2DChannelIndex1 = 0, uint hist2DChannelIndex2 = 2, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500,
            bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128)
        {
            if (frameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple)
            {
                return;
            }

            if (UseGpu)
            {
                bool useGlobalBuffer = UseGlobalBuffer;

                try
                {
                    InitGpu(0, useGlobalBuffer);

                    int imageWidth = frameInfo.DataInfo.XPixResolution;
                    int imageHeight = frameInfo.DataInfo.YPixResolution;
                    int imageSize = imageWidth * imageHeight;

                    if (imageSize != mResolution_spi)
                    {
                        mResolution_spi = imageSize;

                        FreePostProcessSPI_Gpu();
                    }

                    if (mUshortZ_device_spi == null)
                    {
                        mUshortZ_device_spi = gGpu.Allocate<ushort>(imageSize);
                    }
                    if (mUshortZClone_device_spi == null)
                    {
                        mUshortZClone_device_spi = gGpu.Allocate<ushort>(imageSize);
                    }
                    if (mMask_device_spi == null)
                    {
                        mMask_device_spi = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mMaskClone_device_spi == null)
                    {
                        mMaskClone_device_spi = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mFeatureChannel1_device_spi == null)
                    {
                        mFeatureChannel1_device_spi = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mFeatureChannel2_device_spi == null)
                    {
                        mFeatureChannel2_device_spi = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mHist2DMap_device == null)
                    {
                        mHist2DMap_device = gGpu.Allocate<byte>(65536);
                    }

                    ushort* ushortZPtr = null;
                    byte* zFeaturePtr = null;
                    byte* channelPtr = null;

                    GetDataPtr(frameInfo, dataPtr, ref ushortZPtr, ref zFeaturePtr, ref channelPtr);

                    IntPtr blahPtr = Marshal.AllocHGlobal(imageSize * 2);
                    Utils.CopyMemory(blahPtr, new IntPtr(ushortZPtr), (uint)(imageSize * 2));

                    gGpu.CopyToDevice<ushort>(blahPtr, 0, mUshortZ_device_spi, 0, imageSize);
                    gGpu.CopyToDevice<byte>((IntPtr)(channelPtr + hist2DChannelIndex1 * imageSize), 0, mFeatureChannel1_device_spi, 0, imageSize);
                    gGpu.CopyToDevice<byte>((IntPtr)(channelPtr + hist2DChannelIndex2 * imageSize), 0, mFeatureChannel2_device_spi, 0, imageSize);
                    gGpu.CopyToDevice<byte>(hist2DMapHost, 0, mHist2DMap_device, 0, 65536);

                    if (gpuBlockSize > gMaxThreadsPerBlock || gpuBlockSize == 0)
                    {
                        gGpuBlockSize = (uint)gMaxThreadsPerBlock;
                    }
                    else
                    {
                        gGpuBlockSize = gpuBlockSize;
                    }

                    gGpuGridSize = (uint)((imageSize + gGpuBlockSize - 1) / gGpuBlockSize);
                    if (gGpuGridSize > gMaxGridSizeX)
                    {
                        gGpuGridSize = (uint)gMaxGridSizeX;
                    }

                    gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Hist2DSegment_Gpu(mFeatureChannel1_device_spi, mFeatureChannel2_device_spi, imageWidth, imageHeight, mHist2DMap_device, mMask_device_spi);

                    int width1 = (int)op1CloseKernelSize * 2 + 1;
					int height1 = width1;

                    GenCircleKernel_GpuHost(mKernel_device_spi, width1, height1, op1CloseKernelSize);
                    Closing_GpuHost(mMask_device_spi, mMaskClone_device_spi, imageWidth, imageHeight, mKernel_device_spi, width1, height1);

                    int width2 = (int)op2OpenKernelSize * 2 + 1;
					int height2 = width2;

                    GenCircleKernel_GpuHost(mKernel_device_spi, width2, height2, op2OpenKernelSize);
                    Opening_GpuHost(mMask_device_spi, mMaskClone_device_spi, imageWidth, imageHeight, mKernel_device_spi, width2, height2);

                    int width3 = (int)op3DilateKernelSize * 2 + 1;
					int height3 = width3;

                    GenCircleKernel_GpuHost(mKernel_device_spi, width3, height3, op3DilateKernelSize);

                    gGpu.CopyOnDevice<byte>(mMask_device_spi, mMaskClone_device_spi);
                    gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).Dilate_Gpu(mMaskClone_device_spi, mMask_device_spi, imageWidth, imageHeight, mKernel_device_spi, width3, height3);

                    QuarterMean_GpuHost(mUshortZ_device_spi, mMask_device_spi, imageWidth, imageHeight, boardFilterSize, 0, true);

                    ProcessZOffset_GpuHost(mUshortZ_device_spi, mMask_device_spi, imageWidth, imageHeight, frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos, frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement, solderOffsetParam1, solderOffsetParam2, offsetMode, minNeighborCount,
                        minMendNeighborCount, neighborSize);

                    QuarterMean_GpuHost(mUshortZ_device_spi, mMask_device_spi, imageWidth, imageHeight, solderFilterSize, 255, false);

                    gGpu.CopyFromDevice<ushort>(mUshortZ_device_spi, 0, blahPtr, 0, imageSize);
                    Utils.CopyMemory((IntPtr)ushortZPtr, blahPtr, (uint)(imageSize * 2));
                    Marshal.FreeHGlobal(blahPtr);

                    if (!useGlobalBuffer)
                    {
                        FreePostProcessSPI_Gpu();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(string.Format("opencl error: {0}", ex.Message));
                }
            }
            else
            {
                fixed(byte* hist2dptr = hist2DMapHost)
                {
                    SPI_Cpu(frameInfo, dataPtr, hist2dptr, op1CloseKernelSize, op2OpenKernelSize, op3DilateKernelSize, solderOffsetParam1, solderOffsetParam2, offsetMode, boardFilterSize, solderFilterSize,
                        hist2DChannelIndex1, hist2DChannelIndex2, minNeighborCount, minMendNeighborCount, neighborSize);
                }
            }
        }

        public unsafe static void PostProcessSPI(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, byte[] hist2DMapHost, float op1CloseKernelSize, float op2OpenKernelSize, float op3DilateKernelSize,
            float solderOffsetParam1 = 1.0f, float solderOffsetParam2 = 0.0f, uint offsetMode = 0, int boardFilterSize = -10, int solderFilterSize = -3,
            uint hist2DChannelIndex1 = 0, uint hist2DChannelIndex2 = 2, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500,
            bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128)
        {
            PostProcessSPI(dataFrame.FrameInfo, dataFrame.Data, hist2DMapHost, op1CloseKernelSize, op2OpenKernelSize, op3DilateKernelSize,
                solderOffsetParam1, solderOffsetParam2, offsetMode, boardFilterSize, solderFilterSize,
                hist2DChannelIndex1, hist2DChannelIndex2, minNeighborCount, minMendNeighborCount, neighborSize, UseGpu, gpuGridSize, gpuBlockSize);
        }

        public static void PostProcessSPI(ManagedDataFrameFixZMapSimpleStruct dataFrame, byte[] hist2DMapHost, float op1CloseKernelSize, float op2OpenKernelSize, float op3DilateKernelSize,
            float solderOffsetParam1 = 1.0f, float solderOffsetParam2 = 0.0f, uint offsetMode = 0, int boardFilterSize = -10, int solderFilterSize = -3,
            uint hist2DChannelIndex1 = 0, uint hist2DChannelIndex2 = 2, uint minNeighborCount = 10, uint minMendNeighborCount = 5, uint neighborSize = 500,
            bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128)
        {
            UnmanagedDataFrameFixZMapSimpleStruct unsafeDataFrame = dataFrame.ToUnmanagedFixZMapSimple();

            PostProcessSPI(unsafeDataFrame, hist2DMapHost, op1CloseKernelSize, op2OpenKernelSize, op3DilateKernelSize,
                solderOffsetParam1, solderOffsetParam2, offsetMode, boardFilterSize, solderFilterSize,
                hist2DChannelIndex1, hist2DChannelIndex2, minNeighborCount, minMendNeighborCount, neighborSize, UseGpu, gpuGridSize, gpuBlockSize);

            unsafeDataFrame.CopyToManagedFixZMapSimple(dataFrame);

            unsafeDataFrame.FreeHGlobalMemory();
        }
    }
}
