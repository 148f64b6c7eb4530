/*
 * Declares the advanced-library calls for the easy line tool, in the same shape as the easy circle
 * calls. They set training parameters, train, read the model as one handle or as its parts, write
 * parts back, set a rotated-rectangle run region, and read the model line as a struct. Arrays
 * cross the boundary as Int64 addresses with separate int sizes.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    #region EasyLine

    //EasyLine Tool
    public class EasyLineFunctions
    {
        /// <summary>
        /// Set parameters for training model.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyLineTool_SetTrainModelParameters(
            DalreNo_Structure_ToolPtr_Advanced tool, DalreNo_Structure_EasyLine_ModelParam param, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Train model on the basis of the preset parameters.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyLineTool_TrainModel(DalreNo_Structure_ToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc);


		/// <summary>
		/// Returns the whole model as a single Int64 handle through ref, as an alternative to
		/// ModelParameters.
		/// </summary>
		[DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern int DalreNo_Function_EasyLine_Model(
            DalreNo_Structure_ToolPtr_Advanced tool,
            ref Int64 modelHandle,
            BasicFunctions.LogFunctions logFunc
);


        /// <summary>
        /// Fills the ROI geometry, caliper settings, array data and model line values through ref.
        /// Not every address has exactly one size: valuePtr is followed by three sizes (inner,
        /// middle, outer) and profilePtr by two (inner, outer), while the others each have one. The
        /// managed side receives only raw 64-bit addresses, so their elements must be read by
        /// manual marshaling.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyLine_ModelParameters(
            DalreNo_Structure_ToolPtr_Advanced tool,
            ref float roiCenterX,
            ref float roiCenterY,
            ref float roiWidth,
            ref float roiHeight,
            ref float roiAngle,
            ref float caliperHeight,
            ref int numberOfCaliper,
            ref int smoothSize,
            ref int edgeTransation,
            ref Int64 transformData,
            ref int transformSize,
            ref Int64 valuePtr,
            ref int innerValueVecSize,
            ref int middleValueVecSize,
            ref int outerValueVecSize,
            ref Int64 profilePtr,
            ref int innerProfileVecSize,
            ref int outerProfileVecSize,
            ref Int64 derivatePtr,
            ref int derivateSize,
            ref Int64 distPtr, ref int distSize,
            ref float modelLineA,
            ref float modelLineB,
            ref float modelLineC,
            ref float modelLineAngle,
            ref float modelLineStartPointX,
            ref float modelLineStartPointY,
			ref float modelLineEndPointX,
			ref float modelLineEndPointY,
			ref float modelLineCenterPointX,
			ref float modelLineCenterPointY,
			ref Int64 pointsInModelLinePtr,
            ref int pointsInModelLineSize,
            ref Int64 caliperFlagData,
            ref int caliperFlagSize,
            BasicFunctions.LogFunctions logFunc
);


        /// <summary>
        /// Writes a model back from values passed by value. Native code matches arguments only by
        /// position, never by name, so each address must be followed by the sizes that describe it,
        /// in the same places they take in this list.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyLine_SetModel(
            DalreNo_Structure_ToolPtr_Advanced tool,
            float roiCenterX,
            float roiCenterY,
            float roiWidth,
            float roiHeight,
            float roiAngle,
            float caliperHeight,
            int numberOfCaliper,
            int smoothSize,
            int edgeTransation,
            Int64 transformData,
            Int64 valuePtr,
            int innerValueVecSize,
            int middleValueVecSize,
            int outerValueVecSize,
            Int64 profilePtr,
            int innerProfileVecSize,
            int outerProfileVecSize,
            Int64 derivatePtr,
            int derivateSize,
            Int64 distPtr, int distSize,
            float modelLineA,
            float modelLineB,
            float modelLineC,
            float modelLineAngle,
            float modelLineStartPointX,
            float modelLineStartPointY,
			float modelLineEndPointX,
			float modelLineEndPointY,
			float modelLineCenterPointX,
			float modelLineCenterPointY,
			Int64 pointsInModelLinePtr,
            int pointsInModelLineSize,
            Int64 caliperFlagData,
            int caliperFlagSize,
            BasicFunctions.LogFunctions logFunc
);


        /// <summary>
        /// Replaces the run region with a rotated rectangle passed by value, so the native side
        /// gets a copy of its fields.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyLine_SetRunRoi(DalreNo_Structure_ToolPtr_Advanced tool, DalreNo_Structure_RotRectangleParam newRoi,
            BasicFunctions.LogFunctions logFunc
);

        /// <summary>
        /// Fills a DalreNo_Structure_Line in place through ref. This is a shorter route than
        /// ModelParameters when only the model line is needed.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyLine_ModelLine(DalreNo_Structure_ToolPtr_Advanced tool, ref DalreNo_Structure_Line line,BasicFunctions.LogFunctions logFunc);

    }

    #endregion
}
