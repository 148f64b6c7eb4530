/*
 * Remaps the grey levels of an input image using the benchmark points held in AtomSettingPixelMap.
 * DoRun resolves the referenced image and chooses a region: either the ROI rectangle, or a
 * rectangle that covers the whole image. It then passes the benchmarks to PixelMapTool and accepts
 * only 8-bit gray and 16-bit range images. The mapped image is stored as an output item, which
 * GetOutputImage and CreateResultRecord later read. InitLinearPoints and InitQuantizationPoints
 * rebuild the benchmark list from an 8-bit image, and GetHistogram computes a histogram over the
 * same kind of region. Every member except Clone reads _setting, which CreateSetting assigns.
 */
using System;
using System.Collections.Generic;
using OpenCvSharp;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool.Histogram;
using DALMELIO.Algorithm.Wrapper.Tool.PixelMap;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models.PixelMap {
    /// <summary>
    /// 映射原子
    /// </summary>
    public class AtomPixelMap : AtomAlgoBase, IAtomOutputImage, IAtomAlgorithm {
        /// <summary>
        /// These names serve both as keys when registering outputs in SetDefaultOutputItems and as
        /// keys when reading or writing values through OutputItems.
        /// </summary>
        private const string SegOutputMapedImage = "MapedImage";
        private const string SegOutputTransform = "Transform";

        /// <summary>
        /// CreateSetting assigns this field and the base Setting property to the same object. The
        /// field gives typed access to the ROI and the benchmarks.
        /// </summary>
        private AtomSettingPixelMap _setting = null;
        private PixelMapTool _pixelMapTool = new PixelMapTool();

        private HistogramTool _histogramTool = new HistogramTool();

        public override IAtom Clone() {
            var res = new AtomPixelMap();
            DoClone(res);
            return res;
        }

        public override bool Validate() {
            bool res = base.Validate();
            // An invalid ROI setting makes validation fail and adds an error build message.
            // Otherwise the result of base.Validate is kept.
            if (!_setting.ROISetting.IsValid()) {
                TranslateHelper.Translate("ROINotConfig");
                AppendBuildMessage("0x00460010", null, InfoType.Error);
                res = false;
            }
            return res;
        }

        protected override void CreateSetting() {
            _setting = new AtomSettingPixelMap(this);
            Setting = _setting;
            // CreateROI sets the match region to All, so a new atom maps the whole image until a
            // rectangle ROI is chosen.
            _setting.CreateROI();
        }

        protected override void SetDefaultOutputItems() {
            base.SetDefaultOutputItems();
            AddOutputItem(SegOutputMapedImage, true, typeof(IVPImage), SegOutputMapedImage);
            AddOutputItem(SegOutputTransform, true, typeof(VPTransform), SegOutputTransform);
        }

        protected override AtomStatus DoRun() {
            base.DoRun();
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // LastInputImage is assigned before the null check, so it becomes null whenever the
            // reference resolves to nothing.
            LastInputImage = image;
            if (image == null) {
                SetErrorInfo("0x0046000B");
                return AtomStatus.Failure;
            }

            // rect 区域限制
            VPRectAffine region = null;
            if (_setting.ROISetting.MatchRegion == MatchRegion.Rect) {
                region = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
            } else {
                // The whole image is expressed as a rectangle centered on the image. For example,
                // a 640x480 image gives center (320, 240) and size 640x480 in the "Pixel" space.
                region = new VPRectAffine() { CenterX = image.Width / 2, CenterY = image.Height / 2, Width = image.Width, Height = image.Height, SpaceName = "Pixel" };
            }

            string message = string.Empty;
            IVPImage mappedImage = null;
            var ret = false;

            // The timing covers only the mapping call. The unsupported-type branch also records
            // the elapsed time before it fails, so the inner-time result is set on every path
            // after this point.
            DateTime d0 = DateTime.Now;
            //多线查表
            if (image is VPImage8Gray image8) {
                // The benchmark count is passed alongside the list itself.
                ret = _pixelMapTool.DoPixelMap(image8, _setting.Benchmarks.Count, _setting.Benchmarks, region, out mappedImage, out message);
            } else if (image is VPImage16Range image16) {
                ret = _pixelMapTool.DoPixelMap(image16, _setting.Benchmarks.Count, _setting.Benchmarks, region, out mappedImage, out message);
            } else {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - d0).TotalMilliseconds);
                SetErrorInfo("0x00460008");
                return AtomStatus.Failure;
            }

            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - d0).TotalMilliseconds);

            if (ret) {
                OutputItems.SetValueByName(SegOutputMapedImage, mappedImage);
                return AtomStatus.Success;
            } else {
                // On failure, the message returned by the tool becomes the error info, and no
                // mapped image is written for this run.
                SetErrorInfo(message);
                return AtomStatus.Failure;
            }
        }

        public override VPRecord CreateCurrentRecord() {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            VPRecord record = new VPRecord {
                Name = CURRENT_RECORD_NAME
            };
            record.SetImage(image);
            record.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return record;
        }

        public override VPRecord CreateResultRecord() {
            VPRecord record = new VPRecord { Name = RESULT_RECORD_NAME };

            // Because of the cast to VPImage8Gray, an output image of any other type leaves the
            // result record without an image.
            var mappedImage = OutputItems.GetValueByName(SegOutputMapedImage) as VPImage8Gray;
            if (mappedImage != null) {
                record.SetImage(mappedImage);
            }

            return record;
        }

        protected override IALTool CreateTool() {
            return null; // no use
        }

        public void InitLinearPoints() {
            // This throws when there is no input image. A non-8-bit image is silently ignored, and
            // the region stays null unless the match region is Rect.
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            if (image == null) {
                throw (new Exception(TranslateHelper.Translate("Atom.Algorithm2D.InputImageIsNull")));
            }
            if (image is VPImage8Gray image8) {
                VPRectAffine region = null;
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect) {
                    region = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }
                if (_pixelMapTool.GetLinearPoints(image8, region, _setting.LinearPointNumber, out var benchmarks, out string message)) {
                    // The benchmarks are replaced only when the tool succeeds. On failure the
                    // existing points are kept and the tool's message is discarded.
                    _setting.Benchmarks.Clear();
                    _setting.Benchmarks.AddRange(benchmarks);
                }
            }
        }

        /// <summary>
        /// Replaces the benchmarks with LinearPointNumber quantization steps over the input image,
        /// as InitLinearPoints does for linear ones.
        /// </summary>
        public void InitQuantizationPoints()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            if (image == null)
            {
                throw new Exception(TranslateHelper.Translate("Atom.Algorithm2D.InputImageIsNull"));
            }
            if (image is VPImage8Gray image8)
            {
                VPRectAffine region = null;
                if (_setting.ROISetting.MatchRegion == MatchRegion.Rect)
                {
                    region = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                }
                // This is the same flow as InitLinearPoints, but the point set comes from
                // GetQuantizationPoints, and LinearPointNumber sets how many points are requested.
                if (_pixelMapTool.GetQuantizationPoints(image8, region, _setting.LinearPointNumber, out var benchmarks, out string message))
                {
                    _setting.Benchmarks.Clear();
                    _setting.Benchmarks.AddRange(benchmarks);
                }
            }
        }

        /// <summary>
        /// 根据设定的ROI和输入的图像，得到用于计算的灰度直方图
        /// </summary>
        public bool GetHistogram(out HistogramResult histogram) {
            // histogram stays null on every early return. Any exception is logged with code
            // "0x00411100" and reported as false.
            histogram = null;
            try {
                var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
                if (image == null) {
                    return false;
                }

                if (image is VPImage8Gray image8) {
                    VPRectAffine region = null;
                    if (_setting.ROISetting.MatchRegion == MatchRegion.Rect) {
                        region = (_setting.ROISetting.ROI as RefRectAffine).ToGeometry() as VPRectAffine;
                    }
                    HistogramParameter parameter = new HistogramParameter();
                    // The tool receives the image as IVPImage together with a default
                    // HistogramParameter. The result depends only on the tool's success flag, and
                    // its message is discarded.
                    if (_histogramTool.Calculate(image, region, parameter, out histogram, out string msg)) {
                        return true;
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } catch (Exception e) {
                RunningLog.WriteError(VPModule.RunningStudio, this.GetType().Name, DisplayName, "0x00411100", e.ToString());
                return false;
            }
        }

        public IList<IVPImage> GetOutputImage() {
            // The result is never null: it is a one-element list when a mapped image exists and an
            // empty list otherwise.
            var image = OutputItems.GetValueByName(SegOutputMapedImage) as IVPImage;
            if (image != null) {
                return new List<IVPImage>() { image };
            }
            return new List<IVPImage>();
        }

    }

}
