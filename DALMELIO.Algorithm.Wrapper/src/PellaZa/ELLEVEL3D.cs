/*
 * Declares P/Invoke entry points for 3D range-image work. BasicFunctions3D reads, measures, writes
 * and releases Ellevel3D_Structure_RangeImage values through BasicStructures3D.dll and loads an
 * exception table. The other classes each bind operators in ConventionalOperator3D.dll for plane
 * fitting, plane intersection, pyramid calibration, stitching, surface height and volume; each
 * operator writes its result into a ref struct passed last. Most calls take the LogFunctions
 * callback defined here.
 */
using System;
using System.Runtime.InteropServices;

namespace PellaZa
{
    public class BasicFunctions3D
    {
        /// <summary>
        /// Marshaled as a native function pointer; if the native side keeps that pointer after a
        /// call returns, the caller must keep the delegate instance referenced so it is not
        /// collected.
        /// </summary>
        public delegate void LogFunctions(Int64 c, Ellevel3D_Enum_LogLevel level);
 
        [DllImport("ELLEVEL_UniversalStructure.dll")]
        public static extern unsafe Int32 Ellevel_UNIVERSAL_Function_LoadExceptionTable(Byte* path);

        /// <summary>
        /// path is a raw byte pointer with no length argument, so the caller passes a fixed or
        /// pinned byte buffer; the result is written into rangeImage through ref.
        /// </summary>
        [DllImport("BasicStructures3D.dll")]
        public static extern unsafe Int32 Ellevel3D_Function_ReadCSVFile_Shenshi(
            Byte* path,
            float scaleXY,
            ref Ellevel3D_Structure_RangeImage rangeImage);

        [DllImport("BasicStructures3D.dll")]
        public static extern Int32 Ellevel3D_Function_ComputeRangeImageScaleAndOffset(
            ref Ellevel3D_Structure_Transform3D transform,
            ref Ellevel3D_Structure_RangeImage rangeImage);


        /// <summary>
        /// Takes the image by value and writes the minimum and maximum as UInt16 values through the
        /// two refs.
        /// </summary>
        [DllImport("BasicStructures3D.dll")]
        public static extern Int32 Ellevel3D_Function_ComputeRangeImageMinMax(
            Ellevel3D_Structure_RangeImage rangeImage,
            ref UInt16 minVal,ref UInt16 maxVal,
            LogFunctions WriteLogFunc);

        [DllImport("BasicStructures3D.dll")]
        public static extern Int32 Ellevel3D_Function_ReleaseRangeImage(ref Ellevel3D_Structure_RangeImage rangeImg);

        /// <summary>
        /// Path and file name arrive as separate byte-pointer and Int32-length pairs, and the image
        /// to write is passed by ref.
        /// </summary>
        [DllImport("BasicStructures3D.dll")]
        public static extern unsafe Int32 Ellevel3D_Function_WriteRangeImage2PCD(Byte* pathData,
            Int32 pathLength,
            Byte* nameData,
            Int32 nameLength,
            ref Ellevel3D_Structure_RangeImage rangeImg, LogFunctions WriteLogFunc);

        /// <summary>
        /// Writes width, height and stride through Int32 pointers, for example &amp;w taken from
        /// locals inside an unsafe block.
        /// </summary>
        [DllImport("BasicStructures3D.dll")]
        public static extern unsafe Int32 Ellevel3D_Function_GetRangeImageSizeFromPCD(Byte* pathData,
            Int32 pathLength,
            Byte* nameData,
            Int32 nameLength,
            Int32* width,
            Int32* height,
            Int32* stride,
            LogFunctions WriteLogFunc);

        [DllImport("BasicStructures3D.dll")]
        public static extern unsafe Int32 Ellevel3D_Function_ReadRangeImageFromPCD(
            Byte* pathData,
            Int32 pathLength,
            Byte* nameData,
            Int32 nameLength,
            ref Ellevel3D_Structure_RangeImage rangeImage, LogFunctions WriteLogFunc);

    

    }


    public class FitPlaneFunctions
    {
        /// <summary>
        /// roPtr is a ref to one Roi paired with roiCount; for a count above one, pass the first
        /// element of an array, such as ref rois[0], so the values lie next to each other in
        /// memory.
        /// </summary>
        [DllImport("ConventionalOperator3D.dll")]
        public static extern Int32 Ellevel3D_Function_FitPlane_Image_Compute(Ellevel3D_Structure_RangeImage rangeImage,
        ref Ellevel3D_Structure_Roi roPtr,
        Int32 roiCount,
        Ellevel3D_Structure_FitPlane_Parameter param,
        BasicFunctions3D.LogFunctions WriteLogFunc,
        ref Ellevel3D_Structure_FitPlane_Result result);
    }

    public class PlanePlaneIntersectionFunction
    {
        [DllImport("ConventionalOperator3D.dll")]
        public static extern Int32 Ellevel3D_Function_ComputePlanePlaneIntersection(Ellevel3D_Structure_Plane3D plane1,
            Ellevel3D_Structure_Plane3D plane2,
            BasicFunctions3D.LogFunctions WriteLogFunc,
            ref PlanePlaneIntersection_Result intersectionLine);
    }

    public class PyramidCalibrationFunctions
    {
        [DllImport("ConventionalOperator3D.dll")]
        public static extern Int32 Ellevel3D_Function_PyramidCalibration(Ellevel3D_Structure_RangeImage rangeImage,
            Ellevel3D_Structure_Roi roi,
            Ellevel3D_Structure_PyramidCalibration_parameters param,
            BasicFunctions3D.LogFunctions WriteLogFunc,
            ref Ellevel3D_Structure_PyramidCalibration_result result
            );
    }

    public class RangeImagesStitchFunctions
    {
        /// <summary>
        /// Takes raw pointers to ImageCount range images and ImageCount transforms, obtained for
        /// example with fixed over two arrays, plus X, Y and Z resolutions for the single
        /// OutputImage.
        /// </summary>
        [DllImport("ConventionalOperator3D.dll")]
        public static extern unsafe Int32 Ellevel3D_Function_RangeImagesStitch
            (Ellevel3D_Structure_RangeImage* RangeImagePtr,
            Ellevel3D_Structure_Transform3D* TransformPtr,
            Int32 ImageCount,
            float XResolution,
            float YResolution,
            float ZResolution,
            BasicFunctions3D.LogFunctions WriteLogFunc,
             ref Ellevel3D_Structure_RangeImage OutputImage);
    }
    public class SurfaceHeightFunction
    {
        [DllImport("ConventionalOperator3D.dll")]
        public static extern Int32 Ellevel3D_Function_SurfaceHeight_Image_Compute(Ellevel3D_Structure_RangeImage rangeImage,
        Ellevel3D_Structure_Plane3D basePlane,
        ref Ellevel3D_Structure_Roi roi,
        Int32 roiCount,
        Ellevel3D_Structure_SurfaceHeight_Parameters param,
        BasicFunctions3D.LogFunctions WriteLogFunc,
        ref Ellevel3D_Structure_SurfaceHeight_Result result
        );
        /// <summary>
        /// Takes by ref the same result struct type that SurfaceHeight_Image_Compute fills.
        /// </summary>
        [DllImport("ConventionalOperator3D.dll")]
        public static extern Int32 Ellevel3D_Function_SurfaceHeight_Image_ReleaseResult(
        ref Ellevel3D_Structure_SurfaceHeight_Result result);
    }

    public class SurfaceVolumeFunctions
    {
        [DllImport("ConventionalOperator3D.dll")]
        public static extern Int32 Ellevel3D_Function_ComputeVolume_Image(Ellevel3D_Structure_RangeImage rangeImage,
        Ellevel3D_Structure_Plane3D basePlane,
        ref Ellevel3D_Structure_Roi roi,
        Int32 roiCount,
        Ellevel3D_Structure_SurfaceVolume_Parameter param,
        BasicFunctions3D.LogFunctions WriteLogFunc,
        ref Ellevel3D_Structure_SurfaceVolume_Result result);
    }
}
