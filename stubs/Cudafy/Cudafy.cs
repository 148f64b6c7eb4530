// Stand-in for the GPU library (namespace Cudafy), written from BraveTro's calls: the kernel
// attribute, the thread indices a kernel reads, and the float math that kernels and CPU code share.
using System;

namespace Cudafy
{
    public enum eCudafyType { Global, Device }

    public enum eArchitecture { OpenCL12 }

    /// <summary>Marks a method as a GPU kernel (Global) or a GPU helper (Device).</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Struct)]
    public sealed class CudafyAttribute : Attribute
    {
        public CudafyAttribute() : this(eCudafyType.Global) { }
        public CudafyAttribute(eCudafyType type) { CudafyType = type; }
        public eCudafyType CudafyType { get; }
    }

    public struct dim3
    {
        public int x, y;
        public dim3(int x, int y) { this.x = x; this.y = y; }
        public override string ToString() => $"({x}, {y})";
    }

    /// <summary>The indices of one GPU thread, as a kernel sees them.</summary>
    public class GThread
    {
        public dim3 threadIdx, blockIdx, blockDim, gridDim;
    }

    /// <summary>Translated kernels of one assembly; nothing is translated without a GPU.</summary>
    public class CudafyModule { }

    /// <summary>Single-precision math for kernels and the CPU code beside them.</summary>
    public static class GMath
    {
        public static int Abs(int x) => Math.Abs(x);
        public static float Abs(float x) => Math.Abs(x);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Floor(float x) => (float)Math.Floor(x);
        public static float Ceiling(float x) => (float)Math.Ceiling(x);
        public static float Round(float x) => (float)Math.Round(x);
        public static float Sqrt(float x) => (float)Math.Sqrt(x);
        public static float Pow(float x, float y) => (float)Math.Pow(x, y);
    }
}
