/*
 * Runs a segmentation model over a Cognex image and turns each segmented block it reports into
 * display graphics and measurement lists. Settings are held in properties that raise a change
 * event carrying their own state-flag bit. The model path, kernel and acceleration flag feed the
 * engine, which Execute builds lazily from the model file and keeps for later calls until
 * IsChangeRegionState asks for a rebuild. Execute checks the license and the path, crops to the
 * optional rectangle and hands the engine a pointer to the pixels. It then fills a
 * SegmentToolResults with polygons, rectangles, labels, areas, perimeters, centroids and an
 * optional binary image. A null Message on the returned result marks success; early returns set a
 * Message instead, while a missing model file throws.
 */
using Algorithm.License;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Implementation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ELLEVEL
{
    [Serializable]
    public class Segment : CogSerializableChangedEventBase, ICloneable
    {
        // ====Local State Flags====
        public const long SfSegModelPath = 0x00000001;
        public const long SfSegmentEngine = 0x00000002;
        public const long SfProcessKernel = 0x00000004;
        public const long SfAreaThreshold = 0x00000008;
        public const long SfIsOpenAccelerate = 0x00000010;
        public const long SfDisplayLabel = 0x00000020;
        public const long SfDisplayRectangle = 0x00000040;
        public const long SfDisplayPolygon = 0x00000080;
        public const long SfOutputBinaryImage = 0x00000100;
        public const long SfTxtClassInfors = 0x00000200;
        public const long SfIsChnageRegionState = 0x00000400;
        protected const long SfNextSf = 0x00000800;
        //====Local State Flags====


        SegmentEngine _Engine;
        string _SegModelPath;
        /// <summary>
        /// Read only when Execute builds a new engine, so a changed kernel has no effect until the
        /// next rebuild.
        /// </summary>
        ushort _ProcessKernel;
        /// <summary>
        /// Passed to SegmentFunction on every Execute, so unlike the kernel a change applies on the
        /// very next run.
        /// </summary>
        int _AreaThreshold;
        bool _IsOpenAccelerate;
        bool _IsDisplayLabel;
        bool _IsDisplayRectangle;
        bool _IsDisplayPolygon;
        bool _IsOutputBinaryImage;
        bool _IsChangeRegionState;
        string[] _txtClassInfors;
        private LicenseService LicenseManager = LicenseService.Instance;
        /// <summary>
        /// Sent to the license service at the start of every Execute; only a reply of 1 lets the
        /// run go on.
        /// </summary>
        private int FeatureCode = 2560;
        /// <summary>
        /// With these defaults the model path and engine start null, so Execute returns the
        /// missing-path message until SegModelPath is set.
        /// </summary>
        public Segment()
        {
            _ProcessKernel = 4;
            _AreaThreshold = 50;
            _IsDisplayLabel = true;
            _IsDisplayRectangle = true;
            _IsDisplayPolygon = true;
            _IsOutputBinaryImage = true;
            _IsOpenAccelerate = false;
            _IsChangeRegionState = false;
        }
        /// <summary>
        /// Copies settings and the model path. The engine and class names are left unset, so a clone
        /// loads its model again on its first Execute.
        /// </summary>
        public Segment(Segment other)
        {
            _SegModelPath = other._SegModelPath;
            _ProcessKernel = other._ProcessKernel;
            _AreaThreshold = other._AreaThreshold;
            _IsDisplayLabel = other._IsDisplayLabel;
            _IsDisplayRectangle = other._IsDisplayRectangle;
            _IsDisplayPolygon = other._IsDisplayPolygon;
            _IsOutputBinaryImage = other._IsOutputBinaryImage;
            _IsOpenAccelerate = other._IsOpenAccelerate;
            _IsChangeRegionState = other._IsChangeRegionState;
        }

        #region serialize
        private Segment(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            
        }
        #endregion

        /// <summary>
        /// Holds the loaded engine: null until the first Execute builds it from SegModelPath, and
        /// replaced there when IsChangeRegionState is true. Execute assigns through this setter, so
        /// a rebuild raises SfSegmentEngine.
        /// </summary>
        public SegmentEngine SegEngine { get { return _Engine; } set { if (value != _Engine) { _Engine = value; OnChanged(SfSegmentEngine); } } }

        /// <summary>
        /// Changing the path alone does not reload the model: Execute rebuilds only when SegEngine
        /// is null or IsChangeRegionState is true.
        /// </summary>
        public string SegModelPath { get { return _SegModelPath; } set { if (value != _SegModelPath) { _SegModelPath = value; OnChanged(SfSegModelPath); } } }

        public ushort ProcessKernel
        {
            get { return _ProcessKernel; }
            set
            {
                if (value != _ProcessKernel)
                {
                    _ProcessKernel = value;
                    OnChanged(SfProcessKernel);
                }
            }
        }
        public int AreaThreshold
        {
            get { return _AreaThreshold; }
            set
            {
                if (value != _AreaThreshold)
                {
                    _AreaThreshold = value;
                    OnChanged(SfAreaThreshold);
                }
            }
        }
        /// <summary>
        /// Like ProcessKernel, this is read only when an engine is built, so toggling it affects
        /// the next rebuild.
        /// </summary>
        public bool IsOpenAccelerate
        {
            get { return _IsOpenAccelerate; }
            set
            {
                if (!IsOpenAccelerate.Equals(value))
                {
                    _IsOpenAccelerate = value;
                    OnChanged(SfIsOpenAccelerate);
                }
            }
        }
        public bool IsDisplayLabel
        {
            get
            {
                return _IsDisplayLabel;
            }
            set
            {
                if (_IsDisplayLabel == false || !_IsDisplayLabel.Equals(value))
                {
                    _IsDisplayLabel = value;
                    OnChanged(SfDisplayLabel);
                }
            }
        }
        public bool IsDisplayRectangle
        {
            get
            {
                return _IsDisplayRectangle;
            }
            set
            {
                if (_IsDisplayRectangle == false || !_IsDisplayRectangle.Equals(value))
                {
                    _IsDisplayRectangle = value;
                    OnChanged(SfDisplayRectangle);
                }
            }
        }
        public bool IsDisplayPolygon 
        { 
            get { return _IsDisplayPolygon; }
            set
            {
                if (_IsDisplayPolygon == false || !_IsDisplayPolygon.Equals(value))
                {
                    _IsDisplayPolygon = value;
                    OnChanged(SfDisplayPolygon);
                }
            } 
        }
        public bool IsOutputBinaryImage
        {
            get { return _IsOutputBinaryImage; }
            set
            {
                if (_IsOutputBinaryImage == false || !_IsOutputBinaryImage.Equals(value))
                {
                    _IsOutputBinaryImage = value;
                    OnChanged(SfOutputBinaryImage);
                }
            }
        }

        public string[] TxtClassInfor 
        {
            get => _txtClassInfors;
            set 
            {
                if (value != _txtClassInfors)
                {
                    _txtClassInfors = value; 
                    OnChanged(SfTxtClassInfors);
                }
            }
        }

        /// <summary>
        /// Setting this true makes the next Execute dispose the current engine and load the model
        /// again; Execute clears it only after a run that reaches its end.
        /// </summary>
        public bool IsChangeRegionState { get => _IsChangeRegionState; set { if (value != _IsChangeRegionState) { _IsChangeRegionState = value; OnChanged(SfIsChnageRegionState); } } }

        public object Clone()
        {
            return new Segment(this);
        }

        /// <summary>
        /// One pass does license check, path check, optional crop, engine build, pixel hand-off,
        /// the engine call and conversion of blocks to graphics. The method is unsafe because the
        /// binary image is copied through raw pointers.
        /// </summary>
        public unsafe SegmentToolResults Execute(ICogImage InputImage, CogRectangle roiRegion)
        {
            SegmentToolResults errorResult = new SegmentToolResults();
            // Any reply other than 1 stops the run with an expiry message before any image work,
            // and the result carries only that message.
            int err = LicenseManager.GetFeatureData(FeatureCode);
            if (err != 1)//授权过期
            {
                string err_msg = "Authorizaton has expired !!!";
                errorResult.Message = err_msg;
                return errorResult;
            }
            try
            {

                // Only null is rejected here; an empty or wrong path gets as far as File.Exists
                // below when an engine has to be built.
                if (this.SegModelPath == null)
                {
                    errorResult.Message = "没有设置模型的路径 !!!";
                    return errorResult;
                }
                ICogImage roiImage = null;
                // With a region, CogCopyRegion cuts the rectangle out of the input into a new
                // image, so the engine sees only the ROI and its block coordinates come back
                // relative to that cropped image; the extra out values are not used.
                if (roiRegion != null)
                {
                    CogCopyRegion copyRegionTool = new CogCopyRegion();
                    bool firstCopyFlag, secondCopyFlag;
                    ICogRegion destinationRegion;
                    roiImage = copyRegionTool.Execute(InputImage, roiRegion, null, out firstCopyFlag, out secondCopyFlag, out destinationRegion);
                }
                else
                {
                    roiImage = InputImage;
                }
                // The old engine is disposed before a new one is assigned; if the model file is
                // missing, a SegmentToolException leaves the method and reaches the caller.
                if (this.SegEngine == null || this.IsChangeRegionState == true)
                {
                    if (this.SegEngine != null)
                        SegEngine.Dispose();

                    SegmentParameter parameter = new SegmentParameter(false, IsOpenAccelerate, ProcessKernel, false, false);
                    //判断路径文件是否存在
                    if (File.Exists(this.SegModelPath))
                        SegEngine = new SegmentEngine(this.SegModelPath, parameter);
                    else
                        throw new SegmentToolException("模型不存在请检查路径");
                }
                // The struct only describes the pixels (size, stride, address, format) and points
                // into memory owned by the Cognex image or the locked bitmap, which must stay
                // valid until SegmentFunction returns.
                DCCKDL_IMAGE dCCKDLImage;
                Bitmap srcBitmap = null;
                BitmapData srcUpdated = null;
                Type cogType = roiImage.GetType();
                // Dispatch is on the exact runtime type name, so only these two image classes run;
                // any other type returns the unsupported-image message.
                if (cogType.Name == "CogImage8Grey")
                {
                    CogImage8Grey srcImage = (CogImage8Grey)roiImage;

                    // Grey images are passed without copying: the engine reads the Cognex pixel
                    // buffer directly through Scan0 with that buffer's own stride.
                    var pixel_memory = srcImage.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, roiImage.Width, roiImage.Height);
                    dCCKDLImage.Width = roiImage.Width;
                    dCCKDLImage.Height = roiImage.Height;
                    dCCKDLImage.Stride = pixel_memory.Stride;
                    dCCKDLImage.Data = (long)pixel_memory.Scan0;
                    dCCKDLImage.Type = DCCKDL_ENUM.Grey8;
                }
                else if (cogType.Name == "CogImage24PlanarColor")
                {
                    // Planar color is converted to a Bitmap and locked as 24-bit RGB to get one
                    // interleaved buffer the engine can read; the lock is released in the finally
                    // below.
                    srcBitmap = roiImage.ToBitmap();
                    srcUpdated = srcBitmap.LockBits(new Rectangle(0, 0, roiImage.Width, roiImage.Height),
                        ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    dCCKDLImage.Width = roiImage.Width;
                    dCCKDLImage.Height = roiImage.Height;
                    dCCKDLImage.Stride = srcUpdated.Stride;
                    dCCKDLImage.Data = (long)srcUpdated.Scan0;
                    dCCKDLImage.Type = DCCKDL_ENUM.RGB8;
                }
                else
                {
                    errorResult.Message = "不支持图像类型运行 !!!";
                    return errorResult;
                }

                SegmentToolResults resultTool = new SegmentToolResults();
                // The finally unlocks and disposes the bitmap even if SegmentFunction throws; for
                // grey input srcBitmap stays null and nothing is released.
                try
                {
                    resultTool.SegmentResult = SegEngine.SegmentFunction(dCCKDLImage, AreaThreshold);
                }
                finally
                {
                    if (srcBitmap != null)
                    {
                        srcBitmap.UnlockBits(srcUpdated);
                        srcBitmap.Dispose();
                    }
                }

                List<CogPolygon> segmentRegions = new List<CogPolygon>();
                List<CogRectangle> segmentRectangles = new List<CogRectangle>();
                List<CogGraphicLabel> segmentLabels = new List<CogGraphicLabel>();
                List<int> segmentAreas = new List<int>();
                List<int> segmentPerimeters = new List<int>();
                List<PointF> centroidPoints = new List<PointF>();
                List<List<Point>> perimeterPoints = new List<List<Point>>();

                // A null SegmentResult leaves every list and image property unset on resultTool,
                // yet the run still counts as success because Message stays null.
                if (resultTool.SegmentResult != null)
                {
                    // Each block adds exactly one entry to every list, so index i refers to the
                    // same block in regions, rectangles, labels, areas, perimeters, centroids and
                    // perimeter points.
                    foreach (SegmentBlock block in resultTool.SegmentResult.segmentBlocks)
                    {
                        List<Point> pixPerimeterPoints = new List<Point>();
                        CogPolygon segmentRegion = new CogPolygon();
                        segmentRegion.LineWidthInScreenPixels = 2; // Set region line width to 2
                        segmentRegion.FillMode = CogPolygonFillConstants.DoNotFill;// Set fill display
                        CogRectangle segmentRectangle = new CogRectangle();
                        CogGraphicLabel segmentLabel = new CogGraphicLabel();

                        segmentRegion.Color = CogColorConstants.Yellow; // Set region color to Yellow
                        segmentLabel.Color = CogColorConstants.Yellow; // Set region color to Yellow
                        segmentLabel.Font = new Font("微软雅黑", 14); // Set label font

                        // With a ROI, each vertex is shifted by the ROI corner: a point (10, 20)
                        // in a ROI at X=100, Y=50 becomes (110, 70) in the ROI's selected space.
                        // The pixPerimeterPoints list keeps the unshifted ROI-local values.
                        if (roiRegion != null)
                        {
                            segmentRegion.NumVertices = block.PerimeterPoints.Count; // Set the vertices' number of the CogPolygon region
                            for (int i = 0; i < block.PerimeterPoints.Count; i++)
                            {
                                segmentRegion.SetVertex(i, block.PerimeterPoints[i].pX + roiRegion.X, block.PerimeterPoints[i].pY + roiRegion.Y);
                                System.Drawing.Point initPixPoint = new System.Drawing.Point(block.PerimeterPoints[i].pX, block.PerimeterPoints[i].pY);
                                pixPerimeterPoints.Add(initPixPoint);
                            }

                            // The polygon takes the ROI's space before EnclosingRectangle is
                            // called, so the rectangle and the label placed at its X, Y corner
                            // share that space.
                            segmentRegion.SelectedSpaceName = roiRegion.SelectedSpaceName; // 区域与roi所选的坐标系相同
                            segmentRectangle = segmentRegion.EnclosingRectangle(CogCopyShapeConstants.All);  //需要跟segmentRegion设置相同坐标系
                            segmentLabel.SelectedSpaceName = roiRegion.SelectedSpaceName;// 文本与roi所选的坐标系相同
                            segmentLabel.SetXYText(segmentRectangle.X, segmentRectangle.Y, block.ClassLabel);// Set Text to the label

                        }
                        else
                        {
                            // Without a ROI the engine points are already full-image pixel
                            // coordinates, so they are used unchanged in the pixel space.
                            segmentRegion.NumVertices = block.PerimeterPoints.Count; // Set the vertices' number of the CogPolygon region
                            for (int i = 0; i < block.PerimeterPoints.Count; i++)
                            {
                                segmentRegion.SetVertex(i, block.PerimeterPoints[i].pX, block.PerimeterPoints[i].pY);
                                System.Drawing.Point initPixPoint = new System.Drawing.Point(block.PerimeterPoints[i].pX, block.PerimeterPoints[i].pY);
                                pixPerimeterPoints.Add(initPixPoint);
                            }

                            segmentRegion.SelectedSpaceName = CogCommon.PixelCoordSpaceName;
                            segmentRectangle = segmentRegion.EnclosingRectangle(CogCopyShapeConstants.PreserveColor);  //需要跟segmentRegion设置相同坐标系
                            segmentLabel.SelectedSpaceName = CogCommon.PixelCoordSpaceName;
                            segmentLabel.SetXYText(segmentRectangle.X, segmentRectangle.Y, block.ClassLabel);// Set Text to the label
                        }


                        segmentRegions.Add(segmentRegion);
                        segmentRectangles.Add(segmentRectangle);
                        segmentLabels.Add(segmentLabel);
                        segmentAreas.Add(block.Area);
                        segmentPerimeters.Add(block.Perimeter);
                        centroidPoints.Add(new PointF(block.CenterPoint.X, block.CenterPoint.Y));
                        perimeterPoints.Add(pixPerimeterPoints);
                    }
                    // The engine's ThresholdImg is copied into a new Cognex image of the same
                    // size, so the result holds its own pixels rather than pointing at the
                    // engine's buffer.
                    if (this.IsOutputBinaryImage)
                    {

                        CogImage8Grey thresholdImage = new CogImage8Grey(SegEngine.ThresholdImg.Width, SegEngine.ThresholdImg.Height);
                        var thresholdUpated = thresholdImage.Get8GreyPixelMemory(CogImageDataModeConstants.Write, 0, 0, thresholdImage.Width, thresholdImage.Height);

                        // The two sides can pad rows differently, so rows are then copied one at a
                        // time with Math.Min of the strides bytes each: with engine stride 640 and
                        // Cognex stride 656, every row copies 640 bytes.
                        if (thresholdUpated.Stride != SegEngine.ThresholdImg.Stride)//需要考虑内存对齐的问题
                        {
                            for (int j = 0; j < thresholdUpated.Height; j++)
                            {
                                Buffer.MemoryCopy((void*)(SegEngine.ThresholdImg.Data + SegEngine.ThresholdImg.Stride * j), (void*)(thresholdUpated.Scan0 + thresholdUpated.Stride * j), thresholdUpated.Stride, Math.Min(thresholdUpated.Stride, SegEngine.ThresholdImg.Stride));
                            }
                        }
                        else
                        {
                            // Equal strides allow a single block copy of Stride times Height
                            // bytes, computed as long: stride 1024 and height 1000 give 1,024,000
                            // bytes.
                            long imageBytes = (long)thresholdUpated.Stride * thresholdUpated.Height;
                            Buffer.MemoryCopy((void*)SegEngine.ThresholdImg.Data, (void*)thresholdUpated.Scan0, imageBytes, imageBytes);

                        }
                        resultTool.BinaryImage = thresholdImage;
                    }

                    resultTool.SegmentRegions = segmentRegions;
                    resultTool.SegmentRectangles = segmentRectangles;
                    resultTool.SegmentLabels = segmentLabels;
                    resultTool.SegmentAreas = segmentAreas;
                    resultTool.SegmentPerimeters = segmentPerimeters;
                    resultTool.CentroidPoints = centroidPoints;
                    resultTool.PerimeterPoints = perimeterPoints;
                    // This is the cropped image when a region was given, otherwise the input image
                    // itself.
                    resultTool.ROIImage = roiImage;                  
                }
                // Reached only on the full path, so an early return or an exception after the
                // rebuild leaves the request set and the next run rebuilds again.
                IsChangeRegionState = false;
                return resultTool;
            }
            catch (CogException ex)
            {
                throw ex;
            }
        }
    }
}
