/*
 * Pattern search settings in sequential layout, marshalled to native code field by field in
 * declared order.
 */
using System.Runtime.InteropServices;

namespace DALMELIO.Data.Model.TwoDimension
{
    [StructLayout(LayoutKind.Sequential)]
    public struct PatternParam
    {
        public int accept_threshold;
        public int contrast_threshold;
        [MarshalAs(UnmanagedType.I1)]/* 最开始的定义是bool型的，但是直接调用native传递的值不正确，暂时以这种方式修正。*/
        public bool preprocess_enable;
        public int num_to_find;
        public int rotation_tolerance;
        public int scale_tolerance;
        public int sort_mode;
        public int src_width;
        public int src_height;
        public int final_proc_level;
        public int fast_proc_level;
        public int granularity;

        /// <summary>
        /// Starts from the all-zero value, so the fields SetDefault leaves out, such as the
        /// tolerances, sort mode and source size, stay 0.
        /// </summary>
        public static PatternParam Create()
        {
            var p = new PatternParam();
            p.SetDefault();
            return p;
        }

        /// <summary>
        /// Sets only the listed fields on this instance; every other field keeps whatever it held
        /// before.
        /// </summary>
        public void SetDefault()
        {
            accept_threshold = 80;
            contrast_threshold = 50;
            preprocess_enable = false;
            num_to_find = 1;

            final_proc_level = 2;               // 自动分块级数
            fast_proc_level = 2;                // 上层搜索缺省级数
            granularity = 8;                    // 自动分块最小块边界
        }
    }
}
