/*
 * Wraps one native OCR engine handle and converts data between managed types and the native
 * structs it reads and writes. The constructor sizes a channel and creates the handle, and
 * bradadexOCRSetConfig applies models and GPU ids to it. bradadexOCRProcess copies the image, mask
 * ROIs and up to 16 detection graphs into unmanaged memory, calls the engine, frees those inputs
 * and then copies the native result into managed objects. When the largest mask ROI is bigger than
 * the handle's size, RestHandle first swaps in a larger handle with the same config. The last
 * native result stays in a field that bradadexOCRResult2Json reuses, and release, Dispose or the
 * finalizer free the handle and any model copies.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BelreTra.OCR.Params;

namespace BelreTra.OCR
{
    public class BradadexOCRToolXL : System.IDisposable
    {
        /// <summary>
        /// Native engine handle. bradadexOCRCreate replaces it, and bradadexOCRRelease sets it back
        /// to IntPtr.Zero.
        /// </summary>
        private IntPtr handle;
        /// <summary>
        /// Width, height and channel that the current handle was created with. bradadexOCRProcess
        /// compares width times height with the largest mask ROI area to decide whether the handle
        /// must be rebuilt.
        /// </summary>
        private int _roiWidth;//Z1xx的返回图片ROI可能小于原图
        private int _roiHeight;
        private int _roiChannel;
        /// <summary>
        /// Model lengths recorded by bradadexOCRSetConfig from the config it was given.
        /// </summary>
        private int detModellen;
        private int recModellen;

        /// <summary>
        /// Releases the handle and model copies when the object is collected without Dispose having
        /// run first.
        /// </summary>
        ~BradadexOCRToolXL()
        {
            if (!_IsDisposed)
            {
                bradadexOCRRelease();
            }
        }

        /// <summary>
        /// Set to true by bradadexOCRRelease and to false by a create that returns status 0.
        /// Dispose and the finalizer check it so the native release runs at most once through them.
        /// </summary>
        private bool _IsDisposed = false;

        /// <summary>
        /// Maps each model handle returned by bradadexOCRReadModel to its file name. RestHandle
        /// only checks whether the map is non-empty before it copies model buffers, and release
        /// clears it.
        /// </summary>
        private Dictionary<IntPtr, string> _ModelDic = new Dictionary<System.IntPtr, string>();


        /// <summary>
        /// If either width or height is 0, all three sizes come from the BradadexInitHandle
        /// defaults and the channel argument is ignored. For example, new BradadexOCRToolXL(0, 480,
        /// 3) uses the default width, height and channel.
        /// </summary>
        public BradadexOCRToolXL(int width = 0, int height = 0, int channel = 1)
        {
            /************************load算法入口*****************************/
            BelreTra.OCR.Params.BradadexOCRChannelParam param = new BelreTra.OCR.Params.BradadexOCRChannelParam();
            if (width == 0 || height == 0)
            {
                param.imgHeight = BelreTra.Common.BradadexInitHandle.Height;
                param.imgWidth = BelreTra.Common.BradadexInitHandle.Width;
                param.imgChannel = BelreTra.Common.BradadexInitHandle.Channel;
            }
            else
            {
                param.imgHeight = height;
                param.imgWidth = width;
                param.imgChannel = channel;
            }
            // The sizes are stored before the handle is created, so later ROI comparisons measure
            // against the size the handle was made with.
            _roiWidth = param.imgWidth;
            _roiHeight = param.imgHeight;
            _roiChannel = param.imgChannel;
            // The create status is passed to BradadexAPI.ErrorMessage, and the constructor itself
            // returns nothing.
            BelreTra.Common.BradadexAPI.ErrorMessage(this.bradadexOCRCreate(ref param));
        }

        /// <summary>
        /// Zeroes the handle field before the native call, so the engine receives an empty slot.
        /// Any previous handle is not released here, which is why RestHandle keeps its own copy of
        /// the old one.
        /// </summary>
        internal BelreTra.Common.ErrorInfoEnum bradadexOCRCreate(ref BelreTra.OCR.Params.BradadexOCRChannelParam param)
        {
            handle = System.IntPtr.Zero;
            int result = OCRApi.bradadexOCRCreate(ref handle, ref param);
            if (result == 0)
            {
                _IsDisposed = false;
            }

            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;

        }

        /// <summary>
        /// Always replaces gpuId with a 16-element array that holds the caller's ids first and
        /// zeros after them. Because param is passed by ref, the caller sees the padded array
        /// afterwards. More than 16 ids make the copy throw IndexOutOfRangeException.
        /// </summary>
        public BelreTra.Common.ErrorInfoEnum bradadexOCRSetConfig(ref BelreTra.OCR.Params.BradadexOCRConfigParam param)
        {
            int[] gpu = new int[16];
            if (param.gpuId != null)
            {
                if (param.gpuId.Length > 0)
                {
                    for (int i = 0; i < param.gpuId.Length; i++)
                    {
                        gpu[i] = param.gpuId[i];
                    }
                }
            }
            param.gpuId = gpu;
            detModellen = param.modelLenTextDet;
            recModellen = param.modelLenTextRec;
            int result = OCRApi.bradadexOCRSetConfig(handle, ref param);
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;

        }

        public BelreTra.Common.ErrorInfoEnum bradadexOCRGetConfig(ref BelreTra.OCR.Params.BradadexOCRConfigParam param)
        {
            int result = OCRApi.bradadexOCRGetConfig(handle, ref param);
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;
        }

        /// <summary>
        /// Only when the status is 0 does this read the native image struct behind imgBin into a
        /// new BradadexImage flagged isDispose, and copy the reserved values. On any other status
        /// paramEx is left as it was.
        /// </summary>
        public BelreTra.Common.ErrorInfoEnum bradadexOCRGetDebug(ref BelreTra.OCR.Params.BradadexOCRDebugParamEx paramEx)
        {
            BelreTra.OCR.Params.BradadexOCRDebugParam param = new BelreTra.OCR.Params.BradadexOCRDebugParam();
            int result = OCRApi.bradadexOCRGetDebug(handle, ref param);

            if (result == 0)
            {
                paramEx.reserved = param.reserved;

                BelreTra.Common.Params.BradadexImageStruct imageStruct =
                    BelreTra.Common.MarshalTool.MarshalPtrToStruct<BelreTra.Common.Params.BradadexImageStruct>(param.imgBin);

                paramEx.imgBin = new BelreTra.Common.Params.BradadexImage();
                paramEx.imgBin.Update(imageStruct);
                paramEx.imgBin.isDispose = true;
            }

            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;
        }

        /// <summary>
        /// 查找面积最大的roi的索引
        /// </summary>
        /// <param name="roi"></param>
        /// <param name="needHandleSize"></param>
        /// <returns></returns>
        private int GetMaxRoiIndex(BelreTra.Common.Params.BradadexRoi roi, ref int needHandleSize)
        {
            // Scans the ROIs linearly and keeps the first rect whose area is strictly greater than
            // the running maximum. For areas 200, 225, 225 it returns index 1 and sets
            // needHandleSize to 225. With no ROIs, or none larger than the starting value, it
            // returns 0 and needHandleSize is unchanged.
            int result = 0;
            for (int i = 0; i < roi.num; i++)
            {
                if (roi.rect[i].width * roi.rect[i].height > needHandleSize)
                {
                    needHandleSize = roi.rect[i].width * roi.rect[i].height;
                    result = i;
                }
            }

            return result;
        }


        /// <summary>
        /// One result struct shared by every call. Each bradadexOCRProcess overwrites it, and
        /// bradadexOCRResult2Json compares only its nObject with the caller's result.
        /// </summary>
        private BradadexOCRProcessResult result = new BradadexOCRProcessResult();

        /// <summary>
        /// Unmanaged memory allocated for detection graphs during one process call. It is freed and
        /// cleared right after the native call.
        /// </summary>
        private List<IntPtr> cacheIntPtrs = new List<IntPtr>();

        /// <summary>
        /// Model buffers copied by RestHandle, which the current handle's config points to. They
        /// are freed when RestHandle replaces them or when the handle is released.
        /// </summary>
        private IntPtr _recModelCopy = IntPtr.Zero;
        private IntPtr _detModelCopy = IntPtr.Zero;

        /// <summary>
        /// 当roi的size变大，需要重建句柄
        /// </summary>
        private void RestHandle(BelreTra.OCR.Params.BradadexOCRChannelParam Param)
        {
            // The new size is stored first, so later ROI checks compare against the rebuilt
            // handle.
            _roiWidth = Param.imgWidth;
            _roiHeight = Param.imgHeight;
            _roiChannel = Param.imgChannel;

            // The old handle is kept aside because bradadexOCRCreate overwrites the field, and the
            // old one is released only after the new one is configured.
            IntPtr old = this.handle;

            BelreTra.OCR.Params.BradadexOCRConfigParam cfgParam = new BelreTra.OCR.Params.BradadexOCRConfigParam();
            // Reads the old handle's config so the new handle gets the same settings and model
            // pointers.
            bradadexOCRGetConfig(ref cfgParam);

            IntPtr recmodel = System.IntPtr.Zero;
            IntPtr detmodel = IntPtr.Zero;
            // Model buffers are copied only if this instance has read a model. Otherwise
            // cfgParam's model pointers go to the new handle unchanged.
            if (_ModelDic.Count != 0)
            {
                if (cfgParam.modelLenTextRec > 0)
                {
                    // 文字识别模型 
                    recmodel = Marshal.AllocHGlobal((int)(cfgParam.modelLenTextRec));
                    // The new config points at this owned copy rather than at the buffer reported
                    // by the old handle, which is released a few steps later.
                    Common.BufferEx.CopyMemory(recmodel, cfgParam.modelTextRecData, cfgParam.modelLenTextRec);
                    cfgParam.modelTextRecData = recmodel;
                    cfgParam.modelLenTextRec = cfgParam.modelLenTextRec;
                }

                if (cfgParam.modelLenTextDet > 0)
                {
                    // 文字检测模型
                    detmodel = Marshal.AllocHGlobal((int)(cfgParam.modelLenTextDet));
                    Common.BufferEx.CopyMemory(detmodel, cfgParam.modelTextDetData, cfgParam.modelLenTextDet);
                    cfgParam.modelTextDetData = detmodel;
                    cfgParam.modelLenTextDet = cfgParam.modelLenTextDet;
                }
            }

            // Order matters: create the new handle, apply the copied config, then release the old
            // handle and finally free the copies the old handle used.
            this.bradadexOCRCreate(ref Param);
            this.bradadexOCRSetConfig(ref cfgParam);

            // This calls the native release directly instead of bradadexOCRRelease, so _ModelDic,
            // the model copies, _IsDisposed and the new handle field all stay as they are.
            OCRApi.bradadexOCRRelease(ref old);
            // A previous copy is freed only when a new one replaces it. On the first rebuild the
            // field is IntPtr.Zero, and FreeHGlobal does nothing for that.
            if (recmodel != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_recModelCopy);
                _recModelCopy = recmodel;
            }
            if (detmodel != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_detModelCopy);
                _detModelCopy = detmodel;
            }
        }

        /// <summary>
        /// Holds the file name passed to the most recent bradadexOCRReadModel call.
        /// </summary>
        string readOcrPatternStr = "";
        /// <summary>
        /// 进行图片OCR
        /// </summary>
        /// <param name="paramEx">输入参数</param>
        /// <param name="resultEx">输出参数</param>
        /// <returns></returns>
        public BelreTra.Common.ErrorInfoEnum bradadexOCRProcess(ref BelreTra.OCR.Params.BradadexOCRProcessParamEx paramEx, ref BelreTra.OCR.Params.BradadexOCRProcessResultEx resultEx)
        {
            // A null image returns before any unmanaged memory is allocated or the handle is
            // rebuilt.
            if (paramEx.pImg == null)
            {
                return BelreTra.Common.ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }

            BelreTra.OCR.Params.BradadexOCRChannelParam channelParam = new BelreTra.OCR.Params.BradadexOCRChannelParam();

            #region 若roi变大，需要重建句柄
            // Example: the handle is 640x480 (307200) and the largest ROI is 800x400 (320000), so
            // the handle is rebuilt as 800x400 with the image's channel count. The ROI's size is
            // used, not the image's. With no ROIs the area stays 0 and nothing is rebuilt.
            int needHandleSize = 0;
            int index = GetMaxRoiIndex(paramEx.maskRoi.maskRoi, ref needHandleSize);
            if (_roiHeight * _roiWidth < needHandleSize)
            {
                channelParam = new BelreTra.OCR.Params.BradadexOCRChannelParam();
                channelParam.imgHeight = paramEx.maskRoi.maskRoi.rect[index].height;
                channelParam.imgWidth = paramEx.maskRoi.maskRoi.rect[index].width;
                channelParam.imgChannel = paramEx.pImg.channel;
                RestHandle(channelParam);
            }
            #endregion

            // 原始数据拷贝非托管内部
            BelreTra.OCR.Params.BradadexOCRProcessParam param = new BelreTra.OCR.Params.BradadexOCRProcessParam();
            param.maskRoi = IntPtr.Zero;

            // With zero ROIs the engine gets a null mask pointer, and the later FreeCoTaskMem on
            // IntPtr.Zero does nothing.
            if (paramEx.maskRoi.maskRoi.num != 0)
            {
                param.maskRoi = Marshal.AllocCoTaskMem(Marshal.SizeOf(paramEx.maskRoi.maskRoi));// 非托管的回收要等api调用结束后，释放
                Marshal.StructureToPtr(paramEx.maskRoi.maskRoi, param.maskRoi, false);
            }

            param.manualSegmentFlag = paramEx.manualSegmentFlag;

            BelreTra.Common.Params.BradadexImageStruct imgStruct = paramEx.pImg.GetImageStruct();
            // The image struct is marshalled into unmanaged memory and freed with FreeHGlobal
            // right after the native call.
            IntPtr imgPtr = Common.MarshalTool.MarshalStructureToPtr(imgStruct);
            param.pImg = imgPtr;

            IntPtr[] detGraph = new IntPtr[16];//目前至多支持16个

            // Graphs beyond the sixteenth are dropped without notice. For example, 20 graphs send
            // only the first 16.
            int detNum = 0;

            if (paramEx.pDetectionGraph != null)
            {
                detNum = paramEx.pDetectionGraph.Length;
                if (detNum > 16)//目前至多支持16个
                {
                    detNum = 16;
                }

                for (int i = 0; i < detNum; i++)
                {
                    BradadexOCRGraphBaseEx graphEx = paramEx.pDetectionGraph[i];
                    BelreTra.OCR.Params.BradadexOCRGraphBase graphStruct = new BelreTra.OCR.Params.BradadexOCRGraphBase();

                    IntPtr ptr = IntPtr.Zero;
                    // A graph is sent only when both lx and ly are non-zero. Otherwise its slot
                    // stays a null pointer, which is still added to the cache but skipped when
                    // freeing.
                    if (paramEx.pDetectionGraph[i].graph.lx != 0 && paramEx.pDetectionGraph[i].graph.ly != 0)
                    {
                        IntPtr source = Common.MarshalTool.MarshalStructureToPtr(paramEx.pDetectionGraph[i].graph);
                        graphStruct.type = (int)graphEx.type;
                        graphStruct.graph = source;

                        ptr = Common.MarshalTool.MarshalStructureToPtr(graphStruct);
                        // Both the inner graph and its wrapper are tracked, so both are freed
                        // after the native call.
                        cacheIntPtrs.Add(source);
                    }

                    detGraph[i] = ptr;
                    cacheIntPtrs.Add(ptr);
                }
            }
            for (int i = detNum; i < 16; i++)
            {
                detGraph[i] = IntPtr.Zero;
            }

            param.pDetectionGraph = detGraph;

            // Results go into the instance field, whose pointers refer to native memory;
            // bradadexOCRResult2Json reads that same field later.
            int result = OCRApi.bradadexOCRProcess(handle, ref param, ref this.result);
            // Inputs are freed right after the call, whatever status it returned.
            Marshal.FreeHGlobal(imgPtr);
            Marshal.FreeCoTaskMem(param.maskRoi);
            foreach (IntPtr intPtr in cacheIntPtrs)
            {
                if (intPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr);
                }
            }

            cacheIntPtrs.Clear();

            // Results are converted even when the status is not 0, using whatever the shared
            // result field then holds.
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;

            /***********输出结果封装************/
            OutResultEx(ref resultEx, ref this.result);

            return enumResult;
        }

        /// <summary>
        /// Copies nObject first. When it is 0 the method returns early and resultEx.pTextInfo keeps
        /// its previous value. Otherwise it builds a new list with one entry per native text
        /// record, and each entry holds an array of per-character entries.
        /// </summary>
        private static void OutResultEx(ref BradadexOCRProcessResultEx resultEx, ref BradadexOCRProcessResult result)
        {
            resultEx.nObject = result.nObject;
            if (result.nObject == 0)
            {
                return;
            }

            else
            {
                resultEx.pTextInfo = new List<BradadexOCRTextInfoEx>();
                for (int i = 0; i < result.nObject; i++)
                {
                    BelreTra.OCR.Params.BradadexOCRTextInfoEx messageText = new BelreTra.OCR.Params.BradadexOCRTextInfoEx();

                    // Records are read at a fixed stride from the native array. Record i starts at
                    // pTextInfo plus i times the struct size, so with size S record 2 is at base +
                    // 2S.
                    BelreTra.OCR.Params.BradadexOCRTextInfo data =
                        (BelreTra.OCR.Params.BradadexOCRTextInfo)Marshal.PtrToStructure(result.pTextInfo
                            + i * Marshal.SizeOf(typeof(BelreTra.OCR.Params.BradadexOCRTextInfo)),
                            typeof(BelreTra.OCR.Params.BradadexOCRTextInfo
                            ));
                    uint charNum = data.charNum;
                    messageText.charNum = data.charNum;

                    BelreTra.OCR.Params.BradadexOCRGraphBaseEx pGraph = new BelreTra.OCR.Params.BradadexOCRGraphBaseEx();
                    pGraph.type = (BelreTra.Common.Params.EBradadexGraphType)data.pGraph.type;
                    // The graph is always read as a BradadexRectangle, whatever its type value.
                    BelreTra.Common.Params.BradadexRectangle bradadexRect =
                        (BelreTra.Common.Params.BradadexRectangle)Marshal.PtrToStructure(data.pGraph.graph,
                        typeof(BelreTra.Common.Params.BradadexRectangle));
                    pGraph.graph = bradadexRect;
                    messageText.pGraph = pGraph;

                    messageText.charNum = data.charNum;
                    messageText.contents = data.contents;
                    messageText.status = data.status;
                    messageText.score = data.score;
                    messageText.reserved = data.reserved;

                    // The array size follows charNum, so a record with charNum 0 gets an empty
                    // array.
                    messageText.pCharInfo = new BradadexOCRCharInfoEx[charNum];
                    for (int j = 0; j < charNum; j++)
                    {
                        BelreTra.OCR.Params.BradadexOCRCharInfo pCharInfo =
                            (BelreTra.OCR.Params.BradadexOCRCharInfo)Marshal.PtrToStructure(data.pCharInfo
                            + j * Marshal.SizeOf(typeof(BelreTra.OCR.Params.BradadexOCRCharInfo)),
                            typeof(BelreTra.OCR.Params.BradadexOCRCharInfo)
                            );

                        BelreTra.Common.Params.BradadexRectangle rect =
                            (BelreTra.Common.Params.BradadexRectangle)Marshal.PtrToStructure(pCharInfo.charRect.graph,
                            typeof(BelreTra.Common.Params.BradadexRectangle)
                            );

                        BradadexOCRCharInfoEx graphBaseEx = new BradadexOCRCharInfoEx();
                        graphBaseEx.img = new BelreTra.Common.Params.BradadexImage();
                        // Builds the string element by element and stops at the first element
                        // whose string form is "\0". Anything after it is ignored.
                        string temp = "";
                        for (int k = 0; k < pCharInfo.contents.Length; k++)
                        {
                            if (pCharInfo.contents[k].ToString() == "\0")
                            {
                                break;
                            }

                            temp = temp + pCharInfo.contents[k];
                        }

                        graphBaseEx.contents = temp;
                        graphBaseEx.score = pCharInfo.score;
                        graphBaseEx.img.Update(pCharInfo.img);
                        // The character image is copied into a managed BradadexImage and flagged
                        // isDispose, the same way bradadexOCRGetDebug does it.
                        graphBaseEx.img.isDispose = true;
                        graphBaseEx.reserved = pCharInfo.reserved;


                        BelreTra.OCR.Params.BradadexOCRGraphBaseEx graphBase = new BelreTra.OCR.Params.BradadexOCRGraphBaseEx();
                        graphBase.type = (BelreTra.Common.Params.EBradadexGraphType)pCharInfo.charRect.type;
                        graphBase.graph = rect;
                        graphBaseEx.charRect = graphBase;

                        messageText.pCharInfo[j] = graphBaseEx;
                    }

                    resultEx.pTextInfo.Add(messageText);
                }
            }
        }

        public BelreTra.Common.ErrorInfoEnum bradadexOCRGetVersion(ref IntPtr version)
        {
            // This is a library-level query and does not use the instance handle.
            int result = OCRApi.bradadexOCRGetVersion(ref version);
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;

        }

        /// <summary>
        /// 释放句柄
        /// </summary>
        /// <returns></returns>
        internal BelreTra.Common.ErrorInfoEnum bradadexOCRRelease()
        {
            // Runs without checking _IsDisposed. Dispose and the finalizer call it only while the
            // flag is false. Freeing model copies that are still IntPtr.Zero does nothing.
            int result = OCRApi.bradadexOCRRelease(ref handle);
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;

            // Release forgets tracked models but does not free them; model handles from
            // bradadexOCRReadModel stay the caller's to free.
            _ModelDic.Clear();
            Marshal.FreeHGlobal(_recModelCopy);
            _recModelCopy = IntPtr.Zero;
            Marshal.FreeHGlobal(_detModelCopy);
            _detModelCopy = IntPtr.Zero;
            _IsDisposed = true;
            handle = IntPtr.Zero;
            return enumResult;
        }

        /// <summary>
        /// 获取OCR文字识别结果的json
        /// </summary>
        /// <param name="resultEx">文字识别的输出</param>
        /// <param name="jsonString">输出的json字符串</param>
        /// <returns></returns>
        public BelreTra.Common.ErrorInfoEnum bradadexOCRResult2Json(ref BelreTra.OCR.Params.BradadexOCRProcessResultEx resultEx, ref string jsonString)
        {
            IntPtr ptr = System.IntPtr.Zero;
            var result = 0;
            // The native JSON call runs only when the caller's object count matches the last
            // stored result. Otherwise the method returns status 0 and leaves jsonString
            // unchanged.
            if (resultEx.nObject == this.result.nObject)
            {
                result = OCRApi.bradadexOCRResult2Json(handle, ref this.result, ref ptr);
                jsonString = Common.MarshalTool.PtrToStringUtf8(ptr);
            }
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;

            return enumResult;
        }

        /// <summary>
        /// 读取OCR模型
        /// </summary>
        /// <param name="modelHandle">执行结果存储的handle</param>
        /// <param name="fileName">输入模型的路径名和文件名</param>
        /// <returns></returns>
        public BelreTra.Common.ErrorInfoEnum bradadexOCRReadModel(ref IntPtr modelHandle, string fileName)
        {
            // The file name is recorded before the native call. A non-zero handle is added to
            // _ModelDic once, and repeated handles are ignored. A non-empty _ModelDic makes
            // RestHandle copy model buffers.
            readOcrPatternStr = fileName;
            int result = OCRApi.bradadexOCRReadModel(ref modelHandle, fileName);
            if (modelHandle != System.IntPtr.Zero)
            {
                if (!_ModelDic.ContainsKey(modelHandle))
                {
                    _ModelDic.Add(modelHandle, fileName);
                }

            }
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;
        }

        public BelreTra.Common.ErrorInfoEnum bradadexOCRFreeModel(ref IntPtr modelHandle)
        {
            // The caller's handle is set to IntPtr.Zero whatever the status. The handle's entry in
            // _ModelDic is left in place.
            int result = OCRApi.bradadexOCRFreeModel(ref modelHandle);
            modelHandle = IntPtr.Zero;
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;

            return enumResult;
        }

        public BelreTra.Common.ErrorInfoEnum bradadexOCRGraph2Vertex(ref BelreTra.OCR.Params.BradadexOCRGraphBaseEx graphEx, ref BelreTra.Common.Params.BradadexPoint pts, int isAngle)
        {
            BelreTra.OCR.Params.BradadexOCRGraphBase graph = new BelreTra.OCR.Params.BradadexOCRGraphBase();


            // The rectangle is marshalled into unmanaged memory, and the native call fills pts
            // from it.
            graph.graph = Common.MarshalTool.MarshalStructureToPtr(graphEx.graph);
            graph.type = (int)graphEx.type;

            int result = OCRApi.bradadexOCRGraph2Vertex(ref graph, ref pts, isAngle);
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;
        }

        public BelreTra.Common.ErrorInfoEnum bradadexOCRGetModelFileVersion(string graphEx, ref string version)
        {
            int result = OCRApi.bradadexOCRGetModelFileVersion(graphEx, ref version);
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;
        }

        public BelreTra.Common.ErrorInfoEnum bradadexOCRGetModelVersion(IntPtr modelHandle, ref string version)
        {
            // modelHandle is a by-value parameter, so any change the native call makes to it does
            // not reach the caller.
            int result = OCRApi.bradadexOCRGetModelVersion(ref modelHandle, ref version);
            BelreTra.Common.ErrorInfoEnum enumResult =
               (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;
        }

        /// <summary>
        /// Keeps at most two graphs that have both lx and ly non-zero and drops the rest. A third
        /// qualifying graph throws IndexOutOfRangeException. Each kept graph is sent to the engine
        /// with an empty output region, and the rectangle the engine returns is read back into
        /// bradadexRestRect. The returned status is that of the last native call, or 0 when no
        /// graph qualified.
        /// </summary>
        public BelreTra.Common.ErrorInfoEnum bradadexOCRResetGraphROI(BradadexOCRGraphBaseEx[] bradadexGraphROI, int width,
            int height, ref BradadexOCRGraphBaseEx[] bradadexRestRect)
        {
            List<IntPtr> cacheIntPtr = new List<IntPtr>();
            BelreTra.OCR.Params.BradadexOCRGraphBase[] graphBases = new Params.BradadexOCRGraphBase[2];
            int index = 0;
            for (int i = 0; i < bradadexGraphROI.Length; i++)
            {
                BelreTra.OCR.Params.BradadexOCRGraphBase graphBase = new Params.BradadexOCRGraphBase();
                graphBase.type = (int)bradadexGraphROI[i].type;
                graphBase.graph = Common.MarshalTool.MarshalStructureToPtr(bradadexGraphROI[i].graph);

                if (bradadexGraphROI[i].graph.lx != 0 && bradadexGraphROI[i].graph.ly != 0)
                {
                    graphBases[index] = graphBase;
                    cacheIntPtr.Add(graphBase.graph);
                    index++;
                }
            }

            // The output array is sized to the number of kept graphs, so it is empty when none
            // qualified.
            bradadexRestRect = new BradadexOCRGraphBaseEx[index];

            int result = 0;
            for (int i = 0; i < index; i++)
            {
                IntPtr bradadexGraphROIGraph = Common.MarshalTool.MarshalStructureToPtr(graphBases[i]);

                BelreTra.OCR.Params.BradadexOCRGraphBase graphBase = new Params.BradadexOCRGraphBase();
                graphBase.type = 0;
                // The output region starts with type 0 and a rectangle-sized buffer that the
                // engine writes into.
                graphBase.graph = Marshal.AllocHGlobal(
                    Marshal.SizeOf(typeof(BelreTra.Common.Params.BradadexRectangle)));
                IntPtr bradadexRegion = Common.MarshalTool.MarshalStructureToPtr(graphBase);


                result = OCRApi.bradadexOCRResetGraphROI(bradadexGraphROIGraph, width, height, bradadexRegion);

                // The region struct is read back after the call, so its type and graph pointer are
                // the values the engine left there.
                BelreTra.OCR.Params.BradadexOCRGraphBase graphStruct =
                    (BelreTra.OCR.Params.BradadexOCRGraphBase)Marshal.PtrToStructure(bradadexRegion,
                        typeof(BelreTra.OCR.Params.BradadexOCRGraphBase));

                bradadexRestRect[i].type = (BelreTra.Common.Params.EBradadexGraphType)(graphStruct.type);
                bradadexRestRect[i].graph = Common.MarshalTool.MarshalPtrToStruct<BelreTra.Common.Params.BradadexRectangle>(graphStruct.graph);

                Marshal.FreeHGlobal(bradadexGraphROIGraph);
                Marshal.FreeHGlobal(graphBase.graph);

            }
            // Frees the rectangle copies of the kept graphs after every native call has finished.
            foreach (IntPtr intPtr in cacheIntPtr)
            {
                if (intPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(intPtr);
                }
            }
            BelreTra.Common.ErrorInfoEnum enumResult =
                (BelreTra.Common.ErrorInfoEnum)result;
            return enumResult;

        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // Releases only once. SuppressFinalize then stops the finalizer from repeating the
            // release.
            if (!_IsDisposed)
            {
                bradadexOCRRelease();
                GC.SuppressFinalize(this);
            }
        }
    }
}
