/*
 * Drives a native EL classification tool through its handle. Classify and GetROIImage each set the
 * input image and an optional region, call the native infer or ROI routines, and copy the results
 * into managed objects. Training goes through SetTrainData, which pushes each TrainItem's image
 * and region into the tool and adds it under its category. The native train or update call then
 * writes a model file. RemoveCategory and RemoveTrainedImage edit the model and write it to an
 * output path. LoadThumbnailImages fills a per-category thumbnail cache, which
 * GetCategoryThumbnail reads; the cache stays empty until that load has run.
 */
using DALRENOHelper = DALMELIO.Algorithm.Wrapper.Tool.DALRENOHelper;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Log;
using WelmeFen;
using PelnoLio;
using BasicFunctions_advanced = PelnoLio.BasicFunctions_advanced;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace DALMELIO.Algorithm.Wrapper.Tool.ELClassify
{
    /// <summary>
    /// Every native status passes through Check, and a false result ends the method at that step. A
    /// failed call can therefore leave the tool holding the image and region set by earlier steps.
    /// </summary>
    public class ELClassifyTool : ELToolBase
    {
        //因为离线训练无法计算结果，所以我这里存储加载的模型训练结果，界面显示需要使用
        protected Dictionary<int, TrainItem> _modelTrainedThumbnailItems = new Dictionary<int, TrainItem>();


        protected override DalreNo_Enum_ToolType Type
        {
            get { return DalreNo_Enum_ToolType.ELTool; }
        }

        /// <summary>
        /// Selects the classify variant. The base class stamps this value on the tool pointer
        /// before initializing, and Classify passes it when releasing its result buffer.
        /// </summary>
        protected override DalreNo_Enum_ELToolType_Advanced ELType
        {
            get { return DalreNo_Enum_ELToolType_Advanced.ElClassifyTool; }
        }

        /// <summary>
        /// Steps run in order: image, region, inference, then results. A failed step returns false
        /// with errorCode set and result as freshly constructed.
        /// </summary>
        public bool Classify(IVPImage inputImage, VPGeometry roi, bool isOutputROIImage,
            out ELClassifyResult result, out string errorCode)
        {
            result = new ELClassifyResult();
            errorCode = string.Empty;

            // 设置输入图像
            if (!SetInputImage(inputImage, out errorCode))
            {
                return false;
            }


            // A null roi leaves an empty region array, so the native region call gets a count of
            // zero. A non-null roi becomes one region, mapped from the roi's own space into pixel
            // space through the input image's transform.
            DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
            if (roi != null)
            {
                regions = new DalreNo_Structure_RegionTypeAndParam[1];
                regions[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, inputImage.GetTransform(roi.SpaceName, "Pixel"));
            }
            // 设置检测区域
            if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(ToolPtr.toolHandle, regions, regions.Length, LogFunc), out errorCode))
            {
                return false;
            }

            // 执行分类检查
            if (!Check(BasicFunctions_advanced.DalreNo_Function_ELToolInfer_Advanced(ToolPtr, DALRENOHelper.LogFunc), out errorCode))
            {
                return false;
            }

            // 获取分类检查结果
            long resultDataAddress = 0;
            // The try opens before the results call so the finally can return the native result
            // buffer on every exit after this point, including the early returns below.
            try
            {
                if (!Check(BasicFunctions_advanced.DalreNo_Function_GetELToolResults_Advanced(ToolPtr, ref resultDataAddress, DALRENOHelper.LogFunc), out errorCode))
                {
                    return false;
                }

                // The address points at a result structure held in native memory. PtrToStructure
                // copies it into a managed struct, and only the class index and score are read
                // from it.
                DalreNo_Structure_ELTool_Result eLTool_result = (DalreNo_Structure_ELTool_Result)Marshal.PtrToStructure(new IntPtr(resultDataAddress), typeof(DalreNo_Structure_ELTool_Result));
                result.ID = eLTool_result.clsIndex;
                // The score keeps four decimals; for example, 0.912345 becomes 0.9123.
                result.Score = Math.Round(eLTool_result.clsScore, 4);

                if (isOutputROIImage)
                {
                    DalreNo_Structure_Image roiImage = new DalreNo_Structure_Image();
                    // If fetching the ROI image fails, errorCode keeps that failure text, but the
                    // method still returns true with ID and Score filled and ROIImage unset.
                    if (Check(BasicFunctions_advanced.DalreNo_Function_GetELToolROIImg_Advanced(ToolPtr, true, ref roiImage, DALRENOHelper.LogFunc), out errorCode))
                    {
                        // If the pixel type is none of Grey8, Grey16 or RGB8, outputImage stays
                        // null and ROIImage is left unset.
                        VPImage outputImage = null;
                        // Grey8, Grey16 and RGB8 map to 8-bit grey, 16-bit grey and 24-bit colour
                        // managed images of the same width and height.
                        if (roiImage.Type == DalreNo_Enum_ImageType.Grey8)
                        {
                            outputImage = new VPImage8Gray(roiImage.Width, roiImage.Height);
                        }
                        else if (roiImage.Type == DalreNo_Enum_ImageType.Grey16)
                        {
                            outputImage = new VPImage16Gray(roiImage.Width, roiImage.Height);
                        }
                        else if (roiImage.Type == DalreNo_Enum_ImageType.RGB8)
                        {
                            outputImage = new VPImage24Color(roiImage.Width, roiImage.Height);
                        }
                        if (outputImage == null)
                        {
                            return true;
                        }

                        // The descriptor gives the native assign call the address of outputImage's
                        // own buffer. Stride, width and height come from the managed image, so row
                        // padding matches what it allocated. outputImage gets no other pixel
                        // writes before it is stored, so its content comes from this call.
                        DalreNo_Structure_Image outputImageInfor = new DalreNo_Structure_Image();
                        outputImageInfor.Stride = outputImage.Stride;
                        outputImageInfor.Width = outputImage.Width;
                        outputImageInfor.Type = roiImage.Type;
                        outputImageInfor.Height = outputImage.Height;
                        outputImageInfor.Data = outputImage.DataPtr.ToInt64();
                        if (!Check(BasicFunctions_advanced.DalreNo_Function_AssignELToolImg_Advanced(ToolPtr, ref outputImageInfor, DALRENOHelper.LogFunc), out errorCode))
                        {
                            return false;
                        }

                        result.ROIImage = outputImage;
                    }
                }
            }
            finally
            {
                try
                {
                    // An address of zero means the results call never filled the buffer, so there
                    // is nothing to release. A failed release is only logged and never changes the
                    // return value or the error code.
                    string releaseErrorCode;
                    if (resultDataAddress != 0 && !Check(BasicFunctions_advanced.DalreNo_Function_ReleaseELToolResults_Advanced(ELType, resultDataAddress), out releaseErrorCode))
                    {
                        RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, releaseErrorCode, null);
                    }
                }
                catch (Exception ex)
                {
                    // An exception from the release is logged with the current errorCode and is
                    // not rethrown.
                    RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, errorCode, ex.ToString());
                }
            }

            return true;
        }

        /// <summary>
        /// 训练新模型，目前模型保存路径.el
        /// </summary>
        /// <param name="trainImages"></param>
        /// <param name="modelType"></param>
        /// <param name="outputModelPath"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool TrainNewModel(List<TrainItem> trainImages, DalreNo_Enum_ELToolModelType_Advanced modelType, string outputModelPath, out string errorCode)
        {
            // Items are added as NewTrain data before the native train call writes the model to
            // outputModelPath. If adding any item fails, training is not attempted, but items
            // added before it are already in the tool.
            errorCode = string.Empty;

            if (!SetTrainData(trainImages, DalreNo_Enum_ELDataType_Advanced.NewTrain, out errorCode))
            {
                return false;
            }

            //新建模型
            if (!Check(BasicFunctions_advanced.DalreNo_Function_TrainELTool_Advanced(ToolPtr, modelType, outputModelPath, DALRENOHelper.LogFunc), out errorCode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like TrainNewModel, except the data is tagged UpdateTrain and the native call
        /// starts from the model at oldModelPath before writing to outputModelPath.
        /// </summary>
        public bool UpdateTrainModel(List<TrainItem> trainImages, string oldModelPath, string outputModelPath, out string errorCode)
        {
            errorCode = string.Empty;

            if (!SetTrainData(trainImages, DalreNo_Enum_ELDataType_Advanced.UpdateTrain, out errorCode))
            {
                return false;
            }

            //更新模型
            if (!Check(BasicFunctions_advanced.DalreNo_Function_UpdateTrainELTool_Advanced(ToolPtr, oldModelPath, outputModelPath, DALRENOHelper.LogFunc), out errorCode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same image and region setup as Classify but runs no inference. The ROI image is
        /// fetched with the flag false, where Classify passes true. Any failure returns null with
        /// errorCode set.
        /// </summary>
        public IVPImage GetROIImage(IVPImage inputImage, VPGeometry roi, out string errorCode)
        {
            // 设置输入图像
            if (!SetInputImage(inputImage, out errorCode))
            {
                return null;
            }


            DalreNo_Structure_RegionTypeAndParam[] regions = new DalreNo_Structure_RegionTypeAndParam[0];
            if (roi != null)
            {
                regions = new DalreNo_Structure_RegionTypeAndParam[1];
                regions[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, inputImage.GetTransform(roi.SpaceName, "Pixel"));
            }
            // 设置检测区域
            if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(ToolPtr.toolHandle, regions, regions.Length, LogFunc), out errorCode))
            {
                return null;
            }
            DalreNo_Structure_Image roiImage = new DalreNo_Structure_Image();
            if (Check(BasicFunctions_advanced.DalreNo_Function_GetELToolROIImg_Advanced(ToolPtr, false, ref roiImage, DALRENOHelper.LogFunc), out errorCode))
            {
                // Pixel types other than these three leave the image null, and null is returned
                // with an error code.
                VPImage outputImage = null;
                if (roiImage.Type == DalreNo_Enum_ImageType.Grey8)
                {
                    outputImage = new VPImage8Gray(roiImage.Width, roiImage.Height);
                }
                else if (roiImage.Type == DalreNo_Enum_ImageType.Grey16)
                {
                    outputImage = new VPImage16Gray(roiImage.Width, roiImage.Height);
                }
                else if (roiImage.Type == DalreNo_Enum_ImageType.RGB8)
                {
                    outputImage = new VPImage24Color(roiImage.Width, roiImage.Height);
                }
                if (outputImage == null)
                {
                    errorCode = $"Unsupported image type {roiImage.Type}";
                    return null;
                }

                DalreNo_Structure_Image outputImageInfor = new DalreNo_Structure_Image();
                outputImageInfor.Stride = outputImage.Stride;
                outputImageInfor.Width = outputImage.Width;
                outputImageInfor.Type = roiImage.Type;
                outputImageInfor.Height = outputImage.Height;
                outputImageInfor.Data = outputImage.DataPtr.ToInt64();
                if (!Check(BasicFunctions_advanced.DalreNo_Function_AssignELToolImg_Advanced(ToolPtr, ref outputImageInfor, DALRENOHelper.LogFunc), out errorCode))
                {
                    return null;
                }

                return outputImage;
            }

            // Reached only when the ROI fetch fails; errorCode then holds that failure.
            return null;
        }

        /// <summary>
        /// 移除所有Category数据
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="outputModelPath"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool RemoveCategory(int categoryID, string outputModelPath, out string errorCode)
        {
            // Removes label categoryID from the model and writes it to outputModelPath. errorCode
            // comes straight from Check, without the wrapped message that RemoveTrainedImage
            // builds.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_RemoveModelLabelELTool_Advanced(ToolPtr, categoryID, outputModelPath, DALRENOHelper.LogFunc), out errorCode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 移除训练图像
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="imageID"></param>
        /// <param name="outputModelPath"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public bool RemoveTrainedImage(int categoryID, string imageID, string outputModelPath, out string errorCode)
        {
            //ID 现阶段接口传String
            if (!Check(BasicFunctions_advanced.DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced(ToolPtr, imageID, true, outputModelPath, DALRENOHelper.LogFunc), out errorCode))
            {
                // The raw code is logged first and then replaced with a translated message naming
                // the native function. The caller gets the wrapped text, while the log keeps the
                // original.
                RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, errorCode, null);
                errorCode = $"{TranslateHelper.Translate("NativeMethod", true, false)} \"BasicFunctions_advanced.DalreNo_Function_RemoveTraindatasetByUUIDELTool_Advanced\" {TranslateHelper.Translate("Failed", true, false)}, {errorCode}";
                return false;
            }

            return true;
        }






        /// <summary>
        /// 根据描述给的过程，先先存储ModelThumbnail缩略图的IntPtr，再GetThumbnailsELTool
        /// 或者可以直接加载模型集的方式，但是占用内存大
        /// </summary>
        /// <returns></returns>
        public bool LoadThumbnailImages()
        {
            // r stays true when the tool returns no thumbnails, so an empty result counts as
            // success with an empty cache.
            bool r = true;
            //释放内存
            _modelTrainedThumbnailItems.Clear();

            IntPtr itemPtrs = IntPtr.Zero;
            int itemCounts = 0;
            // The native call hands back an array of itemCounts image-data structs at itemPtrs.
            // That memory stays native until the release call in the finally below.
            if (!Check(BasicFunctions_advanced.DalreNo_Function_GetThumbnailsELTool_Advanced(ToolPtr,out itemPtrs,ref itemCounts, DALRENOHelper.LogFunc),out var _errorCode))
            {
                RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, _errorCode, null);
                _errorCode = $"{TranslateHelper.Translate("NativeMethod", true, false)} \"BasicFunctions_advanced.DalreNo_Function_GetThumbnailsELTool_Advanced\" {TranslateHelper.Translate("Failed", true, false)}, {_errorCode}";
                return false;
            }

            // Reading and releasing happen only when both a positive count and a non-zero pointer
            // came back.
            if (itemCounts > 0 && itemPtrs != IntPtr.Zero)
            {
                try
                {
                    for (int i = 0; i < itemCounts; i++)
                    {
                        // Element i sits at itemPtrs plus i times the struct size; for example, if
                        // the struct were 48 bytes, item 2 would start at offset 96.
                        DalreNo_Structure_ELTool_ImageData data = Marshal.PtrToStructure<DalreNo_Structure_ELTool_ImageData>(itemPtrs + i * Marshal.SizeOf<DalreNo_Structure_ELTool_ImageData>());
                        
                        
                        // The native id becomes both the category ID and, as text, the category
                        // name. The uuid becomes the ImageID, and no ROI is attached.
                        var item = new TrainItem(DALRENOHelper.StructureToVPImage(data.image), data.id, data.uuid , null, $"{data.id}");
                        //获取缩略图框图Geometry? 答： 缩略图外框需求面板上手动添加了
                        
                        if (!_modelTrainedThumbnailItems.ContainsKey(item.CategoryID))
                        {
                            // Only the first image of each category is kept as its thumbnail;
                            // later records with the same id are skipped.
                            _modelTrainedThumbnailItems.Add(item.CategoryID, item);
                        }                       
                    }

                    r = true;

                }
                catch
                {
                    // A read error makes the method return false, and any items added before it
                    // stay in the cache.
                    r = false;
                }
                finally
                {
                    try
                    {
                        // The array is released with the same count it came with, even after a
                        // read error. A failed release also makes the result false, and exceptions
                        // thrown by the release are swallowed.
                        if (!Check(BasicFunctions_advanced.DalreNo_Function_ReleaseELToolModelDatas_Advanced(ToolPtr, itemPtrs, itemCounts, DALRENOHelper.LogFunc),out _errorCode))
                        {
                            RunningLog.WriteError(Core.Enums.VPModule.Calibration, GetType().Name, GetType().Name, _errorCode, null);
                            _errorCode = $"{TranslateHelper.Translate("NativeMethod", true, false)} \"BasicFunctions_advanced.DalreNo_Function_ReleaseELToolModelDatas_Advanced\" {TranslateHelper.Translate("Failed", true, false)}, {_errorCode}";
                            r = false;
                        }
                    }
                    catch { }
                }
            }

            return r;

        }

        /// <summary>
        /// Returns null for any category missing from the last LoadThumbnailImages call, and for
        /// every category before that call has run.
        /// </summary>
        public TrainItem GetCategoryThumbnail(int categoryID)
        {
            if (_modelTrainedThumbnailItems.ContainsKey(categoryID))
            {
                return _modelTrainedThumbnailItems[categoryID];
            }

            return null;
        }




        /// <summary>
        /// Each item goes through three steps: set image, set region, then add under its
        /// CategoryID. The first failure stops the loop, and items before it stay added in the
        /// tool.
        /// </summary>
        private bool SetTrainData(List<TrainItem> trainImages, DalreNo_Enum_ELDataType_Advanced dataType, out string errorCode)
        {
            errorCode = string.Empty;

            for (int i = 0; i < trainImages.Count; i++)
            {
                if (!SetInputImage(trainImages[i].Image, out errorCode))
                {
                    return false;
                }
                VPGeometry roi = trainImages[i].ROI;
                DalreNo_Structure_RegionTypeAndParam[] rgs = new DalreNo_Structure_RegionTypeAndParam[0];
                if (roi != null)
                {
                    rgs = new DalreNo_Structure_RegionTypeAndParam[1];
                    rgs[0] = DALRENOHelper.VPGeometryToRegionParam(roi, false, trainImages[i].Image.GetTransform(roi.SpaceName, "Pixel"));
                }
                else
                {
                    // A missing ROI falls back to a rectangle centred on the image and as large as
                    // it. For example, a 640x480 image gives centre (320, 240) and size 640x480.
                    VPRectAffine roiRect = new VPRectAffine(trainImages[i].Image.Width / 2d, trainImages[i].Image.Height / 2d, trainImages[i].Image.Width, trainImages[i].Image.Height, 0, 0);
                    roi = roiRect;
                    rgs = new DalreNo_Structure_RegionTypeAndParam[1];
                    DalreNo_Structure_RegionTypeAndParam item = new DalreNo_Structure_RegionTypeAndParam();
                    item.Type = DalreNo_Enum_RegionType.Rectangle;
                    item.IsAdded = 1;
                    // The fallback rectangle is still mapped through the image transform into
                    // pixel space. Only its centre and size are copied, narrowed to float.
                    var pixelROI = roiRect.Transform(trainImages[i].Image.GetTransform(roi.SpaceName, "Pixel"));
                    item.RectangleParam.CenterX = (float)pixelROI.CenterX;
                    item.RectangleParam.CenterY = (float)pixelROI.CenterY;
                    item.RectangleParam.Width = (float)pixelROI.Width;
                    item.RectangleParam.Height = (float)pixelROI.Height;
                    rgs[0] = item;
                }

                // 设置检测区域
                if (!Check(BasicFunctions.DalreNo_Function_SetRegionParam(ToolPtr.toolHandle, rgs, rgs.Length, LogFunc), out errorCode))
                {
                    return false;
                }

                // The ID sent to the tool is always a new one from CreateImageID, not the item's
                // own ImageID.
                string imageID = CreateImageID();

                //添加训练数据
                if (!Check(BasicFunctions_advanced.DalreNo_Function_AddDatasELTool_Advanced(ToolPtr, trainImages[i].CategoryID, imageID, dataType, DALRENOHelper.LogFunc), out errorCode))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
