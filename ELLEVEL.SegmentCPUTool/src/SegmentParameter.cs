/*
 * Native engine options passed by value to Initialize; with Pack = 1 and one-byte bools the struct
 * is 8 bytes, with _cpu_threads at offset 2.
 */
using System.Runtime.InteropServices;

// OPENCV VERSION
namespace ELLEVEL
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SegmentParameter
    {
        [MarshalAs(UnmanagedType.I1)] public bool _use_gpu;
        [MarshalAs(UnmanagedType.I1)] public bool _use_mkldnn;
        public int _cpu_threads;
        [MarshalAs(UnmanagedType.I1)] public bool _use_trt;
        [MarshalAs(UnmanagedType.I1)] public bool _use_trt_dynamic_shape;

        /// <summary>
        /// These defaults apply only when this constructor is called; new SegmentParameter() with
        /// no arguments zeroes every field instead, which turns off mkldnn and sets zero threads.
        /// </summary>
        public SegmentParameter(bool use_gpu = false, bool use_mkldnn = true, int cpu_threads = 4,
                        bool use_trt = false, bool use_trt_dynamic_shape = false)
        {
            _use_gpu = use_gpu;
            _use_mkldnn = use_mkldnn;
            _cpu_threads = cpu_threads;
            _use_trt = use_trt;
            _use_trt_dynamic_shape = use_trt_dynamic_shape;
        }
    }
}
