/*
 * Wraps a native OCR engine and turns its output into managed text blocks. OCRPointReal,
 * TextBlockReal and OCRResultReal copy the converter's OCRResult into lists with double box
 * coordinates. OCRResultReal also joins every block's text into one string. DeepLearning_OCRTool
 * follows the same flow as the other deep-learning wrappers: InitializeTool creates the native
 * tool, then PreLoadModel loads the model paths and detection settings. After that, RunTool sets
 * the image and optional region and lets DoRun infer. The work mode picks between the full infer
 * call and a single-recognition call. The GPU and CPU variants differ in their native infer,
 * result and release calls.
 */
using WelmeFen;
using DalroVel;
using BasicFunctions_advanced = DalroVel.BasicFunctions_advanced;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Core.Geometry;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core.Enums;

namespace DALMELIO.Algorithm.Wrapper.Tool.DeepLearning
{
    /// <summary>
    /// A box corner with double coordinates, 0 and 0 until they are set.
    /// </summary>
    public class OCRPointReal
    {
        public OCRPointReal() { }
        public double X = default;
        public double Y = default;
    }
    /// <summary>
    /// One recognized text item with its score and the corner points of its box.
    /// </summary>
    public class TextBlockReal
    {
        public string Text { get; set; }
        public float Score { get; set; }
        public List<OCRPointReal> BoxPoints { get; set; } = new List<OCRPointReal>();
        /// <summary>
        /// Copies text, score and each box point from the converter's TextBlock, converting every X
        /// and Y to double. An empty point list gives an empty list, and LINQ's Select throws if
        /// BoxPoints is null.
        /// </summary>
        public TextBlockReal(TextBlock textBlockInt)
        {
            BoxPoints = textBlockInt.BoxPoints.Select(x => new OCRPointReal() { X = x.X, Y = x.Y }).ToList();
            Text = textBlockInt.Text;
            Score = textBlockInt.Score;
        }
        public override string ToString()
        {
            // Produces the text, then the score, then the points in brackets, all separated by
            // commas.
            string points = string.Join(",", BoxPoints.Select(x => x.ToString()).ToArray());
            return $"{Text},{Score},[{points}]";
        }
    }
    /// <summary>
    /// Managed form of an OCR result, built right after conversion so callers never deal with the
    /// converter's own types.
    /// </summary>
    public class OCRResultReal : DLResult
    {
        /// <summary>
        /// Recomputed through ToString on every read, so it follows any later change to TextBlocks.
        /// </summary>
        public string Text => this.ToString();
        public List<TextBlockReal> TextBlocks { get; set; } = new List<TextBlockReal>();
        public OCRResultReal(OCRResult ocrResultInt)
        {
            // Creates one TextBlockReal per block, keeping the converter's order.
            TextBlocks = ocrResultInt.TextBlocks.Select(x => new TextBlockReal(x)).ToList();
        }

        public override string ToString()
        {
            // Joins the block texts with no separator, so blocks "AB" and "12" give "AB12". No
            // blocks give an empty string.
            return string.Join("", TextBlocks.Select(x => x.Text).ToArray());
        }
    }
    public abstract class DeepLearning_OCRTool : DeepLearning_ToolBase
    {
        /// <summary>
        /// Native address of the latest OCR result. DoRun fills it by reference and each run
        /// overwrites it.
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
        /// before the base constructor, so InitializeTool reads the subclass's type.
        /// </summary>
        protected virtual DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; }
        /// <summary>
        /// Dispose calls this, so each subclass must release with the call that fits the tool it
        /// created and the results call it uses.
        /// </summary>
        public abstract void ReleaseTool();

        /// <summary>
        /// Takes the model paths, the thread count and three detection settings for the native tool
        /// made by InitializeTool. It returns false with the code from Check when the native call
        /// fails.
        /// </summary>
        public abstract bool PreLoadModel(string locateModelPath, string dirclsModelPath, string recModelPath, string characterPath, int cpuThreads, float detThreshold, float detBoxThreshold, float detUnclipRatio, bool useGpu, out string errorCode);
        /// <summary>
        /// workMode decides which native infer call DoRun makes before the results are read.
        /// </summary>
        protected abstract DLResult DoRun(OcrWorkMode workMode, out string errorCode);

        protected DeepLearning_OCRTool(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// Creates the native tool of this DLToolType; a failed creation throws, as in the GPU
        /// detection tool.
        /// </summary>
        protected override void InitializeTool()
        {
            // The type is set before the structure goes by ref to InitializeDLTool. The image and
            // region calls later use its toolHandle.
            dlToolPtr = new DalreNo_Structure_DLToolPtr_Advanced { type = DLToolType };
            if (!Check(InitializeDLTool(ref dlToolPtr, LogFunc), out string errorCode))
            {
                throw new Exception(errorCode);
            }
        }


        #region 继承

        /// <summary>
        /// Converts the image and passes it to the tool by handle, logging the translated code on
        /// failure.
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
        /// Returns true only when the image and region were set and DoRun returned an
        /// OCRResultReal. Otherwise it returns false, with the native code from the failing call
        /// or, if anything threw, a fixed code.
        /// </summary>
        public bool RunTool(VPImage image, VPRectAffine roi, OcrWorkMode workMode, out string errorCode, out DLResult dLResult)
        {
            errorCode = "";
            // Set first so that every early return leaves dLResult null.
            dLResult = null;
            try
            {
                if (!SetInputImage(image, out errorCode))
                {
                    WriteLogDebug(TranslateHelper.Translate(errorCode));
                    return false;
                }

                // Without a roi, an empty array with length 0 is sent. With one, it becomes the
                // single entry, mapped from its own space into "Pixel".
                DalreNo_Structure_RegionTypeAndParam[] regionParam = new DalreNo_Structure_RegionTypeAndParam[0];
                if (roi != null)
                {
                    regionParam = new DalreNo_Structure_RegionTypeAndParam[1];
                    regionParam[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, image.GetTransform(roi.SpaceName, "Pixel"));
                }


                // The region is sent on every run, even when the array is empty.
                if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(dlToolPtr.toolHandle, regionParam, regionParam.Length, LogFunc), out errorCode))
                {
                    WriteLogDebug(TranslateHelper.Translate(errorCode));
                    return false;
                }

                dLResult = this.DoRun(workMode, out errorCode);
            }
            catch (Exception ex)
            {
                // Catches the exceptions DoRun throws on failed native calls, so callers see this
                // fixed code. The native code appears only in the logged exception text.
                errorCode = "0x0046000E";
                RunningLog.WriteError(VPModule.Algorithm, GetType().Name, GetType().Name, errorCode, ex.ToString());
                return false;
            }
            return true;
        }
        #endregion

        #region IDisposable Support

        /// <summary>
        /// Disposes the base first, then releases the native tool whatever the disposing flag is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            ReleaseTool();
        }
        #endregion
    }

    public class DeepLearning_OCRTool_GPU : DeepLearning_OCRTool
    {
        /// <summary>
        /// Makes InitializeTool create the GPU OCR tool.
        /// </summary>
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.OCRGPU;
        public DeepLearning_OCRTool_GPU(IAtom atom) : base(atom)
        {
        }
        public override bool PreLoadModel(string locateModelPath, string dirclsModelPath, string recModelPath, string characterPath, int cpuThreads, float detThreshold, float detBoxThreshold, float detUnclipRatio, bool useGpu, out string errorCode)
        {
            WriteLogDebug($"set locateModelPath:{locateModelPath}, dirclsModelPath:{dirclsModelPath}, recModelPath:{recModelPath}, characterPath:{characterPath}, cpuThreads:{cpuThreads}, detThreshold:{detThreshold}, detBoxThreshold:{detBoxThreshold}, detUnclipRatio:{detUnclipRatio}, useGpu:{useGpu}");

            // The structure carries the three model paths and the detection settings, and useGpu
            // goes in as OpenGpu.
            var parameter = new DalreNo_Structure_OCRGpu_Parameters()
            {
                locateModelPath = locateModelPath,
                dirclsModelPath = dirclsModelPath,
                recModelPath = recModelPath,
                cpuThreads = cpuThreads,
                detThreshold = detThreshold,
                detBoxThreshold = detBoxThreshold,
                detUnclipRatio = detUnclipRatio,
                OpenGpu = useGpu,
            };
            WriteLogDebug("DalreNo_Function_OCRGpuTool_SetInferParameters");
            return Check(OCRInnerFunction.DalreNo_Function_OCRGpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override DLResult DoRun(OcrWorkMode workMode, out string errorCode)
        {
            errorCode = string.Empty;
            // Only LocateAndRecognize runs full-image inference. Every other mode falls through to single
            // recognition.
            if (workMode == OcrWorkMode.LocateAndRecognize)
            {
                WriteLogDebug("DalreNo_Function_OCRGpuTool_Infer");
                // Whichever branch runs must succeed before the results are read. A failure
                // throws, and RunTool reports its fixed code.
                if (!Check(OCRInnerFunction.DalreNo_Function_OCRGpuTool_Infer(dlToolPtr, LogFunc), out errorCode))
                {
                    throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
                }
            }
            else
            {

                WriteLogDebug("DalreNo_Function_OCRGpuTool_Infer_SingleRec");
                if (!Check(OCRInnerFunction.DalreNo_Function_OCRGpuTool_Infer_SingleRec(dlToolPtr, LogFunc), out errorCode))
                {
                    throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
                }
            }

            WriteLogDebug("DalreNo_Function_GetDL_Gpu_ToolResults_Advanced");
            // The GPU results call matches the GPU tool, and it puts the result address in
            // resultHandle.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDL_Gpu_ToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            IntPtr pointer = (IntPtr)resultHandle;
            WriteLogDebug("PtrToResult.ConvertOCRResult");
            // Wraps the converted OCRResult in OCRResultReal right away, so callers get double box
            // points and the joined Text.
            OCRResultReal dLResult = new OCRResultReal(PtrToResult.ConvertOCRResult(DalreNo_Enum_DLToolType_Advanced.OCRGPU, pointer));
            WriteLogDebug("Finished");
            return dLResult;
        }
        public override void ReleaseTool()
        {
            // The GPU release call pairs with the GPU results call above.
            BasicFunctions_advanced.DalreNo_Function_ReleaseDL_Gpu_Tool_Advanced(ref dlToolPtr);
        }
    }

    public class DeepLearning_OCRTool_CPU : DeepLearning_OCRTool
    {
        /// <summary>
        /// Makes InitializeTool create the CPU OCR tool.
        /// </summary>
        protected override DalreNo_Enum_DLToolType_Advanced DLToolType { get; set; } = DalreNo_Enum_DLToolType_Advanced.OCRCPU;
        public DeepLearning_OCRTool_CPU(IAtom atom) : base(atom)
        {
        }
        public override bool PreLoadModel(string locateModelPath, string dirclsModelPath, string recModelPath, string characterPath, int cpuThreads, float detThreshold, float detBoxThreshold, float detUnclipRatio, bool useGpu, out string errorCode)
        {
            WriteLogDebug($"set locateModelPath:{locateModelPath}, dirclsModelPath:{dirclsModelPath}, recModelPath:{recModelPath}, characterPath:{characterPath}, cpuThreads:{cpuThreads}, detThreshold:{detThreshold}, detBoxThreshold:{detBoxThreshold}, detUnclipRatio:{detUnclipRatio}, useGpu:{useGpu}");

            // useGpu is only logged here, because the CPU parameter structure has no GPU switch.
            var parameter = new DalreNo_Structure_OCRCpu_Parameters()
            {
                locateModelPath = locateModelPath,
                dirclsModelPath = dirclsModelPath,
                recModelPath = recModelPath,
                cpuThreads = cpuThreads,
                detThreshold = detThreshold,
                detBoxThreshold = detBoxThreshold,
                detUnclipRatio = detUnclipRatio,
            };

            WriteLogDebug("DalreNo_Function_OCRCpuTool_SetInferParameters");
            return Check(OCRInnerFunction.DalreNo_Function_OCRCpuTool_SetInferParameters(dlToolPtr, parameter, LogFunc), out errorCode);
        }

        protected override DLResult DoRun(OcrWorkMode workMode, out string errorCode)
        {
            errorCode = string.Empty;
            // Any mode other than LocateAndRecognize uses single recognition, just as in the GPU variant.
            if (workMode == OcrWorkMode.LocateAndRecognize)
            {
                WriteLogDebug("DalreNo_Function_OCRGpuTool_Infer");
                // A failure in either infer call throws before any result is read.
                if (!Check(OCRInnerFunction.DalreNo_Function_OCRCpuTool_Infer(dlToolPtr, LogFunc), out errorCode))
                {
                    throw new Exception("Error on DalreNo_Function_OCRCpuTool_Infer : " + errorCode);
                }
            }
            else
            {
                WriteLogDebug("DalreNo_Function_OCRGpuTool_Infer_SingleRec");
                if (!Check(OCRInnerFunction.DalreNo_Function_OCRCpuTool_Infer_SingleRec(dlToolPtr, LogFunc), out errorCode))
                {
                    throw new Exception("Error on DalreNo_Function_OCRCpuTool_Infer_SingleRec : " + errorCode);
                }
            }

            WriteLogDebug("DalreNo_Function_GetDL_Gpu_ToolResults_Advanced");
            // The generic results call matches the CPU tool, and the address lands in
            // resultHandle.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetDLToolResults_Advanced(dlToolPtr, ref resultHandle, LogFunc), out errorCode))
            {
                throw new Exception("Error on DalreNo_Function_GetDLToolResults_Advanced : " + errorCode);
            }

            IntPtr pointer = (IntPtr)resultHandle;
            WriteLogDebug("PtrToResult.ConvertOCRResult");
            // Converts the result, passing the CPU OCR type, and wraps it in OCRResultReal.
            OCRResultReal dLResult = new OCRResultReal(PtrToResult.ConvertOCRResult(DalreNo_Enum_DLToolType_Advanced.OCRCPU, pointer));

            WriteLogDebug("Finished");
            return dLResult;
        }
        public override void ReleaseTool()
        {
            // The generic release call pairs with the CPU tool and the generic results call.
            BasicFunctions_advanced.DalreNo_Function_ReleaseDLTool_Advanced(ref dlToolPtr);
        }
    }
}
