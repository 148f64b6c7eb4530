/*
 * Runs a color-extraction tool on a 24-bit color input image, optionally limited to a circular or
 * affine-rectangle region, and publishes three outputs: a pixel count, a greyscale mask and a
 * color image. The atom keeps the tool's list of extract regions in step with the region
 * parameters held in its setting. Load pushes saved regions into the tool, ExtractImage re-adds
 * one region and copies the tool's computed data back into it, and RemoveRegionParameter deletes
 * one by name. DoRun stores the latest result in _result, which the record builders and
 * GetOutputImage read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DALMELIO.Algorithm.Models.Color;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ColorExtract;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Color
{
    public class AtomColorExtract : AtomAlgoBase, IAtomOutputImage, IAtomAlgorithm
    {
        #region 字段

        /// <summary>
        /// Keys under which the three output items are declared in SetDefaultOutputItems and filled
        /// in DoRun; the display-name constants are their shown labels.
        /// </summary>
        private const string SegPixelCount = "PixelCount";
        private const string SegGreyscaleImage = "GreyscaleImage";
        private const string SegColorImage = "ColorImage";
        private const string SegPixelCountDisplayName = "Pixel Count";
        private const string SegGreyscaleImageDisplayName = "Greyscale Image";
        private const string SegColorImageDisplayName = "Color Image";

        private AtomColorExtractSetting _setting;

        /// <summary>
        /// Holds the most recent extraction result. DoRun sets it to null first, so after a failed
        /// run the result records and output images come back empty.
        /// </summary>
        private ColorExtractResult _result = new();

        #endregion 字段

        #region 属性
        /// <summary>
        /// Casts the base tool made by CreateTool; the `as` cast yields null if that tool is of
        /// another type.
        /// </summary>
        protected ColorExtractTool ALTool => base.ALTool as ColorExtractTool;

        /// <summary>
        /// Last snapshot of the tool's region list, refreshed by ExtractImage whenever it reads the
        /// tool's regions; its indexes follow the tool's order.
        /// </summary>
        private IList<ColorExtractRegionParameter> _regionParasInALTool = new List<ColorExtractRegionParameter>();

        public override VPToolResultBase Result
        {
            get => _result;
            // The setter accepts any result type, but the `as` cast stores null for anything that
            // is not a ColorExtractResult.
            protected set => _result = value as ColorExtractResult;
        }

        public new AtomColorExtractSetting Setting
        {
            // This is the base setting cast to this atom's type; CreateSetting assigns the same
            // object to the _setting field as well.
            get => base.Setting as AtomColorExtractSetting;
            set => base.Setting = value;
        }

        #endregion 属性

        #region 方法

        #region  执行

        protected override AtomStatus DoRun()
        {
            // Cleared first so that an early error return leaves no stale result for the record
            // and output-image methods.
            _result = null;

            // The image is resolved through the setting's input-image reference and kept as
            // LastInputImage before the checks, even when it is null.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x00450003");
                return AtomStatus.Error;
            }
            else if (!(image is VPImage24Color))
            {
                SetErrorInfo("0x00450103");
                return AtomStatus.Error;
            }

            DALMELIO.Core.Geometry.VPGeometry searchGeometry;
            // The ROI shape picks the geometry passed to Extract. Circle gives a circle, and All
            // passes null. Any other MatchRegion value is read as an affine rectangle. If the
            // ROI's geometry is not of the expected type, the cast yields null.
            if (Setting.ROISetting.MatchRegion == MatchRegion.Circle)
            {
                searchGeometry = Setting.ROISetting.ROI.ToGeometry() as DALMELIO.Core.Geometry.VPCircle;
            }
            else if (Setting.ROISetting.MatchRegion == MatchRegion.All)
            {
                searchGeometry = null;
            }
            else
            {
                searchGeometry = Setting.ROISetting.ROI.ToGeometry() as DALMELIO.Core.Geometry.VPRectAffine;
            }

            // Only the Extract call is timed, and the elapsed milliseconds are written to
            // SegInnerTimeUsed on both failure and success.
            var beginTime = DateTime.Now;
            if (!ALTool.Extract(image, searchGeometry, out var result, out var errorCode))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - beginTime).TotalMilliseconds);
                SetErrorInfo(errorCode, null, null);
                return AtomStatus.Error;
            }
            else
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - beginTime).TotalMilliseconds);

                // On success the three output items are filled from the result under the keys
                // declared in SetDefaultOutputItems.
                _result = result;
                OutputItems.SetValueByName(SegPixelCount, _result.SearchPixelCount);
                OutputItems.SetValueByName(SegGreyscaleImage, _result.Mask);
                OutputItems.SetValueByName(SegColorImage, _result.OutputColorImage);
                return AtomStatus.Ok;
            }
        }
        #endregion  执行

        #region  设置
        /// <summary>
        /// Declares the outputs with their types: an int pixel count and two images.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegPixelCount, true, typeof(int), SegPixelCountDisplayName);
            AddOutputItem(SegGreyscaleImage, true, typeof(IVPImage), SegGreyscaleImageDisplayName);
            AddOutputItem(SegColorImage, true, typeof(IVPImage), SegColorImageDisplayName);
        }

        /// <summary>
        /// Validation fails when there is no region parameter or none is marked Used, and
        /// separately when the ROI setting is invalid. Both build messages can be appended in one
        /// call, and a failure from the base check is kept.
        /// </summary>
        public override bool Validate()
        {
            bool result = base.Validate();

            if (Setting.Parameters.Count < 1 || !Setting.Parameters.Any(p => p.RegionParameter.Used))
            {
                result = false;
                AppendBuildMessage("0x00450023");
            }

            if (!Setting.ROISetting.IsValid())
            {
                AppendBuildMessage("0x00450024");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Hands the tool only those region parameters that already have both a mask and an ROI
        /// image. The setting calls this after deserializing. With an empty list the tool is not
        /// called at all.
        /// </summary>
        public void Load()
        {
            if (_setting.Parameters.Any())
            {
                ALTool.InitializeExtractRegions(_setting.Parameters.Where(p => p.RegionParameter.Mask != null && p.RegionParameter.RoiImage != null).Select(p => p.RegionParameter).ToList());
            }
        }
        /// <summary>
        /// Serialize runs first so the current state is written out before DoClone copies it into
        /// the new atom.
        /// </summary>
        public override IAtom Clone()
        {
            Serialize();

            var vb = new AtomColorExtract();
            DoClone(vb);
            return vb;
        }

        #endregion  设置

        #region  记录

        /// <summary>
        /// Shows the input image with the atom's main ROI drawn on it.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new()
            { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);
            record.AddROI(new List<DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        /// <summary>
        /// Carries only the mask image, and has no image when no result exists.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new() { Name = RESULT_RECORD_NAME };
            if (_result != null)
            {
                var maskImage = _result.Mask;
                record.SetImage(maskImage);
            }
            return record;
        }

        /// <summary>
        /// Works like CreateCurrentRecord, but draws the ROI of one region parameter instead of the
        /// atom's ROI.
        /// </summary>
        internal VPRecord CreateRegionParaCurrentRecord(ColorExtractParameter regionPara)
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new()
            { Name = CURRENT_RECORD_NAME };
            record.SetImage(image);
            record.AddROI(new List<DALMELIO.Models.Base.Specific.Procedure.RefGeometry.RefGeometryBase>() { regionPara.ROISetting.ROI });
            return record;
        }

        /// <summary>
        /// Carries the color output image, and is empty until a run succeeds.
        /// </summary>
        internal VPRecord CreateOutputColorRecord()
        {
            VPRecord record = new() { Name = "Result_Color" };
            if (_result != null)
            {
                record.SetImage(_result.OutputColorImage);
            }
            return record;
        }

        #endregion  记录

        #region  算法工具相关
        /// <summary>
        /// The setting gets a back-reference to this atom and is stored in both _setting and the
        /// base Setting, so both names refer to one object.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomColorExtractSetting(this);
            Setting = _setting;
        }
        protected override IALTool CreateTool()
        {
            return new ColorExtractTool();
        }

        /// <summary>
        /// Re-extracts one region. It pushes the input image to the tool and removes any tool
        /// region with the same name. It then adds and sets the region again and copies the tool's
        /// mask, ROI image and bounding box back into the caller's item. A failed image update
        /// returns silently; a failing add, set or read, or any exception, is written to the
        /// running log.
        /// </summary>
        internal void ExtractImage(ref ColorExtractRegionParameter item)
        {
            string paraName = item.Name;

            if (!UpdateInputImage(out var errorMessage))
            {
                return;
            }

            // The list is read before removal so that the index matches the tool's current order;
            // for example, with regions Color_1 and Color_2 and paraName Color_2, index 1 is
            // removed.
            if (ALTool.GetAllRegionParams(out IList<ColorExtractRegionParameter> allParams, out errorMessage))
            {
                // Every tool entry is given the ID of the setting region with its own name.
                allParams.Foreach(p =>
                {
                    var para = Setting.Parameters.FirstOrDefault(x => x.RegionParameter.Name == p.Name);
                    if (para != null)
                    {
                        p.ChangeID(para.ID);
                    }
                });

                _regionParasInALTool = allParams;

                var index = _regionParasInALTool.FindIndex(predicate => predicate.Name == paraName);
                if (index >= 0)
                {
                    ALTool.RemoveRegionParameter(index, out errorMessage);
                }
            }

            try
            {
                // The three calls short-circuit, so a failing add skips the set and the read, and
                // errorMessage then holds the message of the call that failed.
                if (ALTool.AddRegionParameter(item.Name, out errorMessage) && ALTool.SetRegionParameter(item, out errorMessage, false) && ALTool.GetAllRegionParams(out allParams, out errorMessage))
                {
                    // IDs are synced again because the fresh list from the tool now includes the
                    // re-added region.
                    allParams.Foreach(p =>
                    {
                        var para = Setting.Parameters.FirstOrDefault(x => x.RegionParameter.Name == p.Name);
                        if (para != null)
                        {
                            p.ChangeID(para.ID);
                        }
                    });

                    _regionParasInALTool = allParams;

                    // The match uses the name captured on entry; if no region with that name comes
                    // back, the item is left unchanged.
                    var currentItem = _regionParasInALTool.FirstOrDefault(predicate => predicate.Name == paraName);
                    if (currentItem != null)
                    {
                        item.Mask = currentItem.Mask;
                        item.RoiImage = currentItem.RoiImage;
                        item.BoundingBox = currentItem.BoundingBox;
                    }
                }
                else
                {
                    RunningLog.WriteError(VPModule.VPAlgorithm, Name, DisplayName, "0x00450000", errorMessage);
                }
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(VPModule.VPAlgorithm, Name, DisplayName, "0x00450001", ex.ToString());
            }
        }

        internal void UpdateRegionParam(ColorExtractRegionParameter param)
        {
            // Passes true as the last argument where ExtractImage passes false; any error message
            // from the tool is discarded.
            ALTool.SetRegionParameter(param, out var _, true);
        }

        /// <summary>
        /// Finds the region's position in the tool's list by name and removes it at that index, so
        /// only the first match goes. It returns false when the list can't be read, which is also
        /// logged, or when no region has that name.
        /// </summary>
        public bool RemoveRegionParameter(string regionName)
        {
            var ret = ALTool.GetAllRegionParams(out var allParams, out var errorInfo);
            if (!ret)
            {
                RunningLog.WriteError(VPModule.VPAlgorithm, Name, DisplayName, "0x00450002", errorInfo);
                return false;
            }

            for (int i = 0; i < allParams.Count; i++)
            {
                if (allParams[i].Name == regionName)
                {
                    return ALTool.RemoveRegionParameter(i, out errorInfo);
                }
            }

            return false;
        }

        /// <summary>
        /// Pushes the referenced input image into the tool; a null image returns false with
        /// "InputImageIsNull" without calling the tool.
        /// </summary>
        public bool UpdateInputImage(out string errorMessage)
        {
            var image = Setting.GetReferencedData<IVPImage>(Setting.InputImage);
            if (image == null)
            {
                errorMessage = "InputImageIsNull";
                return false;
            }

            return ALTool.UpdateImage(image, out errorMessage);
        }

        /// <summary>
        /// Makes the same two checks with the same error codes as the start of DoRun, without
        /// running the tool; an empty code means the image can be used.
        /// </summary>
        public bool CheckInputImageType(out string errorCode)
        {
            var image = Setting.GetReferencedData<IVPImage>(Setting.InputImage);
            if (image == null)
            {
                errorCode = "0x00450003";
                return false;
            }
            else if (!(image is VPImage24Color))
            {
                errorCode = "0x00450103";
                return false;
            }
            errorCode = string.Empty;
            return true;
        }

        public void UpdateRegionName(string oldName, ColorExtractRegionParameter param)
        {
            ALTool.UpdateRegionName(oldName, param);
        }
        #endregion  算法工具相关

        #endregion 方法


        #region IAtomOutputImage

        /// <summary>
        /// The mask comes first, then the color image, each added only when present, so the list
        /// holds zero to two images.
        /// </summary>
        public IList<IVPImage> GetOutputImage()
        {
            var outImages = new List<IVPImage>();
            if (_result != null)
            {//获取输出图像
                if (_result.Mask != null)
                {
                    outImages.Add(_result.Mask);
                }
                if (_result.OutputColorImage != null)
                {
                    outImages.Add(_result.OutputColorImage);
                }
            }
            return outImages;
        }

        #endregion  输出图像相关
    }
}
