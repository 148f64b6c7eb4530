/*
 * Declares the entry points of the BradadexPatInspect64 native library and wraps them in a tool
 * that owns one variation-model handle. The tool creates the model from channel parameters in its
 * constructor. It then offers training from an image set, threshold preparation from trained data
 * or from supplied reference and variation images, comparison of an input image into a result
 * mask, retrieval of the model's images, and reading and writing the model to a file. Each wrapper
 * converts managed images to BradadexImageStruct values, passes them by reference and copies them
 * back with Update. Native result codes are cast to ErrorInfoEnum and returned, and disposal
 * clears the model at most once.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.BradadexPatInspect.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace BelreTra.BradadexPatInspect
{
    /// <summary>
    /// Being internal, these declarations are reachable only within this assembly;
    /// BradadexPatInspectTool wraps each one, supplying the handle and converting images to
    /// structures.
    /// </summary>
    internal class BradadexPatInspectaApi
    {
        /// <summary>
        /// Library name without extension; DllImport resolution adds the platform suffix, such as
        /// .dll on Windows, so a file of this name must be on the native search path.
        /// </summary>
        private const string dllName = "BradadexPatInspect64";

        /// <summary>
        /// 清空VariantModel
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexClearVariationModel(ref IntPtr handle);

        /// <summary>
        /// 进行Variant处理
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="image">输入影像</param>
        /// <param name="resMask">结果影像</param>
        /// <param name="mode">一次性比较（y需要先保存在文件夹中）</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexCompareExtVariationModel(IntPtr handle, ref BradadexImageStruct image,
                                            ref BradadexImageStruct resMask, IntPtr mode);
        /// <summary>
        /// 进行Variant处理
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="image">输入影像</param>
        /// <param name="resMask">结果影像</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexCompareVariationModel(IntPtr handle, ref BradadexImageStruct image,
                                            ref BradadexImageStruct resMask);
        /// <summary>
        /// 建构variant model中的trainig数据参数
        /// </summary> 
        [DllImport(dllName)]
        public static extern int bradadexCreateVariationModel(ref IntPtr handle, ref BradadexPatInspectChannelParam_C param);
        /// <summary>
        /// 得到Threshold后的头尾图像
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="minImage">阈值化的头图像</param>
        /// <param name="maxImage">阈值化的尾图像</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexGetThreshImagesVariationModel(IntPtr handle, 
            ref BradadexImageStruct minImage, ref BradadexImageStruct maxImage);
        /// <summary>
        /// 取得参考和现在的训练图像
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="RefImage">参照图像</param>
        /// <param name="VarImage">变化图像</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexGetVariationModel(IntPtr handle, ref IntPtr RefImage, ref IntPtr VarImage);
        /// <summary>
        ///  再不训练资料的情况下由外部提供ref和variatin图像，直接产生过滤图像
        /// </summary>
        /// <param name="refImage">参照图像</param>
        /// <param name="varImage">变化图像</param>
        /// <param name="handle">唯一标识符</param>
        /// <param name="AbsThreshold">绝对阈值的数据指针 从小到大</param>
        /// <param name="AbsThresNum">绝对阈值比较的数量</param>
        /// <param name="VarThreshold">变化阈值的数据指针 从大到小</param>
        /// <param name="VarThresNum">变化阈值比较的数量</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexPrepareDirectVariationModel(ref BradadexImageStruct refImage, ref BradadexImageStruct varImage, IntPtr handle,
            ref byte AbsThreshold, int AbsThresNum, ref float VarThreshold, int VarThresNum);
        /// <summary>
        /// 准备Threshold临界值
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="AbsThreshold">硬 从小到大</param>
        /// <param name="AbsThresNum">数量</param>
        /// <param name="VarThreshold">软 从大到小</param>
        /// <param name="VarThresNum">数量</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexPrepareVariationModel(IntPtr handle,
            ref byte AbsThreshold, int AbsThresNum, ref float VarThreshold, int VarThresNum);
        /// <summary>
        /// 读取模型
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexReadVariationModel(IntPtr handle, string filePath);
        /// <summary>
        /// 进行模型训练
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="idealImgs">训练图像</param>
        /// <param name="imgNums">训练数量</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexTrainVariationModel(IntPtr handle,
            IntPtr idealImgs, int imgNums);
        /// <summary>
        /// 保存模型数据
        /// </summary>
        /// <param name="handle">唯一标识符</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>错误码上，成功（=0）</returns>
        [DllImport(dllName)]
        public static extern int bradadexWriteVariationModel(IntPtr handle, String filePath);
    }
    

    /// <summary>
    /// Owns a single native variation-model handle, created in the constructor from the channel
    /// parameters; an error from that creation is thrown with its code.
    /// </summary>
    public class BradadexPatInspectTool:IDisposable
    {
        /// <summary>
        /// Channel parameters given to the constructor, kept for the tool's lifetime.
        /// </summary>
        BradadexPatInspectChannelParam _parm;
        /// <summary>
        /// Guards Dispose(bool) so the model is cleared at most once.
        /// </summary>
        private bool _IsDisposed = false;
        /// <summary>
        /// Native variation-model handle, filled by reference at creation and set to zero on
        /// disposal.
        /// </summary>
        private IntPtr handle;

        public BradadexPatInspectTool(BradadexPatInspectChannelParam parm)
        {
            _parm = parm;
            // The private creation method fills the handle, and its error code is passed to
            // BradadexAPI.ErrorMessage.
            BradadexAPI.ErrorMessage(bradadexCreateVariationModel(parm));

        }
        /// <summary>
        /// Runs only if Dispose was not called, and clears the model the same way Dispose does.
        /// </summary>
        ~BradadexPatInspectTool()
        {
            Dispose(false);
        }

        /// <summary>
        /// 清理Variation Model
        /// </summary>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        private ErrorInfoEnum bradadexClearVariationModel()
        {
            // The handle is passed by reference so the native side can update it; Dispose(bool)
            // sets it to zero afterward whatever code is returned.
            int ret = BradadexPatInspectaApi.bradadexClearVariationModel(ref handle);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 进行Variant处理影像：输入影像
        /// </summary>
        /// <param name="image">输入影像</param>
        /// <param name="resMask">输出影像</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexCompareVariationModel(BradadexImage image,ref BradadexImage resMask)
        {
            // Both structures are copied back into their images after the call whatever the
            // result, so any change the native side makes to either structure reaches the managed
            // objects.
            BradadexImageStruct imageS = image.GetImageStruct();
            BradadexImageStruct resMaskS = resMask.GetImageStruct();
            int ret = BradadexPatInspectaApi.bradadexCompareVariationModel(handle, ref imageS, ref resMaskS);
            image.Update(imageS);
            resMask.Update(resMaskS);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 进行Variant处理影像：输入影像
        /// </summary>
        /// <param name="image">输入影像</param>
        /// <param name="resMask">输出影像</param>
        /// <param name="mode">Params.BradadexPatInspect.Params.ECompareExtVariationModel</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexCompareExtVariationModel(BradadexImage image, ref BradadexImage resMask,ECompareExtVariationModel mode)
        {
            // The mode's enum name is passed as an ANSI string in unmanaged memory; it is freed
            // right after the call, so the native side can use it only during the call.
            IntPtr iptr = Marshal.StringToHGlobalAnsi(mode.ToString());
            BradadexImageStruct imageS = image.GetImageStruct();
            BradadexImageStruct resMaskS = resMask.GetImageStruct();
            int ret = BradadexPatInspectaApi.bradadexCompareExtVariationModel(handle, ref imageS, ref resMaskS, iptr);
            Marshal.FreeHGlobal(iptr);
            image.Update(imageS);
            resMask.Update(resMaskS);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 建构variant model中的trainig数据参数
        /// </summary>
        /// <param name="param">Params.BradadexPatInspect.Params.BradadexPatInspectChannelParam</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        private ErrorInfoEnum bradadexCreateVariationModel(BradadexPatInspectChannelParam param)
        {
            // Converts the managed parameters into the native layout: the image size is copied,
            // and the mode's enum name goes into a fixed 256-character array.
            BradadexPatInspectChannelParam_C parmC = new BradadexPatInspectChannelParam_C();
            parmC.imgWidth = param.imgWidth;
            parmC.imgHeight = param.imgHeight;
            char[] c = new char[256];
            char[] str = param.mode.ToString().ToArray();
            // Names shorter than 256 characters leave the remaining elements at '\0', which ends
            // the text; a name of 256 or more characters is cut to its first 256. Example: a
            // 9-character name fills elements 0 to 8 and leaves 247 zeros.
            if(str.Count() < 256)
            {
                for(int i=0;i< str.Count();i++)
                {
                    c[i] = str[i];
                }

            }
            else
            {
                for(int i=0;i<256;i++)
                {
                    c[i] = str[i];
                }
            }
            parmC.mode = c;
            int ret = BradadexPatInspectaApi.bradadexCreateVariationModel(ref handle, ref parmC);
            if(ret == 0)
            {
                _IsDisposed = false;
            }
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 得到Threshold后的头尾图像
        /// </summary>
        /// <param name="minImage">阈值化的头尾图像</param>
        /// <param name="maxImage">阈值化的尾图像</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexGetThreshImagesVariationModel(ref BradadexImage minImage,ref BradadexImage maxImage)
        {
            BradadexImageStruct minImageS = minImage.GetImageStruct();
            BradadexImageStruct maxImageS = maxImage.GetImageStruct();
            int ret = BradadexPatInspectaApi.bradadexGetThreshImagesVariationModel(handle, ref minImageS, ref maxImageS);
            // Images are updated only on success, so a failed call leaves both images as they
            // were.
            if (ret == 0)
            {
                minImage.Update(minImageS);
                maxImage.Update(maxImageS);
                // After Update the images carry native buffers, and isDispose is set so that BradadexImage
                // handles their release.
                minImage.isDispose = true;
                maxImage.isDispose = true;
            }
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }
        /// <summary>
        /// 取得参考和现在的训练图像
        /// </summary>
        /// <param name="minImage">参照图像</param>
        /// <param name="maxImage">变化图像</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexGetVariationModel(ref BradadexImage minImage, ref BradadexImage maxImage)
        {
            IntPtr IminImage = IntPtr.Zero;
            IntPtr ImaxImage = IntPtr.Zero;
            // The native call returns pointers to its own image structures rather than filling the
            // caller's; they are copied into managed structures before the images are updated.
            int ret = BradadexPatInspectaApi.bradadexGetVariationModel(handle, ref IminImage, ref ImaxImage);
            if (ret == 0)
            {
                BradadexImageStruct minImageS = MarshalTool.MarshalPtrToStruct<BradadexImageStruct>(IminImage);
                BradadexImageStruct maxImageS = MarshalTool.MarshalPtrToStruct<BradadexImageStruct>(ImaxImage);
                minImage.Update(minImageS);
                maxImage.Update(maxImageS);
                // Marked the same way as in bradadexGetThreshImagesVariationModel.
                minImage.isDispose = true;
                maxImage.isDispose = true;
            }
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 再不训练资料的情况下由外部提供ref和variatin图像，直接产生过滤图像
        /// </summary>
        /// <param name="refImage">参照图像</param>
        /// <param name="varImage">变化图像</param>
        /// <param name="AbsThreshold">絕對閾值的資料指針 從小到大</param>
        /// <param name="AbsThresNum">絕對閾值比較的數量</param>
        /// <param name="VarThreshold">變化閾值的資料指針 從大到小</param>
        /// <param name="VarThresNum">變化閾值比較的數量</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexPrepareDirectVariationModel(BradadexImage refImage,ref BradadexImage varImage,
            byte[] AbsThreshold,int AbsThresNum,float[] VarThreshold,int VarThresNum)
        {
            BradadexImageStruct refImageS = refImage.GetImageStruct();
            BradadexImageStruct varImageS = varImage.GetImageStruct();
            // Passing the first element by reference hands the native code the start of each
            // array. The counts are taken as given, so each must not exceed its array's length,
            // and an empty array throws IndexOutOfRangeException before the call.
            int ret = BradadexPatInspectaApi.bradadexPrepareDirectVariationModel(ref refImageS, ref varImageS, handle, 
                ref AbsThreshold[0], AbsThresNum, 
                ref VarThreshold[0], VarThresNum);
            // Both images are updated after the call regardless of the result.
            refImage.Update(refImageS);
            varImage.Update(varImageS);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// 準備Threshold臨界值
        /// </summary>
        /// <param name="AbsThreshold">硬 從小到大</param>
        /// <param name="VarThreshold">軟 從大到小</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexPrepareVariationModel(byte[] AbsThreshold,float[] VarThreshold)
        {
            // Both arrays must be non-empty; otherwise the native call is skipped and
            // BRADADEX_ERR_CONFIG_CONTROL_VALUE is returned. Unlike the direct variant, the counts
            // come from the array lengths: for example, 3 absolute and 2 variation thresholds are
            // passed with counts 3 and 2.
            if(AbsThreshold.Count() != 0 && VarThreshold.Count() != 0)
            { 
                int ret = BradadexPatInspectaApi.bradadexPrepareVariationModel(handle,
                ref AbsThreshold[0], AbsThreshold.Count(),
                ref VarThreshold[0], VarThreshold.Count());
                ErrorInfoEnum err = (ErrorInfoEnum)ret;
                return err;
            }
            return ErrorInfoEnum.BRADADEX_ERR_CONFIG_CONTROL_VALUE;

            
        }

        /// <summary>
        /// 读取模型
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexReadVariationModel(string filePath)
        {
            // Loads the stored model into the handle created by the constructor; no new handle is
            // made here.
            int ret = BradadexPatInspectaApi.bradadexReadVariationModel(handle, filePath);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }
        /// <summary>
        /// 进行模型训练
        /// </summary>
        /// <param name="idealImgs">训练图像</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexTrainVariationModel(BradadexImage[] idealImgs)
        {
            // An empty image set returns BRADADEX_ERR_CONFIG_CONTROL_VALUE without calling the
            // native library.
            if(idealImgs.Count() != 0)
            {
                BradadexImageStruct[] imgs = new BradadexImageStruct[idealImgs.Count()];

                for (int i = 0; i < idealImgs.Count(); i++)
                {
                    
                    imgs[i] = idealImgs[i].GetImageStruct();
                }

                // The structure array is marshalled to unmanaged memory and passed to the native
                // call together with the image count.
                IntPtr srcPtr = MarshalTool.MarshalStructArrayToPtr<BradadexImageStruct>(imgs,imgs.Count());
                int ret = BradadexPatInspectaApi.bradadexTrainVariationModel(handle, srcPtr, idealImgs.Count());
                ErrorInfoEnum err = (ErrorInfoEnum)ret;
                return err;
            }
            return ErrorInfoEnum.BRADADEX_ERR_CONFIG_CONTROL_VALUE;
           
        }
        /// <summary>
        /// 保存模型数据
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>MVP错误码集合 0-表示成功，其余值请参阅错误码</returns>
        public ErrorInfoEnum bradadexWriteVariationModel(string filePath)
        {
            int ret = BradadexPatInspectaApi.bradadexWriteVariationModel(handle, filePath);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public void Dispose()
        {
            // Dispose(true) and the finalizer's Dispose(false) take the same path;
            // SuppressFinalize then stops the finalizer from running it again.
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool bDisposeStatus)
        {
            // The flag is set even if clearing fails, so clearing is attempted at most once; the
            // disposing argument is not consulted.
            if (!_IsDisposed)
            {
                if (handle != IntPtr.Zero)
                {
                    bradadexClearVariationModel();
                    // The handle is zeroed after clearing, so later calls pass a zero handle
                    // instead of the cleared one.
                    handle = IntPtr.Zero;
                }

                _IsDisposed = true;
            }
        }
    }
}
