/*
 * Applies a 2D affine transform to a frame's depth plane and its white and R/G/B planes, and wraps
 * native routines that up-sample, down-sample, merge W/RGB data and cut out a region of interest.
 * On the GPU path, PostProcessTransformImage keeps its device buffers in static fields and reuses
 * them across calls until the image size changes. It frees them after the call when
 * UseGlobalBuffer is false. Without the GPU it hands the frame to PostProcessTransformImage_Cpu.
 * Each native wrapper allocates an unmanaged block for the native side to write its output struct
 * into, reads that struct back and frees the block. The data the returned struct points to is not
 * freed in the unmanaged overloads.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using System.Collections.Concurrent;

using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

namespace BraveTro
{
    public partial class Process
    {
        /// <summary>
        /// Rectangle described by a position, a size and an angle; sequential layout keeps the five
        /// doubles in declaration order when the struct is marshaled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct RotatedRectangle
        {
            private double x;
            private double y;
            private double width;
            private double height;
            private double angle;

            public double X
            {
                get { return this.x; }
                set { this.x = value; }
            }

            public double Y
            {
                get { return this.y; }
                set { this.y = value; }
            }

            public double Width
            {
                get { return this.width; }
                set { this.width = value; }
            }

            public double Height
            {
                get { return this.height; }
                set { this.height = value; }
            }

            public double Angle
            {
                get { return this.angle; }
                set { this.angle = value; }
            }

            /// <summary>
            /// Chaining to this() zero-fills every field first, which C# requires before property
            /// setters may be called inside a struct constructor.
            /// </summary>
            public RotatedRectangle(double x, double y, double width, double height, double angle)
                : this()
            {
                X = x;
                Y = y;
                Width = width;
                Height = height;
                Angle = angle;
            }
        }

        /// <summary>
        /// Transforms the frame in place: the source buffer is overwritten with the result, which
        /// is also copied to any non-null zArrayPtr, auxiliaryWhiteArrayPtr or
        /// auxiliaryRGBArrayPtr. It returns false when an auxiliary image is missing or any
        /// exception is thrown on the GPU path.
        /// </summary>
        private unsafe static bool PostProcessTransformImage(HeadPackStructType frameInfo, byte* srcDataPtr, byte* zArrayPtr, byte* auxiliaryWhiteArrayPtr, byte* auxiliaryRGBArrayPtr, float[] transformMatrix, bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128)
        {
            if (UseGpu == true)
            {
                try 
                {
                    int imageWidth = frameInfo.DataInfo.XPixResolution;
                    int imageHeight = frameInfo.DataInfo.YPixResolution;
                    bool hasAuxiliaryWhiteImage = frameInfo.HasAuxiliaryWhiteImage;
                    bool hasAuxiliaryRGBImage = frameInfo.HasAuxiliaryRGBImage; 
                    // The GPU path needs both the white plane and the RGB planes; if either flag
                    // is false it logs both flags and gives up before touching the GPU.
                    if (!hasAuxiliaryWhiteImage || !hasAuxiliaryRGBImage)
                    {
                        Console.WriteLine(String.Format("PostProcessTransformImage error: hasAuxiliaryWhiteImage = {0}, hasAuxiliaryRGBImage = {1}", hasAuxiliaryWhiteImage, hasAuxiliaryRGBImage));
                        return false;
                    }
                    // Number of pixels, which is also the element count of every plane copied
                    // below.
                    int imageSize = imageWidth * imageHeight;

                    // The depth plane is ushort, so it takes 2 bytes per pixel; for a 640x480
                    // frame, imageSize is 307200 and the white plane starts at byte 614400.
                    int dataOffset = 2 * imageSize;

                    ushort* srcZPtr = (ushort*)srcDataPtr;
                    byte* SrcWPtr;
                    if (!hasAuxiliaryWhiteImage)
                        SrcWPtr = (byte*)0;
                    else
                        SrcWPtr = srcDataPtr + dataOffset;
                    byte* SrcRPtr;
                    // The R plane follows the white plane, so with the 640x480 example R starts at
                    // 921600, G at 1228800 and B at 1536000.
                    if (SrcWPtr != null)
                        SrcRPtr = srcDataPtr + dataOffset + imageSize;
                    else
                        SrcRPtr = srcDataPtr + dataOffset;
                    byte* SrcGPtr;
                    if (!hasAuxiliaryRGBImage)
                        SrcGPtr = (byte*)0;
                    else
                        SrcGPtr = SrcRPtr + 1 * imageSize;
                    byte* SrcBPtr;
                    if (!hasAuxiliaryRGBImage)
                        SrcBPtr = (byte*)0;
                    else
                        SrcBPtr = SrcRPtr + 2 * imageSize;

                    // The cached device buffers are sized for one resolution; when the pixel count
                    // changes they are all freed, so the null checks below reallocate them at the
                    // new size.
                    if (mResolution_transform != imageSize)
                    {
                        mResolution_transform = imageSize;
                        FreePostProcessTransformImage();
                    }

                    // Each buffer is allocated only when its field is null, so buffers kept from
                    // an earlier call of the same size are reused without reallocation.
                    if (mSrcUshortZDevice_transform == null)
                    {
                        mSrcUshortZDevice_transform = gGpu.Allocate<ushort>(imageSize);
                    }
                    if (mSrcWDevice_transform == null && hasAuxiliaryWhiteImage)
                    {
                        mSrcWDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mSrcRDevice_transform == null && hasAuxiliaryRGBImage)
                    {
                        mSrcRDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mSrcGDevice_transform == null && hasAuxiliaryRGBImage)
                    {
                        mSrcGDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mSrcBDevice_transform == null && hasAuxiliaryRGBImage)
                    {
                        mSrcBDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }

                    if (mDstUshortZDevice_transform == null)
                    {
                        mDstUshortZDevice_transform = gGpu.Allocate<ushort>(imageSize);
                    }
                    if (mDstWDevice_transform == null && hasAuxiliaryWhiteImage)
                    {
                        mDstWDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mDstRDevice_transform == null && hasAuxiliaryRGBImage)
                    {
                        mDstRDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mDstGDevice_transform == null && hasAuxiliaryRGBImage)
                    {
                        mDstGDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }
                    if (mDstBDevice_transform == null && hasAuxiliaryRGBImage)
                    {
                        mDstBDevice_transform = gGpu.Allocate<byte>(imageSize);
                    }

                    // Holds the six elements of the inverted 2x3 affine matrix.
                    if (mTransMatrixInvDevice_transform == null)
                    {
                        mTransMatrixInvDevice_transform = gGpu.Allocate<float>(6);
                    }

                    // Uploads the depth plane and the four byte planes; the count is in elements,
                    // so the depth copy moves 2*imageSize bytes.
                    gGpu.CopyToDevice((IntPtr)srcZPtr, 0, mSrcUshortZDevice_transform, 0, imageSize);
                    gGpu.CopyToDevice((IntPtr)SrcWPtr, 0, mSrcWDevice_transform, 0, imageSize);
                    gGpu.CopyToDevice((IntPtr)SrcRPtr, 0, mSrcRDevice_transform, 0, imageSize);
                    gGpu.CopyToDevice((IntPtr)SrcGPtr, 0, mSrcGDevice_transform, 0, imageSize);
                    gGpu.CopyToDevice((IntPtr)SrcBPtr, 0, mSrcBDevice_transform, 0, imageSize);


                    // System.Drawing's Matrix takes (m11, m12, m21, m22, dx, dy), and it maps x' =
                    // x*m11 + y*m21 + dx. Passing elements 0, 2, 1, 3, 4, 5 therefore gives x' =
                    // x*t[0] + y*t[1] + t[4], as in the formula documented on the public
                    // overloads.
                    System.Drawing.Drawing2D.Matrix m = new System.Drawing.Drawing2D.Matrix((float)transformMatrix[0], (float)transformMatrix[2], (float)transformMatrix[1], (float)transformMatrix[3], (float)transformMatrix[4], (float)transformMatrix[5]);
                    // The kernel receives the inverse, and Elements then returns its six values in
                    // the same (m11, m12, m21, m22, dx, dy) order.
                    m.Invert();
                    float[] f = m.Elements;

                    gGpu.CopyToDevice(f, 0, mTransMatrixInvDevice_transform, 0, 6);

                    // A requested block size of zero, or one above the device limit, falls back to
                    // the device's maximum threads per block.
                    if (gpuBlockSize > gMaxThreadsPerBlock || gpuBlockSize <= 0)
                    {
                        gGpuBlockSize = (uint)gMaxThreadsPerBlock;
                    }
                    else
                    {
                        gGpuBlockSize = gpuBlockSize;
                    }
                    // The grid size is a ceiling division so that every pixel is covered; for
                    // example, 307200 pixels with blocks of 128 gives 2400 blocks. It is then
                    // capped at the device's maximum grid X size.
                    gGpuGridSize = (uint)((imageSize + gGpuBlockSize - 1) / gGpuBlockSize);
                    if (gGpuGridSize > gMaxGridSizeX) gGpuGridSize = (uint)gMaxGridSizeX;

                    // The two flags are passed as 1 or 0 ints, together with the source and
                    // destination device buffers for all five planes.
                    gGpu.Launch((int)gGpuGridSize, (int)gGpuBlockSize).PostProcessTransformImage_Gpu(
                        imageWidth, imageHeight,
                        mTransMatrixInvDevice_transform,
                        hasAuxiliaryWhiteImage ? 1 : 0,
                        hasAuxiliaryRGBImage ? 1 : 0,
                        mSrcUshortZDevice_transform,
                        mSrcWDevice_transform, mSrcRDevice_transform, mSrcGDevice_transform, mSrcBDevice_transform,
                        mDstUshortZDevice_transform,
                        mDstWDevice_transform, mDstRDevice_transform, mDstGDevice_transform, mDstBDevice_transform
                        );

                    // The transformed planes are written back over the caller's source buffer at
                    // the same offsets they were read from.
                    gGpu.CopyFromDevice(mDstUshortZDevice_transform, 0, (IntPtr)srcZPtr, 0, imageSize);
                    if (hasAuxiliaryWhiteImage) 
                        gGpu.CopyFromDevice(mDstWDevice_transform, 0, (IntPtr)SrcWPtr, 0, imageSize);
                    if (hasAuxiliaryRGBImage)
                    {
                        gGpu.CopyFromDevice(mDstRDevice_transform, 0, (IntPtr)SrcRPtr, 0, imageSize);
                        gGpu.CopyFromDevice(mDstGDevice_transform, 0, (IntPtr)SrcGPtr, 0, imageSize);
                        gGpu.CopyFromDevice(mDstBDevice_transform, 0, (IntPtr)SrcBPtr, 0, imageSize);
                    }

                    // The optional output copies go out only when a pointer is given; zArrayPtr
                    // receives imageSize ushort values, which is 2*imageSize bytes.
                    if (zArrayPtr != (byte*)0)
                        gGpu.CopyFromDevice(mDstUshortZDevice_transform, 0, (IntPtr)zArrayPtr, 0, imageSize);
                    if (auxiliaryWhiteArrayPtr != (byte*)0)
                        gGpu.CopyFromDevice(mDstWDevice_transform, 0, (IntPtr)auxiliaryWhiteArrayPtr, 0, imageSize);
                    // The RGB output is planar: R, then G at +imageSize, then B at +2*imageSize,
                    // for 3*imageSize bytes in total.
                    if (auxiliaryRGBArrayPtr != (byte*)0)
                    {
                        gGpu.CopyFromDevice(mDstRDevice_transform, 0, (IntPtr)auxiliaryRGBArrayPtr, 0, imageSize);
                        gGpu.CopyFromDevice(mDstGDevice_transform, 0, (IntPtr)(auxiliaryRGBArrayPtr + imageSize), 0, imageSize);
                        gGpu.CopyFromDevice(mDstBDevice_transform, 0, (IntPtr)(auxiliaryRGBArrayPtr + 2 * imageSize), 0, imageSize);
                    }

                    // When UseGlobalBuffer is false, device memory is released after each call;
                    // otherwise it stays cached for the next frame of the same size.
                    if (!UseGlobalBuffer) FreePostProcessTransformImage();

                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception from allocation, matrix inversion, copying or the launch is
                    // logged here, and the method returns false.
                    Console.WriteLine(String.Format("opencl error: {0}", ex.Message));
                    return false;
                }
            }
            else
            {
                // The CPU path receives the same pointers and matrix; the GPU grid and block
                // arguments do not apply to it.
                return PostProcessTransformImage_Cpu(frameInfo, srcDataPtr, zArrayPtr, auxiliaryWhiteArrayPtr, auxiliaryRGBArrayPtr, transformMatrix);
            }
        }

        /** \brief 
            \param [in]  DataFrame 输入数据
            \param [in]  transformMatrix 具体为
                                        x = x_ * transformMatrix[0] + y_ * transformMatrix[1] + transformMatrix[4];
                                        transMatrix                                                    
                                        {                                                             
                                            xTrans,	yRot, 0,		  \n
                                            xRot,	yTrans, 0,		  \n
                                            0,     	0,		1		  \n
                                            xOffset,yOffset,1         \n
                                        }
        **/
        public unsafe static bool PostProcessTransformImage(UnmanagedDataFrameFixZMapSimpleStruct dataFrame,
            float[] transformMatrix,
            bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128)
        {
            HeadPackStructType frameHeadInfo = dataFrame.FrameInfo;
            byte* srcPtr = dataFrame.Data;

            // The transform runs only in place on dataFrame.Data, since no separate output arrays
            // are requested.
            return PostProcessTransformImage(frameHeadInfo, srcPtr, null, null, null, transformMatrix, UseGpu, gpuGridSize, gpuBlockSize);
        }

        /** \brief 
            \param [in]  DataFrame 输入数据
            \param [in]  transformMatrix 具体为
                                        x = x_ * transformMatrix[0] + y_ * transformMatrix[1] + transformMatrix[4];
                                        transMatrix                                                    
                                        {                                                             
                                            xTrans,	yRot, 0,		  \n
                                            xRot,	yTrans, 0,		  \n
                                            0,     	0,		1		  \n
                                            xOffset,yOffset,1         \n
                                        }
         **/
        public static unsafe bool PostProcessTransformImage(ManagedDataFrameFixZMapSimpleStruct dataFrame,
            float[] transformMatrix,
            bool UseGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 128)
        {
            // The managed frame is copied into unmanaged memory so the pointer-based overload can
            // work on it.
            UnmanagedDataFrameFixZMapSimpleStruct outFrame_unmanaged = dataFrame.ToUnmanagedFixZMapSimple();

            bool isSuccessful = PostProcessTransformImage(outFrame_unmanaged, transformMatrix, UseGpu, gpuGridSize, gpuBlockSize);

            // The result is copied back into the managed frame whether or not the transform
            // succeeded, and the temporary unmanaged copy is freed afterwards.
            outFrame_unmanaged.CopyToManagedFixZMapSimple(dataFrame);

            outFrame_unmanaged.FreeHGlobalMemory();

            return isSuccessful;
        }

        /// <summary>
        /// Frees each cached device buffer that is allocated and sets its field to null, so the
        /// lazy-allocation checks will create it again on the next use.
        /// </summary>
        private static void FreePostProcessTransformImage()
        {
            if (mSrcUshortZDevice_transform != null)
            {
                gGpu.Free(mSrcUshortZDevice_transform);
                mSrcUshortZDevice_transform = null;
            }
            if (mSrcWDevice_transform != null)
            {
                gGpu.Free(mSrcWDevice_transform);
                mSrcWDevice_transform = null;
            }
            if (mSrcRDevice_transform != null)
            {
                gGpu.Free(mSrcRDevice_transform);
                mSrcRDevice_transform = null;
            }
            if (mSrcGDevice_transform != null)
            {
                gGpu.Free(mSrcGDevice_transform);
                mSrcGDevice_transform = null;
            }
            if (mSrcBDevice_transform != null)
            {
                gGpu.Free(mSrcBDevice_transform);
                mSrcBDevice_transform = null;
            }

            if (mDstUshortZDevice_transform != null)
            {
                gGpu.Free(mDstUshortZDevice_transform);
                mDstUshortZDevice_transform = null;
            }
            if (mDstWDevice_transform != null)
            {
                gGpu.Free(mDstWDevice_transform);
                mDstWDevice_transform = null;
            }
            if (mDstRDevice_transform != null)
            {
                gGpu.Free(mDstRDevice_transform);
                mDstRDevice_transform = null;
            }
            if (mDstGDevice_transform != null)
            {
                gGpu.Free(mDstGDevice_transform);
                mDstGDevice_transform = null;
            }
            if (mDstBDevice_transform != null)
            {
                gGpu.Free(mDstBDevice_transform);
                mDstBDevice_transform = null;
            }
            if (mTransMatrixInvDevice_transform != null)
            {
                gGpu.Free(mTransMatrixInvDevice_transform);
                mTransMatrixInvDevice_transform = null;
            }
        }

        public static UnmanagedDataFrameUndefinedStruct UpSamplingData(UnmanagedDataFrameUndefinedStruct dataFrame)
        {
            // The block only needs to hold the output frame struct, which the native 2X
            // up-sampling call fills in; the struct's data is not released here.
            IntPtr outFramePtr = Marshal.AllocHGlobal(Marshal.SizeOf(dataFrame));
            ObvoToS_Process_UpSamplingData2X(dataFrame, outFramePtr);

            UnmanagedDataFrameUndefinedStruct outDataFrame = (UnmanagedDataFrameUndefinedStruct)
                Marshal.PtrToStructure(outFramePtr, typeof(UnmanagedDataFrameUndefinedStruct));

            // Only the struct block is freed after its fields have been copied out; ownership of
            // the data it points to passes to the caller.
            Marshal.FreeHGlobal(outFramePtr);
            return outDataFrame;
        }
  
        /// <summary>
        /// Down-samples a managed frame by samplingRate through the native routine and returns a
        /// new managed frame.
        /// </summary>
        public static unsafe ManagedDataFrameFixZMapSimpleStruct DownSamplingData(ManagedDataFrameFixZMapSimpleStruct DataFrame, Int32 samplingRate)
        {
            UnmanagedDataFrameUndefinedStruct NewDataFrame;
            NewDataFrame.FrameInfo = DataFrame.FrameInfo;
            // The managed data array stays pinned while the native call reads it through ptr_data.
            fixed (byte* ptr_data = DataFrame.Data)
            {
                NewDataFrame.Data = ptr_data;

                IntPtr outFramePtr = Marshal.AllocHGlobal(Marshal.SizeOf(NewDataFrame));
                ObvoToS_Process_DownSamplingData(NewDataFrame, outFramePtr, samplingRate);

                UnmanagedDataFrameUndefinedStruct outDataFrame = (UnmanagedDataFrameUndefinedStruct)
                    Marshal.PtrToStructure(outFramePtr, typeof(UnmanagedDataFrameUndefinedStruct));

                ManagedDataFrameFixZMapSimpleStruct managedDataFrame = outDataFrame.ToManagedFixZMapSimple();

                Marshal.FreeHGlobal(outFramePtr);

                // The output data has already been copied into the managed frame, so the native
                // output data is released here.
                Utils.FreeUnmanagedData(outDataFrame);                

                return managedDataFrame;
            }
        }

        /// <summary>
        /// Same native down-sampling call as above, but the result stays unmanaged and its data is
        /// not freed here.
        /// </summary>
        public static UnmanagedDataFrameUndefinedStruct DownSamplingData(UnmanagedDataFrameUndefinedStruct DataFrame, Int32 samplingRate)
        {
            IntPtr outFramePtr = Marshal.AllocHGlobal(Marshal.SizeOf(DataFrame));
            ObvoToS_Process_DownSamplingData(DataFrame, outFramePtr, samplingRate);

            UnmanagedDataFrameUndefinedStruct outDataFrame = (UnmanagedDataFrameUndefinedStruct)
                Marshal.PtrToStructure(outFramePtr, typeof(UnmanagedDataFrameUndefinedStruct));

            Marshal.FreeHGlobal(outFramePtr);
            return outDataFrame;
        }

        public static UnmanagedDataFrameUndefinedStruct MergeWRGBData(UnmanagedDataFrameUndefinedStruct dataFrame3D, UnmanagedDataFrameUndefinedStruct dataFrame2D, int WIndex, int RGBIndex)
        {
            // The bytes per pixel for the added data come from the 2D frame's DataNumber: 1 or 2
            // gives 1, 3 gives 3, 4 gives 4, and any other value gives 0.
            int dataNumber = dataFrame2D.FrameInfo.DataInfo.DataNumber;
            int dataLength = 0;
            if (dataNumber == 1 || dataNumber == 2)
                dataLength = 1;
            else if (dataNumber == 3)
                dataLength = 3;
            else if (dataNumber == 4)
                dataLength = 4;

            // The block is sized as the struct plus one extra plane of dataLength bytes per pixel
            // at the 3D frame's resolution; for example, 640x480 with DataNumber 3 adds 921600
            // bytes.
            IntPtr outFramePtr = Marshal.AllocHGlobal(Marshal.SizeOf(dataFrame3D) + dataFrame3D.FrameInfo.DataInfo.XPixResolution * dataFrame3D.FrameInfo.DataInfo.YPixResolution * dataLength);
            ObvoToS_Process_MergeWRGBData(dataFrame3D, dataFrame2D, WIndex, RGBIndex, outFramePtr);

            UnmanagedDataFrameUndefinedStruct outDataFrame = (UnmanagedDataFrameUndefinedStruct)
                Marshal.PtrToStructure(outFramePtr, typeof(UnmanagedDataFrameUndefinedStruct));

            Marshal.FreeHGlobal(outFramePtr);
            return outDataFrame;
        }

        public static UnmanagedDataFrameUndefinedStruct GetROIData(UnmanagedDataFrameUndefinedStruct dataFrame, int StartX, int StartY, int Width, int Height)
        {
            // The native routine writes the region starting at (StartX, StartY) with the given
            // width and height into the output struct, which is read back before the block is
            // freed.
            IntPtr outFramePtr = Marshal.AllocHGlobal(Marshal.SizeOf(dataFrame));
            ObvoToS_Process_GetROIData(dataFrame, outFramePtr, StartX, StartY, Width, Height);

            UnmanagedDataFrameUndefinedStruct outDataFrame = (UnmanagedDataFrameUndefinedStruct)
                Marshal.PtrToStructure(outFramePtr, typeof(UnmanagedDataFrameUndefinedStruct));

            Marshal.FreeHGlobal(outFramePtr);
            return outDataFrame;
        }
    }
}
