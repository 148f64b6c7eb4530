using System;
using System.Collections.Generic;
using Cudafy;

namespace BraveTro
{
    public unsafe partial class Process
    {
        // The common workers behind the PostProcessMend, PostProcessFiltrate and
        // PostProcessMendByFeatures overloads: the GPU path hosts the kernels of Process.Img.cs and
        // ProcessOrganizedPC.cs the way PostProcessRemoveBurrs hosts MarkBurrs; the CPU path of
        // Mend and Filtrate is the native routine (PostProcessMend_Cpu, PostProcessFiltrate_Cpu).

        /// <summary>
        /// Point layout of a frame, in elements of its Z type: Z position and stride, and the
        /// mask byte position and stride (the layout PostProcessRemoveBurrs uses).
        /// </summary>
        private static void GetPointLayout(DataFormatType dataFormat, out int zOffset, out int zStride, out int maskOffset, out int maskStride)
        {
            zOffset = dataFormat == DataFormatType.FloatPointCloud || dataFormat == DataFormatType.FixPointCloud ? 3 : (dataFormat == DataFormatType.FixZMap ? 1 : 0);
            zStride = dataFormat == DataFormatType.FloatPointCloud || dataFormat == DataFormatType.FixPointCloud ? 4 : (dataFormat == DataFormatType.FixZMap ? 2 : 1);
            maskOffset = 1;
            maskStride = dataFormat == DataFormatType.FloatPointCloud ? 16 : zStride * 2;
        }

        private static void GetLaunchSize(ref uint gpuGridSize, ref uint gpuBlockSize)
        {
            if (gpuGridSize == 0) gpuGridSize = (uint)(gMultiProcessorCount * 2);
            if (gpuBlockSize == 0) gpuBlockSize = (uint)gMaxThreadsPerBlock;
            if (gpuGridSize > gMaxGridSizeX) gpuGridSize = (uint)gMaxGridSizeX;
            if (gpuBlockSize > gMaxThreadsPerBlock) gpuBlockSize = (uint)gMaxThreadsPerBlock;
        }

        private static T[] CopyFromHost<T>(byte* src, int count) where T : struct
        {
            T[] array = new T[count];
            System.Runtime.InteropServices.GCHandle h = System.Runtime.InteropServices.GCHandle.Alloc(array, System.Runtime.InteropServices.GCHandleType.Pinned);
            try { Utils.CopyMemory(h.AddrOfPinnedObject(), (IntPtr)src, (uint)(count * System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)))); }
            finally { h.Free(); }
            return array;
        }

        private static void CopyToHost<T>(T[] array, byte* dst) where T : struct
        {
            System.Runtime.InteropServices.GCHandle h = System.Runtime.InteropServices.GCHandle.Alloc(array, System.Runtime.InteropServices.GCHandleType.Pinned);
            try { Utils.CopyMemory((IntPtr)dst, h.AddrOfPinnedObject(), (uint)(array.Length * System.Runtime.InteropServices.Marshal.SizeOf(typeof(T)))); }
            finally { h.Free(); }
        }

        private static void PostProcessMend(HeadPackStructType frameInfo, byte* dataPtr, uint paramWinSize, uint method, bool useGpu, uint gpuGridSize, uint gpuBlockSize, uint paramWinSize2)
        {
            if (dataPtr == null) return;
            if (!useGpu)
            {
                PostProcessMend_Cpu(frameInfo, dataPtr, paramWinSize, method, paramWinSize2);
                return;
            }
            DataFormatType dataFormat = frameInfo.DataInfo.DataFormat;
            bool isFloatPoint = dataFormat == DataFormatType.FloatPointCloud;
            bool isFixZMapSimple = dataFormat == DataFormatType.FixZMapSimple;
            bool hasXY = isFloatPoint || dataFormat == DataFormatType.FixPointCloud;
            int xRes = frameInfo.DataInfo.XPixResolution, yRes = frameInfo.DataInfo.YPixResolution, n = xRes * yRes;
            GetPointLayout(dataFormat, out int zOffset, out int zStride, out int maskOffset, out int maskStride);

            InitGpu(0, UseGlobalBuffer);
            FreePostProcessMend();
            byte[] mask = isFixZMapSimple ? new byte[1] : CopyFromHost<byte>(dataPtr, maskStride * n);
            ushort[] fixedZ = isFloatPoint ? new ushort[1] : CopyFromHost<ushort>(dataPtr, zStride * n);
            float[] floatZ = isFloatPoint ? CopyFromHost<float>(dataPtr, zStride * n) : new float[1];
            maskPtr_dev_global_Mend = gGpu.Allocate(mask);
            fixedPointPtr_dev_global_Mend = gGpu.Allocate(fixedZ);
            floatPointPtr_dev_global_Mend = gGpu.Allocate(floatZ);
            fixedPointPtrNew_dev_global_Mend = gGpu.Allocate(fixedZ);
            floatPointPtrNew_dev_global_Mend = gGpu.Allocate(floatZ);
            dilate_horiClosestNeiborDisMorePtr_dev_global_Mend = gGpu.Allocate<int>(n * ((int)paramWinSize2 + 2));
            dilate_vertiClosestNeiborDisMorePtr_dev_global_Mend = gGpu.Allocate<int>(n * ((int)paramWinSize2 + 2));
            gGpu.CopyToDevice(mask, maskPtr_dev_global_Mend);
            gGpu.CopyToDevice(fixedZ, fixedPointPtr_dev_global_Mend);
            gGpu.CopyToDevice(floatZ, floatPointPtr_dev_global_Mend);
            gGpu.CopyToDevice(fixedZ, fixedPointPtrNew_dev_global_Mend);
            gGpu.CopyToDevice(floatZ, floatPointPtrNew_dev_global_Mend);

            GetLaunchSize(ref gpuGridSize, ref gpuBlockSize);
            gGpu.Launch((int)gpuGridSize, (int)gpuBlockSize).Mend(
                xRes, yRes, (byte)(isFloatPoint ? 1 : 0), (byte)(isFixZMapSimple ? 1 : 0), (byte)(hasXY ? 1 : 0),
                zOffset, zStride, -2, -1, -zOffset, maskOffset, maskStride, (int)paramWinSize, (int)method, (int)paramWinSize2,
                maskPtr_dev_global_Mend, fixedPointPtr_dev_global_Mend, floatPointPtr_dev_global_Mend, fixedPointPtrNew_dev_global_Mend, floatPointPtrNew_dev_global_Mend,
                dilate_horiClosestNeiborDisMorePtr_dev_global_Mend, dilate_vertiClosestNeiborDisMorePtr_dev_global_Mend);

            if (isFloatPoint) { gGpu.CopyFromDevice(floatPointPtrNew_dev_global_Mend, floatZ); CopyToHost(floatZ, dataPtr); }
            else { gGpu.CopyFromDevice(fixedPointPtrNew_dev_global_Mend, fixedZ); CopyToHost(fixedZ, dataPtr); }
            if (!UseGlobalBuffer) FreePostProcessMend();
        }

        private static void PostProcessFiltrate(HeadPackStructType frameInfo, byte* dataPtr, uint paramWinSize, uint paramNeighborCloseLevel, uint paramNeighborNumLevel, bool useGpu, uint gpuGridSize, uint gpuBlockSize, bool filtrateMendPointOnly)
        {
            if (dataPtr == null) return;
            if (!useGpu)
            {
                PostProcessFiltrate_Cpu(frameInfo, dataPtr, paramWinSize, paramNeighborCloseLevel, paramNeighborNumLevel, filtrateMendPointOnly);
                return;
            }
            DataFormatType dataFormat = frameInfo.DataInfo.DataFormat;
            bool isFloatPoint = dataFormat == DataFormatType.FloatPointCloud;
            bool isFixZMapSimple = dataFormat == DataFormatType.FixZMapSimple;
            int xRes = frameInfo.DataInfo.XPixResolution, yRes = frameInfo.DataInfo.YPixResolution, n = xRes * yRes;
            GetPointLayout(dataFormat, out int zOffset, out int zStride, out int maskOffset, out int maskStride);
            // The closeness and count thresholds follow the same levels as PostProcessRemoveBurrs.
            float convFactor = 1.6f * frameInfo.DeviceInfo.XMax / xRes;
            float neiborThreshold = paramNeighborCloseLevel < 50 ? (20 - 0.38f * paramNeighborCloseLevel) * convFactor : (2 - 0.02f * paramNeighborCloseLevel) * convFactor;
            int neiborCntThreshold = (int)(paramWinSize * paramNeighborNumLevel / 25L);

            InitGpu(0, UseGlobalBuffer);
            FreePostProcessFiltrate();
            byte[] mask = isFixZMapSimple ? new byte[1] : CopyFromHost<byte>(dataPtr, maskStride * n);
            ushort[] fixedZ = isFloatPoint ? new ushort[1] : CopyFromHost<ushort>(dataPtr, zStride * n);
            float[] floatZ = isFloatPoint ? CopyFromHost<float>(dataPtr, zStride * n) : new float[1];
            maskPtr_dev_global_Filtrate = gGpu.Allocate(mask);
            fixedPointPtr_dev_global_Filtrate = gGpu.Allocate(fixedZ);
            floatPointPtr_dev_global_Filtrate = gGpu.Allocate(floatZ);
            fixedPointPtrNew_dev_global_Filtrate = gGpu.Allocate(fixedZ);
            floatPointPtrNew_dev_global_Filtrate = gGpu.Allocate(floatZ);
            gGpu.CopyToDevice(mask, maskPtr_dev_global_Filtrate);
            gGpu.CopyToDevice(fixedZ, fixedPointPtr_dev_global_Filtrate);
            gGpu.CopyToDevice(floatZ, floatPointPtr_dev_global_Filtrate);
            gGpu.CopyToDevice(fixedZ, fixedPointPtrNew_dev_global_Filtrate);
            gGpu.CopyToDevice(floatZ, floatPointPtrNew_dev_global_Filtrate);

            GetLaunchSize(ref gpuGridSize, ref gpuBlockSize);
            gGpu.Launch((int)gpuGridSize, (int)gpuBlockSize).Filtrate(
                xRes, yRes, (byte)(isFloatPoint ? 1 : 0), (byte)(isFixZMapSimple ? 1 : 0),
                frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos, frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement,
                zOffset, zStride, maskOffset, maskStride, (int)paramWinSize, neiborThreshold, neiborCntThreshold, (byte)(filtrateMendPointOnly ? 1 : 0),
                maskPtr_dev_global_Filtrate, fixedPointPtr_dev_global_Filtrate, floatPointPtr_dev_global_Filtrate, fixedPointPtrNew_dev_global_Filtrate, floatPointPtrNew_dev_global_Filtrate);

            if (isFloatPoint) { gGpu.CopyFromDevice(floatPointPtrNew_dev_global_Filtrate, floatZ); CopyToHost(floatZ, dataPtr); }
            else { gGpu.CopyFromDevice(fixedPointPtrNew_dev_global_Filtrate, fixedZ); CopyToHost(fixedZ, dataPtr); }
            if (!UseGlobalBuffer) FreePostProcessFiltrate();
        }

        /// <summary>
        /// Fills the invalid points of a FixZMapSimple frame from neighbours alike in white gray
        /// (mode 0), in R/G/B (mode 1) or in height (mode 2), with the ProcessOrganizedPC kernels:
        /// launched on the GPU, or run on the host as one thread walking every point.
        /// </summary>
        private static void PostProcessMendByFeatures(HeadPackStructType frameInfo, byte* dataPtr, uint mendMode, uint channel1Diff, uint channel2Diff, uint channel3Diff, float validPtRate, float heightLowThreshold, float heightHighThreshold, uint paramWinSize, bool useGpu, uint gpuGridSize, uint gpuBlockSize)
        {
            if (dataPtr == null || frameInfo.DataInfo.DataFormat != DataFormatType.FixZMapSimple) return;
            int xRes = frameInfo.DataInfo.XPixResolution, yRes = frameInfo.DataInfo.YPixResolution, n = xRes * yRes;
            if (mendMode == 0 && !frameInfo.HasAuxiliaryWhiteImage) return;
            if (mendMode == 1 && !frameInfo.HasAuxiliaryRGBImage) return;
            float z0 = frameInfo.PostProcessSettings.PointScaleSetting.Z0Pos, zInc = frameInfo.PostProcessSettings.PointScaleSetting.ZIncrement;
            int winSize = (int)paramWinSize, window = (2 * winSize + 1) * (2 * winSize + 1);

            ushort[] z = CopyFromHost<ushort>(dataPtr, n);
            ushort[] zNew = (ushort[])z.Clone();
            List<int> nan = new List<int>();
            for (int i = 0; i < n; i++) if (z[i] == 0 || z[i] == ushort.MaxValue) nan.Add(i);
            if (nan.Count == 0) return;
            int[] nanIndex = nan.ToArray();
            ushort* zPtr = null; byte* whitePtr = null, rgbPtr = null;
            GetDataPtr(frameInfo, dataPtr, ref zPtr, ref whitePtr, ref rgbPtr);
            byte[] grayW = mendMode == 0 ? CopyFromHost<byte>(whitePtr, n) : null;
            byte[] grayR = mendMode == 1 ? CopyFromHost<byte>(rgbPtr, n) : null;
            byte[] grayG = mendMode == 1 ? CopyFromHost<byte>(rgbPtr + n, n) : null;
            byte[] grayB = mendMode == 1 ? CopyFromHost<byte>(rgbPtr + 2 * n, n) : null;

            dynamic launcher;
            int threads;
            if (useGpu)
            {
                InitGpu(0, UseGlobalBuffer);
                FreePostProcessMendByFeatures();
                GetLaunchSize(ref gpuGridSize, ref gpuBlockSize);
                threads = (int)(gpuGridSize * gpuBlockSize);
                fixedPointPtr_dev_global_MendByFeatures = gGpu.Allocate(z);
                fixedPointPtrNew_dev_global_MendByFeatures = gGpu.Allocate(zNew);
                gGpu.CopyToDevice(z, fixedPointPtr_dev_global_MendByFeatures);
                gGpu.CopyToDevice(zNew, fixedPointPtrNew_dev_global_MendByFeatures);
                if (grayW != null) { grayWPtr_dev_global_MendByFeatures = gGpu.Allocate(grayW); gGpu.CopyToDevice(grayW, grayWPtr_dev_global_MendByFeatures); }
                if (grayR != null)
                {
                    grayRPtr_dev_global_MendByFeatures = gGpu.Allocate(grayR); gGpu.CopyToDevice(grayR, grayRPtr_dev_global_MendByFeatures);
                    grayGPtr_dev_global_MendByFeatures = gGpu.Allocate(grayG); gGpu.CopyToDevice(grayG, grayGPtr_dev_global_MendByFeatures);
                    grayBPtr_dev_global_MendByFeatures = gGpu.Allocate(grayB); gGpu.CopyToDevice(grayB, grayBPtr_dev_global_MendByFeatures);
                }
                launcher = gGpu.Launch((int)gpuGridSize, (int)gpuBlockSize);
                int[] nanDev = gGpu.Allocate(nanIndex); gGpu.CopyToDevice(nanIndex, nanDev); nanIndex = nanDev;
                z = fixedPointPtr_dev_global_MendByFeatures; grayW = grayWPtr_dev_global_MendByFeatures;
                grayR = grayRPtr_dev_global_MendByFeatures; grayG = grayGPtr_dev_global_MendByFeatures; grayB = grayBPtr_dev_global_MendByFeatures;
            }
            else
            {
                threads = 1;
                launcher = new HostLauncher(new GThread { blockDim = new dim3(1, 1), gridDim = new dim3(1, 1) });
            }
            ushort[] zOut = useGpu ? fixedPointPtrNew_dev_global_MendByFeatures : zNew;
            float[] sort1 = useGpu ? gGpu.Allocate<float>(window * threads) : new float[window * threads];
            if (mendMode == 0)
                launcher.MendByWColor(xRes, yRes, 1, 1, (int)channel1Diff, validPtRate, winSize, z, zOut, grayW, z0, zInc, sort1, nanIndex);
            else if (mendMode == 1)
                launcher.MendByColor(xRes, yRes, 1, 1, (int)channel1Diff, (int)channel2Diff, (int)channel3Diff, validPtRate, winSize, z, zOut, grayR, grayG, grayB, z0, zInc, sort1, nanIndex);
            else
            {
                float[] sort2 = useGpu ? gGpu.Allocate<float>(window * threads) : new float[window * threads];
                launcher.MendByHeight(xRes, yRes, 1, 1, validPtRate, heightLowThreshold, heightHighThreshold, winSize, z, zOut, z0, zInc, sort1, sort2, nanIndex);
                if (useGpu) gGpu.Free(sort2);
            }
            if (useGpu)
            {
                gGpu.CopyFromDevice(zOut, zNew);
                gGpu.Free(sort1); gGpu.Free(nanIndex);
                if (!UseGlobalBuffer) FreePostProcessMendByFeatures();
            }
            CopyToHost(zNew, dataPtr);
        }

        /// <summary>Calls a kernel by name on the host with the given thread, for the CPU path.</summary>
        private class HostLauncher : System.Dynamic.DynamicObject
        {
            private readonly GThread thread;
            public HostLauncher(GThread thread) { this.thread = thread; }

            public override bool TryInvokeMember(System.Dynamic.InvokeMemberBinder binder, object[] args, out object result)
            {
                object[] all = new object[args.Length + 1];
                all[0] = thread;
                Array.Copy(args, 0, all, 1, args.Length);
                result = typeof(Process).GetMethod(binder.Name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, all);
                return true;
            }
        }
    }
}
