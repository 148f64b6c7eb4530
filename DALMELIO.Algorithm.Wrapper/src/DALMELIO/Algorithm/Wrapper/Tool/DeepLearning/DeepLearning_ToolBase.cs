using WelmeFen;
using DalroVel;
using System;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using BasicFunctions_advanced = DalroVel.BasicFunctions_advanced;

namespace DALMELIO.Algorithm.Wrapper.Tool.DeepLearning
{
    /// <summary>
    /// Base for the deep-learning tools. Like VP3DToolBase it creates no 2D tool: each kind
    /// creates its native deep-learning tool in InitializeTool, which runs from this constructor
    /// (the subclasses' DLToolType initializers have run by then). The atom names the log entries.
    /// </summary>
    public abstract class DeepLearning_ToolBase : IDisposable, IALTool
    {
        private static byte[] ToolName = new byte[] { 0x74, 0x6F, 0x6F, 0x6C, 0x31, 0x00 };
        private readonly IAtom _atom;

        protected abstract DalreNo_Enum_ToolType Type { get; }
        protected BasicFunctions.LogFunctions LogFunc = DALRENOHelper.LogFunc;

        protected DeepLearning_ToolBase(IAtom atom)
        {
            _atom = atom;
            InitializeTool();
        }

        ~DeepLearning_ToolBase()
        {
            this.Dispose(false);
        }

        protected abstract void InitializeTool();

        protected abstract bool SetInputImage(IVPImage image, out string errorCode);

        /// <summary>
        /// Creates the native tool of tool.type: GPU kinds in the GPU library, the others in the
        /// CPU library. Returns the native status (0 on success).
        /// </summary>
        protected static unsafe int InitializeDLTool(ref DalreNo_Structure_DLToolPtr_Advanced tool, BasicFunctions.LogFunctions logFunc)
        {
            fixed (byte* name = ToolName)
            {
                DalreNo_Structure_String toolName = new DalreNo_Structure_String { Size = ToolName.Length, Data = name };
                return IsGpu(tool.type)
                    ? BasicFunctions_advanced.DalreNo_Function_InitializeDL_Gpu_Tool_Advanced(toolName, ref tool, logFunc)
                    : BasicFunctions_advanced.DalreNo_Function_InitializeDLTool_Advanced(toolName, ref tool, logFunc);
            }
        }

        internal static bool IsGpu(DalreNo_Enum_DLToolType_Advanced type)
        {
            return type == DalreNo_Enum_DLToolType_Advanced.ClassifyGPU || type == DalreNo_Enum_DLToolType_Advanced.OCRGPU
                || type == DalreNo_Enum_DLToolType_Advanced.DetectionGPU || type == DalreNo_Enum_DLToolType_Advanced.SegmentGPU;
        }

        /// <summary>
        /// Whether a tool of the work mode ("CPU" or "GPU") can be created here: a trial tool is
        /// created in that mode's native library and released again. A missing or unloadable
        /// library answers false.
        /// </summary>
        public static bool CheckToolCanInitialize(string workMode)
        {
            DalreNo_Structure_DLToolPtr_Advanced tool = new DalreNo_Structure_DLToolPtr_Advanced
            {
                type = workMode == "GPU" ? DalreNo_Enum_DLToolType_Advanced.ClassifyGPU : DalreNo_Enum_DLToolType_Advanced.ClassifyCPU
            };
            try
            {
                if (InitializeDLTool(ref tool, DALRENOHelper.LogFunc) != 0)
                {
                    return false;
                }
                if (IsGpu(tool.type))
                {
                    BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_Tool_Advanced(ref tool);
                }
                else
                {
                    BasicFunctions_advanced.DalreNo_Function_ReleaseDLTool_Advanced(ref tool);
                }
                return true;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is BadImageFormatException)
            {
                RunningLog.WriteError(VPModule.Algorithm, nameof(DeepLearning_ToolBase), workMode, "0x0046000E", ex.Message);
                return false;
            }
        }

        protected void WriteLogDebug(string message)
        {
            RunningLog.WriteDebug(VPModule.Algorithm, GetType().Name, _atom?.Name ?? GetType().Name, message);
        }

        /// <summary>
        /// Native calls return 0 on success; any other value becomes an 8-digit hex code.
        /// </summary>
        protected bool Check(int ret, out string errorCode)
        {
            errorCode = string.Empty;
            if (ret != 0)
            {
                errorCode = "0x" + ret.ToString("X8");
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
