/*
 * Declares the native entry points of the panelStitch library: create a handle, stitch images into
 * one picture with result boxes, read gray statistics, inspect blocks, and release the handle.
 * Each returns an int status, and BradadexStitchTool treats 0 as success.
 */
using BelreTra.Common.Params;
using BelreTra.BradadexStitch.Params;
using BradadexStitch.Params;
using System;
using System.Runtime.InteropServices;

namespace BradadexStitch
{
    class BradadexStitchApi
    {
        /// <summary>
        /// The runtime's native loader resolves this library name for every import below.
        /// </summary>
        private const string dllName = "panelStitch";

        [DllImport(dllName)]
        public static extern int bradadexMTStitchAlgActionEx(IntPtr pHandle, BradadexStitchRoi pparam, IntPtr img_input_vec, int inputImgNum, ref BradadexImageStruct out_image, int mobile_num, IntPtr resBoxes, ref int resBoxesNum);

        [DllImport(dllName)]
        public static extern int bradadexMTStitchRelease(ref IntPtr pHandle);
        
        
        [DllImport(dllName)]
        public static extern int bradadexMTStitchCreate(ref IntPtr pHandle, BradadexStitchparam param);

        [DllImport(dllName)]
        public static extern int bradadexMTStitchAlgActionInspectGetGrayInfo(IntPtr pHandle, ref IntPtr param);

        [DllImport(dllName)]
        public static extern int bradadexMTStitchAlgActionInspectBlock(IntPtr pHandle, BradadexMTStitchBlockParamT paramT, ref BradadexImageStruct in_image, IntPtr resBoxes, int resBoxesNum, IntPtr resInspects, ref int resInspectsNum);
    }
}
