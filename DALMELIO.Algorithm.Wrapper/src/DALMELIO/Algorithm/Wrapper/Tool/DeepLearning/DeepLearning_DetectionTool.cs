/*
 * Wraps a native deep-learning object detector in the same pattern as the classifier wrappers,
 * adding a score threshold. RunTool passes the threshold to DoRun, which passes it on to the
 * native infer call. The abstract base creates the native tool for the subclass's type, then sets
 * the input image and optional region. It leaves inference, result reading and conversion to a
 * DetectionResult to DoRun. The GPU variant replaces InitializeTool with a GPU-specific
 * initializer that takes a domain string, while the CPU variant keeps the base initializer. Both
 * free the native tool from Dispose through ReleaseTool, each with the release call that matches
 * its results call.
 */
using WelmeFen;
using DalroVel;
using BasicFunctions_advanced = DalroVel.BasicFunctions_advanced;
using System;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Algorithm.Wrapper.Tool.DeepLearning
{
    public abstract class DeepLearning_DetectionTool : DeepLearning_ToolBase
    {
        /// <summary>
        /// Native address of the most recent detection result. DoRun fills it by reference and each
        /// run overwrites it.
        /// </summary>
        protected long resultHandle;

        /// <summary>
        /// 深度学习工具指针
        /// </summary>
        protected DalreNo_Structure_DLToolPtr_Advanced dlToolPtr;

        /// <summary>
        /// 深度学习工具类型
        /// </summary>
        protected override DalreNo_Enum_ToolType Type => DalreNo_Enum_ToolType.DLTool;
        /// <summary>
        /// Each subclass sets the value with an overriding initializer. C# runs that initializer
        /// before the base constructor, so InitializeTool always sees the subclass's type.
        /// </summary>
        protected virtual DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; }
        /// <summary>
        /// Called from Dispose, so it must match how the subclass created its tool. The GPU variant
        /// pairs with its own initializer and the CPU variant pairs with InitializeDLTool.
        /// </summary>
        public abstract void ReleaseTool();

        /// <summary>
        /// Sends the model path and thread count to the native tool made by InitializeTool. It
        /// returns false with the code from Check when the native call fails.
        /// </summary>
        public abstract bool PreLoadModel(string modelPath, int cpuThreads, bool useGpu, out string errorCode);
        /// <summary>
        /// Threshold goes unchanged to native inference, and this code applies no range check to
        /// it.
        /// </summary>
        protected abstract DLResult DoRun(float Threshold, out string errorCode);

        protected DeepLearning_DetectionTool(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// Creates the native tool of this DLToolType; a failed creation throws, as in the GPU
        /// detection tool.
        /// </summary>
        protected override void InitializeTool()
        {
            // The type goes in before the structure is passed by ref to InitializeDLTool. Later
            // calls use its toolHandle.
            dlToolPtr = new DalreNo_Structure_DLToolPtr_Advanced { type = DLToolType };
            if (!Check(InitializeDLTool(ref dlToolPtr, LogFunc), out string errorCode))
            {
                throw new Exception(errorCode);
            }
        }

        #region 继承

        /// <summary>
        /// Converts the image and passes it to the tool through its handle, logging the translated
        /// code when the native call fails.
        /// </summary>
        protected override bool SetInputImage(IVPImage image, out string errorCode)
        {
            WriteLogDebug("VPImageToStructure");
            DalreNo_Structure_Image structImage = DALRENOHelper.VPImageToStructure(image);
            WriteLogDebug("DalreNo_Function_SetInputImage");
            bool res = Check(BasicFunctions.DalreNo_Function_SetInputImage(dlToolPtr.toolHandle, structImage, LogFunc), out errorCode);
            if (!res)
            {
                WriteLogDebug(TranslateHelper.Translate(errorCode));
            }
            return res;
        }

        /// <summary>
        /// Returns true only when the image, region and DoRun steps all succeed, and only then is
        /// dLResult set. Native failures from the image or region call return false with their own
        /// code. Anything thrown returns false with a fixed code.
        /// </summary>
        public bool RunTool(VPImage image, VPRectAffine roi, float threshold, out string errorCode, out DLResult dLResult)
        {
            errorCode = "";
            // Cleared first so that every early return leaves no result.
            dLResult = null;
            try
            {
                if (!SetInputImage(image, out errorCode))
                {
                    WriteLogDebug(TranslateHelper.Translate(errorCode));
                    return false;
                }

                // No roi gives an empty array sent with length 0. A roi becomes the one entry,
                // with its geometry mapped from its own space into "Pixel" coordinates.
                DalreNo_Structure_RegionTypeAndParam[] regionParam = new DalreNo_Structure_RegionTypeAndParam[0];
                if (roi != null)
                {
                    regionParam = new DalreNo_Structure_RegionTypeAndParam[1];
                    regionParam[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
                }

                if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(dlToolPtr.toolHandle, regionParam, regionParam.Length, LogFunc), out errorCode))
                {
                    WriteLogDebug(TranslateHelper.Translate(errorCode));
                    return false;
                }


                // The threshold is only used from this point on, inside DoRun.
                dLResult = this.DoRun(threshold, out errorCode);
            }
            catch (Exception ex)
            {
                // Exceptions from DoRun's failed native calls end here too. Their native codes
                // survive only in the logged exception text, not in errorCode.
                errorCode = "0x0046000E";
                RunningLog.WriteError(VPModule.Algorithm, GetType().Name, GetType().Name, errorCode, ex.ToString());
                return false;
            }
            return true;
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// The base disposes first, then the native tool is released whatever the disposing flag
        /// is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ReleaseTool();
        }
        #endregion
    }

    public class DeepLearning_DetectionTool_GPU : DeepLearning_DetectionTool
    {
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.DetectionGPU;
        public DeepLearning_DetectionTool_GPU(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// The GPU detector is created through its own native call, which takes a domain string, so
        /// this replaces the base initializer. unsafe is needed only for the fixed pointer.
        /// </summary>
        protected override unsafe void InitializeTool()
        {
            dlToolPtr = new DalreNo_Structure_DLToolPtr_Advanced();
            dlToolPtr.type = DLToolType;
            // currentDomain has 6 bytes to match Size below, and the array stays pinned while the
            // native call runs.
            var currentDomain = new byte[6] { 0, 0, 0, 0, 0, 0 };
            fixed (byte* pDomain = currentDomain)
            {
                DalreNo_Structure_String DllDomain = new DalreNo_Structure_String
                {
                    Size = 6,
                    Data = pDomain,
                };
                // A failure throws the code as the message, as the base initializer does. The
                // fixed block still unpins the array as the exception leaves it.
                if (!Check(BasicFunctions_advanced.DalreNo_Function_InitializeDL_Gpu_Tool_Advanced(DllDomain, ref dlToolPtr, LogFunc), out string res))
                {
                    throw new Exception(res);
                }
            }
        }
        /// <summary>
        /// Passes useGpu through as OpenGpu, which the CPU variant does not do.
        /// </summary>
        public override bool PreLoadModel(string modelPath, int cpuThreads, bool useGpu, out string errorCode)
        {
            WriteLogDebug($"set parameters: modelPath={modelPath}, cpuThreads={cpuThreads}, useGpu={useGpu}");
            var parameter = new DalreNo_Structure_DetectionGpu_Parameters()
            {
                modelPath = modelPath,
                cpuThreads = cpuThreads,
                OpenGpu = useGpu,
            };
            WriteLogDebug("DalreNo_Function_ClassifyGpuTool_SetInferParameters");
            return Check(DetectionInnerFunction.DalreNo_Function_DetectionGpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override DLResult DoRun(float Threshold, out string errorCode)
        {
            errorCode = string.Empty;

            WriteLogDebug("DalreNo_Function_DetectionGpuTool_Infer");
            // The threshold reaches the native call here and nowhere else in this class.
            if (!Check(DetectionInnerFunction.DalreNo_Function_DetectionGpuTool_Infer(dlToolPtr, Threshold, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            WriteLogDebug("DalreNo_Function_GetDL_Gpu_ToolResults_Advanced");
            // The GPU results call matches the GPU tool, and it writes the result address into
            // resultHandle.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDL_Gpu_ToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            IntPtr pointer = (IntPtr)resultHandle;
            WriteLogDebug("PtrToResult.ConvertDetectionResult");
            // Converts the native result at that address into a DetectionResult, passing the GPU
            // detection type.
            DetectionResult dLResult = PtrToResult.ConvertDetectionResult(DalreNo_Enum_DLToolType_Advanced.DetectionGPU, pointer);
            WriteLogDebug("Finished");
            return dLResult;
        }
        public override void ReleaseTool()
        {
            // Releases through the GPU call, the counterpart of the GPU initializer and results
            // call.
            BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_Tool_Advanced(ref dlToolPtr);
        }

    }
    public class DeepLearning_DetectionTool_CPU : DeepLearning_DetectionTool
    {
        /// <summary>
        /// Selects the CPU detector, which the inherited InitializeTool creates through
        /// InitializeDLTool.
        /// </summary>
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.DetectionCPU;
        public DeepLearning_DetectionTool_CPU(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// useGpu is logged but not sent, because the CPU parameter structure has no GPU switch.
        /// </summary>
        public override bool PreLoadModel(string modelPath, int cpuThreads, bool useGpu, out string errorCode)
        {
            WriteLogDebug($"set parameters: modelPath={modelPath}, cpuThreads={cpuThreads}, useGpu={useGpu}");
            var parameter = new DalreNo_Structure_DetectionCpu_Parameters()
            {
                modelPath = modelPath,
                cpuThreads = cpuThreads,
            };

            WriteLogDebug("DalreNo_Function_DetectionCpuTool_SetInferParameters");
            return Check(DetectionInnerFunction.DalreNo_Function_DetectionCpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override DLResult DoRun(float Threshold, out string errorCode)
        {
            errorCode = string.Empty;

            WriteLogDebug("DalreNo_Function_DetectionCpuTool_Infer");
            // The threshold is passed to CPU inference, and a failure throws to RunTool.
            if (!Check(DetectionInnerFunction.DalreNo_Function_DetectionCpuTool_Infer(dlToolPtr, Threshold, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_DetectionCpuTool_Infer : " + errorCode);
            }

            WriteLogDebug("DalreNo_Function_GetDLToolResults_Advanced");
            // The generic results call fits the CPU tool.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDLToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            IntPtr pointer = (IntPtr)resultHandle;
            WriteLogDebug("PtrToResult.ConvertDetectionResult");
            DetectionResult dLResult = PtrToResult.ConvertDetectionResult(DalreNo_Enum_DLToolType_Advanced.DetectionCPU, pointer);
            return dLResult;
        }
        public override void ReleaseTool()
        {
            WriteLogDebug("释放 DeepLearning_DetectionTool_CPU");
            // The generic release call pairs with the tool made by the inherited InitializeDLTool
            // path.
            BasicFunctions_advanced.DalreNo_Function_ReleaseDLTool_Advanced(ref dlToolPtr);
        }
    }
}
