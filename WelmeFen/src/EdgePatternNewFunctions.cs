/*
 * Declares native calls for the new edge pattern tool. They reset the training regions, set
 * training parameters, train a template, and read or write the model. The model has a coarse part
 * (probe array, granularity, centre and display points) and a fine part (low and high field
 * matrices, dipole index matrices, dipole arrays, top-left point, ratio, low-to-high offsets, a
 * model region and edge threshold settings). GetModel and SetModel carry these in the same order,
 * by ref and by value, so a model can be exported and later restored value for value.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    #region EdgePatternNew

    /// <summary>
    /// Edge Pattern New Tool
    /// </summary>
    public class EdgePatternNewFunctions
    {
        /// <summary>
        /// Reset train region parameters.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EdgePatternNew_ResetTrainRegionParams(DalreNo_Structure_ToolPtr tool);


        /// <summary>
        /// Set train parameters.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EdgePatternNew_SetTrainParams(
        DalreNo_Structure_ToolPtr tool, DalreNo_Structure_EdgePatternNewTool_TrainParameter param);

        /// <summary>
        /// Train a double size template .
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EdgePatternNew_TrainATemplate(DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// Besides modelHandle, every model part is written through ref. Each matrix comes as an
        /// address with row and column counts, and each flat array comes as an address with a size.
        /// The managed side sees only the 64-bit address, so the data behind it has to be read by
        /// manual marshaling. fineModel_autoEdgeThrehsold is a ref byte, so a single byte is
        /// written back. modelRegionTypeAndParam is a whole struct filled in place.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EdgePatternNew_GetModel(
        		DalreNo_Structure_ToolPtr tool,
                ref Int64 modelHandle,
                ref Int64 coarseModel_probe_ptr,
                ref int coarseModel_probe_size,
                ref float coarseModel_granularity,
                ref float coarseModel_centerPX,
                ref float coarseModel_centerPY,
                ref Int64 coarseModel_displayPointsPtr,
                ref int coarseModel_displayPointsCount,
                ref Int64 fineModel_fieldArray_lowMat_ptr,
                ref int fineModel_fieldArray_lowMat_rows,
                ref int fineModel_fieldArray_lowMat_cols,
                ref Int64 fineModel_fieldArray_highMat_ptr,
                ref int fineModel_fieldArray_highMat_rows,
                ref int fineModel_fieldArray_highMat_cols,
                ref Int64 fineModel_dipoleIndices_low_ptr,
                ref int fineModel_dipoleIndices_low_rows,
                ref int fineModel_dipoleIndices_low_cols,
                ref Int64 fineModel_dipoleIndices_high_ptr,
                ref int fineModel_dipoleIndices_high_rows,
                ref int fineModel_dipoleIndices_high_cols,
                ref Int64 fineModel_dipoleLow_ptr,
                ref int fineModel_dipoleLow_size,
                ref Int64 fineModel_dipoleHigh_ptr,
                ref int fineModel_dipoleHigh_size,
                ref float fineModel_leftTopPointX,
                ref float fineModel_leftTopPointY,
                ref float fineModel_ratio,
                ref float fineModel_offsetXLow2High,
                ref float fineModel_offsetYLow2High,
                ref DalreNo_Structure_RegionTypeAndParam modelRegionTypeAndParam,
                ref Int64 fineModel_displayPoint_ptr,
                ref int fineModel_displayPointCount,
                ref byte fineModel_autoEdgeThrehsold,
                ref int fineModel_edgeThreshold,
                ref float fineModel_autoEdgeThresholdLow,
                ref float fineModel_autoEdgeThresholdHigh);


        /// <summary>
        /// Mirrors the GetModel list without modelHandle, with every value passed by value.
        /// Marshaling is positional, so each address must sit next to its own counts: for example,
        /// fineModel_fieldArray_lowMat_ptr goes with the low matrix's rows and cols, not the high
        /// matrix's. The auto threshold setting crosses as one byte, and the model region struct is
        /// copied into the call.
        /// </summary>
        [DllImport("Vision2D_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EdgePatternNew_SetModel(
                DalreNo_Structure_ToolPtr tool,
                Int64 coarseModel_probe_ptr,
                int coarseModel_probe_size,
                float coarseModel_granularity,
                float coarseModel_centerPX,
                float coarseModel_centerPY,
                Int64 coarseModel_displayPointsPtr,
                int coarseModel_displayPointsCount,
                Int64 fineModel_fieldArray_lowMat_ptr,
                int fineModel_fieldArray_lowMat_rows,
                int fineModel_fieldArray_lowMat_cols,
                Int64 fineModel_fieldArray_highMat_ptr,
                int fineModel_fieldArray_highMat_rows,
                int fineModel_fieldArray_highMat_cols,
                Int64 fineModel_dipoleIndices_low_ptr,
                int fineModel_dipoleIndices_low_rows,
                int fineModel_dipoleIndices_low_cols,
                Int64 fineModel_dipoleIndices_high_ptr,
                int fineModel_dipoleIndices_high_rows,
                int fineModel_dipoleIndices_high_cols,
                Int64 fineModel_dipoleLow_ptr,
                int fineModel_dipoleLow_size,
                Int64 fineModel_dipoleHigh_ptr,
                int fineModel_dipoleHigh_size,
                float fineModel_leftTopPointX,
                float fineModel_leftTopPointY,
                float fineModel_ratio,
                float fineModel_offsetXLow2High,
                float fineModel_offsetYLow2High,
                DalreNo_Structure_RegionTypeAndParam modelRegionTypeAndParam,
                Int64 fineModel_displayPoint_ptr,
                int fineModel_displayPointCount,
                byte fineModel_autoEdgeThreshold,
                int fineModel_edgeThreshold,
                float fineModel_autoEdgeThresholdLow,
                float fineModel_autoEdgeThresholdHigh
);
    }
    #endregion
}
