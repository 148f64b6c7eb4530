/*
 * Crops an input image to a rectangular ROI by passing it through an image rotation tool at scale
 * 1, then publishes the cropped image and the transform as outputs. CreateSetting must run before
 * Validate or DoRun, since both read the setting it creates, and it starts the ROI as a rectangle.
 * DoRun resolves the referenced input, accepts only a VPImage with a rectangle ROI, times the tool
 * call and reports failures as error codes. The record methods rebuild the input view with its ROI
 * and the result view from the stored output.
 */
using WelmeFen;
using OpenCvSharp.Flann;
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Models.ImageFilter;
using DALMELIO.Algorithm.Wrapper.Record;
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

namespace DALMELIO.Algorithm.Models.ImageCropping
{
    class AtomImageCropping : AtomAlgoBase, IAtomOutputImage
    {
        private const string SegOutputCropedImage = "CropedImage";
        private const string SegOutputTransform = "Transform"; // 添加Transform段名

        AtomSettingImageCropping _setting;       
        

        public override IAtom Clone()
        {
            AtomImageCropping atom = new AtomImageCropping();
            base.DoClone(atom);
            return atom;
        }
        public override bool Validate()
        {           
            var result = base.Validate();
            // Base validation runs first, but an unconfigured ROI forces false and adds a build
            // error whatever the base result was.
            if (_setting.ROISetting.IsValid() == false)
            {
                string errorDescSub = TranslateHelper.Translate("ROINotConfig", true, false) ?? "";
                AppendBuildMessage("0x00430083", errorDescSub, InfoType.Error);
                return false;
            }           
            return result;
        }
        #region ISettingSerializable
        protected override void CreateSetting()
        {
            _setting = new AtomSettingImageCropping(this);
            Setting = _setting;
            _setting.CreateROI();
        }
        #endregion
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            // These two outputs are added after the base defaults; DoRun, GetOutputImage and
            // CreateResultRecord look them up by the same constant names.
            this.AddOutputItem(SegOutputCropedImage, true, typeof(IVPImage), SegOutputCropedImage, false);
            this.AddOutputItem(SegOutputTransform, true, typeof(VPTransform), SegOutputTransform, false); // 添加Transform输出项
        }
        private DALMELIO.Algorithm.Wrapper.Tool.ImageRotation.ImageRotationTool _imageRotationTool = new Wrapper.Tool.ImageRotation.ImageRotationTool(); // 添加图像旋转工具实例
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // The input is stored before the null check, so a missing input also leaves
            // LastInputImage null.
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x00430080", "");
                return AtomStatus.Error;
            }
            switch (image)
            {
                case VPImage vpImage:
                    VPRectAffine geoROI = null;
                    // Only the rectangle region is handled; any other MatchRegion, like any image
                    // that is not a VPImage, ends with the same error code.
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                    {
                        geoROI = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                        DateTime now = DateTime.Now;
                        IVPImage imageo;
                        VPTransform transform;
                        string resultCode;
                        bool ok = _imageRotationTool.DoRotation(vpImage, 1f,
                            default(DalreNo_Enum_ImageRotation_cropMode),
                            new byte[4],
                            geoROI, out imageo, out transform, out resultCode);
                        // The elapsed milliseconds cover only the tool call. The image and
                        // transform outputs are written whether or not it succeeded, so a failed
                        // run still stores whatever the out parameters returned.
                        this.CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - now).TotalMilliseconds);
                        OutputItems.SetValueByName(SegOutputCropedImage, imageo);
                        OutputItems.SetValueByName(SegOutputTransform, transform); // 设置Transform输出项
                        if (ok)
                            return AtomStatus.Normal;
                        else
                        {
                            // On failure, the tool's own result code is reported instead of the
                            // fixed code used for a bad input.
                            SetErrorInfo(resultCode, null);                       
                            return AtomStatus.Error;
                        }
                    }
                    SetErrorInfo("0x00430080", "");
                    return AtomStatus.Error;
                default:                    
                    SetErrorInfo("0x00430080", "");
                    return AtomStatus.Error;
            }
        }    
        public IList<IVPImage> GetOutputImage()
        {
            // Yields a list of zero or one element: the stored crop when it is an IVPImage,
            // otherwise an empty list.
            switch (OutputItems.GetValueByName(SegOutputCropedImage))
            {
                case IVPImage image:
                    return new List<IVPImage>() { image };
                default:
                    return new List<IVPImage>();
            }
        }
        public override VPRecord CreateCurrentRecord()
        {
            IVPImage currentImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord() { Name = CURRENT_RECORD_NAME };
            record.SetImage(currentImage);            
            record.AddROI(new List<RefGeometryBase>() { this._setting.ROISetting.ROI });
            return record;
        }
        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new VPRecord() { Name = RESULT_RECORD_NAME };           
            // Only a VPImage output is attached; when there is no crop, the record is returned
            // with its name and no image.
            if (OutputItems.GetValueByName(SegOutputCropedImage) is VPImage image)
            {
                record.SetImage(image);
            }
            return record;
        }
        protected override IALTool CreateTool()
        {
            return null;
        }
    }
}
