/*
 * Wraps a native deep-learning classifier so that a vision procedure can run it on an image and
 * get back a ClassifyResult. The abstract base holds the shared flow. InitializeTool creates the
 * native tool for the type a subclass chooses, PreLoadModel hands that tool its model settings,
 * and RunTool sets the input image and an optional region before calling DoRun. DoRun runs
 * inference and converts the result. The GPU and CPU subclasses differ only in their native infer,
 * result and release calls, and each uses the result and release pair that fits its own tool kind.
 * Dispose ends by freeing the native tool through ReleaseTool.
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
    public abstract class DeepLearning_ClassifyTool : DeepLearning_ToolBase
    {
        /// <summary>
        /// Native address of the latest inference result. DoRun fills it by reference and casts it
        /// to IntPtr for conversion, and each run overwrites it.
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
        /// Each subclass picks the value through an overriding auto-property initializer. C# runs
        /// that initializer before the base constructor, so the value is already set whenever
        /// InitializeTool reads it.
        /// </summary>
        protected virtual DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; }
        /// <summary>
        /// Frees the native tool held in dlToolPtr. Dispose calls it, so each subclass must use the
        /// release call that matches the kind of tool it created.
        /// </summary>
        public abstract void ReleaseTool();

        /// <summary>
        /// Passes the model settings to the native tool that InitializeTool stored in dlToolPtr, so
        /// it needs that tool to exist first. It returns false, with the code from Check, when the
        /// native call reports failure.
        /// </summary>
        public abstract bool PreLoadModel(string modelPath, int cpuThreads, bool useGpu, out string errorCode);
        /// <summary>
        /// Runs inference on the image and region RunTool has just set, then reads and converts the
        /// native result. Failures are thrown rather than returned, and RunTool catches them.
        /// </summary>
        protected abstract DLResult DoRun(out string errorCode);

        protected DeepLearning_ClassifyTool(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// Creates the native tool of this DLToolType; a failed creation throws, as in the GPU
        /// detection tool.
        /// </summary>
        protected override void InitializeTool()
        {
            // The type is set before the structure goes by ref to InitializeDLTool. Later calls
            // use the toolHandle of that same structure.
            dlToolPtr = new DalreNo_Structure_DLToolPtr_Advanced { type = DLToolType };
            if (!Check(InitializeDLTool(ref dlToolPtr, LogFunc), out string errorCode))
            {
                throw new Exception(errorCode);
            }
        }

        #region 继承

        /// <summary>
        /// Converts the image to the native structure and passes it to the tool by its handle. On
        /// failure it logs the translated code and returns false with that code.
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
        /// Returns true only when every step ran and DoRun returned. In that case errorCode holds
        /// what DoRun's last Check produced. A false return carries either the native code from the
        /// failing image or region call, or a fixed code when any step threw.
        /// </summary>
        public bool RunTool(VPImage image, VPRectAffine roi, out string errorCode, out DLResult dLResult)
        {
            // Assigned at once so that every early return below leaves dLResult null.
            errorCode = "";
            dLResult = null;
            try
            {
                if (!SetInputImage(image, out errorCode))
                {
                    WriteLogDebug(TranslateHelper.Translate(errorCode));
                    return false;
                }

                // An empty array sent with length 0 means no region. A given roi becomes the
                // single entry, converted with the transform from the roi's own space to "Pixel".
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

                dLResult = this.DoRun(out errorCode);
            }
            catch (Exception ex)
            {
                // Every exception ends here, including those DoRun throws on a failed native call.
                // The native code is replaced by this fixed code, and the full exception text goes
                // to the running log.
                errorCode = "0x0046000E";
                RunningLog.WriteError(VPModule.Algorithm, GetType().Name, GetType().Name, errorCode, ex.ToString());
                return false;
            }
            return true;
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// ReleaseTool runs after the base disposal and whatever the disposing flag is, so every
        /// call to this method frees the native tool.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ReleaseTool();
        }
        #endregion
    }

    public class DeepLearning_ClassifyTool_GPU : DeepLearning_ClassifyTool
    {
        /// <summary>
        /// Makes InitializeTool create the GPU classifier.
        /// </summary>
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.ClassifyGPU;
        public DeepLearning_ClassifyTool_GPU(IAtom atom) : base(atom)
        {
        }
        /// <summary>
        /// Unlike the CPU variant, this passes useGpu through as openGpu.
        /// </summary>
        public override bool PreLoadModel(string modelPath, int cpuThreads, bool useGpu, out string errorCode)
        {
            WriteLogDebug($"set parameters : modelPath={modelPath}, cpuThreads={cpuThreads}, useGpu={useGpu}");
            var parameter = new DALRENO_Structure_ClassifyGpu_Parameters()
            {
                modelPath = modelPath,
                cpuThreads = cpuThreads,
                openGpu = useGpu,
            };
            WriteLogDebug("DalreNo_Function_ClassifyGpuTool_SetInferParameters");
            return Check(ClassifyInnerFunction.DalreNo_Function_ClassifyGpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override DLResult DoRun(out string errorCode)
        {
            errorCode = string.Empty;

            WriteLogDebug("DalreNo_Function_ClassifyGpuTool_Infer");
            // Inference must succeed before results are read. A failure throws, RunTool catches it
            // and reports its own code.
            if (!Check(ClassifyInnerFunction.DalreNo_Function_ClassifyGpuTool_Infer(dlToolPtr, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            WriteLogDebug("DalreNo_Function_GetDL_Gpu_ToolResults_Advanced");
            // Uses the GPU results call to match the GPU tool, and the native result address comes
            // back in resultHandle.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDL_Gpu_ToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            IntPtr pointer = (IntPtr)resultHandle;
            WriteLogDebug("PtrToResult.ConvertClassifyResult");
            // Turns the native result at that address into a managed ClassifyResult, passing the
            // GPU classify type along with it.
            ClassifyResult dLResult = PtrToResult.ConvertClassifyResult(DalreNo_Enum_DLToolType_Advanced.ClassifyGPU, pointer);
            WriteLogDebug("Finished");
            return dLResult;
        }
        public override void ReleaseTool()
        {
            // Uses the GPU release call, the counterpart of the GPU results call in DoRun.
            BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_Tool_Advanced(ref dlToolPtr);
        }
    }

    public class DeepLearning_ClassifyTool_CPU : DeepLearning_ClassifyTool
    {
        /// <summary>
        /// Makes InitializeTool create the CPU classifier.
        /// </summary>
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.ClassifyCPU;
        public DeepLearning_ClassifyTool_CPU(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// useGpu is only logged here, because the CPU parameter structure has no GPU switch.
        /// </summary>
        public override bool PreLoadModel(string modelPath, int cpuThreads, bool useGpu, out string errorCode)
        {
            WriteLogDebug($"set parameters : modelPath={modelPath}, cpuThreads={cpuThreads}, useGpu={useGpu}");
            var parameter = new DALRENO_Structure_ClassifyCpu_Parameters()
            {
                modelPath = modelPath,
                cpuThreads = cpuThreads,
            };
            WriteLogDebug("DalreNo_Function_ClassifyCpuTool_SetInferParameters");
            return Check(ClassifyInnerFunction.DalreNo_Function_ClassifyCpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }
        protected override DLResult DoRun(out string errorCode)
        {
            errorCode = string.Empty;

            WriteLogDebug("DalreNo_Function_ClassifyCpuTool_Infer");
            // A failed inference throws before any result is read, and RunTool catches it.
            if (!Check(ClassifyInnerFunction.DalreNo_Function_ClassifyCpuTool_Infer(dlToolPtr, LogFunc), out errorCode))
            {
                throw new Exception("DalreNo_Function_ClassifyCpuTool_Infer return error : " + errorCode);
            }

            WriteLogDebug("DalreNo_Function_GetDLToolResults_Advanced");
            // Uses the generic results call rather than the GPU one, and the address lands in
            // resultHandle.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDLToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                throw new Exception("DalreNo_Function_GetDLToolResults_Advanced return error : " + errorCode);
            }

            IntPtr pointer = (IntPtr)resultHandle;
            WriteLogDebug("PtrToResult.ConvertClassifyResult");
            // Converts the result at that address, passing the CPU classify type.
            ClassifyResult dLResult = PtrToResult.ConvertClassifyResult(DalreNo_Enum_DLToolType_Advanced.ClassifyCPU, pointer);
            WriteLogDebug("Finished");
            return dLResult;
        }
        public override void ReleaseTool()
        {
            // Uses the generic release call, which fits the CPU tool and the generic results call
            // above.
            BasicFunctions_advanced.DalreNo_Function_ReleaseDLTool_Advanced(ref dlToolPtr);
        }

    }
}
