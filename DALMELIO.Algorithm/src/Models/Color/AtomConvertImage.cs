/*
 * Wraps an image-conversion tool as one processing step. DoRun fetches the referenced input image
 * and passes a rectangle to the tool's Extract only when the match region is not All. It then
 * records how long the call took and publishes the converted image as the step's only output item.
 * The last successful result is held in _result, which CreateResultRecord and GetOutputImage read
 * later. DoRun clears it first, so a missing image or a failed extraction leaves both of them
 * empty. CreateSetting supplies the typed settings and CreateTool the ConvertImageTool that ALTool
 * casts back to.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ConvertImage;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.Color
{
    public class AtomConvertImage : AtomAlgoBase, IAtomOutputImage
    {
        #region

        /// <summary>
        /// Re-types the base tool through an 'as' cast, so this is null if the base holds any other
        /// tool type.
        /// </summary>
        protected new ConvertImageTool ALTool => base.ALTool as ConvertImageTool;

        private const string SegConvertImage = "ConvertImage";
        private const string SegConvertImageDisplayName = "Convert Image";

        private const string SegCurrentRecord = "Atom.Record.Current";
        private const string SegResultRecord = "Atom.Record.Result";

        #endregion

        #region

        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegConvertImage, true, typeof(IVPImage), SegConvertImageDisplayName);
        }

        /// <summary>
        /// The first assignment matters: every early return below leaves _result null, so records
        /// and GetOutputImage never show output from an earlier run.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            _result = null;
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x0045000D", string.Empty);
                return AtomStatus.ERROR;
            }

            VPRectAffine rectAffine;
            // With MatchRegion.All no rectangle is handed to the tool; any other mode converts the
            // ROI geometry, and that yields null if the ROI is not a VPRectAffine.
            if (_setting.ROISetting.MatchRegion == MatchRegion.All)
            {
                rectAffine = null;
            }
            else
            {
                rectAffine = _setting.ROISetting.ROI.ToGeometry() as VPRectAffine;
            }

            // Wall-clock timing covers only the Extract call and is stored even when extraction
            // fails.
            var begin = DateTime.Now;
            var ret = ALTool.Extract(image, rectAffine, _setting.Parameter, out ConvertImageResult result, out string exceptionInfo);

            this.CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - begin).TotalMilliseconds);
           
             if (!ret)
                {
                    SetErrorInfo(exceptionInfo);
                    return AtomStatus.ERROR;
                }

                // The result is assigned only after success, so the output item and the result
                // record always come from the same run.
                _result = result;
                OutputItems.SetValueByName(SegConvertImage, _result.OutputImage);
                return AtomStatus.OK;
        }

        public override bool Validate()
        {
            var ret = base.Validate();
            // Base validation runs first, and an invalid ROI only adds an error message and flips
            // the result, so every message is still collected.
            if (!_setting.ROISetting.IsValid())
            {
                AppendBuildMessage("0x00450027", string.Empty, InfoType.Error);
                ret = false;
            }
            return ret;
        }

        public override IAtom Clone()
        {
            // The current settings are serialized before DoClone fills the new instance.
            Serialize();
            var result = new AtomConvertImage();
            DoClone(result);
            return result;
        }

        protected override void CreateSetting()
        {
            Setting = _setting = new AtomConvertImageSetting(this);
        }

        #endregion

        #region

        /// <summary>
        /// Shows the input image with the configured ROI even when the match region is All.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var record = new VPRecord()
            {
                Name = TranslateHelper.Translate(SegCurrentRecord)
            };
            record.SetImage(image);
            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord()
        {
            var record = new VPRecord()
            {
                Name = TranslateHelper.Translate(SegResultRecord)
            };
            // Without a successful run the record carries only its name and no image.
            if (_result != null)
            {
                var resultData = _result.OutputImage;
                record.SetImage(resultData);
               
            }
            return record;
        }

        #endregion

        private AtomConvertImageSetting _setting;
        private ConvertImageResult _result;

        public IList<IVPImage> GetOutputImage()
        {
            // Returns an empty list instead of null, so callers can always enumerate it; otherwise
            // the list holds exactly one image.
            if (_result == null || _result.OutputImage == null)
                return new List<IVPImage>();
            return new List<IVPImage> { _result.OutputImage };
        }


        protected override DALMELIO.Core.IALTool CreateTool()
        {
            return new ConvertImageTool();
        }
    }
}
