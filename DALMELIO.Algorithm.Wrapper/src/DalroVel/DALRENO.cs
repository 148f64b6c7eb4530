/*
 * Declares P/Invoke entry points for deep-learning vision tools in two native libraries:
 * VisionDL_Advanced_Interface_C.dll for CPU inference and VisionDL_Gpu_Advanced_Interface_C.dll
 * for GPU inference. Classification, detection, OCR and segmentation each have a CPU set and a GPU
 * set. A tool handle comes back through the ref argument of an initialize call. It is then passed
 * by value to the set-parameter, infer and get-results calls, and goes back by ref to a release
 * call. The parameter structs are copied to native code by value, so their field order and types
 * form the layout the native side reads.
 */
using System;
using System.Runtime.InteropServices;

namespace DalroVel
{
    /// <summary>
    /// Lifecycle calls shared by every tool kind: create a tool from a name, fetch a result handle
    /// from it, and release the results and the tool. The first four bind the CPU library and the
    /// last five the GPU library; CheckDL_SupportGpu exists only on the GPU side.
    /// </summary>
    public class BasicFunctions_advanced
    {
        /// <summary>
        /// tool is passed by ref, so the native call writes the handle into the caller's
        /// DalreNo_Structure_DLToolPtr_Advanced variable, while toolName goes over by value as a
        /// copy.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_InitializeDLTool_Advanced(
            WelmeFen.DalreNo_Structure_String toolName,
            ref DalreNo_Structure_DLToolPtr_Advanced tool,
            WelmeFen.BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// Takes the handle by ref, unlike the infer and result calls, so the native side can write
        /// to the caller's copy while releasing it.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern void DalreNo_Function_ReleaseDLTool_Advanced(
             ref DalreNo_Structure_DLToolPtr_Advanced tool
             );
        /// <summary>
        /// The result comes back as a 64-bit integer through resultHandle, wide enough to carry a
        /// native address in a 64-bit process; the tool itself is passed by value.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_GetDLToolResults_Advanced(DalreNo_Structure_DLToolPtr_Advanced tool, ref Int64 resultHandle,
             WelmeFen.BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// Releases results by tool type plus the Int64 obtained from GetDLToolResults, without
        /// taking the tool handle itself.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_ReleaseDLToolResults_Advanced(DalreNo_Enum_DLToolType_Advanced toolType, Int64 resultHandle);

        /// <summary>
        /// Takes only the log callback; the returned Int32 is the only answer given back to the
        /// caller.
        /// </summary>
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_CheckDL_SupportGpu_Tool_Advanced(WelmeFen.BasicFunctions.LogFunctions logFunc);
        /// <summary>
        /// GPU-library counterparts of the four CPU lifecycle calls above, with the same argument
        /// shapes.
        /// </summary>
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_InitializeDL_Gpu_Tool_Advanced(
            WelmeFen.DalreNo_Structure_String toolName,
            ref DalreNo_Structure_DLToolPtr_Advanced tool,
            WelmeFen.BasicFunctions.LogFunctions logFunc);
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern void DalreNo_Function_ReleaseDL_Gpu_Tool_Advanced(
             ref DalreNo_Structure_DLToolPtr_Advanced tool
             );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_GetDL_Gpu_ToolResults_Advanced(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             ref Int64 resultHandle,
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_ReleaseDL_Gpu_ToolResults_Advanced(
             DalreNo_Enum_DLToolType_Advanced toolType,
             Int64 resultHandle
             );
    }


    /// <summary>
    /// Passed by value to ClassifyCpuTool_SetInferParameters. As a C# struct it has sequential
    /// layout, so the field order here is the order the native side reads. modelPath is marshaled
    /// as a pointer to an ANSI copy of the string for the duration of the call.
    /// </summary>
    public struct DALRENO_Structure_ClassifyCpu_Parameters
    {
        public string modelPath;//模型路径
        public int cpuThreads;//cpu线程数
        /// <summary>
        /// This constructor is private, so outside callers fill the public fields directly; a
        /// struct made with new() or default starts with a null modelPath and zero cpuThreads.
        /// </summary>
        private DALRENO_Structure_ClassifyCpu_Parameters(
            string model_path,
            int cpu_threads
            )
        {
            modelPath = model_path;
            cpuThreads = cpu_threads;
        }
    }
    /// <summary>
    /// Same fields as the CPU struct plus openGpu; a bool field marshals by default as a 4-byte
    /// Win32 BOOL, so the native struct needs a 4-byte flag at that position.
    /// </summary>
    public struct DALRENO_Structure_ClassifyGpu_Parameters
    {
        public string modelPath;//模型路径
        public int cpuThreads;//cpu线程数(若开启Gpu则相当于线程数)
        public bool openGpu;//是否开启Gpu推理功能
        private DALRENO_Structure_ClassifyGpu_Parameters(
            string model_path,
            int cpu_threads,
            bool open_gpu
            )
        {
            modelPath = model_path;
            cpuThreads = cpu_threads;
            openGpu = open_gpu;
        }
    }

    /// <summary>
    /// Classification entry points: one call copies the parameter struct to the tool, and the infer
    /// calls take nothing but the tool and the log callback and return only an Int32.
    /// </summary>
    public class ClassifyInnerFunction
    {
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_ClassifyCpuTool_SetInferParameters(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             DALRENO_Structure_ClassifyCpu_Parameters inferParam,
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_ClassifyCpuTool_Infer(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_ClassifyGpuTool_SetInferParameters(
            DalreNo_Structure_DLToolPtr_Advanced tool,
            DALRENO_Structure_ClassifyGpu_Parameters inferParam,
            WelmeFen.BasicFunctions.LogFunctions logFunc
            );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_ClassifyGpuTool_Infer(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
    }



    /// <summary>
    /// Parameters for DetectionCpuTool_SetInferParameters. The cpu_threads default of 4 applies
    /// only when the private constructor is called without that argument; a struct built by new()
    /// or default has cpuThreads at 0.
    /// </summary>
    public struct DalreNo_Structure_DetectionCpu_Parameters
    {
        public string modelPath;//模型路径
        public int cpuThreads;//cpu线程数
        private DalreNo_Structure_DetectionCpu_Parameters(
            string model_path,
            int cpu_threads = 4
            )
        {
            modelPath = model_path;
            cpuThreads = cpu_threads;
        }
    }
    /// <summary>
    /// The bool field is spelled OpenGpu here, while the classification and segmentation GPU
    /// structs use openGpu, which matters for code that sets it by name.
    /// </summary>
    public struct DalreNo_Structure_DetectionGpu_Parameters
    {
        public string modelPath;//模型路径
        public int cpuThreads;//cpu线程数(若开启Gpu则相当于线程数)
        public bool OpenGpu;//是否开启Gpu推理功能
        private DalreNo_Structure_DetectionGpu_Parameters(
            string model_path,
            int cpu_threads = 4,
            bool open_gpu = true
            )
        {
            modelPath = model_path;
            cpuThreads = cpu_threads;
            OpenGpu = open_gpu;
        }

    }
    public class DetectionInnerFunction
    {
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_DetectionCpuTool_SetInferParameters(
          DalreNo_Structure_DLToolPtr_Advanced tool,
          DalreNo_Structure_DetectionCpu_Parameters inferParam,
          WelmeFen.BasicFunctions.LogFunctions logFunc
         );
        /// <summary>
        /// The detection threshold is passed on each infer call rather than stored through
        /// SetInferParameters, so it can differ from one call to the next without setting
        /// parameters again.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_DetectionCpuTool_Infer(
            DalreNo_Structure_DLToolPtr_Advanced tool,
            float threshold,
            WelmeFen.BasicFunctions.LogFunctions logFunc
        );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_DetectionGpuTool_SetInferParameters(
           DalreNo_Structure_DLToolPtr_Advanced tool,
           DalreNo_Structure_DetectionGpu_Parameters inferParam,
           WelmeFen.BasicFunctions.LogFunctions logFunc
          );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_DetectionGpuTool_Infer(
           DalreNo_Structure_DLToolPtr_Advanced tool,
           float threshold,
           WelmeFen.BasicFunctions.LogFunctions logFunc
       );
    }
    /// <summary>
    /// Three model paths plus tuning values, passed by value to OCRCpuTool_SetInferParameters. Each
    /// string marshals as its own ANSI pointer, and the seven fields keep this order to match the
    /// layout read natively.
    /// </summary>
    public struct DalreNo_Structure_OCRCpu_Parameters
    {
        public string locateModelPath;//检测模型
        public string dirclsModelPath;//方向模型
        public string recModelPath;//识别模型
        public int cpuThreads;//cpu线程数
                              //不常改，写这做默认参数
        public float detThreshold;//检测阈值
        public float detBoxThreshold;//检测框阈值
        public float detUnclipRatio;//检测框缩放比例
        /// <summary>
        /// Defaults apply when this constructor is called without the last four arguments: 4
        /// threads, detThreshold 0.3, detBoxThreshold 0.6 and detUnclipRatio 1.6. A default struct
        /// instead has all three floats at 0.
        /// </summary>
        private DalreNo_Structure_OCRCpu_Parameters(
            string locate_ModelPath,
            string dircls_ModelPath,
            string rec_ModelPath,
            int cpu_Threads = 4,
            float det_Threshold = 0.3f,
            float detBox_Threshol = 0.6f,
            float det_UnclipRatio = 1.6f
            )
        {
            locateModelPath = locate_ModelPath;
            dirclsModelPath = dircls_ModelPath;
            recModelPath = rec_ModelPath;
            cpuThreads = cpu_Threads;
            detThreshold = det_Threshold;
            detBoxThreshold = detBox_Threshol;
            detUnclipRatio = det_UnclipRatio;
        }

    }
    /// <summary>
    /// Same fields and order as the CPU OCR struct with OpenGpu appended last, so the first seven
    /// fields line up with the CPU layout.
    /// </summary>
    public struct DalreNo_Structure_OCRGpu_Parameters
    {
        public string locateModelPath;//检测模型
        public string dirclsModelPath;//方向模型
        public string recModelPath;//识别模型
        public int cpuThreads; //cpu线程数(若开启Gpu则相当于线程数)
        //不常改，写这做默认参数
        public float detThreshold;//检测阈值
        public float detBoxThreshold;//检测框阈值
        public float detUnclipRatio;//检测框缩放比例
        public bool OpenGpu; //是否开启Gpu推理功能

        private DalreNo_Structure_OCRGpu_Parameters(
            string locate_ModelPath,
            string dircls_ModelPath,
            string rec_ModelPath,
            int cpu_Threads = 4,
            float det_Threshold = 0.3f,
            float detBox_Threshol = 0.6f,
            float det_UnclipRatio = 1.6f,
            bool open_gpu = true
            )
        {
            locateModelPath = locate_ModelPath;
            dirclsModelPath = dircls_ModelPath;
            recModelPath = rec_ModelPath;
            cpuThreads = cpu_Threads;
            detThreshold = det_Threshold;
            detBoxThreshold = detBox_Threshol;
            detUnclipRatio = det_UnclipRatio;
            OpenGpu = open_gpu;
        }
    }
    public class OCRInnerFunction
    {

        [DllImport("VisionDL_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_OCRCpuTool_SetInferParameters(
           DalreNo_Structure_DLToolPtr_Advanced tool,
           DalreNo_Structure_OCRCpu_Parameters inferParam,
           WelmeFen.BasicFunctions.LogFunctions logFunc
           );
        /// <summary>
        /// CharSet.Ansi is also the C# default for DllImport, so this marshals the same way as the
        /// declarations written without it.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_OCRCpuTool_Infer(
            DalreNo_Structure_DLToolPtr_Advanced tool,
            WelmeFen.BasicFunctions.LogFunctions logFunc
            );
        /// <summary>
        /// Same signature as the full OCR infer call; the two differ only in which native export
        /// runs.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_OCRCpuTool_Infer_SingleRec(
            DalreNo_Structure_DLToolPtr_Advanced tool,
            WelmeFen.BasicFunctions.LogFunctions logFunc
            );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
        public static extern Int32 DalreNo_Function_OCRGpuTool_SetInferParameters(
          DalreNo_Structure_DLToolPtr_Advanced tool,
          DalreNo_Structure_OCRGpu_Parameters inferParam,
          WelmeFen.BasicFunctions.LogFunctions logFunc
          );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_OCRGpuTool_Infer(
            DalreNo_Structure_DLToolPtr_Advanced tool,
            WelmeFen.BasicFunctions.LogFunctions logFunc
            );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll", CharSet = CharSet.Ansi)]
        public static extern Int32 DalreNo_Function_OCRGpuTool_Infer_SingleRec(
            DalreNo_Structure_DLToolPtr_Advanced tool,
            WelmeFen.BasicFunctions.LogFunctions logFunc
            );

    }

    /// <summary>
    /// Segmentation CPU parameters add useMkldnn, which is false both by the private constructor's
    /// default and in a default struct; like the other bools it crosses as a 4-byte value.
    /// </summary>
    public struct DalreNo_Structure_SegmentCpu_parameters
    {
        public string modelPath;//模型路径
        public int cpuThreads; //cpu线程数
        public bool useMkldnn;//是否开启Mkldnn加速推理
        private DalreNo_Structure_SegmentCpu_parameters(
            string model_path,
            int cpu_threads = 4,
            bool use_mkldnn = false
            )
        {
            modelPath = model_path;
            cpuThreads = cpu_threads;
            useMkldnn = use_mkldnn;
        }
    }
    public struct DalreNo_Structure_SegmentGpu_parameters
    {
        public string modelPath;//模型路径
        public int cpuThreads; //cpu线程数(若开启Gpu则相当于线程数)
        public bool openGpu;//是否开启Gpu推理功能
        private DalreNo_Structure_SegmentGpu_parameters(string model_path,
            int cpu_threads = 4,
            bool open_gpu = true)
        {
            modelPath = model_path;
            cpuThreads = cpu_threads;
            openGpu = open_gpu;
        }
    }

    public class SegmentInnerFunction
    {
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_SegmentCpuTool_SetInferParameters(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             DalreNo_Structure_SegmentCpu_parameters inferParameter,
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
        /// <summary>
        /// areaThreashold goes over as a plain 32-bit int. binaryImg is passed by ref, so the
        /// native call can write the image struct's fields back into the caller's variable.
        /// </summary>
        [DllImport("VisionDL_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_SegmentCpuTool_Infer(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             Int32 areaThreashold, //分割区域需要去除的区域面积阈值
             ref WelmeFen.DalreNo_Structure_Image binaryImg, //去除区后分割后的结果
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_SegmentGpuTool_SetInferParameters(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             DalreNo_Structure_SegmentGpu_parameters inferParameter,
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );
        /// <summary>
        /// GPU counterpart with the same arguments; because binaryImg is ref, the caller must pass
        /// an assignable variable, not a temporary.
        /// </summary>
        [DllImport("VisionDL_Gpu_Advanced_Interface_C.dll")]
         public static extern Int32 DalreNo_Function_SegmentGpuTool_Infer(
             DalreNo_Structure_DLToolPtr_Advanced tool,
             Int32 areaThreashold, //分割区域需要去除的区域面积阈值
             ref WelmeFen.DalreNo_Structure_Image binaryImg, //去除区后分割后的结果
             WelmeFen.BasicFunctions.LogFunctions logFunc
             );

    }
}
