/*
 * Defines the parameter struct passed by value to the native Initialize call, and the managed
 * types that ConvertResult fills. With Pack = 1 and bools marshalled as single bytes, the
 * parameter layout is 1+1+4+1+1 = 8 bytes in declaration order.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ELLEVEL
{
    /// <summary>
    /// 分割参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SegmentParameter
    {
        [MarshalAs(UnmanagedType.I1)] public bool _use_gpu;

        [MarshalAs(UnmanagedType.I1)] public bool _use_mkldnn;

        //CPU核心数
        public int _cpu_threads;

        //GPU使用TensorRT
        [MarshalAs(UnmanagedType.I1)] public bool _use_trt;

//GPU使用TensorRT动态Shape
        [MarshalAs(UnmanagedType.I1)] public bool _use_trt_dynamic_shape;

        /// <summary>
        /// Defaults to CPU mode with MKLDNN on and 4 threads. Calling new SegmentParameter() with
        /// no arguments uses the struct's zero-filled default instead, so none of these defaults
        /// apply.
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

    /// <summary>
    /// Only filled in managed code by ConvertResult; it is never marshalled directly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SegmentResult
    {
        public List<SegmentBlock> segmentBlocks = new List<SegmentBlock>();
    }

    /// <summary>
    /// Two packed floats, 8 bytes in all; PtrToStructure reads the block's centroid straight into
    /// this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SegmentCentroidPoint
    {
        public float X;
        public float Y;

        public SegmentCentroidPoint()
        {
        }

        public SegmentCentroidPoint(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", X, Y);
        }
    }

    /// <summary>
    /// Two packed ints, 8 bytes in all; its SizeOf is the stride ConvertResult uses to step through
    /// point slots.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class SegmentPerimeterPoint
    {
        public int pX;
        public int pY;

        public SegmentPerimeterPoint()
        {
        }

        public SegmentPerimeterPoint(int px, int py)
        {
            this.pX = px;
            this.pY = py;
        }

        public override string ToString()
        {
            return string.Format("({0},{1})", pX, pY);
        }
    }
}
