/*
 * Holds the variation-model options and the channel settings for pattern inspection in two
 * layouts: a public one carrying the mode as an ECreateVariationModel value and an internal one
 * carrying it as a 256-element char buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexPatInspect.Params
{
    public enum ECreateVariationModel
    {
        standard = 0,
        robust = 1,
        direct = 2
    }
    public enum ECompareExtVariationModel
    {
        light = 0,
        dark = 1,
        absolute = 2
    }

    public struct BradadexPatInspectChannelParam
    {
        public Int32 imgWidth;
        public Int32 imgHeight;
        public ECreateVariationModel mode;
        /// <summary>
        /// reserve has no access modifier, so it is private and only code inside the struct can
        /// assign it; the same holds in the internal form.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        int[] reserve;//temp
    }

    //文档内参数，从imgSize改成imgWidth,imgHeight
    internal struct BradadexPatInspectChannelParam_C
    {
        public Int32 imgWidth;
        public Int32 imgHeight;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public char[] mode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        int[] reserve;//temp
    }
}
