/*
 * Declares calls to train an edge-pattern template and to export or import the trained model as
 * raw parts. GetModel writes a long handle plus coarse and fine model pieces, each given as an
 * address with a size or with row and column counts. SetModel takes the same pieces in the same
 * order by value, so the values read by one line up argument for argument with the other. Train
 * parameters and the region struct travel by value.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class EdgePatternNewFunctions
    {
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_EdgePatternNew_ResetTrainRegionParams(DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// The train parameters go by value, so the library gets a copy of the struct as it is at
        /// the time of the call.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_EdgePatternNew_SetTrainParams(DalreNo_Structure_ToolPtr tool, DalreNo_Structure_EdgePatternNewTool_TrainParameter param);

        /// <summary>
        /// Takes nothing but the tool, so any training settings must already be stored on the tool
        /// before this call.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_EdgePatternNew_TrainATemplate(DalreNo_Structure_ToolPtr tool);

        /// <summary>
        /// Every output is a ref, so each argument must be a writable variable. Addresses come back
        /// as long values, and their sizes or rows and cols as ints. modelHandle is the only output
        /// with no counterpart in SetModel. P/Invoke maps arguments by position, so order and types
        /// must match the native signature exactly.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_EdgePatternNew_GetModel(DalreNo_Structure_ToolPtr tool, ref long modelHandle, ref long coarseModel_probe_ptr, ref int coarseModel_probe_size, ref float coarseModel_granularity, ref float coarseModel_centerPX, ref float coarseModel_centerPY, ref long coarseModel_displayPointsPtr, ref int coarseModel_displayPointsCount, ref long fineModel_fieldArray_lowMat_ptr, ref int fineModel_fieldArray_lowMat_rows, ref int fineModel_fieldArray_lowMat_cols, ref long fineModel_fieldArray_highMat_ptr, ref int fineModel_fieldArray_highMat_rows, ref int fineModel_fieldArray_highMat_cols, ref long fineModel_dipoleIndices_low_ptr, ref int fineModel_dipoleIndices_low_rows, ref int fineModel_dipoleIndices_low_cols, ref long fineModel_dipoleIndices_high_ptr, ref int fineModel_dipoleIndices_high_rows, ref int fineModel_dipoleIndices_high_cols, ref long fineModel_dipoleLow_ptr, ref int fineModel_dipoleLow_size, ref long fineModel_dipoleHigh_ptr, ref int fineModel_dipoleHigh_size, ref float fineModel_leftTopPointX, ref float fineModel_leftTopPointY, ref float fineModel_ratio, ref float fineModel_offsetXLow2High, ref float fineModel_offsetYLow2High, ref DalreNo_Structure_RegionTypeAndParam modelRegionTypeAndParam, ref long fineModel_displayPoint_ptr, ref int fineModel_displayPointCount, ref byte fineModel_autoEdgeThrehsold, ref int fineModel_edgeThreshold, ref float fineModel_autoEdgeThresholdLow, ref float fineModel_autoEdgeThresholdHigh);

        /// <summary>
        /// The inputs mirror GetModel's outputs after modelHandle, in the same order, so setting a
        /// model back means passing each value in its matching slot.
        /// </summary>
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_EdgePatternNew_SetModel(DalreNo_Structure_ToolPtr tool, long coarseModel_probe_ptr, int coarseModel_probe_size, float coarseModel_granularity, float coarseModel_centerPX, float coarseModel_centerPY, long coarseModel_displayPointsPtr, int coarseModel_displayPointsCount, long fineModel_fieldArray_lowMat_ptr, int fineModel_fieldArray_lowMat_rows, int fineModel_fieldArray_lowMat_cols, long fineModel_fieldArray_highMat_ptr, int fineModel_fieldArray_highMat_rows, int fineModel_fieldArray_highMat_cols, long fineModel_dipoleIndices_low_ptr, int fineModel_dipoleIndices_low_rows, int fineModel_dipoleIndices_low_cols, long fineModel_dipoleIndices_high_ptr, int fineModel_dipoleIndices_high_rows, int fineModel_dipoleIndices_high_cols, long fineModel_dipoleLow_ptr, int fineModel_dipoleLow_size, long fineModel_dipoleHigh_ptr, int fineModel_dipoleHigh_size, float fineModel_leftTopPointX, float fineModel_leftTopPointY, float fineModel_ratio, float fineModel_offsetXLow2High, float fineModel_offsetYLow2High, DalreNo_Structure_RegionTypeAndParam modelRegionTypeAndParam, long fineModel_displayPoint_ptr, int fineModel_displayPointCount, byte fineModel_autoEdgeThreshold, int fineModel_edgeThreshold, float fineModel_autoEdgeThresholdLow, float fineModel_autoEdgeThresholdHigh);
    }
}
