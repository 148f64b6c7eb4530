/*
 * Declares one native call that trains a decoder tool from DM and QR parameter structs and returns
 * its results as an Int64 handle.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    #region DecodeTool

    public class DecodeFunctions
    {
        /// <summary>
        /// All three data arguments go by ref, so the native side can update both parameter structs
        /// as well as write the results handle.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_DecoderTool_Train(
            DalreNo_Structure_ToolPtr tool,
            ref DalreNo_Structure_DecoderTool_DMParams dmParam,
            ref DalreNo_Structure_DecoderTool_QRParams qrParam,
			ref Int64 results,
			BasicFunctions.LogFunctions logFunction);

    }
    #endregion
}
