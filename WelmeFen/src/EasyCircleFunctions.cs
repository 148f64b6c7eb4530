/*
 * Declares the advanced-library calls for the easy circle tool: set training parameters, train,
 * read the model as one Int64 handle or as separate values, write those values back, and set the
 * run region. ModelParameters and SetModel take the same model values in the same order, one by
 * ref and one by value, so a model read out can later be restored value for value. Array data
 * crosses the boundary as an Int64 address paired with an int size.
 */
using System;
using System.Runtime.InteropServices;

namespace WelmeFen
{
    #region EasyCircle

    //EasyCircle Tool
    public class EasyCircleFunctions
    {
        /// <summary>
        /// Set parameters for training model.
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyCircleTool_SetTrainModelParameters(
            DalreNo_Structure_ToolPtr_Advanced tool, DalreNo_Structure_EasyCircle_ModelParam param, BasicFunctions.LogFunctions logFunc);

        /// <summary>
        /// Train model on the basis of the preset parameters.
        /// </summary>
        /// <param name="tool"></param>
        /// <returns></returns>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyCircleTool_TrainModel(DalreNo_Structure_ToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc);


        /// <summary>
        /// Returns the whole model as a single Int64 handle through ref, instead of as the separate
        /// parts that ModelParameters returns.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyCircle_Model(
            DalreNo_Structure_ToolPtr_Advanced tool,
            ref Int64 modelHandle,
            BasicFunctions.LogFunctions logFunc
);


        /// <summary>
        /// Every model value is a ref parameter that native code fills in. The point, distance,
        /// derivative and caliper-flag arrays each come as an address plus an element count, and
        /// the transform data likewise. The managed side gets only the 64-bit address, so reading
        /// the elements takes manual marshaling.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyCircle_ModelParameters(
            DalreNo_Structure_ToolPtr_Advanced tool,
            ref float circleCenterX,
            ref float circleCenterY,
            ref float circleRadius,
            ref float circleStartAngle,
            ref float circleAngleRange,
            ref float searchLength,
            ref float projectionLength,
            ref int caliperNumber,
            ref int smoothSize,
            ref int edgeTranslation,
            ref Int64 transformData,
            ref int transformSize,
            ref int autoRoi,
            ref int autoCaliper,
            ref Int64 pointsInModelCirclePtr,
            ref int pointsInModelCircleSize,
            ref Int64 distancePtr,
            ref int distanceSize,
            ref Int64 derivatePtr,
            ref int derivateSize,
            ref Int64 caliperFlagPtr,
            ref int caliperFlagSize,
            ref float modelCircleX,
            ref float modelCircleY,
            ref float modelCircleRadius,
            BasicFunctions.LogFunctions logFunc
);


        /// <summary>
        /// Marshaling is positional, so each Int64 address must stay next to its own size, for
        /// example pointsInModelCirclePtr with pointsInModelCircleSize. If a pair is swapped or
        /// misaligned, native code gets an address with the wrong length.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyCircle_SetModel(
            DalreNo_Structure_ToolPtr_Advanced tool,
            float circleCenterX,
            float circleCenterY,
            float circleRadius,
            float circleStartAngle,
            float circleAngleRange,
            float searchLength,
            float projectionLength,
            int caliperNumber,
            int smoothSize,
            int edgeTranslation,
            Int64 transformData,
            int transformSize,
            int autoRoi,
            int autoCaliper,
            Int64 pointsInModelCirclePtr,
            int pointsInModelCircleSize,
            Int64 distancePtr,
            int distanceSize,
            Int64 derivatePtr,
            int derivateSize,
            Int64 caliperFlagPtr,
            int caliperFlagSize,
            float modelCircleX,
            float modelCircleY,
            float modelCircleRadius,
            BasicFunctions.LogFunctions logFunc
);


        /// <summary>
        /// The circle is passed by value, so the native side gets a copy, and later edits to newRoi
        /// have no effect until this is called again.
        /// </summary>
        [DllImport("Vision2D_Advanced_Interface_C_VTT.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int DalreNo_Function_EasyCircle_SetRunRoi(DalreNo_Structure_ToolPtr_Advanced tool, DalreNo_Structure_CircleParam newRoi,
            BasicFunctions.LogFunctions logFunc
);

    }

    #endregion
}
