/*
 * Computes gray-level statistics for an 8-bit grayscale image inside an optional region and turns
 * them into named outputs and drawable records. DoRun fetches the referenced input image and
 * checks it. It then hands the image, the ROI geometry and the parameters to the histogram tool,
 * and copies the returned HistogramResult into the output items, or resets them on any failure.
 * The record builders read that stored result and plot the plain or cumulative histogram as a
 * closed polygon with axes and optional mean and median markers, drawn over a shared black 800×800
 * background. The setting object supplies the input reference, the ROI, the tool parameters and
 * the display switches.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Image;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Core.Geometry;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core.DataTypes;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Histogram;

namespace DALMELIO.Algorithm.Models.Histogram
{
    public class AtomHistogram : AtomAlgoSpecBase
    {
        public const string ACCUMULATE_HISTOGRAM_RECORD_NAME = "AccumulateHistogram";

        /// <summary>
        /// Keys of the output items, each paired with a display name below and registered in
        /// SetDefaultOutputItems; DoRun and ResetOutputs write values by these keys.
        /// </summary>
        public const string SegGrayMinimum = "GrayMinimum";
        public const string SegGrayMaximum = "GrayMaximum";
        public const string SegGrayMedian = "GrayMedian";
        public const string SegGrayMean = "GrayMean";
        public const string SegGrayVariace = "GrayVariance";
        public const string SegGraySD = "GraySD";
        public const string SegGrayCountList = "GrayCountList";
        public const string SegGrayRatioList = "GrayRatioList";
        public const string SegGrayMinimumDisplayName = "Gray Minimum";
        public const string SegGrayMaximumDisplayName = "Gray Maximum";
        public const string SegGrayMedianDisplayName = "Gray Median";
        public const string SegGrayMeanDisplayName = "Gray Mean";
        public const string SegGrayVariaceDisplayName = "Gray Variance";
        public const string SegGraySDDisplayName = "Gray SD";
        public const string SegGrayCountListDisplayName = "Gray Count List";
        public const string SegGrayRatioListDisplayName = "Gray Ratio List";
        private AtomHistogramSetting _setting;
        /// <summary>
        /// Holds the last successful tool result, which the record builders read; the Result setter
        /// uses an "as" cast, so a value that is not a HistogramResult stores null.
        /// </summary>
        private HistogramResult _result;
        /// <summary>
        /// One background image shared by every instance and every histogram record, created once
        /// in the static constructor.
        /// </summary>
        private static IVPImage BackgroundImage;

        static AtomHistogram()
        {
            BackgroundImage = new VPImage8Gray(800, 800);
            // Mat.FromPixelData wraps the image's existing buffer with its stride instead of
            // copying it, so SetTo writes zeros into the VPImage pixels themselves and leaves the
            // background black.
            Mat backgroundMat = Mat.FromPixelData(BackgroundImage.Height, BackgroundImage.Width, MatType.CV_8UC1, BackgroundImage.DataPtr, BackgroundImage.Stride);
            backgroundMat.SetTo(new Scalar(0));
        }

        /// <summary>
        /// Yields null when ALTool is not a HistogramTool; CreateTool supplies the HistogramTool
        /// this atom expects.
        /// </summary>
        public HistogramTool HistogramTool => ALTool as HistogramTool;

        public override VPToolResultBase Result
        {
            get
            {
                return _result;
            }
            protected set
            {
                _result = value as HistogramResult;
            }
        }

        /// <summary>
        /// Registers eight outputs: minimum, maximum and median as int, mean, variance and SD as
        /// double, and the count and ratio lists, then adds the run-result configuration items.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.AddOutputItem(SegGrayMinimum, true, typeof(int), SegGrayMinimumDisplayName, false);
            base.AddOutputItem(SegGrayMaximum, true, typeof(int), SegGrayMaximumDisplayName, false);
            base.AddOutputItem(SegGrayMedian, true, typeof(int), SegGrayMedianDisplayName, false);
            base.AddOutputItem(SegGrayMean, true, typeof(double), SegGrayMeanDisplayName, false);
            base.AddOutputItem(SegGrayVariace, true, typeof(double), SegGrayVariaceDisplayName, false);
            base.AddOutputItem(SegGraySD, true, typeof(double), SegGraySDDisplayName, false);
            base.AddOutputItem(SegGrayCountList, true, typeof(List<int>), SegGrayCountListDisplayName, false);
            base.AddOutputItem(SegGrayRatioList, true, typeof(List<double>), SegGrayRatioListDisplayName, false);
            this.InitOperatorRunResultConfigItems();
        }

        protected override AtomStatus DoRun()
        {
            IVPImage image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            // Stored before the null check, so a missing image leaves LastInputImage null, and
            // CreateHistogramRecord then returns an empty record.
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x0046000B");
                ResetOutputs();
                return AtomStatus.RunFail;
            }
            // Only 8-bit grayscale images are accepted; any other image type fails with its own
            // error code and reset outputs.
            if(!(image is VPImage8Gray))
            {
                SetErrorInfo("0x00460008");
                ResetOutputs();
                return AtomStatus.RunFail;
            }
            // When no ROI is configured, roi stays null and the tool receives no region.
            VPGeometry roi = _setting.ROISetting.ROI?.ToGeometry();
            var baseTime = DateTime.Now;
            // The elapsed time covers only the Calculate call and is written in both branches, so
            // a failed run still reports how long it took.
            if(!HistogramTool.Calculate(image, roi, _setting.Parameter, out HistogramResult result, out string errCode))
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - baseTime).TotalMilliseconds);
                SetErrorInfo(errCode);
                ResetOutputs();
                return AtomStatus.RunFail;
            }
            else
            {
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - baseTime).TotalMilliseconds);
                _result = result;
                OutputItems.SetValueByName(SegGrayMinimum, _result.MinValue);
                OutputItems.SetValueByName(SegGrayMaximum, _result.MaxValue);
                OutputItems.SetValueByName(SegGrayMedian, _result.MiddleGray);
                OutputItems.SetValueByName(SegGrayMean, _result.MeanGray);
                // If no item is registered under the variance key ("GrayVariance"), the value is
                // written to an item named "GrayVariace" instead; ResetOutputs makes the same
                // choice.
                if (CheckVarianceExists())
                    OutputItems.SetValueByName(SegGrayVariace, _result.Variance);
                else
                    OutputItems.SetValueByName("GrayVariace", _result.Variance);
                OutputItems.SetValueByName(SegGraySD, _result.StandardDeviation);
                // ToList builds new lists from the result arrays, so the output items do not share
                // storage with _result.
                OutputItems.SetValueByName(SegGrayCountList, _result.Histogram.ToList());
                OutputItems.SetValueByName(SegGrayRatioList, _result.RatioHistogram.ToList());
                return AtomStatus.OK;
            }
        }

        private bool CheckVarianceExists()
        {
            return OutputItems.GetItemByName(SegGrayVariace) != null;
        }

        /// <summary>
        /// Puts every output into a "no result" state: integer outputs become 0, double outputs
        /// NaN, and both lists null.
        /// </summary>
        private void ResetOutputs()
        {
            OutputItems.SetValueByName(SegGrayMinimum, 0);
            OutputItems.SetValueByName(SegGrayMaximum, 0);
            OutputItems.SetValueByName(SegGrayMedian, 0);
            OutputItems.SetValueByName(SegGrayMean, double.NaN);
            if (CheckVarianceExists())
                OutputItems.SetValueByName(SegGrayVariace, double.NaN);
            else
                OutputItems.SetValueByName("GrayVariace", double.NaN);
            OutputItems.SetValueByName(SegGraySD, double.NaN);
            OutputItems.SetValueByName(SegGrayCountList, null);
            OutputItems.SetValueByName(SegGrayRatioList, null);
        }

        /// <summary>
        /// Serialize runs before the new instance is created and DoClone copies this atom into it.
        /// </summary>
        public override IAtom Clone()
        {
            Serialize();
            AtomHistogram atom = new AtomHistogram();
            this.DoClone(atom);
            return atom;
        }

        /// <summary>
        /// _setting and the base Setting refer to the same object, so typed and untyped access see
        /// the same configuration; the ROI then defaults to a rectangular region.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomHistogramSetting(this);
            Setting = _setting;
            _setting.CreateSearchROI();
        }

        /// <summary>
        /// The current record pairs the referenced input image with the configured ROI, ready for
        /// editing or display.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var records = new VPRecord()
            {
                Name = CURRENT_RECORD_NAME
            };
            records.SetImage(image);
            records.AddROI(new List<RefGeometryBase>() { _setting.ROISetting.ROI });
            return records;
        }

        /// <summary>
        /// Plots the cumulative histogram from _result.AccumulateHistogram, provided a referenced
        /// input image and a stored result exist and CreateAccumulateHistogram is on; otherwise the
        /// record has no image or graphics.
        /// </summary>
        public VPRecord CreateAccumulateHistogramRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            int width = BackgroundImage.Width, height = BackgroundImage.Height;
            // Spreads the 256 bins over 95% of the width: 800 × 0.95 / 256 = 2.96875, so bin 255
            // lands at x ≈ 757 and a right margin remains.
            double widthFactor = width * 0.95 / 256;
            var records = new VPRecord
            {
                Name = TranslateHelper.Translate("Atom.Histogram.Records.AccumulateHitogram", true),
                CustomWidth = width,
                CustomHeight = height
            };
            if (image == null || _result == null)//创造记录失败
                return records;
            records.SetImage(BackgroundImage);
            if (_setting.CreateAccumulateHistogram)
            {
                List<VPGeometry> geometries = new List<VPGeometry>();
                // Scales the largest bin to 95% of the height; with a peak of 1000, heightFactor =
                // 0.76, and a bin of 500 maps to y = 800 − 380 = 420.
                double heightFactor = height * 0.95 / _result.AccumulateHistogram.Max();
                UnmanagedArray<DPoint> pts = new UnmanagedArray<DPoint>(_result.AccumulateHistogram.Length);
                for (int i = 0; i < _result.AccumulateHistogram.Length; i++){
                    // Image y grows downward, so counts are subtracted from the bottom edge to
                    // make taller bins rise upward.
                    pts[i] = new DPoint(i * widthFactor, height - _result.AccumulateHistogram[i] * heightFactor);
                }
                // The Close mode joins the last point back to the first, which outlines the curve
                // as one shape.
                VPPolygon polygon = new VPPolygon(pts) { Mode = PolygonMode.Close};
                polygon.Color = "#ffffff00";
                polygon.SelectedColor = "#ffffff00";
                geometries.Add(polygon);
                // The X axis runs along the bottom edge with an arrow at its right end (angle 0);
                // the Y axis runs up the left edge with an arrow at the top (angle −90); each
                // arrow takes its segment's ID.
                VPLineSegment lineSegmentX = new VPLineSegment(0, height, width, height);
                geometries.Add(lineSegmentX);
                VPArrow arrowX = new VPArrow(width, height, 0) { ID = lineSegmentX.ID };
                geometries.Add(arrowX);
                VPLineSegment lineSegmentY = new VPLineSegment(0, height, 0, 0);
                geometries.Add(lineSegmentY);
                VPArrow arrowY = new VPArrow(0, 0, -90) { ID = lineSegmentY.ID };
                geometries.Add(arrowY);
                if (_setting.ShowMean)
                {
                    // The mean marker is a vertical line at x = mean × widthFactor, running from y
                    // = 160 (0.2 × 800) down to the axis; a mean of 100 puts it at x ≈ 296.9. Its
                    // label sits just above, at y = 144.
                    VPLineSegment lineMean = new VPLineSegment(_result.MeanGray * widthFactor, height * 0.2, _result.MeanGray * widthFactor, height)
                    {
                        SpaceName = "Pixel",
                        Color = "#ff666666",
                        Tip = $"{TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMean")} = {_result.MeanGray}"
                    };
                    geometries.Add(lineMean);
                    VPLabel lableMeanNumber = new VPLabel(lineMean.EndX, height * 0.18, 0, TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMean") + " ： " + _result.MeanGray.ToString("N3"))
                    {
                        SpaceName = "Pixel",
                        Color = "#ffaaaaaa",
                        Tip = $"{TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMean")} = {_result.MeanGray}",
                        FontSize = 9
                    };
                    geometries.Add(lableMeanNumber);
                }
                if (_setting.ShowMedian)
                {
                    // The median line starts lower (y = 192) and its label sits at y = 176, so the
                    // mean and median labels fall on separate rows even when the two values are
                    // close.
                    VPLineSegment lineMiddle = new VPLineSegment(_result.MiddleGray * widthFactor, height * 0.24, _result.MiddleGray * widthFactor, height)
                    {
                        SpaceName = "Pixel",
                        Color = "#ff666666",
                        Tip = $"{Translate("MiddleGray")} = {_result.MiddleGray}"
                    };
                    geometries.Add(lineMiddle);
                    VPLabel lableMidNumber = new VPLabel(lineMiddle.EndX, height * 0.22, 0, TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMedian") + " ： " + _result.MiddleGray.ToString("N3"))
                    {
                        SpaceName = "Pixel",
                        Color = "#ffaaaaaa",
                        Tip = $"{TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMedian")} = {_result.MiddleGray}",
                        FontSize = 9
                    };
                    geometries.Add(lableMidNumber);
                }
                if (geometries.Count > 0)
                {
                    records.AddResultGraphic(geometries);
                }
            }
            return records;
        }

        /// <summary>
        /// Matches the cumulative version but plots per-bin counts from _result.Histogram. It
        /// checks LastInputImage instead of the referenced image, and its fixed 800×800 size
        /// matches the background.
        /// </summary>
        public VPRecord CreateHistogramRecord()
        {
            var image = LastInputImage;
            int width = 800, height = 800;
            double widthFactor = width * 0.95 / 256;
            var records = new VPRecord
            {
                Name = TranslateHelper.Translate("Atom.Histogram.Records.Hitogram", true),
                CustomWidth = width,
                CustomHeight = height
            };
            if (image == null || _result == null)//创造记录失败
                return records;
            records.SetImage(BackgroundImage);
            if (_setting.CreateHistogram)
            {
                List<VPGeometry> geometries = new List<VPGeometry>();
                double heightFactor = height * 0.95 / _result.Histogram.Max();
                UnmanagedArray<DPoint> pts = new UnmanagedArray<DPoint>(_result.Histogram.Length);
                for (int i = 0; i < _result.Histogram.Length; i++)
                {
                    pts[i] = new DPoint(i * widthFactor, height - _result.Histogram[i] * heightFactor);
                }
                VPPolygon polygon = new VPPolygon(pts) { Mode = PolygonMode.Close };
                polygon.Color = "#ffffff00";
                polygon.SelectedColor = "#ffffff00";
                geometries.Add(polygon);
                VPLineSegment lineSegmentX = new VPLineSegment(0, height, width, height);
                geometries.Add(lineSegmentX);
                VPArrow arrowX = new VPArrow(width, height, 0) { ID = lineSegmentX.ID };
                geometries.Add(arrowX);
                VPLineSegment lineSegmentY = new VPLineSegment(0, height, 0, 0);
                geometries.Add(lineSegmentY);
                VPArrow arrowY = new VPArrow(0, 0, -90) { ID = lineSegmentY.ID };
                geometries.Add(arrowY);
                if (_setting.ShowMean)
                {
                    VPLineSegment lineMean = new VPLineSegment(_result.MeanGray * widthFactor, height * 0.2, _result.MeanGray * widthFactor, height)
                    { SpaceName = "Pixel",
                        Color = "#ff666666",
                        Tip = $"{TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMean")} = {_result.MeanGray}"
                    };
                    geometries.Add(lineMean);
                    VPLabel lableMeanNumber = new VPLabel(lineMean.EndX, height * 0.18, 0, TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMean") + " ： " + _result.MeanGray.ToString("N3"))
                    {
                        SpaceName = "Pixel",
                        Color = "#ffaaaaaa",
                        Tip = $"{TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMean")} = {_result.MeanGray}",
                        FontSize = 9
                    };
                    geometries.Add(lableMeanNumber);
                }
                if (_setting.ShowMedian)
                {
                    VPLineSegment lineMiddle = new VPLineSegment(_result.MiddleGray * widthFactor, height * 0.24, _result.MiddleGray * widthFactor, height)
                    {
                        SpaceName = "Pixel",
                        Color = "#ff666666",
                        Tip = $"{Translate("MiddleGray")} = {_result.MiddleGray}"
                    };
                    geometries.Add(lineMiddle);
                    VPLabel lableMidNumber = new VPLabel(lineMiddle.EndX, height * 0.22, 0, TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMedian") + " ： " +_result.MiddleGray.ToString("N3"))
                    {
                        SpaceName = "Pixel",
                        Color = "#ffaaaaaa",
                        Tip = $"{TranslateHelper.Translate("Atom.Algorithm2D.Histogram.ShowGrayMedian")} = {_result.MiddleGray}",
                        FontSize = 9
                    };
                    geometries.Add(lableMidNumber);
                }
                if (geometries.Count > 0)
                {
                    records.AddResultGraphic(geometries);
                }
            }
            return records;
        }

        /// <summary>
        /// The result record carries only the referenced input image, with no graphics.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var image = Setting.GetReferencedData<IVPImage>(_setting.InputImage);
            var records = new VPRecord()
            {
                Name = RESULT_RECORD_NAME
            };
            records.SetImage(image);
            return records;
        }

        protected override IALTool CreateTool()
        {
            return new HistogramTool();
        }

        /// <summary>
        /// Keeps the base validation outcome and forces false, with a build error, when the ROI
        /// setting is not valid.
        /// </summary>
        public override bool Validate()
        {
            bool valid = base.Validate();
            if (!_setting.ROISetting.IsValid())
            {
                string destInfo = TranslateHelper.Translate("ROINotConfig");
                base.AppendBuildMessage("0x00460010", null, InfoType.Error);
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// Configures the six scalar outputs with bounds 0 to 999; the two list outputs have no
        /// entry here.
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>() {
            new OperatorRunResultItemInput(AtomHistogram.SegGrayMinimum,0, 999, false, true),
            new OperatorRunResultItemInput(AtomHistogram.SegGrayMaximum,0, 999, false, true),
            new OperatorRunResultItemInput(AtomHistogram.SegGrayMedian,0, 999, false, true),
            new OperatorRunResultItemInput(AtomHistogram.SegGrayMean,0, 999, false, true),
            new OperatorRunResultItemInput(AtomHistogram.SegGrayVariace,0, 999, false, true),
            new OperatorRunResultItemInput(AtomHistogram.SegGraySD,0, 999, false, true),
};
    }
}
