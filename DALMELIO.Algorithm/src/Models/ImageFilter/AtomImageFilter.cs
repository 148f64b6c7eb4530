/*
 * Wraps an image-filter tool as a pipeline atom. It reads a referenced input image and requires it
 * to be 8-bit gray. It passes the parameters of each enabled filter setting, plus an optional
 * rectangle ROI, to ImageFilterTool.DoFilter. The filtered image and its transform are published
 * as two named outputs. CreateSetting builds the settings object that Validate, DoRun and the
 * record methods all read, so it must run before them, and the result record and GetOutputImage
 * read back the image DoRun last stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.ImageFilter;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Models.ImageFilter
{
    public class AtomImageFilter : AtomAlgoBase, IAtomOutputImage, IAtomAlgorithm
    {
        /// <summary>
        /// One tool instance per atom, reused on every run.
        /// </summary>
        ImageFilterTool _imageFilterTool = new ImageFilterTool();
        /// <summary>
        /// Output names: DoRun writes under them, and CreateResultRecord and GetOutputImage read
        /// the image back under the same name.
        /// </summary>
        const string SegOutputFilterImage = "FilterImage";
        const string SegOutputTransform = "Transform";

        private AtomSettingImageFilter _setting;

        public override IAtom Clone()
        {
            AtomImageFilter atom = new AtomImageFilter();
            DoClone(atom);
            return atom;
        }

        public override bool Validate()
        {
            bool superValidate = base.Validate();

            // An ROI setting that fails its own check adds a build message and makes validation
            // fail even when the base checks passed; otherwise the base result is returned as is.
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
            // _setting keeps the typed reference while Setting holds the same object for the base
            // class; CreateROI then puts the ROI in the whole-image (All) region mode.
            _setting = new AtomSettingImageFilter(this);
            Setting = _setting;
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

            // A null input and a non-gray input both end with the same error code.
            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            this.LastInputImage = inputImage;
            if (inputImage == null)
            {
                this.SetErrorInfo("0x00430080", "");
                return AtomStatus.ERROR;
            }
            VPImage8Gray image = inputImage as VPImage8Gray;
            if (image != null)
            {
                // Stays null unless the region mode is Rect, so in the default All mode the tool
                // receives no ROI.
                VPRectAffine customROI = null;
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    customROI = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }

                // Checked before timing starts, so with no enabled filter the tool is never
                // called.
                if (!_setting.FilterSettings.Any(x => x.EnableParamSetting))
                {
                    this.SetErrorInfo("0x004307B1", "");
                    return AtomStatus.ERROR;
                }

                DateTime TimeBegin = DateTime.Now;

                // Only enabled settings are passed, in list order; with settings 1 and 3 enabled
                // and 2 disabled, the tool gets two parameter sets, 1 then 3.
                var result = _imageFilterTool.DoFilter(image, _setting.FilterSettings.Where(x => x.EnableParamSetting).Select(x=>x.Parameter).ToList(), customROI, out VPImage8Gray filteredImage,out VPTransform transform, out string errorCode);
                // Elapsed milliseconds and both outputs are written before the result is checked,
                // so after a failure they hold whatever the tool returned.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - TimeBegin).TotalMilliseconds);
                OutputItems.SetValueByName(SegOutputFilterImage, filteredImage);
                OutputItems.SetValueByName(SegOutputTransform, transform);

                if (result)
                {
                    return AtomStatus.SUCCESS;
                }
                // On failure the error code is the one reported by the tool.
                this.SetErrorInfo(errorCode);
                return AtomStatus.ERROR;
            }
            this.SetErrorInfo("0x00430080", "");
            return AtomStatus.ERROR;

        }

        public override VPRecord CreateCurrentRecord()
        {
            IVPImage inputImage = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord { Name = CURRENT_RECORD_NAME };
            record.SetImage(inputImage);
            // The current record shows the input image with the configured ROI drawn over it.
            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            VPRecord record = new VPRecord { Name = RESULT_RECORD_NAME };

            var result = OutputItems.GetValueByName(SegOutputFilterImage);
            // Only an 8-bit gray output is shown; for anything else the record carries no image.
            VPImage8Gray image = result as VPImage8Gray;
            if (image != null)
            {
                record.SetImage(image);
            }

            return record;
        }

        protected override IALTool CreateTool()
        {
            // No IALTool is created; the ImageFilterTool field does the work instead.
            return null;
        }

        public IList<IVPImage> GetOutputImage()
        {
            // Returns a one-element list when an image is stored, and an empty list, never null,
            // otherwise.
            var result = OutputItems.GetValueByName(SegOutputFilterImage);
            var image = result as IVPImage;
            if (image != null)
            {
                return new List<IVPImage>() { image };
            }
            return new List<IVPImage>();
        }
    }
}
