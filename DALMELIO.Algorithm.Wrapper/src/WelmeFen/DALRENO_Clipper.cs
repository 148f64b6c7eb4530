/*
 * Declares P/Invoke entry points in Vision2D_Advanced_Interface_C.dll for two caliper-based 2D
 * tools, EasyCircle and EasyLine, that share one set of calls. Each tool has calls to set training
 * parameters, train, get a model handle, read the model out as a long list of ref values, write it
 * back with SetModel, and set a new run region. Buffers inside the model cross as Int64 addresses
 * paired with Int32 counts rather than as managed arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class EasyCircleFunctions
    {
        /// <summary>
        /// The model parameter struct is passed by value, so changes made to it after this call do
        /// not reach the native side.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyCircleTool_SetTrainModelParameters(
        DalreNo_Structure_ToolPtr_Advanced tool,
        DalreNo_Structure_EasyCircle_ModelParam param,
        BasicFunctions.LogFunctions logFunc
        );

        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyCircleTool_TrainModel(
            DalreNo_Structure_ToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc
            );

        /// <summary>
        /// The model comes back as a 64-bit integer through modelHandle, sized to carry a native
        /// address in a 64-bit process.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyCircle_Model(
        DalreNo_Structure_ToolPtr_Advanced tool,
        ref Int64 modelHandle,
        BasicFunctions.LogFunctions logFunc
        );

        /// <summary>
        /// Every argument but the tool and the callback is ref, so one call returns all model
        /// values. Each Int64 and Int32 pair, such as distancePtr and distanceSize, is an address
        /// and a count. The caller reads that data itself, for example with Marshal.Copy from a new
        /// IntPtr, instead of receiving a managed array.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyCircle_ModelParameters(DalreNo_Structure_ToolPtr_Advanced tool,
            ref float circleCenterX,
            ref float circleCenterY,
            ref float circleRadius,
            ref float circleStartAngle,
            ref float circleAngleRange,
            ref float searchLength,
            ref float projectionLength,
            ref Int32 caliperNumber,
            ref Int32 smoothSize,
            ref Int32 edgeTranslation,
            ref Int64 transformData,
            ref Int32 transformSize,
            ref Int32 autoRoi,
            ref Int32 autoCaliper,
            ref Int64 pointsInModelCirclePtr,
            ref Int32 pointsInModelCircleSize,
            ref Int64 distancePtr,
            ref Int32 distanceSize,
            ref Int64 derivatePtr,
            ref Int32 derivateSize,
            ref Int64 caliperFlagPtr,
            ref Int32 caliperFlagSize,
            ref float modelCircleX,
            ref float modelCircleY,
            ref float modelCircleRadius,
        BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// Takes the same values in the same order as EasyCircle_ModelParameters, but by value, so
        /// a set read from one call can be passed straight back into the other.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyCircle_SetModel(DalreNo_Structure_ToolPtr_Advanced tool,
            float circleCenterX,
            float circleCenterY,
            float circleRadius,
            float circleStartAngle,
            float circleAngleRange,
            float searchLength,
            float projectionLength,
            Int32 caliperNumber,
            Int32 smoothSize,
            Int32 edgeTranslation,
            Int64 transformData,
            Int32 transformSize,
            Int32 autoRoi,
            Int32 autoCaliper,
            Int64 pointsInModelCirclePtr,
            Int32 pointsInModelCircleSize,
            Int64 distancePtr,
            Int32 distanceSize,
            Int64 derivatePtr,
            Int32 derivateSize,
            Int64 caliperFlagPtr,
            Int32 caliperFlagSize,
            float modelCircleX,
            float modelCircleY,
            float modelCircleRadius,
            BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// Replaces the run region with a circle passed by value.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyCircle_SetRunRoi(DalreNo_Structure_ToolPtr_Advanced tool,
            DalreNo_Structure_CircleParam newRoi,
            BasicFunctions.LogFunctions logFunc
            );

    }

    public class EasyLineFunctions
    {
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLineTool_SetTrainModelParameters(
        DalreNo_Structure_ToolPtr_Advanced tool,
        DalreNo_Structure_EasyLine_ModelParam param,
        BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLineTool_TrainModel(
            DalreNo_Structure_ToolPtr_Advanced tool,
            BasicFunctions.LogFunctions logFunc);

        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLine_Model(
            DalreNo_Structure_ToolPtr_Advanced tool,
            ref Int64 modelHandle,
            BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The inner, middle and outer value vectors share valuePtr with three sizes, and the inner
        /// and outer profiles share profilePtr with two.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLine_ModelParameters(DalreNo_Structure_ToolPtr_Advanced tool,
    ref float roiCenterX,
        ref float roiCenterY,
        ref float roiWidth,
        ref float roiHeight,
        ref float roiAngle,
        ref float caliperHeight,
        ref Int32 numberOfCaliper,
        ref Int32 smoothSize,
        ref Int32 edgeTransation,
        ref Int64 transformData,
        ref Int32 transformSize,
        ref Int64 valuePtr,
        ref Int32 innerValueVecSize,
        ref Int32 middleValueVecSize,
        ref Int32 outerValueVecSize,
        ref Int64 profilePtr,
        ref Int32 innerProfileVecSize,
        ref Int32 outerProfileVecSize,
        ref Int64 derivatePtr,
        ref Int32 derivateSize,
        ref Int64 distPtr,
        ref Int32 distSize,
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
        ref Int32 pointsInModelLineSize,
        ref Int64 caliperFlagData,
        ref Int32 caliperFlagSize,
        BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// Mirrors EasyLine_ModelParameters by value, except that no transformSize follows
        /// transformData, so every argument after that point sits one position earlier than in the
        /// read call.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLine_SetModel(DalreNo_Structure_ToolPtr_Advanced tool,
        float roiCenterX,
        float roiCenterY,
        float roiWidth,
        float roiHeight,
        float roiAngle,
        float caliperHeight,
        Int32 numberOfCaliper,
        Int32 smoothSize,
        Int32 edgeTransation,
        Int64 transformData,
        Int64 valuePtr,
        Int32 innerValueVecSize,
        Int32 middleValueVecSize,
        Int32 outerValueVecSize,
        Int64 profilePtr,
        Int32 innerProfileVecSize,
        Int32 outerProfileVecSize,
        Int64 derivatePtr,
        Int32 derivateSize,
        Int64 distPtr,
        Int32 distSize,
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
        Int32 pointsInModelLineSize,
        Int64 caliperFlagData,
        Int32 caliperFlagSize,
        BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// The line tool's run region is a rotated rectangle, matching the roi center, size and
        /// angle fields of its model.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLine_SetRunRoi(DalreNo_Structure_ToolPtr_Advanced tool,
            DalreNo_Structure_RotRectangleParam newRoi,
            BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// Writes a DalreNo_Structure_Line into the caller's variable through ref.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_EasyLine_ModelLine(
            DalreNo_Structure_ToolPtr_Advanced tool,
            ref DalreNo_Structure_Line line,
            BasicFunctions.LogFunctions logFunc);

    }

}
