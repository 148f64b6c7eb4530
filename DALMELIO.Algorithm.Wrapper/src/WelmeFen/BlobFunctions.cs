/*
 * Declares blob-tool calls that set a transform on an existing tool and edit its morphology
 * operators. Each call returns an int status and takes the shared log callback. AddMorphOperator
 * takes an operator type while DeleteMorphOperator takes an int index, so callers track positions
 * themselves.
 */
using System.Runtime.InteropServices;

namespace WelmeFen
{
    public class BlobFunctions
    {
        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_BlobTool_SetTransform_Outer2ROI(DalreNo_Structure_ToolPtr tool, DalreNo_Structure_TransformMatrix transform, BasicFunctions.LogFunctions function);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_BlobTool_AddMorphOperator(DalreNo_Structure_ToolPtr tool, DalreNo_Enum_BlobTool_MorphologyOperatorType morphType, BasicFunctions.LogFunctions function);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_BlobTool_DeleteMorphOperator(DalreNo_Structure_ToolPtr tool, int index, BasicFunctions.LogFunctions function);

        [DllImport("Vision2D_Interface_C.dll")]
        public static extern int DalreNo_Function_BlobTool_ClearMorphOperator(DalreNo_Structure_ToolPtr tool, BasicFunctions.LogFunctions function);
    }
}
