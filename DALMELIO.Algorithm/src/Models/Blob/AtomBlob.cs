/*
 * Runs blob detection on an 8-bit grayscale input image inside an optional ROI and publishes the
 * blob list plus first-blob measurements as named output items. It also builds display records for
 * the input, the overlaid result, the binary image and an intensity histogram. Each run passes the
 * image, ROI geometry, masks and BlobParameter to BlobTool.Detect, then stores the BlobResult in
 * _result. The record builders read _result, LastInputImage and the output items, so they show
 * what the latest run left behind. AtomBlobSetting holds the ROI, the detection parameters and the
 * display flags, and it round-trips them through XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using WelmeFen;

using OpenCvSharp;

using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Algorithm.Wrapper.Tool;
using DALMELIO.Algorithm.Wrapper.Tool.Blob;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;

namespace DALMELIO.Algorithm.Models.Blob
{
    /// <summary>
    /// Blob atom. Setting creation, tool creation and output-item registration are supplied as
    /// overrides, and DoRun fills the items registered in SetDefaultOutputItems.
    /// </summary>
    public class AtomBlob : AtomAlgoSpecBase, IAtomOutputImage, IAtomAlgorithm
    {
        #region Constants

        /// <summary>
        /// Name given to the record returned by CreateBinaryImageRecord.
        /// </summary>
        public const string BINARY_IMAGE_RECORD_NAME = "BinaryImage";
        /// <summary>
        /// Name given to the record returned by CreateHistogramRecord.
        /// </summary>
        public const string HISTOGRAM_RECORD_NAME = "Histogram";

        /// <summary>
        /// Output-item keys. DoRun and GetOutputImage look items up by these exact strings, so
        /// renaming one breaks those lookups.
        /// </summary>
        public const string SegBlobs = "Blobs";
        public const string SegCount = "Count";
        public const string SegFirstBlobCenterOfMassX = "FirstBlobCenterOfMassX";
        public const string SegFirstBlobCenterOfMassY = "FirstBlobCenterOfMassY";
        public const string SegFirstBlobCenterOfMass = "FirstBlobCenterOfMass";
        public const string SegFirstBlobArea = "FirstBlobArea";
        public const string SegFirstBlobPerimeter = "FirstBlobPerimeter";
        public const string SegBinaryImage = "BinaryImage";

        /// <summary>
        /// Display names for the output items; each is the same string as its key.
        /// </summary>
        public const string SegBlobsDisplayName = "Blobs";
        public const string SegCountDisplayName = "Count";
        public const string SegFirstBlobCenterOfMassXDisplayName = "FirstBlobCenterOfMassX";
        public const string SegFirstBlobCenterOfMassYDisplayName = "FirstBlobCenterOfMassY";
        public const string SegFirstBlobCenterOfMassDisplayName = "FirstBlobCenterOfMass";
        public const string SegFirstBlobAreaDisplayName = "FirstBlobArea";
        public const string SegFirstBlobPerimeterDisplayName = "FirstBlobPerimeter";
        public const string SegBinaryImageDisplayName = "BinaryImage";

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of Setting, assigned in CreateSetting to the same object.
        /// </summary>
        protected AtomBlobSetting _setting;

        /// <summary>
        /// Null if ALTool holds anything other than a BlobTool.
        /// </summary>
        public BlobTool BlobTool => ALTool as BlobTool;

        /// <summary>
        /// Assigned by DoRun and read by CreateResultRecord.
        /// </summary>
        private BlobResult _result;
        public override VPToolResultBase Result
        {
            get => _result;
            // The cast uses 'as', so assigning a result that is not a BlobResult stores null.
            protected set => _result = value as BlobResult;
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Registers eight output items and their value types. DoRun writes exactly these keys on
        /// both its success paths.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegBlobs,
                        true,
                        type: typeof(List<BlobSingleResult>),
                        displayName: SegBlobsDisplayName);

            AddOutputItem(SegCount,
                        true,
                        typeof(Int32),
                        displayName: SegCountDisplayName);

            AddOutputItem(SegFirstBlobCenterOfMassX,
                               true,
                               typeof(Double),
                               displayName: SegFirstBlobCenterOfMassXDisplayName);

            AddOutputItem(SegFirstBlobCenterOfMassY,
                               true,
                               typeof(Double),
                               displayName: SegFirstBlobCenterOfMassYDisplayName);

            AddOutputItem(SegFirstBlobCenterOfMass,
                       true,
                       typeof(VPPoint),
                       displayName: SegFirstBlobCenterOfMassDisplayName);

            AddOutputItem(SegFirstBlobArea,
                        true,
                        typeof(double),
                        displayName: SegFirstBlobAreaDisplayName);

            // Perimeter is registered as Int32, while area and the centre coordinates are Double.
            AddOutputItem(SegFirstBlobPerimeter,
                        true,
                        typeof(Int32),
                        displayName: SegFirstBlobPerimeterDisplayName);

            AddOutputItem(SegBinaryImage,
                        true,
                        typeof(IVPImage),
                        displayName: SegBinaryImageDisplayName);

            // Runs after the output items are added.
            InitOperatorRunResultConfigItems();
        }

        /// <summary>
        /// Validates the input, runs detection, records elapsed time and fills outputs. Any error
        /// code set here comes either from the two input checks or from BlobTool.Detect.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            var image = Setting.GetReferencedData(_setting.InputImage);
            // Stored before the null check, so a failed run still replaces the previous image used
            // by CreateResultRecord.
            LastInputImage = image;
            if (image == null)
            {
                SetErrorInfo("0x0046000B");
                return AtomStatus.AtomError;
            }
            // Only 8-bit grayscale images are accepted. Other image types fail with their own
            // error code.
            if (!(image is VPImage8Gray img8gray))
            {
                SetErrorInfo("0x00460008");
                return AtomStatus.AtomError;
            }

            // The base version returns null. A derived class can override GetMasks to exclude
            // regions.
            var masks = GetMasks(image);

            // A null ROI passes a null geometry to Detect.
            var roiGeo = _setting.ROISetting.ROI?.ToGeometry();

            var timeBegin = DateTime.Now;

            if (!BlobTool.Detect(img8gray, roiGeo, masks,
                                 _setting.Parameter,
                                 out BlobResult res, out IVPImage binaryImage,
                                 out string errCode))
            {
                // Elapsed time is recorded on the failure path as well, so SegInnerTimeUsed always
                // reflects the last attempt.
                CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - timeBegin).TotalMilliseconds);

                SetErrorInfo(errCode);
                return AtomStatus.AtomError;
            }
            // 计算结果
            CommonResultItems.SetValueByName(SegInnerTimeUsed, (DateTime.Now - timeBegin).TotalMilliseconds);

            // Replaced only when detection succeeds. After a failure, CreateResultRecord still
            // draws the previous result.
            _result = res;

            // The first blob in Items supplies the single-value outputs. The binary image is
            // published only when at least one blob was found.
            if (_result.Items.Count > 0)
            {
                // Set output
                OutputItems.SetValueByName(SegBlobs, _result.Items);
                OutputItems.SetValueByName(SegCount, _result.Items.Count);
                OutputItems.SetValueByName(SegFirstBlobCenterOfMassX, _result.Items[0].X);
                OutputItems.SetValueByName(SegFirstBlobCenterOfMassY, _result.Items[0].Y);
                // The blob object itself is stored as the VPPoint-typed centre-of-mass output.
                OutputItems.SetValueByName(SegFirstBlobCenterOfMass, _result.Items[0]);
                OutputItems.SetValueByName(SegFirstBlobArea, _result.Items[0].Area);
                OutputItems.SetValueByName(SegFirstBlobPerimeter, _result.Items[0].Perimeter);

                OutputItems.SetValueByName(SegBinaryImage, binaryImage);
            }
            else
            {
                // With no blobs, numeric outputs become NaN or 0 and object outputs become null,
                // including the binary image, even though detection succeeded.
                OutputItems.SetValueByName(SegBlobs, null);
                OutputItems.SetValueByName(SegCount, 0);
                OutputItems.SetValueByName(SegFirstBlobCenterOfMassX, double.NaN);
                OutputItems.SetValueByName(SegFirstBlobCenterOfMassY, double.NaN);
                OutputItems.SetValueByName(SegFirstBlobCenterOfMass, null);
                OutputItems.SetValueByName(SegFirstBlobArea, double.NaN);
                OutputItems.SetValueByName(SegFirstBlobPerimeter, 0);
                OutputItems.SetValueByName(SegBinaryImage, null);
            }

            return AtomStatus.AtomOperOK;
        }
        /// <summary>
        /// Hook for mask geometries passed to detection. Null means no masks.
        /// </summary>
        protected virtual List<VPGeometry> GetMasks(IVPImage image)
        {
            return null;
        }

        /// <summary>
        /// Serializes the current state, then DoClone fills a new AtomBlob. A derived class
        /// inheriting this without overriding gets an AtomBlob, not its own type.
        /// </summary>
        public override IAtom Clone()
        {
            Serialize();

            AtomBlob pa = new AtomBlob();

            DoClone(pa);

            return pa;
        }
        /// <summary>
        /// Creates the setting, points both Setting and _setting at it, then sets the ROI match
        /// region to the whole image.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomBlobSetting(this);
            Setting = _setting;
            _setting.CreateSearchROI();

        }
        /// <summary>
        /// Builds the pre-run view: the current referenced input image and the configured ROI.
        /// </summary>
        public override VPRecord CreateCurrentRecord()
        {
            var image = Setting.GetReferencedData(_setting.InputImage);
            VPRecord r = new VPRecord
            {
                Name = CURRENT_RECORD_NAME
            };
            r.SetImage(image);
            r.AddROI(new List<RefGeometryBase> { _setting.ROISetting.ROI });
            return r;
        }
        /// <summary>
        /// Builds the post-run view on LastInputImage, adding graphics for each blob or hole that
        /// passes the Show flags, plus the ROI when ShowROI is set.
        /// </summary>
        public override VPRecord CreateResultRecord()
        {
            var imgRef = LastInputImage;

            VPRecord r = new VPRecord
            {
                Name = RESULT_RECORD_NAME
            };
            r.SetImage(imgRef);

            if (_result != null)
            {
                List<VPGeometry> gs = new List<VPGeometry>();
                foreach (BlobSingleResult blob in _result.Items)
                {
                    // A blob is drawn only if its type is enabled: ShowBlob for blobs, ShowHole
                    // for holes.
                    if ((_setting.ShowBlob && blob.BlobType == BlobType.Blob)
                        || (_setting.ShowHole && blob.BlobType == BlobType.Hole))
                    {
                        if (_setting.ShowMassCenter)
                        {
                            // The blob result is added directly as a geometry to mark its mass
                            // centre.
                            gs.Add(blob);
                        }
                        if (_setting.ShowContour)
                        {
                            // The contour is a closed segment polygon in the input image's
                            // coordinate space. It reuses the blob's ID and Tip so the two
                            // graphics can be matched.
                            VPPolygon pol = new VPPolygon(blob.ContourPoints)
                            {
                                SpaceName = imgRef.CurrentSpaceName,
                                Mode = PolygonMode.Segment,
                                IsClosed = true,
                                ID = blob.ID,
                                Tip = blob.Tip,
                            };
                            gs.Add(pol);
                        }
                    }
                }
                if (_setting.ShowROI && _setting.ROISetting.ROI != null)
                {
                    var roi = _setting.ROISetting.ROI.ToGeometry();
                    roi.Color = "#ff4dfef2";
                    gs.Add(roi);
                }
                // Graphics are attached only when at least one was produced.
                if (gs.Count > 0)
                {
                    r.AddResultGraphic(gs);
                }
            }
            return r;
        }
        #endregion

        #region Specific Methods

        /// <summary>
        /// Wraps the binary image from the last run. The record has no image when the run found no
        /// blobs or failed before any output was set.
        /// </summary>
        public VPRecord CreateBinaryImageRecord()
        {
            var imgRef = OutputItems.GetValueByName(SegBinaryImage) as IVPImage;
            var r = new VPRecord()
            {
                Name = BINARY_IMAGE_RECORD_NAME
            };
            if (imgRef != null)
            {
                r.SetImage(imgRef);
            }
            return r;
        }

        /// <summary>
        /// 256 bins, one per gray level. CalculateHistogram overwrites it on each histogram
        /// request, and the PercentageToByte helpers read it.
        /// </summary>
        private long[] _histomData = new long[256];

        /// <summary>
        /// Draws the input's histogram inside the ROI on the shared 800x800 black canvas, with axes
        /// and vertical lines at the thresholds implied by the current binarization mode. With no
        /// input image, the record has only its name and size.
        /// </summary>
        public VPRecord CreateHistogramRecord()
        {
            var image = Setting.GetReferencedData(_setting.InputImage);

            var wid = BackgroundImage.Width;
            var hei = BackgroundImage.Height;

            // Horizontal pixels per bin, using 95% of the width. With the 800-pixel canvas, xx =
            // 800 * 0.95 / 256 = 2.96875, so bin 128 lands at x = 380.
            var xx = wid * 0.95 / 256;

            var r = new VPRecord
            {
                Name = HISTOGRAM_RECORD_NAME,
                CustomWidth = wid,
                CustomHeight = hei,
            };


            if (image == null)
            {
                return r;
            }

            // Any exception from the histogram calculation is swallowed, and drawing continues
            // with whatever _histomData already holds.
            try
            {
                DALRENOHelper.CalculateHistogram(image, _setting.ROISetting.ROI?.ToGeometry(), ref _histomData);
            }
            catch
            {
            }

            r.SetImage(BackgroundImage);



            List<VPGeometry> gs = new List<VPGeometry>();
            // Scales counts so the tallest bin reaches 95% of the height. On the 800-pixel canvas,
            // a bin equal to the maximum is drawn at y = 800 - 760 = 40.
            var yy = hei * 0.95 / _histomData.Max();
            UnmanagedArray<DPoint> path = new UnmanagedArray<DPoint>(_histomData.Length);            //画直方图
            for (int ii = 0; ii < _histomData.Length; ii++)
            {
                // The y axis grows downward in image coordinates, so each count is subtracted from
                // the bottom edge.
                path[ii] = new DPoint(ii * xx, hei - _histomData[ii] * yy);
            }
            var path1 = new VPPolygon(path)
            {
                Mode = PolygonMode.Segment
            };
            path1.Color = "#ffffff00";
            path1.SelectedColor = "#ffffff00";
            gs.Add(path1);
            // X axis along the bottom edge. The arrow at angle 0 sits at its right end and shares
            // the segment's ID.
            var pathX = new VPLineSegment(0, hei, wid, hei)
            {
                ShowArrow = true,
            };
            gs.Add(pathX);

            var pathXArrow = new VPArrow(wid, hei, 0)
            {
                ID = pathX.ID
            };
            gs.Add(pathXArrow);


            // Y axis up the left edge. The arrow at -90 sits at its top and shares the segment's
            // ID.
            var pathY = new VPLineSegment(0, hei, 0, 0)
            {
                ShowArrow = true,
            };
            gs.Add(pathY);
            var pathYArrow = new VPArrow(0, 0, -90)
            {
                ID = pathY.ID
            };


            gs.Add(pathYArrow);

            // 绘制阈值线
            if (_setting.Parameter.BinaryParam.BinaryType == DalreNo_Enum_BlobTool_ImageBinaryMethod.HardFixed)
            {
                // Fixed mode draws one line at the configured threshold, labelled with its gray
                // value.
                gs.Add(new VPLineSegment(_setting.Parameter.BinaryParam.HardFixedParam.Threshold * xx, 0, _setting.Parameter.BinaryParam.HardFixedParam.Threshold * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = _setting.Parameter.BinaryParam.HardFixedParam.Threshold.ToString()
                });
            }
            else if (_setting.Parameter.BinaryParam.BinaryType == DalreNo_Enum_BlobTool_ImageBinaryMethod.HardRelative)
            {
                // Relative mode converts the low and high tail percentages into gray levels from
                // the histogram and draws both. It then draws the threshold found by scanning
                // between them.
                byte low = PercentageToByte(_histomData, _setting.Parameter.BinaryParam.HardRelateParam.LowTailPercent, true);
                byte high = PercentageToByte(_histomData, _setting.Parameter.BinaryParam.HardRelateParam.HighTailPercent, false);
                gs.Add(new VPLineSegment(low * xx, 0, low * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = low.ToString()
                });
                gs.Add(new VPLineSegment(high * xx, 0, high * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = high.ToString()
                });

                byte th = PercentageToByte(_histomData, low, high, _setting.Parameter.BinaryParam.HardRelateParam.ThresholdPercent);
                gs.Add(new VPLineSegment(th * xx, 0, th * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = th.ToString()
                });
            }
            else if (_setting.Parameter.BinaryParam.BinaryType == DalreNo_Enum_BlobTool_ImageBinaryMethod.HardDynamic)
            {
                // Dynamic mode draws only the two tail levels derived from the histogram.
                byte low = PercentageToByte(_histomData, _setting.Parameter.BinaryParam.HardDynamicParam.LowTailPercent, true);
                byte high = PercentageToByte(_histomData, _setting.Parameter.BinaryParam.HardDynamicParam.HighTailPercent, false);
                gs.Add(new VPLineSegment(low * xx, 0, low * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = low.ToString()
                });
                gs.Add(new VPLineSegment(high * xx, 0, high * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = high.ToString()
                });
            }
            else if (_setting.Parameter.BinaryParam.BinaryType == DalreNo_Enum_BlobTool_ImageBinaryMethod.SoftFixed)
            {
                // Soft fixed mode draws the configured low and high thresholds directly.
                gs.Add(new VPLineSegment(_setting.Parameter.BinaryParam.SoftFixedParam.LowThreshold * xx, 0, _setting.Parameter.BinaryParam.SoftFixedParam.LowThreshold * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = _setting.Parameter.BinaryParam.SoftFixedParam.LowThreshold.ToString()
                });
                gs.Add(new VPLineSegment(_setting.Parameter.BinaryParam.SoftFixedParam.HighThreshold * xx, 0, _setting.Parameter.BinaryParam.SoftFixedParam.HighThreshold * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = _setting.Parameter.BinaryParam.SoftFixedParam.HighThreshold.ToString()
                });
            }
            else if (_setting.Parameter.BinaryParam.BinaryType == DalreNo_Enum_BlobTool_ImageBinaryMethod.SoftRelative)
            {
                // Soft relative mode draws the two tail levels, then two thresholds, each found by
                // scanning between those tails.
                byte low = PercentageToByte(_histomData, _setting.Parameter.BinaryParam.SoftRelateParam.LowTailPercent, true);
                byte high = PercentageToByte(_histomData, _setting.Parameter.BinaryParam.SoftRelateParam.HighTailPercent, false);
                gs.Add(new VPLineSegment(low * xx, 0, low * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = low.ToString()
                });
                gs.Add(new VPLineSegment(high * xx, 0, high * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = high.ToString()
                });

                byte thLow = PercentageToByte(_histomData, low, high, _setting.Parameter.BinaryParam.SoftRelateParam.LowThresholdPercent);
                byte thHigh = PercentageToByte(_histomData, low, high, _setting.Parameter.BinaryParam.SoftRelateParam.HighThresholdPercent);
                gs.Add(new VPLineSegment(thLow * xx, 0, thLow * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = thLow.ToString()
                });
                gs.Add(new VPLineSegment(thHigh * xx, 0, thHigh * xx, hei)
                {
                    Color = "#ff0073FF",
                    Tip = thHigh.ToString()
                });
            }

            // If the mode matched none of the branches, only the curve and the axes are drawn.
            if (gs.Count > 0)
            {
                r.AddResultGraphic(gs);
            }
            return r;
        }
        /// <summary>
        /// Finds the gray level at which the cumulative count, from the dark end (isLow) or the
        /// bright end, first reaches the given percentage of all pixels. For example, with 1000
        /// pixels and 5%, risePro is 50, and the scan stops at the first bin where the running sum
        /// is at least 50.
        /// </summary>
        private byte PercentageToByte(long[] data, int percentage, bool isLow)
        {
            var sum = data.Sum();

            var risePro = sum * (percentage / 100.0);
            long cnt = 0;
            int mid;

            if (isLow)
            {
                for (mid = 0; mid < data.Length; mid++)
                {
                    cnt += data[mid];
                    if (cnt >= risePro)
                        break;
                }

                // If the low-side scan never breaks, mid ends at 256, and this clamps it to 255.
                mid = Math.Min(255, Math.Max(0, mid));

                // Steps back one bin when risePro minus the previous bin's count is smaller than
                // the current bin's count minus risePro. Bin 0 never steps back.
                if (mid > 0 && mid < 256 && (risePro - data[mid - 1]) < (data[mid] - risePro))
                    return (byte)(mid - 1);
                else
                    return (byte)mid;
            }
            else
            {
                // Walks downward from bin 255, accumulating counts from the bright end.
                for (mid = data.Length - 1; mid < data.Length; mid--)
                {
                    cnt += data[mid];
                    if (cnt >= risePro)
                        break;
                }

                mid = Math.Min(255, Math.Max(0, mid));

                // Mirror of the low side: moves up one bin under the same comparison, except at
                // bin 255.
                if (mid < data.Length - 1 && (risePro - data[mid + 1]) < (data[mid] - risePro))
                    return (byte)(mid + 1);
                else
                    return (byte)(mid);
            }
        }

        /// <summary>
        /// Scans only bins low through high, but the target is still a percentage of the whole
        /// histogram's sum. For example, with a total of 1000, low 20, high 200 and 50%, the scan
        /// stops at the first bin from 20 whose running sum reaches 500.
        /// </summary>
        private byte PercentageToByte(long[] data, int low, int high, int percentage)
        {
            var sum = data.Sum();

            var risePro = sum * (percentage / 100.0);
            long cnt = 0;
            int mid;

            for (mid = low; mid <= high; mid++)
            {
                cnt += data[mid];
                if (cnt >= risePro)
                    break;
            }

            // If the range is exhausted without reaching the target, mid is high + 1, clamped to
            // at most 255.
            mid = Math.Min(255, Math.Max(0, mid));

            // The step back is allowed only above low, so the result never falls below the lower
            // bound.
            if (mid > low && mid < 256 && (risePro - data[mid - 1]) < (data[mid] - risePro))
                return (byte)(mid - 1);
            else
                return (byte)mid;
        }
        /// <summary>
        /// Supplies the tool that the BlobTool property casts ALTool to.
        /// </summary>
        protected override IALTool CreateTool()
        {
            return new BlobTool();
        }

        #endregion

        #region Validate

        /// <summary>
        /// Adds an ROI check to the base validation. An invalid ROI records build message
        /// 0x00460010 and makes the result false.
        /// </summary>
        public override bool Validate()
        {
            var r = base.Validate();

            if (!_setting.ROISetting.IsValid())
            {
                TranslateHelper.Translate("ROINotConfig");
                AppendBuildMessage("0x00460010");
                r = false;
            }
            return r;
        }

        #endregion
        /// <summary>
        /// Returns the binary image as the single output image, or an empty list when the last run
        /// published none.
        /// </summary>
        public IList<IVPImage> GetOutputImage()
        {
            var imgRef = OutputItems.GetValueByName(SegBinaryImage) as IVPImage;
            if (imgRef != null)
            {
                return new List<IVPImage>() { imgRef };
            }
            return new List<IVPImage>();
        }

        /// <summary>
        /// 配置算法执行结果
        /// </summary>
        public override List<OperatorRunResultItemInput> OperatorRunResuItConfigs { get; } = new List<OperatorRunResultItemInput>() {

                new OperatorRunResultItemInput(SegCount, 0, 999, false, true),
                new OperatorRunResultItemInput(SegFirstBlobCenterOfMassX, 0, 999, false, true),
                new OperatorRunResultItemInput(SegFirstBlobCenterOfMassY, 0, 999, false, true),
                new OperatorRunResultItemInput(SegFirstBlobArea, 0, 999, false, true),
                new OperatorRunResultItemInput(SegFirstBlobPerimeter, 0, 999, false, true),
        };

        /// <summary>
        /// Shared by all instances as the histogram canvas, so its size fixes the histogram scale
        /// for every record.
        /// </summary>
        private static IVPImage BackgroundImage;
        /// <summary>
        /// Creates the 800x800 canvas and clears it to black by wrapping its pixel buffer in an
        /// OpenCV Mat, which writes into the image memory directly using its stride.
        /// </summary>
        static AtomBlob()
        {
            BackgroundImage = new VPImage8Gray(800, 800);

            var mat = Mat.FromPixelData(BackgroundImage.Height, BackgroundImage.Width, MatType.CV_8UC1,
                BackgroundImage.DataPtr, BackgroundImage.Stride);

            mat.SetTo(new Scalar(0));

        }
    }
    /// <summary>
    /// Holds the blob atom's configuration: ROI, detection parameters, and which result graphics to
    /// draw. Serializes them as child elements and attributes.
    /// </summary>
    public class AtomBlobSetting : AtomAlgoSettingSpecBase
    {
        #region Config Setting Seg Names

        /// <summary>
        /// XML names come from nameof, so renaming a property changes the saved element or
        /// attribute name.
        /// </summary>
        public const string SegROISetting = nameof(ROISetting);

        public const string SegParameter = nameof(Parameter);

        public const string SegShowContour = nameof(ShowContour);
        public const string SegShowMassCenter = nameof(ShowMassCenter);
        public const string SegShowBlob = nameof(ShowBlob);
        public const string SegShowHole = nameof(ShowHole);
        public const string SegShowROI = nameof(ShowROI);

        #endregion

        /// <summary>
        /// The ROI setting is bound to the same atom the setting belongs to.
        /// </summary>
        public AtomBlobSetting(AtomBlob atom) : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
        }

        public AlgoROISetting ROISetting { get; private set; }

        /// <summary>
        /// The setter is private, so callers change parameters by mutating this instance, not by
        /// replacing it.
        /// </summary>
        public BlobParameter Parameter { get; private set; } = new BlobParameter();
        /// <summary>
        /// Initial display flags for a new setting. Deserialization uses different fallbacks when
        /// an attribute is absent.
        /// </summary>
        public bool ShowContour { get; set; } = true;
        public bool ShowMassCenter { get; set; } = true;
        public bool ShowBlob { get; set; } = true;
        public bool ShowHole { get; set; } = true;
        public bool ShowROI { get; set; } = false;


        #region Serialize / Deserialize

        /// <summary>
        /// ROI and parameters are saved as child elements wrapping their own serialized XML, and
        /// the display flags as attributes on the same element.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var r = base.DoSerialize();
            r.Add(new XElement(SegROISetting, ROISetting.Serialize()));

            r.Add(new XElement(SegParameter, Parameter.Serialize()));

            r.SetAttributeValue(SegShowContour, ShowContour);
            r.SetAttributeValue(SegShowMassCenter, ShowMassCenter);
            r.SetAttributeValue(SegShowBlob, ShowBlob);
            r.SetAttributeValue(SegShowHole, ShowHole);

            r.SetAttributeValue(SegShowROI, ShowROI);

            return r;
        }

        /// <summary>
        /// Reads the ROI from an element of the same name nested inside the SegROISetting child,
        /// and the parameters from a VPParameter element inside the SegParameter child.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));

            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));

            // Missing attributes fall back to false for ShowContour, ShowBlob, ShowHole and
            // ShowROI, and to true for ShowMassCenter, which differs from the initial values set
            // on the properties.
            ShowContour = XmlHelper.GetAttributeValue(ele, SegShowContour, false);
            ShowMassCenter = XmlHelper.GetAttributeValue(ele, SegShowMassCenter, true);
            ShowBlob = XmlHelper.GetAttributeValue(ele, SegShowBlob, false);
            ShowHole = XmlHelper.GetAttributeValue(ele, SegShowHole, false);

            ShowROI = XmlHelper.GetAttributeValue(ele, SegShowROI, false);
        }

        #endregion
        /// <summary>
        /// Called from CreateSetting to set the ROI match region to the whole image; the false
        /// argument is passed through to ChangeMatchRegion.
        /// </summary>
        public void CreateSearchROI()
        {
            ROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }
    }
}
