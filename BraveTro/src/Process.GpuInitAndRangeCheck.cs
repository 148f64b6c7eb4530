/*
 * Picks and prepares one OpenCL device through Cudafy, and provides the range-check and
 * burr-removal entry points for data frames. InitGpu either opens the device the caller names or
 * times a warm-up kernel on every device and keeps the fastest. The device and its limits go into
 * static fields shared by the class, and gIsGpuInit stops the work from running twice. The range
 * checks pass their arguments unchanged to ObvoToS_ functions after a null-data guard. The
 * burr-removal overloads reduce each frame type to a header plus a byte pointer and funnel into
 * one common overload.
 */
using System;
using Cudafy;
using Cudafy.Translator;
using Cudafy.Host;

namespace BraveTro
{
    public partial class Process
    {
        #region common

        /// <summary>
        /// Selects, loads and warms up the compute device once per process. It fills gGpu,
        /// gMultiProcessorCount, gMaxThreadsPerBlock and gMaxGridSizeX for the chosen device.
        /// </summary>
        public static void InitGpu(int gpuId = 0, bool useGlobalBuffer = false)
        {
            // Stored before the early return, so every call updates this flag, including calls
            // made after the device is already set up.
            UseGlobalBuffer = useGlobalBuffer;

            // gIsGpuInit is set only as the last step, so if an exception is thrown partway
            // through, a later call starts the whole setup over.
            if (gIsGpuInit)
                return;

            // 16 × 1024 × 1024 = 16,777,216 ints, about 64 MiB. This one host array serves every
            // timing run and the final warm-up.
            const int len = 1024 * 1024 * 16;
            int[] a = new int[len];
            int[] devA;

            bool useCudaDebug = false;

            CudafyModule module;
            if (useCudaDebug)
            {
                module = CudafyTranslator.Cudafy();
                gGpu = CudafyHost.GetDevice(eGPUType.Emulator);
                eArchitecture arch = gGpu.GetArchitecture();
                Console.WriteLine(arch.ToString());
            }
            else {
                // Translates the module for OpenCL 1.2; the same module object is loaded into
                // every device tried below.
                module = CudafyTranslator.Cudafy(eArchitecture.OpenCL12);
                int len2 = CudafyHost.GetDeviceCount(eGPUType.OpenCL);
                
                int gpuIdFast = 0;
                float tTimeBest = float.MaxValue;
                // gpuId counts from 1, so gpuId 2 with three devices opens index 1. Zero, a
                // negative value or a number above the device count (say 4 of 3) falls through to
                // the benchmark.
                if (gpuId > 0 && gpuId <= len2)
                {
                    gGpu = CudafyHost.GetDevice(eGPUType.OpenCL, gpuId - 1);
                }
                else
                {
                    // Each device gets its own context and its own copy of the module before it is
                    // timed, since the warm-up kernel must be loaded on the device that runs it.
                    for (int i = 0; i < len2; i++)
                    {
                        gGpu = CudafyHost.GetDevice(eGPUType.OpenCL, i);
                        gGpu.SetCurrentContext();
                        gGpu.LoadModule(module, true);
                        
                        // These values describe the device under test only. They are read again
                        // for the chosen device after the loop.
                        gMultiProcessorCount = gGpu.GetDeviceProperties().MultiProcessorCount;
                        gMaxThreadsPerBlock = gGpu.GetDeviceProperties().MaxThreadsPerBlock;
                        gMaxGridSizeX = gGpu.GetDeviceProperties().MaxGridSize.x;
                        Console.WriteLine("gpu : " + gGpu);
                        Console.WriteLine("PlatformName : " + gGpu.GetDeviceProperties().PlatformName);
                        Console.WriteLine("Name : " + gGpu.GetDeviceProperties().Name);
                        Console.WriteLine("Capability : " + gGpu.GetDeviceProperties().Capability);
                        Console.WriteLine("SharedMemoryPerBlock : " + gGpu.GetDeviceProperties().SharedMemoryPerBlock);
                        Console.WriteLine("TotalConstantMemory : " + gGpu.GetDeviceProperties().TotalConstantMemory);
                        Console.WriteLine("TotalGlobalMem : " + gGpu.GetDeviceProperties().TotalGlobalMem);
                        Console.WriteLine("TotalMemory : " + gGpu.GetDeviceProperties().TotalMemory);
                        Console.WriteLine("MultiProcessorCount : " + gMultiProcessorCount);
                        Console.WriteLine("MaxThreadsPerBlock : " + gMaxThreadsPerBlock);
                        Console.WriteLine("MaxThreadsPerMultiProcessor : " + gGpu.GetDeviceProperties().MaxThreadsPerMultiProcessor);
                        Console.WriteLine("MaxGridSizeX : " + gMaxGridSizeX + ", MaxGridSizeY : " + gGpu.GetDeviceProperties().MaxGridSize.y);

                        // Three runs per device; the single best time across all runs of all
                        // devices wins. A slow first run therefore does not count against a
                        // device. Because the comparison is a strict less-than, a tie keeps the
                        // earlier device.
                        for (int j = 0; j < 3; j++)
                        {
                            // The timed span covers allocation, launch, copy back and free, so
                            // transfer cost counts toward the choice, not just the kernel.
                            gGpu.StartTimer();
                            devA = gGpu.Allocate(a);
                            // The grid has two blocks per multiprocessor, each with 128 threads.
                            // For example, 20 multiprocessors give 40 blocks and 5,120 threads
                            // over the len elements.
                            gGpu.Launch(gMultiProcessorCount * 2, 128).WarmUpKernel(devA, len);
                            gGpu.CopyFromDevice(devA, a);
                            gGpu.Free(devA);

                            float tTime = gGpu.StopTimer();
                            Console.WriteLine("time : " + tTime);
                            if (tTime < tTimeBest)
                            {
                                tTimeBest = tTime;
                                gpuIdFast = i;
                            }
                        }
                        // Drops this device from the host before the next index is tried. The
                        // winning index is fetched again after the loop.
                        CudafyHost.RemoveDevice(gGpu);
                    }

                    // If no OpenCL device is found, the loop never runs and gpuIdFast stays 0, so
                    // index 0 is still requested.
                    Console.WriteLine("Fast gpu id : " + gpuIdFast);
                    gGpu = CudafyHost.GetDevice(eGPUType.OpenCL, gpuIdFast);
                }
            }

            // Shared by both paths. It makes the chosen device current, loads the module and reads
            // its limits, replacing any values left by the last device benchmarked.
            gGpu.SetCurrentContext();
            gGpu.LoadModule(module, true);
            gMultiProcessorCount = gGpu.GetDeviceProperties().MultiProcessorCount;
            gMaxThreadsPerBlock = gGpu.GetDeviceProperties().MaxThreadsPerBlock;
            gMaxGridSizeX = gGpu.GetDeviceProperties().MaxGridSize.x;

            // One more warm-up launch with the same grid shape on the chosen device. In the
            // explicit-id path this is the only kernel run.
            devA = gGpu.Allocate(a);
            gGpu.Launch(gMultiProcessorCount * 2, 128).WarmUpKernel(devA, len);
            gGpu.CopyFromDevice(devA, a);
            gGpu.Free(devA);

            // Set only after every step above has finished without throwing.
            gIsGpuInit = true;
        }

        /// <summary>
        /// Calls the per-step release routines in a fixed order. gIsGpuInit and gGpu are left
        /// untouched, so a later InitGpu call returns at its first check.
        /// </summary>
        public static void FreeGpu()
        {
            FreePostProcessRemoveBurrs();
            FreePostProcessMend();
            FreePostProcessFiltrate();
            FreePostProcessSPI_Gpu();
            FreePostProcessSegmentMedianFilter_Gpu();
            FreePostProcessMendByFeatures();
            FreePostProcessTransformImage();
        }
        #endregion

        #region Range Check
        /// <summary>
        /// Each range-check wrapper returns without doing anything when the frame has no data, and
        /// otherwise forwards every argument unchanged and in order. This one takes a ring-end
        /// rectangle shape plus an X/Y/Z box.
        /// </summary>
        public unsafe static void PostProcessRangeCheckRingEndRect(UnmanagedDataFrameUndefinedStruct dataFrame, float RingEndRectCenterX, float RingEndRectCenterY, float RingEndRectWidth, float RingEndRectOuterR, float RingEndRectInnerR, float RingEndRectAngle, float XMin, float XMax, float YMin, float YMax, float ZMin, float ZMax)
        {
            // A null Data pointer means an empty frame; it is filtered here so the callee never
            // receives it.
            if (dataFrame.Data == (byte*)0)
                return;
            ObvoToS_Process_PostProcessRangeCheckRingEndRect(dataFrame, RingEndRectCenterX, RingEndRectCenterY, RingEndRectWidth, RingEndRectOuterR, RingEndRectInnerR, RingEndRectAngle, XMin, XMax, YMin, YMax, ZMin, ZMax);
        }

        /// <summary>
        /// Rectangle variant with inner and outer width and height around a centre, plus the same
        /// X/Y/Z box.
        /// </summary>
        public unsafe static void PostProcessRangeCheckRect(UnmanagedDataFrameUndefinedStruct dataFrame, float RecCenterX, float RecCenterY, float InnerRecWidth, float InnerRecHeight, float OuterRecWidth, float OuterRecHeight, float XMin, float XMax, float YMin, float YMax, float ZMin, float ZMax)
        {
            if (dataFrame.Data == (byte*)0)
                return;
            ObvoToS_Process_PostProcessRangeCheckRect(dataFrame, RecCenterX, RecCenterY, InnerRecWidth, InnerRecHeight, OuterRecWidth, OuterRecHeight, XMin, XMax, YMin, YMax, ZMin, ZMax);
        }

        /// <summary>
        /// Circle variant: inner and outer radius around a centre, plus the X/Y/Z box.
        /// </summary>
        public unsafe static void PostProcessRangeCheckCircle(UnmanagedDataFrameUndefinedStruct dataFrame, float CircleCenterX, float CircleCenterY, float InnerCricleRadius, float OuterCircleRadius, float XMin, float XMax, float YMin, float YMax, float ZMin, float ZMax)
        {
            if (dataFrame.Data == (byte*)0)
                return;
            ObvoToS_Process_PostProcessRangeCheckCircle(dataFrame, CircleCenterX, CircleCenterY, InnerCricleRadius, OuterCircleRadius, XMin, XMax, YMin, YMax, ZMin, ZMax);
        }

        /// <summary>
        /// The _ByReferencePlan variants replace the X/Y/Z box with a plane, given as a normal
        /// vector and a mean point, and a distanceMin to distanceMax band.
        /// </summary>
        public unsafe static void PostProcessCircleRangeCheck_ByReferencePlan(UnmanagedDataFrameUndefinedStruct dataFrame, float circleCenterX, float circleCenterY, float innerCricleRadius, float outerCircleRadius, float planeNormalX, float planeNormalY, float planeNormalZ, float planeMeanX, float planeMeanY, float planeMeanZ, float distanceMin, float distanceMax)
        {
            if (dataFrame.Data == (byte*)0)
                return;
            ObvoToS_Process_PostProcessCircleRangeCheck_ByReferencePlan(dataFrame, circleCenterX, circleCenterY, innerCricleRadius, outerCircleRadius, planeNormalX, planeNormalY, planeNormalZ, planeMeanX, planeMeanY, planeMeanZ, distanceMin, distanceMax);
        }

        /// <summary>
        /// Rectangle shape with the reference-plane band.
        /// </summary>
        public unsafe static void PostProcessRectangleRangeCheck_ByReferencePlan(UnmanagedDataFrameUndefinedStruct dataFrame, float recCenterX, float recCenterY, float innerRecWidth, float innerRecHeight, float outerRecWidth, float outerRecHeight, float planeNormalX, float planeNormalY, float planeNormalZ, float planeMeanX, float planeMeanY, float planeMeanZ, float distanceMin, float distanceMax)
        {
            if (dataFrame.Data == (byte*)0)
                return;
            ObvoToS_Process_PostProcessRectangleRangeCheck_ByReferencePlan(dataFrame, recCenterX, recCenterY, innerRecWidth, innerRecHeight, outerRecWidth, outerRecHeight, planeNormalX, planeNormalY, planeNormalZ, planeMeanX, planeMeanY, planeMeanZ, distanceMin, distanceMax);
        }

        /// <summary>
        /// Ring-end rectangle shape with the reference-plane band.
        /// </summary>
        public unsafe static void PostProcessRingEndRectRangeCheck_ByReferencePlan(UnmanagedDataFrameUndefinedStruct dataFrame, float RingEndRectCenterX, float RingEndRectCenterY, float RingEndRectWidth, float RingEndRectOuterR, float RingEndRectInnerR, float RingEndRectAngle, float planeNormalX, float planeNormalY, float planeNormalZ, float planeMeanX, float planeMeanY, float planeMeanZ, float distanceMin, float distanceMax)
        {
            if (dataFrame.Data == (byte*)0)
                return;
            ObvoToS_Process_PostProcessRingEndRectRangeCheck_ByReferencePlan(dataFrame, RingEndRectCenterX, RingEndRectCenterY, RingEndRectWidth, RingEndRectOuterR, RingEndRectInnerR, RingEndRectAngle, planeNormalX, planeNormalY, planeNormalZ, planeMeanX, planeMeanY, planeMeanZ, distanceMin, distanceMax);
        }

        #endregion

        #region PostProcessRemoveBurrs
        /// <summary>
        /// Rebuilds an UnmanagedDataFrameUndefinedStruct from the header and raw pointer, the same
        /// struct the range checks receive, and passes the six tuning values through.
        /// </summary>
        unsafe static void PostProcessRemoveBurrs_Cpu(HeadPackStructType frameInfo, byte* dataPtr, uint paramWinSize, uint paramWinSize2, uint paramSlopeLevel, uint paramNeighborCloseLevel, uint paramNeighborNumLevel, uint paramEdgeSuppressLevel)
        {
            ObvoToS_Process_PostProcessRemoveBurrs(new UnmanagedDataFrameUndefinedStruct { Data = dataPtr, FrameInfo = frameInfo }, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel);
        }

        /// <summary>
        /// Defaults are used by every public overload: window 5, second window 2, all four levels
        /// 50, CPU path, and grid and block sizes 0.
        /// </summary>
        public unsafe static void PostProcessRemoveBurrs(UnmanagedDataFrameUndefinedStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // The unmanaged struct already holds a byte pointer, so it is passed as is.
            PostProcessRemoveBurrs(dataFrame.FrameInfo, dataFrame.Data, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
        }

        public unsafe static void PostProcessRemoveBurrs(UnmanagedDataFrameFloat3DStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // The typed pointer is cast to byte*, losing its element type. The header from
            // FrameInfo travels with it so the callee can interpret the buffer.
            PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
        }

        public unsafe static void PostProcessRemoveBurrs(UnmanagedDataFrameFix3DStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
        }
      
        public unsafe static void PostProcessRemoveBurrs(UnmanagedDataFrameFixZMapStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFrame.Data, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
        }
        public unsafe static void PostProcessRemoveBurrs(UnmanagedDataFrameFixZMapSimpleStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // The simple Z-map variant passes its Z array, not a Data field, as the buffer.
            PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFrame.Z, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
        }
        
        public unsafe static void PostProcessRemoveBurrs(ManagedDataFrameFloat3DStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // fixed pins the managed array so the garbage collector cannot move it while the
            // pointer is in use. The pointer is valid only inside this block, and a null or empty
            // array gives a null pointer.
            fixed (DataPointFloat3DStruct* dataFramePtr = dataFrame.Data)
            {
                PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFramePtr, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
            }
        }

        public unsafe static void PostProcessRemoveBurrs(ManagedDataFrameFix3DStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // Same pinning pattern for fixed-point 3D points.
            fixed (DataPointFix3DStruct* dataFramePtr = dataFrame.Data)
            {
                PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFramePtr, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
            }
        }
        public unsafe static void PostProcessRemoveBurrs(ManagedDataFrameFixZMapStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // Same pinning pattern for Z-map points.
            fixed (DataPointFixZMapStruct* dataFramePtr = dataFrame.Data)
            {
                PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFramePtr, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
            }
        }
        public unsafe static void PostProcessRemoveBurrs(ManagedDataFrameFixZMapSimpleStruct dataFrame, uint paramWinSize = 5, uint paramWinSize2 = 2, uint paramSlopeLevel = 50, uint paramNeighborCloseLevel = 50, uint paramNeighborNumLevel = 50, uint paramEdgeSuppressLevel = 50, bool useGpu = false, uint gpuGridSize = 0, uint gpuBlockSize = 0)
        {
            // Pins the ushort Z array; as in the unmanaged simple variant, only Z is handed on.
            fixed (ushort* dataFramePtr = dataFrame.Z)
            {
                PostProcessRemoveBurrs(dataFrame.FrameInfo, (byte*)dataFramePtr, paramWinSize, paramWinSize2, paramSlopeLevel, paramNeighborCloseLevel, paramNeighborNumLevel, paramEdgeSuppressLevel, useGpu, gpuGridSize, gpuBlockSize);
            }
        }
        #endregion
    }
}
