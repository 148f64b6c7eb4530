/*
 * Exposes functions from three native vision libraries to managed code as static P/Invoke
 * declarations. There is no managed logic between the caller and the library. Images, strings,
 * tools and region descriptions travel as structs: parameters marked ref let the library write
 * into the caller's variable, while by-value parameters give it a copy. Most calls return an int
 * status and take a LogFunctions callback. Each library is loaded by the runtime the first time
 * one of its entry points is called.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    /// <summary>
    /// Only static extern members and nested types, so there is no instance state to set up.
    /// </summary>
    public class BasicFunctions
    {
        /// <summary>
        /// Takes no arguments and returns nothing, so the caller gets no status back from this
        /// call.
        /// </summary>
        [DllImport("Vision_BasicFunctions.dll")]
        public static extern void DALRENO_ConfigDumpFile();

        /// <summary>
        /// The image goes by ref so the library can write the loaded image into the caller's
        /// struct; the path goes by value.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_LoadImage(DalreNo_Structure_String path, ref DalreNo_Structure_Image image);

        /// <summary>
        /// By ref, so the library can update the caller's struct while releasing it.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ReleaseImage(ref DalreNo_Structure_Image image);

        /// <summary>
        /// jpgQuality is handed through as a plain int, with no range check on the managed side.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_SaveImage(DalreNo_Structure_Image image, DalreNo_Structure_String path, DalreNo_Structure_String name, DalreNo_Structure_String format, int jpgQuality);

        /// <summary>
        /// Writes a new tool into the caller's struct; tool calls such as Compute and
        /// SetToolParameter then take that struct by value.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_InitializeTool(ref DalreNo_Structure_ToolPtr tool);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern void DalreNo_Function_ReleaseTool(ref DalreNo_Structure_ToolPtr tool);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern void DalreNo_Function_ReleaseToolResultImages(ref DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// Takes the tool by value, unlike the release calls, so it cannot change the caller's
        /// struct.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_StopToolManually(DalreNo_Structure_ToolPtr tool);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern void DalreNo_Function_ReleaseString(ref DalreNo_Structure_String str);

        /// <summary>
        /// Identifies the tool by a long handle rather than the tool struct. The delegate is
        /// marshaled as a function pointer that the marshaler does not keep alive, so the caller
        /// must hold a reference to it for as long as the library may call it.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_SetLogFunction(long toolHandle, LogFunctions logFunc);

        /// <summary>
        /// The array is marshaled as a pointer to its elements; regionSize is passed separately and
        /// must not exceed the array's length.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_SetRegionParam(long toolHandle, DalreNo_Structure_RegionTypeAndParam[] region, int regionSize, LogFunctions logFunc);

        /// <summary>
        /// Both ref parameters are outputs: an address of DalreNo_Enum_RegionType elements and
        /// their count. The address is read with unsafe code, which the project must allow.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public unsafe static extern int DalreNo_Function_GetAllRegionTypes(long toolHandle, ref DalreNo_Enum_RegionType* regionTypePtr, ref int typeSize);

        [DllImport("Vision2D_Interface_C.dll")]
        public unsafe static extern void DalreNo_Function_ReleaseRegionTypeArray(DalreNo_Enum_RegionType* regionTypePtr);

        /// <summary>
        /// functionName is an int, not a string, and is passed through unchecked.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_AddRegionParams4Prepare(DalreNo_Structure_ToolPtr tool, int functionName, DalreNo_Structure_RegionTypeAndParam[] regionParamPtr, int regionCount, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern void DalreNo_Function_ReleaseRegionTypeAndParam(ref DalreNo_Structure_RegionTypeAndParam region);

        /// <summary>
        /// The image goes by value, so the library reads a copy of the struct, not the caller's
        /// variable.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_SetInputImage(long toolHandle, DalreNo_Structure_Image image, LogFunctions logFunc);

        /// <summary>
        /// Fills the caller's transform struct through ref; the int result reports status.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_GetCalibedTransform(long toolHandle, ref DalreNo_Structure_TransformMatrix transform, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_GetTransform_SrcImg2DstImg(long toolHandle, ref DalreNo_Structure_TransformMatrix transform, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_GetCalibedImage(long toolHandle, ref DalreNo_Structure_Image img, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_SetToolParameter(DalreNo_Structure_ToolPtr tool, long paramHandle, LogFunctions logFunc);

        /// <summary>
        /// Results come back as a long written into handleResult. ReleaseToolResults takes a handle
        /// of this type together with a tool type.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_GetToolResults(DalreNo_Structure_ToolPtr tool, ref long handleResult, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ReleaseToolResults(DalreNo_Enum_ToolType toolType, long resultHandle);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_CalibrationAndCreateNode(DalreNo_Structure_ToolPtr tool, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_Compute(DalreNo_Structure_ToolPtr tool, long paramHandle, LogFunctions logFunc);

        /// <summary>
        /// histHandle is passed by value, so any histogram output lands in memory that the handle
        /// refers to, not in a managed variable.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_CalculateHistogram(DalreNo_Structure_Image img, DalreNo_Structure_RegionTypeAndParam regionParam, long histHandle, LogFunctions logFunc);

        /// <summary>
        /// The float output is written through ref; the same pattern holds for sharpness and
        /// similarity below.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_MeanGreyInRegion(DalreNo_Structure_Image img, DalreNo_Structure_RegionTypeAndParam regionParam, ref float meanGreyVal, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ComputeSharpness(DalreNo_Structure_Image img, DalreNo_Structure_RegionTypeAndParam regionParam, ref float sharpness, LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ComputeSimilarity(DalreNo_Structure_Image stdImg, DalreNo_Structure_Image dstImg, DalreNo_Structure_RegionTypeAndParam regionParam, ref float similarity, LogFunctions logFunc);

        /// <summary>
        /// Both images go by value, so the library cannot replace the caller's output struct; any
        /// result has to arrive through memory it refers to.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_ConvertImage_16To8(DalreNo_Structure_Image inputImage, DalreNo_Structure_Image outputImage, LogFunctions logFunc);

        /// <summary>
        /// Buffers are passed as long values, and their sizes as int width, height and stride. The
        /// stride is bytes per row, so each buffer must span at least stride times height.
        /// </summary>
        [DllImport("IndependentFunctions.dll")]
        public static extern int DalreNo_Function_SplitImage_RGB2Gray(long srcPtr, int srcWidth, int srcHeight, int srcStride, long dst0, long dst1, long dst2, int dstStride);

        [DllImport("IndependentFunctions.dll")]
        public static extern int DalreNo_Function_MergeImage_Gray2RGB(long src0, long src1, long src2, int srcWidth, int srcHeight, int srcStride, long dst, int dstStride);

        /// <summary>
        /// Source and destination strides are given separately, so the output row layout can differ
        /// from the input's.
        /// </summary>
        [DllImport("IndependentFunctions.dll")]
        public unsafe static extern int DalreNo_Function_ImageRotationFunction(byte* inputPtr, int width, int height, int stride, int channels, DalreNo_Enum_RotationType type, int dstStride, byte* dstPtr);

        /// <summary>
        /// A ushort array is pinned and passed as a pointer to its first element for the length of
        /// the call. output is a raw byte pointer, and the caller must point it at a buffer large
        /// enough for the result.
        /// </summary>
        [DllImport("IndependentFunctions.dll")]
        public unsafe static extern void DalreNo_Function_DataToColorImage(ushort[] image, int width, int height, int srcStride, int dstStride, byte top, byte* output);

        [DllImport("IndependentFunctions.dll")]
        public unsafe static extern void DalreNo_Function_ToGrey8Image(ushort[] image, int width, int height, int stride, byte* output);

        /// <summary>
        /// Sent to native code as its int value: members take 0 through 4 in declaration order, so
        /// inserting or reordering members changes which operation the library receives.
        /// </summary>
        public enum DalreNo_Enum_RotationType
        {
            Rot90,
            Rot180,
            Rot270,
            Flip_horz,
            Flip_vert
        }

        /// <summary>
        /// Callback type passed to most native calls here; it takes one long and returns nothing.
        /// </summary>
        public delegate void LogFunctions(long c);
    }
}
