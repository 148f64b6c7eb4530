/*
 * Declares plain data holders for blob analysis. Generic structs pair a value, or a min and max
 * range, with on/off flags, and classes group blob properties with contour points or a histogram.
 * Each bool is marshalled as a single byte, which gives the structs a native layout with one-byte
 * booleans when they cross interop.
 */
using System.Runtime.InteropServices;
using DALMELIO.Data.Model.TwoDimension.Vector;

namespace DALMELIO.Data.Model.TwoDimension
{
    /// <summary>
    /// Blob筛选参
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public struct BlobResultElement<T> where T : struct
    {
        public T value;
        [MarshalAs(UnmanagedType.I1)]
        public bool used;               // 是否启用该筛选功能(true使用,false不使用)

        /// <summary>
        /// value is not set and stays default(T), so a default element is simply switched off.
        /// </summary>
        public static BlobResultElement<T> Default { get; } = new BlobResultElement<T>
        {
            used = false,
        };
    }

    /// <summary>
    /// Blob筛选参数
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public struct BlobResultFilterElement<T> where T : struct
    {
        public T minThreshold;
        public T maxThreshold;
        [MarshalAs(UnmanagedType.I1)]
        public bool whetherFilter;
        [MarshalAs(UnmanagedType.I1)]
        public bool whetherDetect;          //是否判定(ture内部区域，false外部区域)
        [MarshalAs(UnmanagedType.I1)]
        public bool include;                // 包含(true包含，false不包含)
        /// <summary>
        /// include is the only flag that defaults to true; both thresholds stay default(T), and
        /// filtering and detection start off.
        /// </summary>
        public static BlobResultFilterElement<T> Default { get; } = new BlobResultFilterElement<T>
        {
            whetherFilter = false,
            whetherDetect = false,
            include = true,
        };
    }

    public class BlobResult
    {
        public BlobResultBase BlobProp;
        public VectorCvPoint ContourPonits;
    }

    public class BlobMiddleValues
    {
        public VectorSizeT Histogram;              // 图像统计信息
        public BlobMiddleValuesBase BlobMiddleValuesProp;
    }
}
