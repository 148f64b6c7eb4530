/*
 * Merges one main range image with one or more additional range images into a single merged range
 * image, using a 3D transform taken from each image's pyramid calibration file. DoRun reads the
 * main image and its calibration first, then each additional image and calibration in list order,
 * so the image list and the transform list stay aligned by index. It passes both lists to
 * MergePyramidTool.Merge with the X, Y and Z resolutions from the setting. It then stores the
 * result and publishes the "MergedImage" output, either as a VPImage16Range or converted through
 * ICogService, depending on OutputType. SetOutputType keeps the declared type of that output in
 * step with the same setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Algorithm.Models.Calibration;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Algorithm.Wrapper.Tool.MergePyramid;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.MergePyramid
{
    public class AtomMergePyramid : AtomAlgoTool3DBase
    {
        /// <summary>
        /// Typed view of Setting; CreateSetting assigns both to the same object, so changes made
        /// through either are seen by both.
        /// </summary>
        AtomMergePyramidSetting _setting;
        // 具体算法所需的所有输出参考项存放于此
        private const string SegMergedImage = "MergedImage";
        private const string SegMergedImageDisplayName = "Merged Image";
        /// <summary>
        /// Hides the base property with an as cast, so it yields null if the base tool is not a
        /// MergePyramidTool; CreateTool supplies that type.
        /// </summary>
        protected new MergePyramidTool ALTool => base.ALTool as MergePyramidTool;
        protected override void SetDefaultOutputItems()
        {
            // VPImage16Range is only the starting declared type; SetOutputType can swap it for the
            // Cog range type.
            this.AddOutputItem(SegMergedImage, true, typeof(VPImage16Range), SegMergedImageDisplayName);
        }
        protected override AtomStatus DoRun()
        {
            // Because of the as cast, a referenced image of another IVPImage type becomes null and
            // gets the same error as a missing image.
            VPImage16Range inputImage = this.Setting.GetReferencedData<IVPImage>(_setting.InputImage) as VPImage16Range;
            // Assigned before the null check, so a run that fails here still leaves LastInputImage
            // updated (to null).
            LastInputImage = inputImage;
            if (inputImage == null)
            {
                this.SetErrorInfo("0x0045000C", string.Empty);
                return AtomStatus.Error;
            }
            // LoadCalibrationResult returns null when the resolved file does not exist, and the
            // unresolved setting path is reported.
            var mainCameraCalibrationResult = LoadCalibrationResult(_setting.MainCameraCalibrationFilePath);
            if(mainCameraCalibrationResult == null)
            {
                this.SetErrorInfo("0x00450207",this._setting.MainCameraCalibrationFilePath);
                return AtomStatus.Error; 
            }
            // Index 0 of both lists is the main camera; additional camera i lands at index i + 1
            // in each list.
            List<VPImage16Range> verticalImages = new List<VPImage16Range>();
            List<VPTransform3D> transform3Ds = new List<VPTransform3D>();
            verticalImages.Add(inputImage);
            // The as cast yields null for a calibration that is not a PyramidCalibrationResult, and
            // that case is reported with the same error as a missing calibration file.
            PyramidCalibrationResult mainPyramidCalibration = mainCameraCalibrationResult.Result as PyramidCalibrationResult;
            if (mainPyramidCalibration == null)
            {
                this.SetErrorInfo("0x00450207", this._setting.MainCameraCalibrationFilePath);
                return AtomStatus.Error;
            }
            transform3Ds.Add(mainPyramidCalibration.Transform3D);
            // Any missing image or calibration in an entry aborts the whole run with no output and
            // no Result update.
            for (int i = 0; i < _setting.AdditionalInputImage.Count; i++)
            {
                VPImage16Range additionalInputImage = this.Setting.GetReferencedData<IVPImage>(_setting.AdditionalInputImage[i].InputImage) as VPImage16Range;
                if (additionalInputImage == null)
                {
                    this.SetErrorInfo("0x0045000C", string.Empty);
                    return AtomStatus.Error;
                }
                verticalImages.Add(additionalInputImage);
                CalibrationResult calibration = LoadCalibrationResult(_setting.AdditionalInputImage[i].CalibrationFilePath);
                if (calibration == null)
                {
                    this.SetErrorInfo("0x00450207", this._setting.AdditionalInputImage[i].CalibrationFilePath);
                    return AtomStatus.Error;
                }
                PyramidCalibrationResult pyramidCalibration = calibration.Result as PyramidCalibrationResult;
                if (pyramidCalibration == null)
                {
                    this.SetErrorInfo("0x00450207", this._setting.AdditionalInputImage[i].CalibrationFilePath);
                    return AtomStatus.Error;
                }
                transform3Ds.Add(pyramidCalibration.Transform3D);
            }
            // Only the Merge call is timed; image lookup and calibration loading are excluded.
            DateTime startTime = DateTime.Now;
            if(!ALTool.Merge(verticalImages, transform3Ds, _setting.ResolutionX, _setting.ResolutionY, _setting.ResolutionZ, out MergePyramidResult result, out string param))
            {
                // Elapsed time is recorded even when Merge fails, before the error is set.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
                // The text Merge returns in param becomes the error detail.
                this.SetErrorInfo("0x00450206", param);
                return AtomStatus.Error;
            }
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - startTime).TotalMilliseconds);
            // Result changes only on a successful merge, so CreateResultRecord shows the last good
            // merge.
            Result = result;
            //更新输出参数
            if (this._setting.OutputType == MergePyramidOutputType.VPImage16Range)
            {
                OutputItems.SetValueByName(SegMergedImage, result.MergedImage);
            }
            else
            {
                // With the null-conditional access, a null conversion result publishes null as the
                // output value rather than failing.
                var cogImage = ServiceManager.Instance.GetService<ICogService>().VPImageToICogImage(result.MergedImage);
                OutputItems.SetValueByName(SegMergedImage, cogImage?.Control);
            }
            return AtomStatus.OK;
        }
        public override IAtom Clone()
        {
            this.Serialize();
            AtomMergePyramid dest = new AtomMergePyramid();
            this.DoClone(dest);
            return dest;
        }
        public override VPRecord CreateCurrentRecord()
        {
            // Unlike DoRun, there is no cast here, so any referenced IVPImage type is shown in the
            // current record.
            var image = this.Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord()
            {
                Name = CURRENT_RECORD_NAME,
            };
            record.SetImage(image);
            return record;
        }
        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new VPRecord()
            {
                Name = RESULT_RECORD_NAME,
            };
            // The record carries no image until a merge has succeeded, or if Result holds another
            // type.
            if (Result is MergePyramidResult mergePyramidResult && mergePyramidResult.MergedImage != null)
            {
                record.SetImage(mergePyramidResult.MergedImage);
            }
            return record;
        }
        public override bool Validate()
        {
            // Checks do not stop at the first failure: every failing check appends its own build
            // message and clears isValid.
            bool isValid = base.Validate();
            if (!_setting.ContainsReference(_setting.InputImage))
            {
                this.AppendBuildMessage("0x00450200", string.Empty, InfoType.Error);
                isValid = false;
            }
            if (string.IsNullOrEmpty(_setting.MainCameraCalibrationFilePath))
            {
                this.AppendBuildMessage("0x00450202", string.Empty, InfoType.Error);
                isValid = false;
            }
            // At least one additional camera is required here, although DoRun itself would also
            // accept an empty list.
            if (_setting.AdditionalInputImage.Count == 0)
            {
                this.AppendBuildMessage("0x00450204", string.Empty, InfoType.Error);
                isValid = false;
            }
            for (int i = 0; i < _setting.AdditionalInputImage.Count; i++)
            {
                if (!_setting.ContainsReference(_setting.AdditionalInputImage[i].InputImage))
                {
                    // Detail is a space, the translated label, the 1-based entry number and the
                    // translated word; for i = 1 the number shown is 2.
                    this.AppendBuildMessage("0x00450201", string.Format(" {0}{1}{2}", TranslateHelper.Translate("Atom.MergePyramid.BasicPage.AdditionalCamera"), i + 1, TranslateHelper.Translate("Image")), InfoType.Error);
                    isValid = false;
                }
                if (string.IsNullOrEmpty(_setting.AdditionalInputImage[i].CalibrationFilePath))
                {
                    this.AppendBuildMessage("0x00450203", string.Format(" {0}{1}{2}", TranslateHelper.Translate("Atom.MergePyramid.BasicPage.AdditionalCamera"), i + 1, TranslateHelper.Translate("Calibration")), InfoType.Error);
                    isValid= false;
                }
            }
            return isValid;
        }
        protected override void CreateSetting()
        {
            _setting = new AtomMergePyramidSetting(this);
            Setting = _setting;
        }
        
        protected override IALTool CreateTool()
        {
            return new MergePyramidTool();
        }
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // Re-applies the restored OutputType so the declared output item type matches the
            // loaded setting.
            this.SetOutputType(_setting.OutputType);
        }
        /// <summary>
        /// 配置器改变输出图像类型
        /// </summary>
        /// <param name="outputType"></param>
        public void SetOutputType(MergePyramidOutputType outputType)
        {
            // Every output type other than CogImage16Range keeps VPImage16Range.
            var outputDataType = typeof(VPImage16Range);
            if (outputType == MergePyramidOutputType.CogImage16Range)
                outputDataType = ServiceManager.Instance.GetService<ICogService>().GetCogImage16RangeType();
            this.ChangeOutputItemTypeByName(AtomMergePyramid.SegMergedImage, outputDataType);
        }
        /// <summary>
        /// Relative paths are resolved against the ZALNOVIO folder; a missing file returns null, which
        /// DoRun reports with the path as its error detail.
        /// </summary>
        DALMELIO.Algorithm.Models.Calibration.CalibrationResult LoadCalibrationResult(string filePath)
        {
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // For example, "calib\a.xml" becomes the ZALNOVIO folder combined with "calib\a.xml",
            // while a rooted path is used as is.
            string calibrationFileName = Path.IsPathRooted(filePath) ? filePath : Path.Combine(zalnovioService.ZalnovioFolder, filePath);
            if (File.Exists(calibrationFileName))
            {
                return CalibrationFileHelper.LoadCalibrationFile(calibrationFileName);        
            }
            return null;
        }
    }
}
