/*
 * Wraps a native smart prediction library in a managed class. The constructor creates a native
 * handle sized for a width, height and channel count. bradadexSmartPredictReadModel loads a model,
 * bradadexSmartPredictSetConfig attaches it, and bradadexSmartPredictProcess or
 * bradadexSmartPredictExtractFeature then run on images. If an image is larger than the stored
 * size in any dimension, those two methods first recreate the handle, reread the model from the
 * remembered path and carry the previous configuration across. Native results are copied into
 * managed Ex types, other members read labels, colours, version, device and model info or parse
 * the JSON result text with Json.NET, and Dispose and the finalizer share one release path guarded
 * by _IsDisposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using Newtonsoft.Json;
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.ToolInterface;
using BelreTra.ToolInterface.Params;
using BelreTra.SmartPredict.Params;
using BelreTra;
using Newtonsoft.Json.Linq;

namespace BelreTra.SmartPredict
{
    /// <summary>
    /// SmartPredictTool
    /// </summary>
    public class SmartPredictTool : IDisposable
    {
        /// <summary>
        /// Path of the last model that bradadexSmartPredictReadModel read successfully. The handle
        /// rebuild in processing and feature extraction rereads the model from this path, so a
        /// model must have been read before an image larger than the stored size arrives.
        /// </summary>
        private string tempModelPath;
        #region 公共变量
        /// <summary>
        /// SmartPredict 句柄
        /// </summary>
        private IntPtr smartPredictHandle = IntPtr.Zero;
        /// <summary>
        /// 智能模型句柄
        /// </summary>
        private IntPtr modelHandle = IntPtr.Zero;
        /// <summary>
        /// 位图
        /// </summary>
        private IntPtr bitPtr = IntPtr.Zero;
        /// <summary>
        /// 图像句柄
        /// </summary>
        private IntPtr imgPtr = IntPtr.Zero;
        /// <summary>
        /// 控制是否重复释放
        /// </summary>
        private bool _IsDisposed = false;

        /// <summary>
        /// 初始化配置宽高通道
        /// </summary>
        private int _Width;
        /// <summary>
        /// Together with _Width, this is the size the current native handle was created for. It is
        /// set in the constructor, replaced by the image's own width, height and channel after each
        /// rebuild, and compared against every image passed to processing or feature extraction.
        /// </summary>
        private int _Height;
        private int _Channel;
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Release runs through the shared path. Suppressing finalization afterwards stops the
            // finalizer from calling it again, and once a handle has been released _IsDisposed
            // also turns any later call into a no-op.
            bradadexSmartPredictRelease();
            GC.SuppressFinalize(this);
        }

        ~SmartPredictTool()
        {
            // Runs only if Dispose was never called. It takes the same release path, which frees
            // imgPtr and the native handle.
            bradadexSmartPredictRelease();
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="width">工具需支持图像宽度</param>
        /// <param name="height">工具需支持图像高度</param>
        /// <param name="channel">工具需支持的图像通道</param>
        public SmartPredictTool(int width = 0, int height = 0, int channel = 1)
        {
            // The throwaway deserialization in bradadexJsonInit runs on its own thread, so the
            // constructor does not wait for it. Because it is a background thread, it does not
            // keep the process alive.
            Thread initThread = new Thread(new ThreadStart(bradadexJsonInit));//开线程初始化Json反序列化
            initThread.IsBackground = true;
            initThread.Name = "后台线程_初始化Json反序列化";
            initThread.Start();
            BradadexSmartPredictChannelParam param = new BradadexSmartPredictChannelParam();
            // If either width or height is 0, all three values, channel included, come from
            // BradadexInitHandle's defaults.
            if (width == 0 || height == 0)
            {
                param.width = BradadexInitHandle.Width;
                param.height = BradadexInitHandle.Height;
                param.channel = BradadexInitHandle.Channel;
            }
            else
            {
                param.width = width;
                param.height = height;
                param.channel = channel;
            }
            // The rebuild check in processing compares against these three fields, so they must
            // hold the exact size the native handle is created with below.
            _Width = param.width;
            _Height = param.height;
            _Channel = param.channel;
            // Create takes the handle by reference and fills it in. On failure the error is
            // reported through BradadexAPI.ErrorMessage and the constructor returns. If the handle
            // is still zero, later calls that test it return BRADADEX_SYS_ENOMEM.
            int ret = SmartPredictApi.bradadexSmartPredictCreate(ref smartPredictHandle, param);
            // _IsDisposed is cleared so the release path will act on this handle.
            if (ret == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                _IsDisposed = false;
            }
            else
            {
                BradadexAPI.ErrorMessage(ret);
                return;
            }
        }

        #endregion region

        #region 资源生成与销毁
        /// <summary>
        /// 初始化模块或更新模块配置参数
        /// </summary>
        /// <param name="param">配置参数</param>
        /// <returns>错误码</returns>
        private ErrorInfoEnum bradadexSmartPredictCreate(BradadexSmartPredictChannelParam param)
        {
            // The handle reference is cleared so the native create writes a fresh handle into it.
            // The returned int is cast straight to ErrorInfoEnum.
            this.smartPredictHandle = IntPtr.Zero;
            int ret = SmartPredictApi.bradadexSmartPredictCreate(ref smartPredictHandle, param);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 获取配置参数
        /// </summary>
        /// <param name="param">配置参数</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum bradadexSmartPredictGetConfig(out BradadexSmartPredictConfigParam param)
        {
            // A zero handle means creation failed or the handle was already released. In that case
            // param is a default struct and BRADADEX_SYS_ENOMEM is returned without calling native
            // code.
            if (smartPredictHandle == IntPtr.Zero)
            {
                param = new BradadexSmartPredictConfigParam();
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            int ret = SmartPredictApi.bradadexSmartPredictGetConfig(smartPredictHandle, out param);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 设置配置参数
        /// </summary>
        /// <param name="param">配置参数</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum bradadexSmartPredictSetConfig(BradadexSmartPredictConfigParam param)
        {
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            // A missing model only prints a message. The call still goes ahead with a zero
            // pSmartModel, and the native side decides whether to accept it.
            if (modelHandle == IntPtr.Zero)
            {
                Console.WriteLine("模型数据错误！");
            }
            // Any pSmartModel the caller set is overwritten with the handle filled by
            // bradadexSmartPredictReadModel, so the model must be read before configuring.
            param.pSmartModel = modelHandle;
            int ret = SmartPredictApi.bradadexSmartPredictSetConfig(smartPredictHandle, ref param);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 多模型推型处理
        /// </summary>
        /// <param name="paramEx">处理参数</param>
        /// <param name="result">处理结果</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum bradadexSmartPredictProcess(BradadexSmartPredictProcessParamEx paramEx, out BradadexSmartPredictProcessResultEx result)
        {
            // result starts as a default struct, so on every early return or native failure the
            // caller receives empty fields rather than partial data.
            result = new BradadexSmartPredictProcessResultEx();

            if (paramEx.img == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }

            int ret;
            // Rebuild when the image exceeds the stored size in any one dimension. With a handle
            // made for 640x480x1, a 1280x960x1 image triggers it, and so does a 320x240x3 image
            // because 1 < 3. The new handle then takes the image's size, 320x240x3, so width and
            // height shrink while the channel count grows.
            if (this._Width < paramEx.img.Width || this._Height < paramEx.img.Height || this._Channel < paramEx.img.Channel)
            {
                BradadexSmartPredictConfigParam paramEx_Config;
                // The current configuration is saved before the handle is swapped. A freshly
                // created handle starts from its own configuration, and the tuning values below
                // are copied over from this saved copy.
                ret = SmartPredictApi.bradadexSmartPredictGetConfig(smartPredictHandle, out paramEx_Config);//获取config
                if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)ret;
                }
                // The old handle is kept in tempHand and released only after the new handle is
                // created and configured. The field is zeroed so that create writes the new handle
                // into it.
                IntPtr tempHand = this.smartPredictHandle;//先释放
                smartPredictHandle = IntPtr.Zero;
                BradadexSmartPredictChannelParam createParamEx = new BradadexSmartPredictChannelParam
                {
                    width = paramEx.img.Width,
                    height = paramEx.img.Height,
                    channel = paramEx.img.Channel
                };
                ret = SmartPredictApi.bradadexSmartPredictCreate(ref smartPredictHandle, createParamEx);//create
                if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)ret;
                }
                //重新读取模型resd
                ret = SmartPredictApi.bradadexSmartPredictReadModel(ref modelHandle, this.tempModelPath);
                // ReadModel returns a positive value on success, and that value is stored below as
                // modelLen. Zero or a negative value is passed back as the error code.
                if (ret <= 0)
                {
                    return (ErrorInfoEnum)ret;
                }
                //重新获取config
                BradadexSmartPredictConfigParam paramEx_Config2;
                // The new handle's own configuration is the base. The model pointer, the model
                // length and the tuning values from the old handle's saved configuration are
                // written over it.
                SmartPredictApi.bradadexSmartPredictGetConfig(smartPredictHandle, out paramEx_Config2);
                paramEx_Config2.pSmartModel = modelHandle; //把model的pData指针放到 BradadexSmartPredictConfigParam的pSmartModel里面
                paramEx_Config2.maxObject = paramEx_Config.maxObject;
                paramEx_Config2.acceptThreshold = paramEx_Config.acceptThreshold;
                // modelLen comes from the positive ReadModel return above, not from the saved
                // configuration.
                paramEx_Config2.modelLen = ret;
                //重新获取参数
                paramEx_Config2.nmsThresholdPercent = paramEx_Config.nmsThresholdPercent;
                paramEx_Config2.xSlidStep = paramEx_Config.xSlidStep;
                paramEx_Config2.xSlidOverlapPercent = paramEx_Config.xSlidOverlapPercent;
                paramEx_Config2.ySlidStep = paramEx_Config.ySlidStep;
                paramEx_Config2.ySlidOverlapPercent = paramEx_Config.ySlidOverlapPercent;
                paramEx_Config2.deviceId = paramEx_Config.deviceId;
                paramEx_Config2.sortMode = paramEx_Config.sortMode;
                //setconfig
                ret = SmartPredictApi.bradadexSmartPredictSetConfig(smartPredictHandle, ref paramEx_Config2);

                if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)ret;
                }
                //释放之前资源
                SmartPredictApi.bradadexSmartPredictRelease(ref tempHand);
                bradadexSmartPredictFreeModel();
                // The stored size is updated last, so any early return above leaves _Width,
                // _Height and _Channel at their old values.
                this._Width = paramEx.img.Width;
                this._Height = paramEx.img.Height;
                this._Channel = paramEx.img.Channel;
                // _IsDisposed is cleared so the release path will free the new handle.
                this._IsDisposed = false;
            }

            BradadexSmartPredictProcessParam param = new BradadexSmartPredictProcessParam();
            //检测输入图像参数
            Common.Params.BradadexImageStruct emptyImageStruct = new Common.Params.BradadexImageStruct();     //空结构体
            // The empty struct is only a starting value. It is replaced by the converted domain
            // image a few lines below.
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref emptyImageStruct);
            Common.Params.BradadexImageStruct origImageStruct = paramEx.img.GetImageStruct();
            if (paramEx.img.domianImg.channel == 0)   //channel==0必然会导致mvpGetDomainImage的输出不正确
                ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref paramEx.img.domianImg);
            // The native image is converted into domianImg through bradadexGetDomainImage with
            // arguments 4 and 0, and that converted image, not the original, is what gets
            // marshalled.
            ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref origImageStruct, ref paramEx.img.domianImg, 4, 0);
            emptyImageStruct = paramEx.img.domianImg;
            // imgPtr holds the image marshalled by the previous call. It is freed here and
            // replaced, and unlike the ROI, mask and graph pointers it outlives this method's
            // return. The last one is freed in bradadexSmartPredictRelease.
            if (imgPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(imgPtr);
            }
            imgPtr = MarshalTool.MarshalStructureToPtr(emptyImageStruct);
            param.img = imgPtr;
            //检测输入参数
            IntPtr roiPtr = IntPtr.Zero;
            IntPtr maskPtr = IntPtr.Zero;
            // A ROI is passed only for 1 to 64 rectangles. A count of 0 or above 64 leaves maskRoi
            // as IntPtr.Zero, so the native call sees no ROI at all.
            if (paramEx.maskRoi.roi.num > 0 && paramEx.maskRoi.roi.num <65)
            {
                BradadexMaskRoi maskRoi = new BradadexMaskRoi();
                // The rectangle array always has 64 slots regardless of num. For example, num 3
                // fills slots 0 to 2 and leaves the rest default.
                maskRoi.maskRoi.rect = new BradadexRect2D32s[64];
                maskRoi.maskRoi.num = paramEx.maskRoi.roi.num;
                for (int i = 0; i < paramEx.maskRoi.roi.num; i++)
                {
                    if (i < 64)
                    {
                        maskRoi.maskRoi.rect[i] = paramEx.maskRoi.roi.rect[i];
                    }
                }
                // The mask is attached only when it has a width, a height or pixel data; otherwise
                // maskRoi.mask stays zero.
                if (paramEx.maskRoi.mask.width > 0 || paramEx.maskRoi.mask.height > 0 || paramEx.maskRoi.mask.imageData != IntPtr.Zero)
                {
                    paramEx.maskRoi.mask.reserved = new int[28];
                    maskPtr = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
                    maskRoi.mask = maskPtr;
                }
                roiPtr = MarshalTool.MarshalStructureToPtr(maskRoi);
                param.maskRoi = roiPtr;
            }
            param.maskRoi = roiPtr;
            // The pointer array always has 64 slots. Each graph in paramEx.pGraph is marshalled
            // into its own slot, so paramEx.pGraph may hold at most 64 entries, and unused slots
            // stay IntPtr.Zero.
            param.pGraph = new IntPtr[64];
            if (paramEx.pGraph != null)
            {
                for (int i = 0; i < paramEx.pGraph.Length; i++)
                {
                    param.pGraph[i] = MarshalTool.MarshalStructureToPtr(paramEx.pGraph[i]);
                }
            }
            BradadexSmartPredictProcessResult resile;
            // When the size check above fired, smartPredictHandle here is the rebuilt handle.
            ret = SmartPredictApi.bradadexSmartPredictProcess(smartPredictHandle, ref param, out resile);
            //处理返回值
            if (ret == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                result.numObject = resile.numObject;
                result.pIndexImg = new BradadexImage();
                // A zero index image pointer leaves result.pIndexImg as a new, empty
                // BradadexImage.
                if (resile.pIndexImg != IntPtr.Zero)
                {
                    BradadexImageStruct outImgStruct = (BradadexImageStruct)Marshal.PtrToStructure(resile.pIndexImg, typeof(BradadexImageStruct));
                    result.pIndexImg.Update(outImgStruct);
                    result.pIndexImg.isDispose = true;
                }
                // Reads numObject property structures starting at pObjProp into a managed list.
                List<BradadexSmartPredictObjProperty> tempList = MarshalTool.MarshalPtrToStructArray<BradadexSmartPredictObjProperty>(resile.pObjProp, resile.numObject);
                result.ObjPropertyS = tempList;
                result.resultType = resile.resultType;
            }
            //解码过程中产生的资源需要手动释放
            if (paramEx.pGraph != null)
            {
                // The graph, ROI and mask pointers are freed after the call whether it succeeded
                // or failed. Only imgPtr is kept.
                for (int i = 0; i < paramEx.pGraph.Length; i++)
                {
                    Marshal.FreeHGlobal(param.pGraph[i]);
                }
            }
            if (roiPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(roiPtr);
            }
            if (maskPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(maskPtr);
            }

            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 提取工件特征
        /// </summary>
        /// <param name="param">输入参数</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmartPredictExtractFeature(ref BradadexSmartPredictExtractFeatureParamEx param)
        {

            int ret = 0;
            // Same handle rebuild as in bradadexSmartPredictProcess: the handle is recreated when the
            // image is larger than the stored width, height or channel.
            if (this._Width < param.img.Width || this._Height < param.img.Height || this._Channel < param.img.Channel)
            {
                //获取config
                BradadexSmartPredictConfigParam paramEx_Config;
                ret = SmartPredictApi.bradadexSmartPredictGetConfig(smartPredictHandle, out paramEx_Config);//获取config
                if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)ret;
                }
                IntPtr tempHand = this.smartPredictHandle;//先释放
                smartPredictHandle = IntPtr.Zero;
                BradadexSmartPredictChannelParam createParamEx = new BradadexSmartPredictChannelParam
                {
                    width = param.img.Width,
                    height = param.img.Height,
                    channel = param.img.Channel
                };
                ret = SmartPredictApi.bradadexSmartPredictCreate(ref smartPredictHandle, createParamEx);//create
                if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)ret;
                }
                //重新读取模型resd
                ret = SmartPredictApi.bradadexSmartPredictReadModel(ref modelHandle, this.tempModelPath);
                if (ret <= 0)
                {
                    return (ErrorInfoEnum)ret;
                }
                //重新获取config
                BradadexSmartPredictConfigParam paramEx_Config2;
                // As in processing, the saved configuration, the model length and the tuning
                // values are carried to the new handle. The old handle is released only after the
                // new one has accepted them.
                SmartPredictApi.bradadexSmartPredictGetConfig(smartPredictHandle, out paramEx_Config2);
                paramEx_Config2.pSmartModel = modelHandle; //把model的pData指针放到 BradadexSmartPredictConfigParam的pSmartModel里面
                paramEx_Config2.maxObject = paramEx_Config.maxObject;
                paramEx_Config2.acceptThreshold = paramEx_Config.acceptThreshold;
                paramEx_Config2.modelLen = ret;
                //重新获取参数
                paramEx_Config2.nmsThresholdPercent = paramEx_Config.nmsThresholdPercent;
                paramEx_Config2.xSlidStep = paramEx_Config.xSlidStep;
                paramEx_Config2.xSlidOverlapPercent = paramEx_Config.xSlidOverlapPercent;
                paramEx_Config2.ySlidStep = paramEx_Config.ySlidStep;
                paramEx_Config2.ySlidOverlapPercent = paramEx_Config.ySlidOverlapPercent;
                paramEx_Config2.deviceId = paramEx_Config.deviceId;
                paramEx_Config2.sortMode = paramEx_Config.sortMode;
                //setconfig
                ret = SmartPredictApi.bradadexSmartPredictSetConfig(smartPredictHandle, ref paramEx_Config2);

                if (ret != (int)ErrorInfoEnum.BRADADEX_SYS_OK)
                {
                    return (ErrorInfoEnum)ret;
                }
                //释放之前资源
                SmartPredictApi.bradadexSmartPredictRelease(ref tempHand);
                bradadexSmartPredictFreeModel();
                this._Width = param.img.Width;
                this._Height = param.img.Height;
                this._Channel = param.img.Channel;
                this._IsDisposed = false;
            }

            BradadexSmartPredictExtractFeatureParam paramEx = new BradadexSmartPredictExtractFeatureParam();
            //检测输入图像参数
            Common.Params.BradadexImageStruct emptyImageStruct = new Common.Params.BradadexImageStruct();     //空结构体
            ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref emptyImageStruct);
            Common.Params.BradadexImageStruct origImageStruct = param.img.GetImageStruct();
            // -1 is only a starting value; bradadexJudgeImageInfo writes the real verdict into it.
            int ret1 = -1;
            // ret1 == 1 means the image is passed through as is; ret1 == 0 means it is first
            // converted through bradadexGetDomainImage. Any other value leaves the empty image created
            // above.
            ToolInterface.ToolInterfaceApi.bradadexJudgeImageInfo(ref origImageStruct, out ret1, 0, 4, 0);

            if (1 == ret1)
            {
                emptyImageStruct = param.img.GetImageStruct();
            }
            else if (0 == ret1)
            {
                if (0 == param.img.domianImg.channel)   //channel==0必然会导致mvpGetDomainImage的输出不正确
                    ToolInterface.ToolInterfaceApi.bradadexCreateEmptyImage(ref param.img.domianImg);
                ToolInterface.ToolInterfaceApi.bradadexGetDomainImage(ref origImageStruct, ref param.img.domianImg, 4, 0);
                emptyImageStruct = param.img.domianImg;
            }
            // Whichever image was chosen is marshalled to a new unmanaged block, which is freed
            // right after the native call.
            paramEx.img = MarshalTool.MarshalStructureToPtr(emptyImageStruct);

            paramEx.featureKey = param.featureKey;
            // featureVal is a 256-byte buffer and reserve a 30-int array, both filled before the
            // call. The text is encoded with Encoding.Default, so its byte count depends on the
            // system code page, and the encoded text must fit in 256 bytes. For example, "abc"
            // takes 3 bytes, and the bytes after it stay 0.
            paramEx.featureVal = new byte[256];
            paramEx.reserve = new int[30];
            byte[] feaVal = Encoding.Default.GetBytes(param.featureVal);
            for (int i = 0; i < feaVal.Length; i++)
            {
                paramEx.featureVal[i] = feaVal[i];
            }
            // param.reserve receives the same 30-int array object that is sent to the native call.
            param.reserve = paramEx.reserve;
            ret = SmartPredictApi.bradadexSmartPredictExtractFeature(smartPredictHandle, ref paramEx);

            Marshal.FreeHGlobal(paramEx.img);

            return (ErrorInfoEnum)ret;
        }
        #endregion

        #region 辅助处理接口
        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="version">版本信息</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum bradadexSmartPredictGetVersion(out string version)
        {
            IntPtr ptr = IntPtr.Zero;
            // The native call hands back a pointer to a zero-terminated byte string. Bytes are
            // read one at a time up to the terminator and decoded as UTF-8, so the bytes 0x31 0x2E
            // 0x30 0x00 give "1.0".
            int ret = SmartPredictApi.bradadexSmartPredictGetVersion(ref ptr);
            int i = 0;
            List<byte> list = new List<byte>();
            while (true)
            {
                byte bt = Marshal.ReadByte(ptr, i);
                if (bt != 0)
                {
                    list.Add(bt);
                    i++;
                }
                else
                {
                    break;
                }
            }
            version = Encoding.UTF8.GetString(list.ToArray(), 0, list.Count());

            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 释放SmartPredict 句柄
        /// </summary>
        /// <returns>错误码</returns>
        private ErrorInfoEnum bradadexSmartPredictRelease()
        {
            int ret = 0;
            // After a handle has been released, _IsDisposed makes later calls return 0 without
            // touching native code. With a zero handle the method returns BRADADEX_SYS_ENOMEM and
            // leaves the flag false. The model handle is freed separately through
            // bradadexSmartPredictFreeModel.
            if (!_IsDisposed)
            {
                if (smartPredictHandle != IntPtr.Zero)
                {
                    // The image marshalled by the last processing call is freed before the handle
                    // it was passed to is released.
                    if (imgPtr != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(imgPtr);
                        imgPtr = IntPtr.Zero;
                    }
                   
                    ret = SmartPredictApi.bradadexSmartPredictRelease(ref smartPredictHandle);
                    this._IsDisposed = true;
                    smartPredictHandle = IntPtr.Zero;
                }
                else
                {
                    return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
                }
            }
            return (ErrorInfoEnum)ret;
        }
        #endregion

        #region 模型操作相关

        /// <summary>
        /// The model is read into modelHandle, which bradadexSmartPredictSetConfig later puts into
        /// pSmartModel. A positive return means success, and only then is the path stored for later
        /// handle rebuilds.
        /// </summary>
        public int bradadexSmartPredictReadModel(string modelPath)
        {
            int ret = SmartPredictApi.bradadexSmartPredictReadModel(ref modelHandle, modelPath);
            if (ret > 0)
            {
                tempModelPath = modelPath;
            }
            return ret;
        }
        /// <summary>
        /// The feature model read, deploy, train and write methods pass straight through to native
        /// code and return its int unchanged. Deploy works on file paths alone and needs no handle.
        /// </summary>
        public int bradadexSmartPredictReadFeatureModel(string featureModelPath)
        {
            int ret = SmartPredictApi.bradadexSmartPredictReadFeatureModel(smartPredictHandle, featureModelPath);
            return ret;
        }
        public int bradadexSmartPredictDeployModel(string srcModelPath, string dstModelPath)
        {
            int ret = SmartPredictApi.bradadexSmartPredictDeployModel(srcModelPath, dstModelPath);
            return ret;
        }
        public int bradadexSmartPredictTrain(string featureModelPath)
        {
            int ret = SmartPredictApi.bradadexSmartPredictTrain(smartPredictHandle, featureModelPath);
            return ret;
        }
        /// <summary>
        /// Up to num Nvidia entries are copied into a fixed 32-slot array. Each name byte array is
        /// decoded with Encoding.Default, so any zero bytes in it become '\0' characters in the
        /// string.
        /// </summary>
        public int bradadexSmartPredictGetDeviceInfo(out BradadexSmartPredictDeviceInfoEx device)
        {
            BradadexSmartPredictDeviceInfo device_temp = new BradadexSmartPredictDeviceInfo();
            device = new BradadexSmartPredictDeviceInfoEx();
            int ret = SmartPredictApi.bradadexSmartPredictGetDeviceInfo(smartPredictHandle, out device_temp);
            device.cudaVersion = device_temp.cudaVersion;
            device.driverVersion = device_temp.driverVersion;
            device.deviceIntel = device_temp.deviceIntel;
            device.deviceNvidia.num = device_temp.deviceNvidia.num;
            device.deviceNvidia.NGraphics = new BradadexSmartPredictNvidiaMessageEx[32];
            for (int i = 0; i < device.deviceNvidia.num; i++)
            {
                device.deviceNvidia.NGraphics[i].gpuID = device_temp.deviceNvidia.NGraphics[i].gpuID;
                device.deviceNvidia.NGraphics[i].name = Encoding.Default.GetString(device_temp.deviceNvidia.NGraphics[i].name);
                device.deviceNvidia.NGraphics[i].memoryUsed = device_temp.deviceNvidia.NGraphics[i].memoryUsed;
                device.deviceNvidia.NGraphics[i].memoryTotal = device_temp.deviceNvidia.NGraphics[i].memoryTotal;
                device.deviceNvidia.NGraphics[i].reserved = device_temp.deviceNvidia.NGraphics[i].reserved;
            }
            device.reserved = device_temp.reserved;
            return ret;
        }
        public int bradadexSmartPredictWriteFeatureModel(string featureModelPath)
        {
            int ret = SmartPredictApi.bradadexSmartPredictWriteFeatureModel(smartPredictHandle, featureModelPath);
            return ret;
        }
        /// <summary>
        /// 释放图像模型句柄
        /// </summary>
        /// <returns>错误码</returns>
        public ErrorInfoEnum bradadexSmartPredictFreeModel()
        {
            // A zero model handle returns BRADADEX_SYS_OK without calling native code.
            if (modelHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_OK;
            }

            int ret = SmartPredictApi.bradadexSmartPredictFreeModel(ref modelHandle);
            return (ErrorInfoEnum)ret;
        }
        #endregion

        #region 其它
        /// <summary>
        /// 获取Rectangle的最小包围盒四个顶点坐标
        /// </summary>
        /// <param name="rect">最小包围盒信息</param>
        /// <param name="pts">顶点坐标返回信息</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum bradadexSmartPredictGetRectangleVertex(BradadexRectangle rect, ref BradadexPoint[] pts)
        {
            // The rectangle is copied to unmanaged memory for the call and freed after it. pts[0]
            // is passed by reference, so pts must contain at least one element.
            IntPtr rectPtr = MarshalTool.MarshalStructureToPtr(rect);
            MarshalTool.MarshalStructArrayToPtr(pts, pts.Length);
            int ret = SmartPredictApi.bradadexSmartPredictGetRectangleVertex(rectPtr, ref pts[0]);
            Marshal.FreeHGlobal(rectPtr);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 根据输入参数num获取输出参数label颜色
        /// </summary>
        /// <param name="num">列表的编号</param>
        /// <param name="color">待输出的label颜色列表</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmartPredictGetLabelColor(int num, out List<BradadexColor> color)
        {
            color = new List<BradadexColor>();
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            IntPtr labelColorPtr = IntPtr.Zero;
            // On success, num colour structures are read from labelColorPtr; for example, num 3
            // reads three BradadexColor values. On failure, color stays an empty list.
            int ret = SmartPredictApi.bradadexSmartPredictGetLabelColor(smartPredictHandle, num, ref labelColorPtr);
            if (ret == (int)ErrorInfoEnum.BRADADEX_SYS_OK)
            {
                List<BradadexColor> tempList = MarshalTool.MarshalPtrToStructArray<BradadexColor>(labelColorPtr, num);
                color.AddRange(tempList);
            }

            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 将语义二值化标记图映射为伪彩图
        /// </summary>
        /// <param name="segImage">待输出的语义二值化标记图</param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmartPredictGetSegmentColorImg(out BradadexImage segImage)
        {
            segImage = new BradadexImage();
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            BradadexImageStruct imageStruct;
            // segImage is updated from the returned struct and marked isDispose = true whatever
            // ret holds.
            int ret = SmartPredictApi.bradadexSmartPredictGetSegmentColorImg(smartPredictHandle, out imageStruct);
            segImage.Update(imageStruct);
            segImage.isDispose = true;
            GC.KeepAlive(segImage);//防止segImage被垃圾回收掉，提前关闭图窗
            return (ErrorInfoEnum)ret;
        }

        ///// <summary>
        ///// 将结果转换为json字符串
        ///// </summary>
        ///// <param name="jsonString">待输出的json字符串</param>
        ///// <returns></returns>
        public ErrorInfoEnum bradadexSmartPredictResult2Json(out string jsonString)
        {
            jsonString = "";
            // jsonString starts as an empty string, so an early return gives "", which the
            // bradadexUntieJson methods treat as no data. The returned text is read from native
            // memory as UTF-8.
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            IntPtr jsonStringPtr = IntPtr.Zero;
            int ret = SmartPredictApi.bradadexSmartPredictResult2Json(smartPredictHandle, out jsonStringPtr);
            jsonString = MarshalTool.PtrToStringUtf8(jsonStringPtr);
            return (ErrorInfoEnum)ret;
        }

        ///// <summary>
        ///// 保存Json格式的字符串
        ///// </summary>
        ///// <param name="jsonString">输入的json字符串</param>
        ///// <param name="path">文件的路径</param>
        ///// <returns></returns>
        public void bradadexSaveJson(string jsonString, string path)
        {
            // File.CreateText creates or overwrites the file with UTF-8 text, and WriteLine adds a
            // line break after the JSON.
            StreamWriter sw = File.CreateText(path);
            sw.WriteLine(jsonString);
            sw.Close();
        }
        /// <summary>
        /// 预初始化
        /// </summary>
        private void bradadexJsonInit()
        {
            // The deserialized object is discarded; only running the deserialization matters.
            string JsonInit = @"{ ""aa"":""1""}";
            BradadexJsonInit aa = new BradadexJsonInit();
            aa = JsonConvert.DeserializeObject<BradadexJsonInit>(JsonInit);
        }
        /// <summary>
        /// 解析json字符串
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="json"></param>
        public void bradadexUntieJsonGetBasicInfo(string jsonString, out BradadexJsonString json)
        {
            // json starts as a default instance and is replaced only when the string is non-empty.
            // A null jsonString throws NullReferenceException at the Equals call.
            json = new BradadexJsonString();
            // An empty string returns a default BradadexJsonString instead of being parsed.
            if(!jsonString.Equals(""))
                json = JsonConvert.DeserializeObject<BradadexJsonString>(jsonString);
        }
        /// <summary>
        /// 解析json字符串
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="jsonSegment"></param>
        public void bradadexUntieJsonSegment(string jsonString, out BradadexJsonSegment[] jsonSegment)
        {
            // Expects a top-level "label number" integer and a "labels" object with keys label0,
            // label1 and so on. For example, label number 2 reads labels.label0 and labels.label1,
            // each deserialized into one BradadexJsonSegment. An empty string or a count of 0
            // gives a zero-length array.
            jsonSegment = new BradadexJsonSegment[0];
           
            if (!jsonString.Equals(""))
            { 
                JObject jObj = JObject.Parse(jsonString);
                int labelCount = int.Parse((jObj["label number"]).ToString());
                if (labelCount != 0)
                {
                    string[] strTemp = new string[labelCount];
                    jsonSegment = new BradadexJsonSegment[labelCount];
                    for (int i = 0; i < labelCount; i++)
                    {
                        strTemp[i] = (jObj["labels"]["label" + i.ToString()]).ToString();
                        jsonSegment[i] = JsonConvert.DeserializeObject<BradadexJsonSegment>(strTemp[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 解析json字符串
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="jsonDetect"></param>
        public void bradadexUntieJsonDetect(string jsonString, out BradadexJsonDetect[] jsonDetect)
        {
            // Same layout as the segment parser, with each labelN object deserialized into
            // BradadexJsonDetect. A missing "label number", "labels" or labelN key makes the
            // JToken access throw NullReferenceException.
            jsonDetect = new BradadexJsonDetect[0];
            if (!jsonString.Equals(""))
            {
                JObject jObj = JObject.Parse(jsonString);
                int labelCount = int.Parse((jObj["label number"]).ToString());
                if (labelCount != 0)
                {
                    string[] strTemp = new string[labelCount];
                    jsonDetect = new BradadexJsonDetect[labelCount];
                    for (int i = 0; i < labelCount; i++)
                    {
                        strTemp[i] = (jObj["labels"]["label" + i.ToString()]).ToString();
                        jsonDetect[i] = JsonConvert.DeserializeObject<BradadexJsonDetect>(strTemp[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 解析json字符串
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="jsonClassify"></param>
        public void bradadexUntieJsonClassify(string jsonString, out BradadexJsonClassify[] jsonClassify)
        {
            // Same layout and empty-input handling as the segment parser, with each labelN object
            // deserialized into BradadexJsonClassify.
            jsonClassify = new BradadexJsonClassify[0];
            if (!jsonString.Equals(""))
            {
                JObject jObj = JObject.Parse(jsonString);
                int labelCount = int.Parse((jObj["label number"]).ToString());
                if (labelCount != 0)
                {
                    string[] strTemp = new string[labelCount];
                    jsonClassify = new BradadexJsonClassify[labelCount];
                    for (int i = 0; i < labelCount; i++)
                    {
                        strTemp[i] = (jObj["labels"]["label" + i.ToString()]).ToString();
                        jsonClassify[i] = JsonConvert.DeserializeObject<BradadexJsonClassify>(strTemp[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 解析json字符串
        /// </summary>
        /// <param name="jsonString"></param>
        /// <param name="jsonOCR"></param>
        public void bradadexUntieJsonOCR(string jsonString, out BradadexJsonOCR[] jsonOCR)
        {
            // Same layout and empty-input handling as the segment parser, with each labelN object
            // deserialized into BradadexJsonOCR.
            jsonOCR = new BradadexJsonOCR[0];
            if (!jsonString.Equals(""))
            {
                JObject jObj = JObject.Parse(jsonString);
                int labelCount = int.Parse((jObj["label number"]).ToString());
                if (labelCount != 0)
                {
                    string[] strTemp = new string[labelCount];
                    jsonOCR = new BradadexJsonOCR[labelCount];
                    for (int i = 0; i < labelCount; i++)
                    {
                        strTemp[i] = (jObj["labels"]["label" + i.ToString()]).ToString();
                        jsonOCR[i] = JsonConvert.DeserializeObject<BradadexJsonOCR>(strTemp[i]);
                    }
                }
            }
        }

        /// <summary>
        /// 获取网络层的输出数据
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns>错误码</returns>
        private ErrorInfoEnum bradadexSmartPredictGetLayerMaps(string layerName,out double[] outPutData,out int outshape)
        {
            outPutData = new double[0];
            outshape = 0;
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            IntPtr jsonStringPtr = IntPtr.Zero;
            // outshape is the element count written by the native call. Only when ret is 0 are
            // that many doubles copied from the returned pointer, so outshape 10 yields a
            // 10-element array.
            int ret = SmartPredictApi.bradadexSmartPredictGetLayerMaps(smartPredictHandle, layerName, out jsonStringPtr, out outshape);
            if (ret == 0)
            {
                outPutData = new double[outshape];
                outPutData = MarshalTool.MarshalPtrToStructArray<double>(jsonStringPtr, outshape).ToArray();
            }
            return (ErrorInfoEnum)ret;
        }

        public ErrorInfoEnum bradadexSmartPredictGetExternelResult(BradadexSmartPredictExternelParamEx externelParam, out BradadexSmartPredictExternelResultsEx externelRes)
        {
            // Builds the native parameter from the managed one. The source image is marshalled to
            // unmanaged memory, which is freed right after the call, and mode, offsets and expand
            // ratio are copied unchanged.
            BradadexSmartPredictExternelParam externelParam_temp = new BradadexSmartPredictExternelParam();
            externelRes = new BradadexSmartPredictExternelResultsEx();
            BradadexImageStruct srcImgTemp = externelParam.srcImg.GetImageStruct();
            externelParam_temp.srcImg = MarshalTool.MarshalStructureToPtr(srcImgTemp);
            externelParam_temp.mode = externelParam.mode;
            externelParam_temp.lrOffset = externelParam.lrOffset;
            externelParam_temp.tbOffset = externelParam.tbOffset;
            externelParam_temp.expandRatio = externelParam.expandRatio;
            BradadexSmartPredictExternelResults externelRes_temp = new BradadexSmartPredictExternelResults();
            int ret = SmartPredictApi.bradadexSmartPredictGetExternelResult(smartPredictHandle, ref externelParam_temp, out externelRes_temp);
            Marshal.FreeHGlobal(externelParam_temp.srcImg);
            externelRes.defectNum = externelRes_temp.defectNum;
            // defectNum native defect records are read, and each record's pointers are followed
            // into managed copies: ptNum contour points, the mask image, and nContour entries each
            // for contourNum and contoursType. For example, a defect with ptNum 40 and nContour 2
            // yields 40 points and two-element contourNum and contoursType lists.
            List<BradadexSmartPredictExternelResult> list = MarshalTool.MarshalPtrToStructArray<BradadexSmartPredictExternelResult>(externelRes_temp.defects, externelRes_temp.defectNum);
            externelRes.defects = new List<BradadexSmartPredictExternelResultEx>();
            for (int i = 0; i < externelRes_temp.defectNum;i++)
            {
                BradadexSmartPredictExternelResultEx item;
                item = new BradadexSmartPredictExternelResultEx();
                item.clsIndex = list[i].clsIndex;
                item.bbox = list[i].bbox;
                item.ptNum = list[i].ptNum;
                item.contours = MarshalTool.MarshalPtrToStructArray<BradadexPoint2D16s>(list[i].contours, list[i].ptNum);
                item.area = list[i].area;
                item.len = list[i].len;
                item.width = list[i].width;
                item.minGray = list[i].minGray;
                item.maxGray = list[i].maxGray;
                item.meanGray = list[i].meanGray;
                item.diffGray = list[i].diffGray;
                BradadexImageStruct imgStructTemp = MarshalTool.MarshalPtrToStruct<BradadexImageStruct>(list[i].mask);
                item.mask = new BradadexImage();
                item.mask.Update(imgStructTemp);
                item.mask.isDispose = true;
                item.score = list[i].score;
                item.nContour = list[i].nContour;
                item.contourNum = MarshalTool.MarshalPtrToStructArray<int>(list[i].contourNum, list[i].nContour);
                item.contoursType = MarshalTool.MarshalPtrToStructArray<int>(list[i].contoursType, list[i].nContour);
                externelRes.defects.Add(item);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 外检方式-获取所有标签名称
        /// </summary>
        /// <param name="labelName"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmartPredictGetLabelName(out string[] labelName)
        {
            labelName = new string[0];
            if (smartPredictHandle == IntPtr.Zero)
            {
                return ErrorInfoEnum.BRADADEX_SYS_ENOMEM;
            }
            IntPtr ptr = IntPtr.Zero;
            // The native call returns the label count and a pointer to an array of string
            // pointers, and each pointer is read as an ANSI string. The count itself is returned
            // cast to ErrorInfoEnum, so the result value is the count, not a separate status.
            int labelCount = SmartPredictApi.bradadexSmartPredictGetLabelName(smartPredictHandle, out ptr);//读取标签个数
            IntPtr[] addr0 = MarshalTool.MarshalPtrToStructArray<IntPtr>(ptr, labelCount).ToArray();  //读取地址
            if (labelCount >= 0)
            {
                labelName = new string[labelCount];
                for (int i = 0; i < labelCount; i++)
                {
                    labelName[i] = Marshal.PtrToStringAnsi(addr0[i]);//根据地址读取
                }
            }
            return (ErrorInfoEnum)labelCount;
        }

        /// <summary>
        /// 多模型推理-获取模型信息
        /// </summary>
        /// <param name="modelInfo"></param>
        /// <returns></returns>
        public ErrorInfoEnum bradadexSmartPredictGetModelInfo(out BradadexSmartPredictModelsInfoEx modelInfo)
        {
            // modelsInfo is given 16 slots before the call. num entries are copied back, each with
            // its tuning values and labelNum label names read as ANSI strings through its pointer
            // array.
            modelInfo = new BradadexSmartPredictModelsInfoEx();
            BradadexSmartPredictModelsInfo modelInfo_temp = new BradadexSmartPredictModelsInfo();
            modelInfo_temp.modelsInfo = new BradadexSmartPredictModelInfo[16];
            modelInfo_temp.isNeedCalMem = 1;//默认获取model的占用内存大小
            int ret = SmartPredictApi.bradadexSmartPredictGetModelInfo(modelHandle, ref modelInfo_temp);
            modelInfo.modelsInfo = new BradadexSmartPredictModelInfoEx[modelInfo_temp.num];
            for (int i = 0; i < modelInfo_temp.num; i++)
            {
                modelInfo.modelsInfo[i].tasktype = modelInfo_temp.modelsInfo[i].tasktype;
                modelInfo.modelsInfo[i].xSlidStep = modelInfo_temp.modelsInfo[i].xSlidStep;
                modelInfo.modelsInfo[i].ySlidStep = modelInfo_temp.modelsInfo[i].ySlidStep;
                modelInfo.modelsInfo[i].xSlidOverlapPercent = modelInfo_temp.modelsInfo[i].xSlidOverlapPercent;
                modelInfo.modelsInfo[i].ySlidOverlapPercent = modelInfo_temp.modelsInfo[i].ySlidOverlapPercent;
                modelInfo.modelsInfo[i].labelNum = modelInfo_temp.modelsInfo[i].labelNum;
                modelInfo.modelsInfo[i].reserved = modelInfo_temp.modelsInfo[i].reserved;
                modelInfo.modelsInfo[i].labelName = new List<string>();
                IntPtr[] addr0 = MarshalTool.MarshalPtrToStructArray<IntPtr>(modelInfo_temp.modelsInfo[i].labelName, modelInfo_temp.modelsInfo[i].labelNum).ToArray();
                for (int j = 0; j < modelInfo_temp.modelsInfo[i].labelNum; j++)
                {
                    string s = Marshal.PtrToStringAnsi(addr0[j]);
                    modelInfo.modelsInfo[i].labelName.Add(s);
                }
            }
            // The native model info is freed after copying. The returned code is that of the free
            // call, replacing the code from bradadexSmartPredictGetModelInfo.
            ret = SmartPredictApi.bradadexSmartPredictFreeModelInfo(ref modelInfo_temp);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 将输入的图像信息由 BradadexByteImage 转为  BradadexImage
        /// </summary>
        /// <param name="bitImg">输入的图像，byte格式（即MvpByteImage）的</param>
        /// <param name="img">输出的图像</param>
        public void bradadexBitArrayToPtrImgDate(BradadexByteImage bitImg, out BradadexImage img)
        {
            // Allocates an unsigned 8-bit packed image of the byte image's size and copies
            // width*height*channel bytes; for example, 4x3x3 copies 36 bytes. An empty imgDate
            // leaves the pixel data uncopied.
            img = new BradadexImage(bitImg.width, bitImg.height, EBradadexImgDataType.BRADADEX_IMGDTP_U8, bitImg.channel, EBradadexImgPixelFormat.BRADADEX_IMGPF_PACKED);
            if (bitImg.imgDate.Length != 0)
            {
                Marshal.Copy(bitImg.imgDate, 0, img.imageData, bitImg.width * bitImg.height * bitImg.channel);
            }
            img.isDispose = false;  //防止因img.imageData被释放，而导致异常
        }

        /// <summary>
        /// 释放MvpImage指针
        /// </summary>
        [Obsolete("不推荐使用")]
        public void freeIntp()
        {
            // Frees the unmanaged block held in bitPtr when it is non-zero.
            if (bitPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(bitPtr);
            }

        }
        /// <summary>
        /// 将图枘信息转为byteImg格式
        /// </summary>
        /// <param name="mvpimg"></param>
        /// <param name="byteImg"></param>
        /// <returns></returns>
        private BradadexByteImage ptrImgToByteImg(BradadexImage mvpimg, ref BradadexByteImage byteImg)
        {
            // A zero data pointer returns byteImg unchanged. Otherwise its fields are overwritten
            // and width*height*channel bytes are copied; for example, 640x480x1 gives a
            // 307200-byte array. Because byteImg is passed by ref, the caller's variable and the
            // return value carry the same data.
            if (mvpimg.RawDataPtr == IntPtr.Zero)
            {
                return byteImg;
            }
            byteImg.channel = mvpimg.Channel;
            byteImg.dataType = mvpimg.DataType;
            byteImg.width = mvpimg.Width;
            byteImg.height = mvpimg.Height;
            byteImg.imgDate = new byte[byteImg.width * byteImg.height * byteImg.channel];
            Marshal.Copy(mvpimg.RawDataPtr, byteImg.imgDate, 0, byteImg.width * byteImg.height * byteImg.channel);
            return byteImg;
        }
        #endregion
    }
}
