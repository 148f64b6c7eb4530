/*
 * Wraps one native OCR channel behind managed parameter and result types, keeping the channel
 * handle and everything tied to it as instance state. bradadexOCRProcess marshals the managed
 * image, mask and detection graphs into unmanaged memory, runs the native call, frees that memory
 * and converts the native result into managed objects through OutResultEx. When an image is larger
 * than the channel in any dimension, the channel is rebuilt at the image's size and given the
 * previous configuration. Dispose and the finalizer both go through bradadexOCRRelease, which
 * frees the handle and the model copies and marks the instance released, so the other path then
 * does nothing.
 */
using BelreTra.Common;
using BelreTra.Common.Params;
using BelreTra.OCR.Params;
using BelreTra.ToolInterface;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BelreTra.OCR
{
    public class OCRToolEx : IDisposable
    {
        /// <summary>
        /// 析构
        /// </summary>
        ~OCRToolEx()
        {
            // The finalizer releases only when Dispose has not already done so.
            if (!_IsDisposed)
            {
                this.bradadexOCRRelease();
            }
        }

        /// <summary>
        /// Native channel handle. It is reset to IntPtr.Zero before each native create and after
        /// release, and bradadexOCRProcess swaps in a new handle whenever it rebuilds the channel.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        private int _Width = 0;
        private int _Height = 0;
        private int _Channel = 0;

        /// <summary>
        /// Set to true by bradadexOCRRelease and back to false by a successful bradadexOCRCreate.
        /// Dispose and the finalizer check it so release runs once per created channel.
        /// </summary>
        private bool _IsDisposed = false;
        private int detModellen = 0;
        private int recModellen = 0;
        /// <summary>
        /// These own the copies of recognition and detection model data that the current channel
        /// was configured with during a rebuild. Each copy is freed when a later rebuild makes a
        /// replacement, or in bradadexOCRRelease.
        /// </summary>
        private IntPtr _recModelCopy = IntPtr.Zero;
        private IntPtr _detModelCopy = IntPtr.Zero;
        /// <summary>
        /// Maps model handles returned by bradadexOCRReadModel to their file names. A non-empty map is
        /// what makes bradadexOCRProcess copy model data when it rebuilds the channel.
        /// </summary>
        private Dictionary<IntPtr, string> _ModelDic = new Dictionary<IntPtr, string>();//保存模型信息
        /// <summary>
        /// The raw result from the last bradadexOCRProcess call. bradadexOCRResult2Json reads from it, not
        /// from the converted copy.
        /// </summary>
        private BradadexOCRProcessResult result = new BradadexOCRProcessResult();
        /// <summary>
        /// Holds unmanaged blocks allocated for detection graphs during one bradadexOCRProcess call. It
        /// is emptied at the end of that call.
        /// </summary>
        List<IntPtr> cacheIntPtrs = new List<IntPtr>();
        /// <summary>
        /// Last file name passed to bradadexOCRReadModel. It is set before the native read runs, so
        /// it changes even when the read fails.
        /// </summary>
        private string readOcrPatternStr = "";
        /// <summary>
        /// A width or height of zero means the size comes from BradadexInitHandle. In that case the
        /// channel argument is ignored and BradadexInitHandle.Channel is used.
        /// </summary>
        public OCRToolEx(int width = 0, int height = 0, int channel = 1)
        {
            BradadexOCRChannelParam param = new BradadexOCRChannelParam();
            // Example: new OCRToolEx(640, 0) has a zero height, so all three values come from
            // BradadexInitHandle and the 640 is dropped as well.
            if (width == 0 || height == 0)
            {
                param.imgHeight = BradadexInitHandle.Height;
                param.imgWidth = BradadexInitHandle.Width;
                param.imgChannel = BradadexInitHandle.Channel;
            }
            else
            {
                param.imgHeight = height;
                param.imgWidth = width;
                param.imgChannel = channel;
            }
            // The stored size is the channel's capacity. bradadexOCRProcess compares each image against
            // it and rebuilds the channel when an image is larger.
            _Width = param.imgWidth;
            _Height = param.imgHeight;
            _Channel = param.imgChannel;

            // A constructor cannot return the create code, so the code is handed to
            // BradadexAPI.ErrorMessage instead.
            BradadexAPI.ErrorMessage(this.bradadexOCRCreate(ref param));
        }
        internal ErrorInfoEnum bradadexOCRCreate(ref BradadexOCRChannelParam param)
        {
            // Clearing the field first means the native call writes into a zero handle. Callers
            // that rebuild the channel must keep the old value in a local before calling this, as
            // bradadexOCRProcess does with orghandle.
            handle = IntPtr.Zero;
            int ret = OCRApi.bradadexOCRCreate(ref handle, ref param);
            if (ret == 0)
            {
                _IsDisposed = false;
            }
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRSetConfig(ref BradadexOCRConfigParam param)
        {
            // gpuId is replaced by a 16-slot array with the caller's ids in its first slots and
            // zeros after them. For example, {1} becomes {1, 0, ..., 0}, and a null or empty gpuId
            // becomes all zeros. Because param is ref, the caller's struct sees the new array.
            int[] tparam = new int[16];
            if (param.gpuId != null && param.gpuId.Length > 0)
            {
                for (int i = 0; i < param.gpuId.Length; i++)
                {
                    tparam[i] = param.gpuId[i];
                }
            }
            param.gpuId = tparam;
            // The two model lengths are kept on the instance, and the config goes to the native
            // side with its pointers and lengths unchanged.
            detModellen = param.modelLenTextDet;
            recModellen = param.modelLenTextRec;
            int ret = OCRApi.bradadexOCRSetConfig(handle, ref param);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGetConfig(ref BradadexOCRConfigParam param)
        {
            int ret = OCRApi.bradadexOCRGetConfig(handle, ref param);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGetDebug(ref BradadexOCRDebugParamEx paramEx)
        {
            // The native debug struct holds imgBin as a pointer. On success it is read as a
            // BradadexImageStruct and copied into a new BradadexImage. On a non-zero code, paramEx
            // is left as it was.
            BradadexOCRDebugParam param = new BradadexOCRDebugParam();
            int ret = OCRApi.bradadexOCRGetDebug(handle, ref param);
            if (ret == 0)
            {
                paramEx.reserved = param.reserved;
                BradadexImageStruct imgPtr = MarshalTool.MarshalPtrToStruct<BradadexImageStruct>(param.imgBin);
                paramEx.imgBin = new BradadexImage();
                paramEx.imgBin.Update(imgPtr);
                paramEx.imgBin.isDispose = true;            
            }
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRProcess(ref BradadexOCRProcessParamEx paramEx, ref BradadexOCRProcessResultEx resultEx)
        {
            // A null image returns BRADADEX_ERR_INPUT_NULL_POINTER before any unmanaged memory is
            // allocated or the channel is touched.
            if (paramEx.pImg == null)
            {
                return ErrorInfoEnum.BRADADEX_ERR_INPUT_NULL_POINTER;
            }
            BradadexOCRChannelParam param = new BradadexOCRChannelParam();
            // The channel is rebuilt when any one of width, height or channel count exceeds the
            // stored capacity, and the new capacity is exactly the image's size. Example: with
            // capacity 1024x480x1 and an 800x600x1 image, height 600 > 480 triggers a rebuild and
            // the capacity becomes 800x600x1, narrower than before.
            if (this._Width < paramEx.pImg.Width || this._Height < paramEx.pImg.Height || this._Channel < paramEx.pImg.Channel)
            {
                param.imgHeight = paramEx.pImg.Height;
                param.imgWidth = paramEx.pImg.Width;
                param.imgChannel = paramEx.pImg.Channel;
                _Width = param.imgWidth;
                _Height = param.imgHeight;
                _Channel = param.imgChannel;
                IntPtr orghandle = this.handle;
                // The old channel's configuration is read back so the new channel gets the same
                // model pointers and lengths, thread count and GPU ids.
                BradadexOCRConfigParam cfgParam = new BradadexOCRConfigParam();
                this.bradadexOCRGetConfig(ref cfgParam);
                IntPtr originalModelrec = IntPtr.Zero;
                IntPtr originalModelDet = IntPtr.Zero;
                // Model data is copied into fresh unmanaged memory before the old channel goes
                // away. Without the copy, the new channel would be configured from memory that
                // bradadexOCRRelease frees.
                if (_ModelDic.Count != 0)
                {
                    if (cfgParam.modelLenTextRec > 0)
                    {
                        originalModelrec = Marshal.AllocHGlobal(cfgParam.modelLenTextRec);
                        BufferEx.CopyMemory(originalModelrec, cfgParam.modelTextRecData, cfgParam.modelLenTextRec);
                        cfgParam.modelTextRecData = originalModelrec;
                    }
                    if (cfgParam.modelLenTextDet > 0)
                    {
                        originalModelDet = Marshal.AllocHGlobal(cfgParam.modelLenTextDet);
                        BufferEx.CopyMemory(originalModelDet, cfgParam.modelTextDetData, cfgParam.modelLenTextDet);
                        cfgParam.modelTextDetData = originalModelDet;
                    }
                }
                // Order matters here: create the new channel, configure it, release the old
                // handle, then free the copies the old handle used.
                this.bradadexOCRCreate(ref param);
                this.bradadexOCRSetConfig(ref cfgParam);
                // The old handle is released through OCRApi directly, not through
                // bradadexOCRRelease. This leaves _ModelDic and _IsDisposed alone, and the model
                // copies are handled just below.
                OCRApi.bradadexOCRRelease(ref orghandle);
                if (originalModelrec != IntPtr.Zero)
                {
                    // On the first rebuild _recModelCopy is still IntPtr.Zero, which
                    // Marshal.FreeHGlobal ignores. When no copy was made during this rebuild, the
                    // previous copy is kept.
                    Marshal.FreeHGlobal(_recModelCopy);
                    _recModelCopy = originalModelrec;
                }
                if (originalModelDet != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(_detModelCopy);
                    _detModelCopy = originalModelDet;
                }

            }          
            BradadexOCRProcessParam procParam = new BradadexOCRProcessParam();
          
            IntPtr temMaskRoi = IntPtr.Zero;
            // A mask with num == 0 sends a null maskRoi pointer. Otherwise the first num
            // rectangles are copied into a new 64-slot array, and the struct is marshaled into
            // unmanaged memory that is freed after the native call.
            if (paramEx.maskRoi.maskRoi.num != 0)
            {
                BradadexMaskRoi maskRoi = new BradadexMaskRoi();
                maskRoi.maskRoi.num = paramEx.maskRoi.maskRoi.num;
                maskRoi.maskRoi.rect = new BradadexRect2D32s[64] ;
                maskRoi.mask = paramEx.maskRoi.mask;
                for (int i = 0; i < paramEx.maskRoi.maskRoi.num; i++)
                {
                    maskRoi.maskRoi.rect[i] = paramEx.maskRoi.maskRoi.rect[i];
                }
                temMaskRoi = MarshalTool.MarshalStructureToPtr(maskRoi);
            }

            procParam.maskRoi = temMaskRoi;
            procParam.manualSegmentFlag = paramEx.manualSegmentFlag;

            BradadexImageStruct emptyImg = new BradadexImageStruct();
            ToolInterfaceApi.bradadexCreateEmptyImage(ref emptyImg);

            BradadexImageStruct temImg = paramEx.pImg.GetImageStruct();
            int isMaskedImage = -1;
            // Only the value 1 in isMaskedImage counts as an already masked U8C1 image. Otherwise
            // a domain image is built into paramEx.pImg.domianImg and passed to the native call
            // instead, so this call changes the caller's image object.
            ToolInterfaceApi.bradadexJudgeImageInfo(ref temImg, out isMaskedImage, (int)EBradadexImageInfoType.E_BRADADEX_IMAGE_INFO_MASKED, (int)EBradadexImageType.E_BRADADEX_IMAGE_TYPE_U8C1, 0);
            if (1 == isMaskedImage)//有效区域
            {
                emptyImg = paramEx.pImg.GetImageStruct();
            }
            else
            {
                ToolInterfaceApi.bradadexCreateEmptyImage(ref paramEx.pImg.domianImg);
                ToolInterfaceApi.bradadexGetDomainImage(ref temImg, ref paramEx.pImg.domianImg, (int)EBradadexImageType.E_BRADADEX_IMAGE_TYPE_U8C1, 0);
                emptyImg = paramEx.pImg.domianImg;
            }

            IntPtr temImg2 = MarshalTool.MarshalStructureToPtr(emptyImg);
            procParam.pImg = temImg2;
            //Detection  Graph
            IntPtr[] pintpt = new IntPtr[16];
            int effecNum = 0;
            if (paramEx.pDetectionGraph != null)
            {
                effecNum = paramEx.pDetectionGraph.Length;
                effecNum = effecNum > 16 ? 16 : effecNum;
                for (int i = 0; i < effecNum; i++)
                {
                    BradadexOCRGraphBaseEx temGraphEx = paramEx.pDetectionGraph[i];
                    BradadexOCRGraphBase temgraphEx = new BradadexOCRGraphBase();
                    IntPtr tem = IntPtr.Zero;
                    // A graph whose lx or ly is zero gets a null slot instead of a marshaled
                    // shape. Example: three graphs where the second has lx = 0 give slots p0, 0,
                    // p2, then zeros up to slot 15.
                    if ((paramEx.pDetectionGraph[i].graph.lx != 0 && paramEx.pDetectionGraph[i].graph.ly != 0))
                    {
                        IntPtr tempIntptrgraph = MarshalTool.MarshalStructureToPtr(paramEx.pDetectionGraph[i].graph);
                        temgraphEx.type = (int)temGraphEx.type;
                        temgraphEx.graph = tempIntptrgraph;
                        tem = MarshalTool.MarshalStructureToPtr(temgraphEx);
                        // Both the shape block and the base struct that points to it are recorded
                        // for freeing. Null slots are recorded too and are skipped when freeing.
                        cacheIntPtrs.Add(tempIntptrgraph);
                    }
                    pintpt[i] = tem;
                    cacheIntPtrs.Add(tem);
                }
                
            }
            // Slots from effecNum to 15 are set to zero, giving the null tail the native struct
            // expects after the last graph.
            for (int i = effecNum; i < 16; i++)
            {
                pintpt[i] = IntPtr.Zero;
            }
            procParam.pDetectionGraph = pintpt;

            // The native result lands in the result field, not a local, so bradadexOCRResult2Json
            // can later pass that same native result back.
            int situation = OCRApi.bradadexOCRProcess(handle, ref procParam, ref result);
            // All unmanaged input blocks are freed right after the call, whatever it returned.
            // temMaskRoi may be IntPtr.Zero, which FreeHGlobal ignores.
            Marshal.FreeHGlobal(temImg2);
            Marshal.FreeHGlobal(temMaskRoi);
            foreach (IntPtr ptr in cacheIntPtrs)
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
            cacheIntPtrs.Clear();
            BelreTra.Common.ErrorInfoEnum errorInfo = (BelreTra.Common.ErrorInfoEnum)situation;
            // OutResultEx runs even when the native call returned an error code, so resultEx
            // reflects whatever result holds at that point.
            OutResultEx(ref resultEx, ref result);//输出

            return errorInfo;
        }

        /// <summary>
        /// Copies the native result into managed objects. Text entries sit back to back at
        /// pTextInfo, one every sizeof(BradadexOCRTextInfo) bytes; for example, entry 2 starts at
        /// pTextInfo + 2 * size.
        /// </summary>
        private static void OutResultEx(ref BradadexOCRProcessResultEx resultEx,ref BradadexOCRProcessResult result)
        {
            // resultEx is replaced with a fresh struct. When nObject == 0, pTextInfo stays null
            // rather than becoming an empty list.
            resultEx = new BradadexOCRProcessResultEx();
            resultEx.nObject = result.nObject;
            if (result.nObject == 0) { return;}
            resultEx.pTextInfo = new List<BradadexOCRTextInfoEx>();
            for (int i = 0; i < result.nObject; i++)
            {
                BradadexOCRTextInfoEx temtextInfoEx = new BradadexOCRTextInfoEx();

                int SizeOfBradadexOCRTextInfo = Marshal.SizeOf(typeof(BradadexOCRTextInfo));
                IntPtr temp = (IntPtr)((Int64)result.pTextInfo + (Int64)i * SizeOfBradadexOCRTextInfo); //遍历每一个  //对象特征结果
                BradadexOCRTextInfo tempInfo = (BradadexOCRTextInfo)Marshal.PtrToStructure(temp, typeof(BradadexOCRTextInfo));

                uint charNum = tempInfo.charNum;
                temtextInfoEx.charNum = tempInfo.charNum;
                BradadexOCRGraphBaseEx BradadexOCTextGraph = new BradadexOCRGraphBaseEx();
                BradadexOCTextGraph.type = (EBradadexGraphType)tempInfo.pGraph.type;
                // The line shape is always read as an BradadexRectangle, whatever its type value says.
                BradadexRectangle BradadexOCTextRe = (BradadexRectangle)Marshal.PtrToStructure(tempInfo.pGraph.graph, typeof(BradadexRectangle));
                BradadexOCTextGraph.graph = BradadexOCTextRe;                
                temtextInfoEx.pGraph = BradadexOCTextGraph;


                temtextInfoEx.charNum = tempInfo.charNum;
                temtextInfoEx.contents = tempInfo.contents;
                temtextInfoEx.status = tempInfo.status;
                temtextInfoEx.score = tempInfo.score;
                temtextInfoEx.reserved = tempInfo.reserved;
                // pCharInfo is sized from charNum, so a line with charNum 0 gets an empty array
                // and the character loop is skipped.
                temtextInfoEx.pCharInfo = new BradadexOCRCharInfoEx[charNum];

                int SizeOfBradadexOCRTextCharInfo = Marshal.SizeOf(typeof(BradadexOCRCharInfo));
                for (int j = 0; j < charNum; j++)
                {

                    IntPtr temCharInfo = (IntPtr)((Int64)tempInfo.pCharInfo + (Int64)j * SizeOfBradadexOCRTextCharInfo); //遍历每一个  //对象特征结果
                    BradadexOCRCharInfo tempCharInfo = (BradadexOCRCharInfo)Marshal.PtrToStructure(temCharInfo, typeof(BradadexOCRCharInfo));

                    // As with the line shape, each character box is read as a BradadexRectangle
                    // regardless of charRect.type.
                    BradadexRectangle BradadexOCTextChar = (BradadexRectangle)Marshal.PtrToStructure(tempCharInfo.charRect.graph, typeof(BradadexRectangle));
                    BradadexOCRCharInfoEx charInfoEx = new BradadexOCRCharInfoEx();
                    charInfoEx.img = new BradadexImage();
                    string tempStr = "";
                    // The character text stops at the first '\0' or at the end of the array. For
                    // example, 'A', 'B', '\0', 'C' gives "AB".
                    for (int k = 0; k < tempCharInfo.contents.Length; k++)
                    {
                        if (tempCharInfo.contents[k].ToString() == "\0")
                        {
                            break;
                        }
                        tempStr += tempCharInfo.contents[k].ToString();
                    }
                    charInfoEx.contents = tempStr;
                    charInfoEx.score = tempCharInfo.score;
                    charInfoEx.img.Update(tempCharInfo.img);
                    charInfoEx.img.isDispose = true;
                    charInfoEx.reserved = tempCharInfo.reserved;
                    BradadexOCRGraphBaseEx pBradadexOCRGraphBaseExTem = new BradadexOCRGraphBaseEx();
                    pBradadexOCRGraphBaseExTem.type = (EBradadexGraphType)tempCharInfo.charRect.type;
                    pBradadexOCRGraphBaseExTem.graph = BradadexOCTextChar;
                    charInfoEx.charRect = pBradadexOCRGraphBaseExTem;
                    temtextInfoEx.pCharInfo[j] = charInfoEx;
                }
                resultEx.pTextInfo.Add(temtextInfoEx);
            }
        }
        public ErrorInfoEnum bradadexOCRGetVersion(ref IntPtr version)
        {
            int ret = OCRApi.bradadexOCRGetVersion(ref version);
            return (ErrorInfoEnum)ret;
        }
        internal ErrorInfoEnum bradadexOCRRelease()
        {
            // All channel state is cleared even when the native release fails, and its code is
            // returned afterwards. The model copies are freed here because the channel configured
            // from them is gone.
            int ret = OCRApi.bradadexOCRRelease(ref handle);
            _ModelDic.Clear();
            Marshal.FreeHGlobal(_recModelCopy);
            _recModelCopy = IntPtr.Zero;
            Marshal.FreeHGlobal(_detModelCopy);
            _detModelCopy = IntPtr.Zero;
            _IsDisposed = true;
            handle = IntPtr.Zero;
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRResult2Json(ref BradadexOCRProcessResultEx resultEx, ref string jsonString)
        {
            IntPtr intptrJsonString = IntPtr.Zero;
            int ret = 0;
            // The stored native result is converted only when its object count matches resultEx.
            // Otherwise no native call is made, jsonString is left unchanged, and 0 is returned.
            // Example: a resultEx holding 3 objects, checked after a newer process call that found
            // 2, skips the conversion.
            if (resultEx.nObject == result.nObject)
            {
                ret = OCRApi.bradadexOCRResult2Json(handle, ref result, ref intptrJsonString);
                // The native pointer returned by the call is decoded as UTF-8 into a managed
                // string.
                jsonString = MarshalTool.PtrToStringUtf8(intptrJsonString);
            }

            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRReadModel(ref IntPtr modelHandle, string fileName)
        {
            readOcrPatternStr = fileName;
            int ret = OCRApi.bradadexOCRReadModel(ref modelHandle, fileName);
            // Any non-zero handle is recorded, whatever code the read returned. A handle already
            // in _ModelDic keeps its first file name.
            if (modelHandle != IntPtr.Zero)
            {
                if (!_ModelDic.ContainsKey(modelHandle))
                {
                    _ModelDic.Add(modelHandle, fileName);
                }
            }
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRFreeModel(ref IntPtr modelHandle)
        {
            // modelHandle is zeroed whatever the native call returns, and the handle's entry stays
            // in _ModelDic.
            int ret = OCRApi.bradadexOCRFreeModel(ref modelHandle);
            modelHandle = IntPtr.Zero;;
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGraph2Vertex(ref BradadexOCRGraphBaseEx graphEx, ref BradadexPoint pts, int isAngle)
        {
            BradadexOCRGraphBase graph = new BradadexOCRGraphBase();
            // The rectangle is marshaled into a temporary unmanaged block for the call and freed
            // right after it.
            graph.graph = MarshalTool.MarshalStructureToPtr(graphEx.graph);
            graph.type = (int)graphEx.type;
            int ret = OCRApi.bradadexOCRGraph2Vertex(ref graph, ref pts, isAngle);
            Marshal.FreeHGlobal(graph.graph);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGetModelFileVersion(string graphEx, ref string version)
        {
            int ret = OCRApi.bradadexOCRGetModelFileVersion(graphEx, ref version);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRGetModelVersion(IntPtr modelHandle, ref string version)
        {
            // modelHandle is a by-value parameter, so the by-ref native call can change only the
            // local copy, never the caller's variable.
            int ret = OCRApi.bradadexOCRGetModelVersion(ref modelHandle, ref version);
            return (ErrorInfoEnum)ret;
        }
        public ErrorInfoEnum bradadexOCRResetGraphROI(BradadexOCRGraphBaseEx[] bradadexGraphROI, int width, int height, ref BradadexOCRGraphBaseEx[] bradadexRestRect)
        {
            // This local list shadows the field, so the blocks freed here never mix with those
            // from bradadexOCRProcess.
            List<IntPtr> cacheIntPtrs = new List<IntPtr>();
            BradadexOCRGraphBase[] baseInfo = new BradadexOCRGraphBase[2];
            int count = 0;
            for (int i = 0; i < bradadexGraphROI.Length; i++)
            {
                BradadexOCRGraphBase graph = new BradadexOCRGraphBase();
                graph.type = (int)bradadexGraphROI[i].type;
                graph.graph = MarshalTool.MarshalStructureToPtr(bradadexGraphROI[i].graph);
                // Only graphs with non-zero lx and ly are kept and counted, and the output array
                // gets one entry per kept graph. Example: inputs with (lx, ly) of (10, 5) and (0,
                // 8) give count 1 and a one-element bradadexRestRect.
                if ((bradadexGraphROI[i].graph.lx != 0 && bradadexGraphROI[i].graph.ly != 0))
                {
                    baseInfo[count] = graph;
                    cacheIntPtrs.Add(graph.graph);
                    count += 1;
                }
            }
            bradadexRestRect = new BradadexOCRGraphBaseEx[count];
            int nRet = 0;
            for (int i = 0; i < count; i++)
            {
                IntPtr ptr = MarshalTool.MarshalStructureToPtr(baseInfo[i]);
                BradadexOCRGraphBase resetBase = new BradadexOCRGraphBase();
                resetBase.type = 0;
                // Each reset gets an output base struct of type 0 pointing to a rectangle-sized
                // block for the native side to fill. Its type and rectangle are read back after
                // the call.
                resetBase.graph = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(BradadexRectangle)));
                IntPtr resetPtr = MarshalTool.MarshalStructureToPtr(resetBase);
                nRet = OCRApi.bradadexOCRResetGraphROI(ptr, width, height, resetPtr);
                BradadexOCRGraphBase tem2 = (BradadexOCRGraphBase)Marshal.PtrToStructure(resetPtr, typeof(BradadexOCRGraphBase));
                bradadexRestRect[i].type = (EBradadexGraphType)tem2.type;
                bradadexRestRect[i].graph = MarshalTool.MarshalPtrToStruct<BradadexRectangle>(tem2.graph);
                Marshal.FreeHGlobal(ptr);
                Marshal.FreeHGlobal(resetBase.graph);
            }
            foreach (IntPtr ptr in cacheIntPtrs)
            {
                if (ptr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(ptr);
                }
            }
            // Only the code from the last native call is returned. With no kept graphs it is 0.
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        ///  释放对象
        /// </summary>
        public void Dispose()
        {
            // Release runs only once, and suppressing finalization afterwards stops the finalizer
            // from running for this instance.
            if (!_IsDisposed)
            {
                this.bradadexOCRRelease();
                GC.SuppressFinalize(this);
            }
        }
    }
}
