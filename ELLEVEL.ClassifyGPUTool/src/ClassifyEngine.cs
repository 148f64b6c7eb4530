/*
 * Wraps the native classifier library through P/Invoke. The constructor checks that the CPU is
 * supported, that the required DLLs sit beside this assembly and that the model file exists, then
 * keeps the handle returned by Initialize. ClassifyFunction passes an image descriptor to
 * ClassifyMat, and ConvertResult copies the label and score out of the native result before
 * releasing it with FreeClassifyResult. Dispose frees the engine handle with FreeEngine.
 * ClassifyParameter mirrors the native settings struct byte for byte, and ClassifyResult is the
 * managed copy of one answer.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

namespace ELLEVEL
{
     public class ClassifyEngine:IDisposable
    {
        /// <summary>
        /// Native engine handle. IntPtr.Zero means there is none, which lets Dispose run more than
        /// once.
        /// </summary>
        private IntPtr Engine;
        [DllImport(@"ELLEVEL-ClassifyGPU.dll", CharSet = CharSet.Ansi,  CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern IntPtr Initialize(string cls_modelpath, ClassifyParameter parameter);
        [DllImport(@"ELLEVEL-ClassifyGPU.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int ClassifyMat(IntPtr engine, DCCKDL_IMAGE img, out IntPtr result);
        [DllImport(@"ELLEVEL-ClassifyGPU.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int FreeEngine(IntPtr enginePtr);
        [DllImport(@"ELLEVEL-ClassifyGPU.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int FreeClassifyResult(IntPtr intPtr);
        [DllImport(@"ELLEVEL-ClassifyGPU.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        internal static extern int IsCPUSupport();

        public ClassifyEngine(string modelPath, ClassifyParameter parameter)
        {
            // This is the first call into ELLEVEL-ClassifyGPU.dll, so the library must load before
            // CheckLibFiles runs. A result of 0 or less is reported as missing AVX support.
            if (IsCPUSupport() > 0)
            {
                CheckLibFiles();
                if (!File.Exists(modelPath))
                {
                    throw new FileNotFoundException("clsModel is not exit.");
                }
                this.Engine = Initialize(modelPath, parameter);
            }
            else
            {
                throw new NotSupportedException("CPU is notSupport AVX.");
            }
        }


        public ClassifyResult ClassifyFunction(DCCKDL_IMAGE img)
        {
            try
            {
                // A zero width counts as no image. This exception, like any failure in the native
                // call or the conversion, is swallowed below and the caller gets null.
                if (img.Width == 0) throw new ArgumentNullException("input image is null");

                var r = ClassifyMat(Engine, img, out var result);

                return ConvertResult(result);
            }
            catch 
            {
                return null;
            }
        }
        /// <summary>
        /// 解析分类结果
        /// </summary>
        /// <param name="ptrResult"></param>
        /// <returns></returns>
        private ClassifyResult ConvertResult(IntPtr ptrResult)
        {
            // A null pointer gives an empty ClassifyResult, with a null label and score 0, and
            // nothing is freed.
            if (ptrResult == IntPtr.Zero)
                return new ClassifyResult();
            ClassifyResult result = new ClassifyResult();
            IntPtr resultPtr = ptrResult;
            try
            {
                // The code reads through two pointers. ptrResult points to a pointer to the result
                // record, whose first field points to the ANSI label; the float score sits 8 bytes
                // further on, past a 64-bit pointer.
                ptrResult = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                IntPtr clsResult = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                string name = Marshal.PtrToStringAnsi(clsResult);
                result.ClsResult = name;
                ptrResult += 8;
                float score = (float)Marshal.PtrToStructure(ptrResult, typeof(float));
                result.Score = score;
            }
            catch (Exception)
            {
                
            }
            finally
            {
                // This frees the pointer returned by ClassifyMat, kept in resultPtr because
                // ptrResult was moved. It runs even if reading failed, in which case the partly
                // filled result is returned.
                FreeClassifyResult(resultPtr);
            }

            return result;
        }

        /// <summary>
        /// Only the folder of this assembly is searched. The first of the five files found missing
        /// is thrown as a FileNotFoundException named by the file name alone.
        /// </summary>
        private void CheckLibFiles()
        {
            // 要检查的文件
            string clsMainPath = Assembly.GetAssembly(typeof(ClassifyEngine)).Location;
            clsMainPath = Path.GetDirectoryName(clsMainPath);

            // 在前面添加目录名并确保路径尾部有 '\'
            clsMainPath = clsMainPath.TrimEnd('\\') + @"\";

            // 文件存在性检查
            string[] clsMainFiles = new string[]
            {
                @"ELLEVEL-ClassifyGPU.dll",
                @"paddle_inference.dll",
                @"libxml2.dll",
                @"onnxruntime.dll",
                @"onnxruntime_providers_shared.dll"
            };

            foreach (string fileName in clsMainFiles)
            {
                if (!File.Exists(clsMainPath + fileName))
                    throw new FileNotFoundException(fileName);
            }
        }

        /// <summary>
        /// 释放非托管对象
        /// </summary>
        public void Dispose()
        {
            if (this.Engine == IntPtr.Zero)
                return;
            FreeEngine(this.Engine);
            this.Engine = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Pack 1 and the I1 bools give one byte per flag with no padding, so field order and sizes
    /// must stay identical to the native struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ClassifyParameter
    {
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_gpu;//是否使用GPU，启用GPU后gpu_mem起效
        public int _gpu_id;//使用GPU的id
        public int _gpu_mem;//初始化GPU占用显存大小
        public int _cpu_threads;//线程数，启用GPU，属性无效
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_mkldnn;//是否使用mkldnn加速库，只对CPU起效，启用GPU，属性无效
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_tensorrt;//是否使用TensorRT加速，搭配FP16精度起很好的加速效果
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_fp16;//是否使用FP16 半精度，搭配TensorRT加速
        public int _resize_short_size;//图像预处理resize尺寸
        public int _crop_size;//图像预处理crop尺寸
        [MarshalAs(UnmanagedType.I1)]
        public bool _ir_optim;//是否开启图优化

        /// <summary>
        /// Parameters follow field order, and Classify.Execute passes them positionally.
        /// </summary>
        public ClassifyParameter(bool use_gpu, int gpu_id, int gpu_mem, int cpu_threads,
            bool use_mkldnn, bool use_tensorrt, bool use_fp16, int resize_short_size, int crop_size, bool ir_optim)
        {
            this._use_gpu = use_gpu;
            this._gpu_id = gpu_id;
            this._gpu_mem = gpu_mem;
            this._cpu_threads = cpu_threads;
            this._use_mkldnn = use_mkldnn;
            this._use_tensorrt = use_tensorrt;
            this._use_fp16 = use_fp16;
            this._resize_short_size = resize_short_size;
            this._crop_size = crop_size;
            this._ir_optim = ir_optim;
        }
    }
    /// <summary>
    /// 分类结果
    /// </summary>
    [StructLayout(LayoutKind.Sequential,CharSet=CharSet.Ansi, Pack = 1)]
    public class ClassifyResult
    {
        /// <summary>
        /// Stays null when ConvertResult got no native result or could not read it.
        /// </summary>
        public string ClsResult;// 分类结果标签
        public float Score;// 分类结果分数

        /// <summary>
        /// 实例化ClassifyResult
        /// </summary>
        public ClassifyResult()
        {
        }
        /// <summary>
        /// 实例化ClassifyResult
        /// </summary>
        /// <param name="clsResult">分类结果标签</param>
        /// <param name="score">分类结果分数</param>
        public ClassifyResult(string clsResult, float score)
        {
            this.ClsResult = clsResult;
            this.Score = score;
        }

        public override string ToString()
        {
            return string.Format("ClsResult:{0}, Score:{1}", this.ClsResult, this.Score);
        }
    }
}
