/*
 * Calls the native ELLEVEL-Classify.dll to build a classifier from a model file and run it on raw
 * image buffers. Before Initialize returns the engine handle, the constructor checks CPU support,
 * then that the DLL and its dependencies sit next to this assembly, then the model file.
 * ClassifyFunction passes a DCCKDL_IMAGE to ClassifyMat and converts the native result into a
 * managed ClassifyResult. It hands the native block back to FreeClassifyResult whenever the block
 * is non-null. ClassifyParameter is marshalled by value into Initialize, so its field order and
 * byte packing are part of the native contract.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ELLEVEL
{
    /// <summary>
    /// Wraps one native classification engine handle. Every call goes through
    /// ELLEVEL-Classify.dll, and the handle is valid only until Dispose.
    /// </summary>
    public class ClassifyEngine : IDisposable
    {
        /// <summary>
        /// Native handle returned by Initialize and freed by Dispose.
        /// </summary>
        private IntPtr Engine;

        [DllImport("ELLEVEL-Classify.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr Initialize(string modelpath, ClassifyParameter parameter);

        [DllImport("ELLEVEL-Classify.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ClassifyMat(IntPtr engine, DCCKDL_IMAGE img, out IntPtr result);

        [DllImport("ELLEVEL-Classify.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeEngine(IntPtr enginePtr);

        [DllImport("ELLEVEL-Classify.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeClassifyResult(IntPtr intPtr);

        [DllImport("ELLEVEL-Classify.dll", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int IsCPUSupport();

        /// <param name="modelPath">模型文件位置</param>
        public ClassifyEngine(string modelPath, ClassifyParameter parameter)
        {
            // Checks run in this order, so an unsupported CPU is reported before missing files.
            // Each failure throws, and no handle is created.
            if (IsCPUSupport() <= 0)
                throw new NotSupportedException("CPU不支持,芯片型号为:" + Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER"));

            CheckLibFiles();

            if (!File.Exists(modelPath))
                throw new FileNotFoundException("模型文件为空！");

            Engine = Initialize(modelPath, parameter);
        }

        public ClassifyResult ClassifyFunction(DCCKDL_IMAGE img)
        {
            try
            {
                // A zero width counts as no image. The throw is caught below, so the caller gets
                // null, as it does for any exception in this method.
                if (img.Width == 0)
                {
                    throw new ArgumentNullException("加载图片信息失败!");
                }
                int hr = ClassifyMat(Engine,img, out IntPtr Result);
                return ConvertResult(Result);
            }
            catch
            {
                return null;
            }
        }

        private ClassifyResult ConvertResult(IntPtr ptrResult)
        {
            // A null native result gives an empty ClassifyResult, with ClsResult null and Score 0,
            // which Classify shows as a yellow label.
            if (ptrResult == IntPtr.Zero)
                return new ClassifyResult();

            ClassifyResult result = new ClassifyResult();
            IntPtr c = ptrResult;//保存头指针
            try
            {
                // The native block holds a pointer to a record whose first field points to an ANSI
                // class-name string. The float score lies 8 bytes further on, the size of a
                // pointer in a 64-bit process.
                IntPtr ptrResultClassResult = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                ptrResult = ptrResultClassResult;
                IntPtr ptrResultClsResult = (IntPtr)Marshal.PtrToStructure(ptrResult, typeof(IntPtr));
                string t = Marshal.PtrToStringAnsi(ptrResultClsResult);
                result.ClsResult = t;
                ptrResult += 8;//偏移8位
                float ptrResultScore = (float)Marshal.PtrToStructure(ptrResult, typeof(float));
                result.Score = ptrResultScore;
            }
            catch (Exception)
            {
            }
            finally
            {
                // The saved head pointer c is freed, not the advanced one. This runs even when
                // reading fails, and the caller then gets whatever fields were filled.
                FreeClassifyResult(c);//只传指针,留给C++代码释放内存
            }
            return result;
        }

        /// <summary>
        /// 判断DLL,以及第三方库是否存在
        /// </summary>
        private void CheckLibFiles()
        {
            //检查本地类型的路径
            string localType = typeof(ClassifyEngine).Assembly.Location;
            // The directory is given exactly one trailing backslash so file names can be appended
            // directly.
            localType = Path.GetDirectoryName(localType);
            localType = localType.TrimEnd('\\') + "\\";
            string[] ys = new string[] {
                "ELLEVEL-Classify.dll",
                "mkl_core.dll",
                "mkl_intel_thread.dll",
                "mklml.dll",
                "Qt5Gui.dll"
            };
            foreach (string dlldepend in ys)
            {
                // Only existence is checked, and the first missing file throws with just its name.
                if (!File.Exists(localType + dlldepend))
                    throw new FileNotFoundException(dlldepend);
            }
        }

        public void Dispose()
        {
            // Releases the handle created by Initialize; a second call does nothing.
            if (Engine == IntPtr.Zero)
                return;
            FreeEngine(Engine);
            Engine = IntPtr.Zero;
        }
    }

    /// <summary>
    /// 引擎构建参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ClassifyParameter
    {
        /// <summary>
        /// Pack 1 with one-byte bools leaves no padding between fields, so this layout must match
        /// the native struct byte for byte.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_gpu;
        public int _gpu_id;
        public int _gpu_mem;
        public int _cpu_threads; //线程数
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_mkldnn;
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_tensorrt;
        [MarshalAs(UnmanagedType.I1)]
        public bool _use_fp16; // 精度 - Bool
        public int _resize_short_size;
        public int _crop_size;
        [MarshalAs(UnmanagedType.I1)]
        public bool _ir_optim;

        public ClassifyParameter(bool use_gpu, int gpu_id, int gpu_mem, int cpu_threads, bool use_mkldnn, bool use_tensorrt, bool use_fp16, int resize_short_size, int crop_size, bool ir_optim)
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
    /// Filled field by field in ConvertResult rather than marshalled as a whole. ToString gives,
    /// for example, "ClsResult:OK,Score:0.95".
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class ClassifyResult
    {
        public string ClsResult;
        public float Score;
        public ClassifyResult()
        {
        }

        public ClassifyResult(string clsResult, float score)
        {
            ClsResult = clsResult;
            Score = score;
        }

        public override string ToString() => $"ClsResult:{ClsResult},Score:{Score}";
    }
}
