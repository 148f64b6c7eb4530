/*
 * Base for the native EL tools. It owns the native tool pointer, initializes it after setting the
 * licence flag, and releases it on dispose. LoadModel and UpdateTrainedImages both receive a
 * native array of training image records. Each keeps the array's pointer and count and mirrors the
 * records into managed lists and a per-category dictionary of TrainItems. The array stays
 * allocated until ReleaseModel, the next load or update, or UnloadModelImageDataSet returns it
 * with the stored count, so pointer and count are always changed together. Subclasses supply
 * ELType, which is stamped on the tool pointer before initialization.
 */
using DALRENOHelper = DALMELIO.Algorithm.Wrapper.Tool.DALRENOHelper;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using WelmeFen;
using PelnoLio;
using BasicFunctions_advanced = PelnoLio.BasicFunctions_advanced;
using DALMELIO.Core.Image;

namespace DALMELIO.Algorithm.Wrapper.Tool.ELClassify
{
    public abstract class ELToolBase : VPToolBase
    {
        protected const string SegTypeName = "ELTool";

        // 直接从工具中获取训练结果，然后进行转换
        protected IntPtr _modelImgDataPtr = IntPtr.Zero;
        /// <summary>
        /// Managed copies of the native records from the last load or update; each of those
        /// replaces the whole list.
        /// </summary>
        protected List<DalreNo_Structure_ELTool_ImageData> _modelImgDatas = new List<DalreNo_Structure_ELTool_ImageData>();
        /// <summary>
        /// Images built from those records, in native order.
        /// </summary>
        protected List<IVPImage> _modelTrainedImgs = new List<IVPImage>();
        // 需要UI添加区域
        protected Dictionary<int, List<TrainItem>> _modelTrainedItems = new Dictionary<int, List<TrainItem>>();
        /// <summary>
        /// Exposes the live dictionary itself, so callers see it cleared and refilled by later
        /// loads.
        /// </summary>
        public Dictionary<int, List<TrainItem>> TrainedItems => _modelTrainedItems;

        //是否训练了图像集
        public bool HasImageDataSet = false;
        /// <summary>
        /// Filled by the native initialize call with the handle that later native calls use.
        /// </summary>
        protected DalreNo_Structure_ELToolPtr_Advanced _toolPtr;
        protected DalreNo_Structure_ELToolPtr_Advanced ToolPtr { get { return _toolPtr; } }
        protected bool _disposed;



        /// <summary>
        /// Element count of the array at _modelImgDataPtr, passed back when that array is released.
        /// </summary>
        protected int _modelTrainedImgCount = 0;

        /// <summary>
        /// Pinned in InitializeTool and passed to the native initialize call as the tool name
        /// buffer.
        /// </summary>
        protected static byte[] toolData = new byte[] { 0x74, 0x6F, 0x6F, 0x6C, 0x31, 0x00 };

        protected override DalreNo_Enum_ToolType Type
        {
            get { return DalreNo_Enum_ToolType.ELTool; }
        }

        protected abstract DalreNo_Enum_ELToolType_Advanced ELType
        {
            get;
        }

        /// <summary>
        /// True only when the native initialize call succeeded and reported state 0.
        /// </summary>
        public bool InitializedResult
        {
            get;
            private set;
        }

        /// <summary>
        /// Releases any earlier array and clears the caches first. A failed load therefore leaves
        /// no cached images and HasImageDataSet false.
        /// </summary>
        public virtual bool LoadModel(string modelPath, bool loadImageSet, out string errorCode)
        {
            bool result = true;
            int imageCounts = 0;
            //每次加载，释放内存，然后加载工具内存
            ReleaseModel();
            IntPtr dataPtr;
            if (!Check(BasicFunctions_advanced.DalreNo_Function_LoadModelELTool_Advanced(ToolPtr, modelPath, loadImageSet, true, ref imageCounts, out dataPtr, DALRENOHelper.LogFunc), out errorCode))
            {
                RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, errorCode, null);
                errorCode = $"{TranslateHelper.Translate("NativeMethod", true, false)} \"BasicFunctions_advanced.DalreNo_Function_LoadModelELTool_Advanced\" {TranslateHelper.Translate("Failed", true, false)}, {errorCode}";
                HasImageDataSet = false;
                return false;
            }
            // The array is kept, not released, here. ReleaseModel and the other reset paths return
            // it later with this count.
            _modelImgDataPtr = dataPtr;
            _modelTrainedImgCount = imageCounts;
            _modelTrainedImgs.Clear();
            _modelTrainedItems.Clear();
            List<DalreNo_Structure_ELTool_ImageData> imageDatas = new List<DalreNo_Structure_ELTool_ImageData>();
            if (imageCounts > 0 && _modelImgDataPtr != IntPtr.Zero)
            {
                try
                {
                    for (int i = 0; i < imageCounts; i++)
                    {
                        DalreNo_Structure_ELTool_ImageData data = Marshal.PtrToStructure<DalreNo_Structure_ELTool_ImageData>(_modelImgDataPtr + i * Marshal.SizeOf<DalreNo_Structure_ELTool_ImageData>());
                        imageDatas.Add(data);
                        IVPImage image = DALRENOHelper.StructureToVPImage(data.image);
                        _modelTrainedImgs.Add(image);
                        TrainItem item = new TrainItem(image, data.id, data.uuid, null, $"{data.id}");
                        // Items are grouped by native id. For example, records with ids 0, 0 and 1
                        // yield two lists, of sizes 2 and 1.
                        if (!_modelTrainedItems.ContainsKey(item.CategoryID))
                        {
                            _modelTrainedItems.Add(item.CategoryID, new List<TrainItem>());
                        }
                        _modelTrainedItems[item.CategoryID].Add(item);
                    }

                    result = true;

                }
                catch
                {
                    // A read error returns false but keeps the pointer, the count and the partly
                    // filled lists.
                    result = false;
                }
            }

            _modelImgDatas = imageDatas;

            // Records what the caller asked for, not whether any images were actually read.
            HasImageDataSet = loadImageSet;
            return result;
        }

        /// <summary>
        /// Replaces the cached records with the tool's current training data. Any held array is
        /// released and its caches cleared first. A fresh array is then fetched and mirrored as in
        /// LoadModel, and a failed fetch returns false.
        /// </summary>
        public virtual bool UpdateTrainedImages()
        {
            bool r = true;
            if (_modelImgDataPtr != IntPtr.Zero)
            {
                try
                {
                    // Release exceptions are swallowed so the reset below still runs.
                    BasicFunctions_advanced.DalreNo_Function_ReleaseELToolModelDatas_Advanced(ToolPtr, _modelImgDataPtr, _modelTrainedImgCount, DALRENOHelper.LogFunc);
                }
                catch { }
                _modelImgDataPtr = IntPtr.Zero;
                _modelTrainedImgCount = 0;
                _modelTrainedImgs.Clear();
                _modelImgDatas.Clear();

                foreach (int key in _modelTrainedItems.Keys.ToList())
                {
                    _modelTrainedItems[key].Clear();
                }
                _modelTrainedItems.Clear();
            }
            int imageCount = 0;
            IntPtr dataPtr = IntPtr.Zero;
            string errorCode;
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetTrainDatasetsELTool_Advanced(ToolPtr, ref imageCount, out dataPtr, true, LogFunc), out errorCode))
            {
                RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, errorCode, null);
                errorCode = $"{TranslateHelper.Translate("NativeMethod", true, false)} \"BasicFunctions_advanced.DalreNo_Function_GetTrainDatasetsELTool_Advanced\" {TranslateHelper.Translate("Failed", true, false)}, {errorCode}";
                return false;
            }
            _modelTrainedImgCount = imageCount;
            _modelImgDataPtr = dataPtr;
            _modelTrainedImgs.Clear();
            _modelTrainedItems.Clear();
            List<DalreNo_Structure_ELTool_ImageData> imageDatas = new List<DalreNo_Structure_ELTool_ImageData>();
            if (imageCount > 0 && dataPtr != IntPtr.Zero)
            {
                try
                {
                    for (int i = 0; i < imageCount; i++)
                    {
                        DalreNo_Structure_ELTool_ImageData data = Marshal.PtrToStructure<DalreNo_Structure_ELTool_ImageData>(dataPtr + i * Marshal.SizeOf<DalreNo_Structure_ELTool_ImageData>());
                        imageDatas.Add(data);
                        IVPImage image = DALRENOHelper.StructureToVPImage(data.image);
                        _modelTrainedImgs.Add(image);
                        TrainItem item = new TrainItem(image, data.id, data.uuid, null, $"{data.id}");
                        if (!_modelTrainedItems.ContainsKey(item.CategoryID))
                        {
                            _modelTrainedItems.Add(item.CategoryID, new List<TrainItem>());
                        }
                        _modelTrainedItems[item.CategoryID].Add(item);
                    }

                    r = true;

                }
                catch
                {
                    r = false;
                }
            }

            _modelImgDatas = imageDatas;

            return r;
        }

        /// <summary>
        /// Does nothing unless the last load asked for the image set. If the native removal fails,
        /// the pointer and caches are kept, but HasImageDataSet is still cleared, so a second call
        /// returns at once.
        /// </summary>
        public virtual void UnloadModelImageDataSet()
        {
            if (!HasImageDataSet)
            {
                return;
            }

            string errorCode;
            //卸载模型训练图像集
            if (!Check(BasicFunctions_advanced.DalreNo_Function_RemoveTrainDatasetsELTool_Advanced(ToolPtr, LogFunc), out errorCode))
            {
                RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, errorCode, null);
                errorCode = $"{TranslateHelper.Translate("NativeMethod", true, false)} \"BasicFunctions_advanced.DalreNo_Function_RemoveTrainDatasetsELTool_Advanced\" {TranslateHelper.Translate("Failed", true, false)}, {errorCode}";
            }
            else
            {
                try
                {
                    BasicFunctions_advanced.DalreNo_Function_ReleaseELToolModelDatas_Advanced(ToolPtr, _modelImgDataPtr, _modelTrainedImgCount, DALRENOHelper.LogFunc);

                    _modelImgDataPtr = IntPtr.Zero;
                }
                catch { }


                _modelTrainedImgs.Clear();
                _modelImgDatas.Clear();
                //释放Image资源
                foreach (var key in _modelTrainedItems.Keys)
                {
                    foreach (var item in _modelTrainedItems[key])
                    {
                        ((IDisposable)item.Image)?.Dispose();
                    }
                    _modelTrainedItems[key].Clear();
                }
                _modelTrainedItems.Clear();
            }

            HasImageDataSet = false;
        }

        /// <summary>
        /// Initializing the license flag must come before the native initialize call. The handle is
        /// stored in toolPtr even when initialization fails, and InitializedResult reports whether it
        /// succeeded.
        /// </summary>
        protected override unsafe void InitializeTool()
        {
            // ELType goes on the pointer before the native call, which fills in the rest of
            // _toolPtr.
            _toolPtr.type = ELType;
            DalreNo_Structure_String toolName = new DalreNo_Structure_String();
            toolName.Size = 8;

            //这个需要在ELToolInitialize前设置
            BasicFunctions_advanced.IsOfficialLicense = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.ILicenseService>().GetFeatureData(DALMELIO.Models.Base.Specific.Enums.FeatureCodeType.ELTool) == 1;
            RunningLog.WriteInfo(VPModule.Calibration, SegTypeName, GetType().Name, $"ELTool is official license: {BasicFunctions_advanced.IsOfficialLicense}");

            // Pinning the static array keeps its address fixed while the native call reads the
            // name through toolName.Data.
            fixed (byte* buffer = toolData)
            {
                toolName.Data = buffer;
                int resultStatus = 0;
                string errorCode;
                if (Check(BasicFunctions_advanced.DalreNo_Function_InitializeELTool_Advanced(
                    toolName,
                    ServiceManager.RootPath,
                    -1,
                    ref resultStatus,
                    ref _toolPtr,
                    DalreNo_Enum_ELClsModeType_Advanced.MULTIPLE_CLASSIFIER_0
                    ), out errorCode))
                {
                    // A successful call can still report a non-zero state, and that leaves
                    // InitializedResult false.
                    InitializedResult = resultStatus == 0;
                    RunningLog.WriteInfo(VPModule.Calibration, SegTypeName, GetType().Name, $"Initialize EL tool done. State = {resultStatus}");
                }
                else
                {
                    InitializedResult = false;
                    RunningLog.WriteError(VPModule.Calibration, SegTypeName, GetType().Name, errorCode, $"Initialize EL tool error. State = {resultStatus}");
                }

                // The log function is attached whether or not initialization succeeded.
                if (!Check(BasicFunctions.DalreNo_Function_SetLogFunction(_toolPtr.toolHandle, LogFunc), out errorCode))
                {
                    RunningLog.WriteError(VPModule.Calibration, SegTypeName, GetType().Name, errorCode, string.Empty);
                }
            }

            // Publishes the handle to the inherited toolPtr.
            toolPtr.ToolHandle = _toolPtr.toolHandle;
        }

        /// <summary>
        /// Base disposal runs first on every call. The _disposed guard then keeps the model array
        /// and the native tool from being released twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_disposed)
            {
                return;
            }

            ReleaseModel();

            BasicFunctions_advanced.DalreNo_Function_ReleaseELTool_Advanced(ref _toolPtr);

            _disposed = true;
        }

        /// <summary>
        /// Returns the cached list itself, so changes made by the caller alter the cache. A missing
        /// category gets a new empty list that is not stored.
        /// </summary>
        public List<TrainItem> GetCategoryTrainItems(int categoryID)
        {
            if (_modelTrainedItems.ContainsKey(categoryID))
            {
                return _modelTrainedItems[categoryID];
            }

            return new List<TrainItem>();
        }

        /// <summary>
        /// The ID is the MD5 of the local time text, so it depends only on the clock reading at
        /// millisecond resolution.
        /// </summary>
        public virtual string CreateImageID()
        {
            return Md5(GetCurrentTimeWithMs());
        }

        /// <summary>
        /// Returns the native array if one is held, then resets the count and empties all caches
        /// even when none was held. Cached images are not disposed here.
        /// </summary>
        protected virtual void ReleaseModel()
        {
            if (_modelImgDataPtr != IntPtr.Zero)
            {
                try
                {
                    BasicFunctions_advanced.DalreNo_Function_ReleaseELToolModelDatas_Advanced(ToolPtr, _modelImgDataPtr, _modelTrainedImgCount, DALRENOHelper.LogFunc);
                }
                catch { }
                _modelImgDataPtr = IntPtr.Zero;
            }
            _modelTrainedImgCount = 0;
            _modelTrainedImgs.Clear();
            _modelImgDatas.Clear();
            foreach (int key in _modelTrainedItems.Keys.ToList())
            {
                _modelTrainedItems[key].Clear();
            }
            _modelTrainedItems.Clear();
        }


        private string Md5(string input)
        {
            // A null or empty input yields an empty string instead of a hash.
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // 创建MD5对象
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // 将字符串转换为字节数组
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);

                // 计算哈希值
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // 将字节数组转换为十六进制字符串
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Each of the 16 hash bytes becomes two hex digits, giving a 32-character string.
                foreach (byte b in hashBytes)
                {
                    sb.Append(b.ToString("x2"));  // 转换为小写十六进制
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Uses local time, not UTC, formatted down to milliseconds.
        /// </summary>
        private string GetCurrentTimeWithMs()
        {
            // 简单版本
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }
}
