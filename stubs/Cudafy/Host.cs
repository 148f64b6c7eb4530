// Stand-in for the GPU library's host side (namespace Cudafy.Host): this machine has no GPU, so
// no device is counted and asking for one fails; a device object is never handed out.
using System;

namespace Cudafy.Host
{
    public enum eGPUType { Emulator, OpenCL }

    public class CudafyHostException : Exception
    {
        public CudafyHostException(string message) : base(message) { }
    }

    public static class CudafyHost
    {
        public static int GetDeviceCount(eGPUType type) => 0;

        public static GPGPU GetDevice(eGPUType type, int deviceId = 0)
        {
            throw new CudafyHostException($"No {type} device {deviceId} is present (no GPU on this machine).");
        }

        public static void RemoveDevice(GPGPU gpu) { }
    }

    public class GPGPUProperties
    {
        public string Name, PlatformName;
        public Version Capability;
        public int MultiProcessorCount, MaxThreadsPerBlock, MaxThreadsPerMultiProcessor, SharedMemoryPerBlock, TotalConstantMemory;
        public long TotalGlobalMem, TotalMemory;
        public dim3 MaxGridSize;
    }

    /// <summary>A GPU device: what the project calls on it. No instance exists without a GPU.</summary>
    public abstract class GPGPU
    {
        public abstract void SetCurrentContext();
        public abstract void LoadModule(CudafyModule module, bool unload);
        public abstract eArchitecture GetArchitecture();
        public abstract GPGPUProperties GetDeviceProperties();
        public abstract void StartTimer();
        public abstract float StopTimer();
        /// <summary>Returns the launcher on which a kernel is called by its method name.</summary>
        public abstract dynamic Launch(int gridSize, int blockSize);
        public abstract T[] Allocate<T>(int count);
        public abstract T[] Allocate<T>(T[] hostArray);
        public abstract void Free(object devArray);
        public abstract void CopyToDevice<T>(T[] hostArray, T[] devArray);
        public abstract void CopyToDevice<T>(T[] hostArray, int hostOffset, T[] devArray, int devOffset, int count);
        public abstract void CopyToDevice<T>(IntPtr hostAllocatedMemory, int hostOffset, T[] devArray, int devOffset, int count);
        public abstract void CopyFromDevice<T>(T[] devArray, T[] hostArray);
        public abstract void CopyFromDevice<T>(T[] devArray, int devOffset, IntPtr hostAllocatedMemory, int hostOffset, int count);
        public abstract void CopyOnDevice<T>(T[] srcDevArray, T[] dstDevArray);
    }
}
