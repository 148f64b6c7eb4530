/*
 * Binds the decoder library. It has its own initialize, set-parameter, compute, get-results and
 * release entry points, parallel to the basic ones, plus training and deep-learning switches.
 * Results are exchanged as long handles, and the release call takes only the handle, with no tool
 * type.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class DecodeFunctions
    {
        /// <summary>
        /// Both parameter structs go by ref, and the results come back as a long written by the
        /// library.
        /// </summary>
        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_DecoderTool_Train(DalreNo_Structure_ToolPtr tool, ref DalreNo_Structure_DecoderTool_DMParams dmParam, ref DalreNo_Structure_DecoderTool_QRParams qrParam, ref long results, WelmeFen.BasicFunctions.LogFunctions logFunction);

        /// <summary>
        /// useFlag is a byte and modelPath is a long rather than a string type, so no string
        /// marshaling happens for either.
        /// </summary>
        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_DecoderTool_EnableDLLocation(DalreNo_Structure_ToolPtr tool, byte useFlag, long modelPath, WelmeFen.BasicFunctions.LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_DecoderTool_EnableDLEnhancement(DalreNo_Structure_ToolPtr tool, byte useFlag, long modelPath, WelmeFen.BasicFunctions.LogFunctions logFunction);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_InitializeTool_Decoder(ref DalreNo_Structure_ToolPtr tool);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern void DalreNo_Function_ReleaseTool_Decoder(ref DalreNo_Structure_ToolPtr tool);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_SetToolParameter_Decoder(DalreNo_Structure_ToolPtr tool, long paramHandle, WelmeFen.BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_GetToolResults_Decoder(DalreNo_Structure_ToolPtr tool, ref long handleResult, WelmeFen.BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_ReleaseToolResults_Decoder(long resultHandle);

        [DllImport("Vision2D_Interface_C_Decoder.dll")]
        public static extern int DalreNo_Function_Compute_Decoder(DalreNo_Structure_ToolPtr tool, long paramHandle, WelmeFen.BasicFunctions.LogFunctions logFunc);
    }
}
