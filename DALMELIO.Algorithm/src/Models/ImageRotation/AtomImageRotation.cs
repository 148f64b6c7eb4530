/*
 * Wraps an image-rotation tool as a pipeline atom. It reads a referenced input image of any
 * VPImage type and builds a four-byte fill color and an optional rectangle ROI from its settings.
 * It then calls ImageRotationTool.DoRotation with the scale and crop mode, and publishes the
 * rotated image and its transform as two named outputs. CreateSetting must run first, since
 * Validate, DoRun and the record methods read the settings it creates. The result record and
 * GetOutputImage read back the image DoRun last stored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.ImageRotation;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Models.ImageRotation
{
    public class AtomImageRotation : AtomAlgoBase, IAtomOutputImage, IAtomAlgorithm
    {
        ImageRotationTool _imageRotationTool = new ImageRotationTool();
        /// <summary>
        /// The rotated image is also published under the name FilterImage; every reader in this
        /// class looks it up through this constant.
        /// </summary>
        const string SegOutputFilterImage = "FilterImage";
        const string SegOutputTransform = "Transform";

        private AtomSettingImageRotation _setting;

        public override IAtom Clone()
        {
            AtomImageRotation atom = new AtomImageRotation();
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            bool superValidate = base.Validate();

            // An invalid ROI setting adds a build message and makes validation fail even if the
            // base checks passed.
            if (!_setting.ROISetting.IsValid())
            {
                var renamed = TranslateHelper.Translate("ROINotConfig", true) ?? "";
                AppendBuildMessage("0x00430083", renamed, InfoType.FAIL);
                superValidate = false;
            }

            return superValidate;
        }

        protected override void CreateSetting()
        {
            _setting = new AtomSettingImageRotation(this);
            Setting = _setting;
            // Starts the ROI in Rect mode, so by default DoRun hands the tool a rectangle.
            _setting.CreateROI();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputFilterImage, true, typeof(IVPImage), SegOutputFilterImage, false);
            AddOutputItem(SegOutputTransform, true, typeof(VPTransform), SegOutputTransform, false);
        }

        protected override AtomStatus DoRun()
        {
            base.DoRun();

            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            this.LastInputImage = inputImage;
            if (inputImage == null)
            {
                SetErrorInfo("0x00430080", "");
                return AtomStatus.ERROR;
            }
            // Any VPImage is accepted; an input that is not a VPImage gets the same error code as
            // a null one.
            VPImage image = inputImage as VPImage;
            if (image != null)
            {
                VPRectAffine customROI = null;
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    // With any mode other than Rect, customROI stays null and the tool gets no
                    // region.
                    customROI = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }

                // Order is the gray value first, then channels 0, 1 and 2; with FillGray 0 and
                // channels 255, 128, 0 the array is {0, 255, 128, 0}.
                byte[] fillColor = new byte[4] {_setting.FillGray,_setting.FillChannel0,_setting.FillChannel1,_setting.FillChannel2};

                DateTime TimeBegin = DateTime.Now;

                // Scale is narrowed from double to float for the tool.
                bool result = _imageRotationTool.DoRotation(image, (float) _setting.Scale, _setting.CropMode, fillColor, customROI, out IVPImage filteredImage,out VPTransform transform, out string errorCode);
                // Time and both outputs are stored before the result is checked, so they are also
                // set after a failed rotation.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - TimeBegin).TotalMilliseconds);
                OutputItems.SetValueByName(SegOutputFilterImage, filteredImage);
                OutputItems.SetValueByName(SegOutputTransform, transform);

                if (result)
                {
                    return AtomStatus.SUCCESS;
                }
                SetErrorInfo(errorCode);
                return AtomStatus.ERROR;
            }
            SetErrorInfo("0x00430080", "");
            return AtomStatus.ERROR;

        }

        public override VPRecord CreateCurrentRecord()
        {
            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImage);
            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new VPRecord { Name = RESULT_RECORD_NAME };

            // If no VPImage was stored, the result record is returned without an image.
            VPImage image = OutputItems.GetValueByName(SegOutputFilterImage) as VPImage;
            if (image != null)
            {
                record.SetImage(image);
            }
            return record;
        }

        protected override IALTool CreateTool()
        {
            // No IALTool is created; the ImageRotationTool field does the work.
            return null;
        }

        public IList<IVPImage> GetOutputImage()
        {
            // Returns an empty list rather than null when nothing is stored.
            var image = OutputItems.GetValueByName(SegOutputFilterImage) as IVPImage;
            if (image != null)
            {
                return new List<IVPImage>() { image };
            }
            return new List<IVPImage>();
        }
    }
}
