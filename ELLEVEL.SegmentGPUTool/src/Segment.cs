/*
 * Runs a segmentation model on one VisionPro image and turns its output into display graphics and
 * measurement lists. Execute first checks the license. It then crops the image to an optional
 * rectangle and builds the SegmentEngine lazily from the model path. It hands the engine the raw
 * pixel address of a grey or 24-bit colour image, then walks each returned block to build
 * polygons, bounding rectangles, labels and an optional white mask. The engine is kept in a field
 * and reused across runs until IsChangeRegionState forces a rebuild, and each property setter
 * raises OnChanged with its own Sf bit.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Exceptions;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Display;
using System.Drawing.Imaging;
using Cognex.VisionPro.Util;
using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// Holds the segmentation settings and the cached engine; SegmentGPUTool keeps one as its
    /// Operator and calls Execute from its worker task.
    /// </summary>
    [Serializable()]
    public class Segment : CogSerializableChangedEventBase, ICloneable
    {
        /// <summary>
        /// Passed to the license service at the start of Execute; a run goes on only when
        /// GetFeatureData returns 1 for it.
        /// </summary>
        private int FeatureCode = 2560;
        private LicenseService LicenseManager = LicenseService.Instance;
        /// <summary>
        /// Change bits given to OnChanged, each a distinct power of two, so several can be OR-ed
        /// into one notification.
        /// </summary>
        public const long SfSegModelPath = 0x00000001;
        public const long SfSegmentEngine = 0x00000002;
        public const long SfProcessKernel = 0x00000004;
        public const long SfAreaThreshold = 0x00000008;
        public const long SfDisplayLabel = 0x00000010;
        public const long SfDisplayRectangle = 0x00000020;
        public const long SfDisplayPolygon = 0x00000040;
        public const long SfOpenGPU = 0x00000080;
        public const long SfOutputBinaryImage = 0x00000100;
        public const long SfTxtClassInfors     = 0x00000200;
        public const long SfIsChnageRegionState = 0x00000400;

        /// <summary>
        /// First bit after this class's own flags, left free for a subclass that adds more.
        /// </summary>
        protected const long SfNextSf = 0x00000800;
        /// <summary>
        /// Built on the first Execute and reused afterwards; it is disposed and rebuilt only when
        /// it is null or IsChangeRegionState is true.
        /// </summary>
        private SegmentEngine _Engine;
        private string _SegModelPath;
        private ushort _ProcessKernel;
        private int _AreaThreshold;
        private bool _IsDisplayLabel;
        private bool _IsDisplayRectangle;
        private bool _IsDisplayPolygon;
        private bool _IsOutputBinaryImage;
        private bool _IsChangeRegionState;
        private bool _IsOpenGPU;
        /// <summary>
        /// Lines of class_infor.txt from the model folder, reloaded after every inference.
        /// </summary>
        private string[] _txtClassInfors;

        /// <summary>
        /// Defaults are kernel 4, area threshold 50, every display and mask output on, GPU on and
        /// no forced rebuild. SegModelPath stays null, so Execute only returns a message until a
        /// path is set.
        /// </summary>
        public Segment()
        {
            _ProcessKernel=4;
            _AreaThreshold = 50;
            _IsDisplayLabel = true;
            _IsDisplayRectangle = true;
            _IsDisplayPolygon = true;
            _IsOutputBinaryImage = true;
            _IsChangeRegionState = false;
            _IsOpenGPU = true;
        }

        /// <summary>
        /// Copies the value settings and the model path. The engine and class names are not
        /// copied, so the clone builds its own engine on its first run.
        /// </summary>
        public Segment(
        Segment other
        )
        {
            _SegModelPath = other._SegModelPath;
            _ProcessKernel = other._ProcessKernel;
            _AreaThreshold = other._AreaThreshold;
            _IsDisplayLabel = other._IsDisplayLabel;
            _IsDisplayRectangle = other._IsDisplayRectangle;
            _IsDisplayPolygon = other._IsDisplayPolygon; 
            _IsOutputBinaryImage= other._IsOutputBinaryImage;
            _IsChangeRegionState = other._IsChangeRegionState;
            _IsOpenGPU = other._IsOpenGPU;
        }


        #region Implementation of ISerializable

        private Segment(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
        #endregion

        /// <summary>
        /// Setting a different engine raises SfSegmentEngine; the previous engine is not disposed
        /// by this setter, only inside Execute.
        /// </summary>
        public SegmentEngine SegEngine
        {
            get
            {
                return _Engine;
            }

            set
            {
                if (value != _Engine)
                {
                    _Engine = value;
                    OnChanged(SfSegmentEngine);
                }
            }
        }

        /// <summary>
        /// Must name a folder, because Execute also reads class_infor.txt from it. A new path does
        /// not by itself rebuild an engine that already exists; only a null engine or
        /// IsChangeRegionState does.
        /// </summary>
        public string SegModelPath
        {
            get
            {
                return _SegModelPath;
            }

            set
            {
                if (value != _SegModelPath)
                {
                    _SegModelPath = value;
                    OnChanged(SfSegModelPath);
                }
            }
        }

        /// <summary>
        /// Handed to SegmentParameter only when the engine is built, so a change takes effect after
        /// the next rebuild.
        /// </summary>
        public ushort ProcessKernel
        {
            get
            {
                return _ProcessKernel;
            }

            set
            {
                if (value != _ProcessKernel)
                {
                    _ProcessKernel = value;
                    OnChanged(SfProcessKernel);
                }
            }
        }
        /// <summary>
        /// Passed with every image to SegmentFunction, so unlike ProcessKernel a change applies on
        /// the very next run.
        /// </summary>
        public int AreaThreshold
        {
            get
            {
                return _AreaThreshold;
            }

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
        /// Read by SegmentGPUTool when it builds the last-run record; Execute builds the labels
        /// whatever this flag says.
        /// </summary>
        public bool IsDisplayLabel
        {
            get
            {
                return _IsDisplayLabel;
            }

            set
            {
                if (_IsDisplayLabel != true || _IsDisplayLabel.Equals(value) == false)
                {
                    _IsDisplayLabel = value;
                    OnChanged(SfDisplayLabel);
                }
            }
        }

        /// <summary>
        /// Gates only the rectangle sub-records in SegmentGPUTool; the rectangles themselves are
        /// always computed.
        /// </summary>
        public bool IsDisplayRectangle
        {
            get
            {
                return _IsDisplayRectangle;
            }

            set
            {
                if (_IsDisplayRectangle != true || _IsDisplayRectangle.Equals(value) == false)
                {
                    _IsDisplayRectangle = value;
                    OnChanged(SfDisplayRectangle);
                }
            }
        }

        /// <summary>
        /// Gates only the polygon sub-records in SegmentGPUTool; the polygons are always computed.
        /// </summary>
        public bool IsDisplayPolygon
        {
            get
            {
                return _IsDisplayPolygon;
            }

            set
            {
                if (_IsDisplayPolygon != true || _IsDisplayPolygon.Equals(value) == false)
                {
                    _IsDisplayPolygon = value;
                    OnChanged(SfDisplayPolygon);
                }
            }
        }
        /// <summary>
        /// Unlike the three display switches, this one changes what Execute produces: when false,
        /// no mask is drawn and BinaryImage stays null.
        /// </summary>
        public bool IsOutputBinaryImage
        {
            get
            {
                return _IsOutputBinaryImage;
            }

            set
            {
                if (_IsOutputBinaryImage != true || _IsOutputBinaryImage.Equals(value) == false)
                {
                    _IsOutputBinaryImage = value;
                    OnChanged(SfOutputBinaryImage);
                }
            }
        }


        /// <summary>
        /// Execute overwrites it on every run that reaches inference. The comparison is by
        /// reference, so assigning a new array with the same lines still raises SfTxtClassInfors.
        /// </summary>
        public string[] TxtClassInfor
        {
            get
            {
                return _txtClassInfors;
            }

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
        /// Set to true to make the next Execute dispose the engine and build a new one. Execute
        /// clears it only on a run that reaches its end, so a run that returns early with the flag
        /// set leaves it set, and the following run rebuilds again.
        /// </summary>
        public bool IsChangeRegionState
        {
            get
            {
                return _IsChangeRegionState;
            }

            set
            {
                if (value != _IsChangeRegionState)
                {
                    _IsChangeRegionState = value;
                    OnChanged(SfIsChnageRegionState);
                }
            }
        }
        /// <summary>
        /// Passed to SegmentParameter at engine build, so like ProcessKernel it needs a rebuild
        /// before it applies.
        /// </summary>
        public bool IsOpenGPU
        {
            get
            {
                return _IsOpenGPU;
            }

            set
            {
                if (value !=_IsOpenGPU)
                {
                    _IsOpenGPU = value;
                    OnChanged(SfOpenGPU);
                }
            }
        }
        /// <summary>
        /// SegmentGPUTool's copy constructor reaches the copy constructor through this method.
        /// </summary>
        public object Clone()
        {
            return new Segment(this);
        }

        /// <summary>
        /// Returns a result whose Message is set on a license, model-path or image-type failure and
        /// is null otherwise; SegmentGPUTool treats a null Message as Accept. With a null roiRegion
        /// the whole image is segmented.
        /// </summary>
        public SegmentToolResults Execute(ICogImage InputImage, CogRectangle roiRegion)
        {
            SegmentToolResults results = new SegmentToolResults();
            // Checked before anything else, so without the feature even a missing model path goes
            // unreported.
            if (LicenseManager.GetFeatureData(FeatureCode) != 1)
            {
                string message = "没有相关License授权，请联系供应商";
                results.Message = message;
                return results;
            }
            try
            {
                // Only null is rejected here; a non-null but wrong folder surfaces later, at the
                // latest when class_infor.txt is read.
                if (SegModelPath == null)
                {
                   results.Message = "未读取分割模型参数，请检查模型路径";
                    return results;
                }
                ICogImage RoiImage;
                // With a region, the engine sees only the copied sub-image, so every coordinate it
                // returns is relative to that copy; the block loop shifts polygon vertices back by
                // the region's X and Y.
                if (roiRegion != null)
                {
                    CogCopyRegion copyRegion = new CogCopyRegion();
                    bool AddRemove;
                    bool Inside;
                    ICogRegion outputRegion;
                    RoiImage = copyRegion.Execute(InputImage, roiRegion,null, out AddRemove, out Inside, out outputRegion);
                }
                else
                {
                    RoiImage = InputImage;
                }
                // Built here rather than in the setters, so changing the GPU flag, kernel or path
                // costs nothing until the next run.
                if (SegEngine == null||IsChangeRegionState)
                {
                    if (SegEngine != null) SegEngine.Dispose();
                    // Of the settings, only IsOpenGPU and ProcessKernel reach the parameter
                    // object; the other arguments are fixed.
                    SegmentParameter segmentParameter = new SegmentParameter(IsOpenGPU, true, ProcessKernel, false, false); // 设置推理参数
                    SegEngine = new SegmentEngine(SegModelPath, segmentParameter); // 初始化分割引擎
                }
                // Filled field by field in the branch that matches the image type. It carries only
                // a pixel address, so the memory behind it has to stay alive until SegmentFunction
                // returns.
                DCCKDL_IMAGE dCCKDL_IMAGE;
                Bitmap srcBitmap = null;
                ICogImage8PixelMemory cogImage8PixelMemory = null;
                System.Drawing.Imaging.BitmapData iLDrawimgData = null;
                // Matched on the exact runtime type name, so only CogImage8Grey and
                // CogImage24PlanarColor are accepted. Any other type returns with a message,
                // possibly after the engine has already been built above.
                Type h_type = RoiImage.GetType();
                if (h_type.Name == "CogImage8Grey")
                {
                    CogImage8Grey cogGrayImage = (CogImage8Grey)RoiImage;
                   // Read-only access to the whole image. Stride can exceed Width when rows are
                   // padded, which is why the engine gets Stride as well as Width.
                   cogImage8PixelMemory = cogGrayImage.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, RoiImage.Width, RoiImage.Height);
                    dCCKDL_IMAGE.Width = RoiImage.Width;
                    dCCKDL_IMAGE.Height = RoiImage.Height;
                    dCCKDL_IMAGE.Stride = cogImage8PixelMemory.Stride;
                    dCCKDL_IMAGE.Data = cogImage8PixelMemory.Scan0.ToInt64();
                    dCCKDL_IMAGE.Type = DCCKDL_ENUM.Grey8;
                }
                else if (h_type.Name == "CogImage24PlanarColor" )
                {
                    srcBitmap = RoiImage.ToBitmap();
                    // Takes the address from the bitmap locked here. The engine call below reads
                    // from that address; the bitmap is released after that call.
                    iLDrawimgData = srcBitmap.LockBits(new Rectangle(0, 0, RoiImage.Width, RoiImage.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
                    dCCKDL_IMAGE.Width = RoiImage.Width;
                    dCCKDL_IMAGE.Height = RoiImage.Height;
                    dCCKDL_IMAGE.Stride = iLDrawimgData.Stride;
                    dCCKDL_IMAGE.Data = iLDrawimgData.Scan0.ToInt64();
                    dCCKDL_IMAGE.Type = DCCKDL_ENUM.RGB8;
                }
                else
                {
                    results.Message = "暂不支持该图像的分割";
                    return results;
                }
                // 输入图像并进行推理
                try
                {
                    results.SegmentResult =SegEngine.SegmentFunction(dCCKDL_IMAGE, AreaThreshold);
                }
                finally
                {
                    // Only one of the two holders is non-null, depending on the branch taken
                    // above, and it is released whether or not the engine throws.
                    cogImage8PixelMemory?.Dispose();
                    if (srcBitmap != null)
                    {
                        srcBitmap.UnlockBits(iLDrawimgData);
                        srcBitmap.Dispose();
                    }
                }

                // Read after every inference, even when the engine returned no result. A missing
                // file raises a System.IO exception, which is not a CogException, so it leaves
                // Execute; SegmentGPUTool's worker catches it.
                string class_path = SegModelPath+ $"/class_infor.txt";
                TxtClassInfor = System.IO.File.ReadAllLines(class_path);
                #region 分割ROI区域
                // When the engine returns null, none of the lists, BinaryImage or ROIImage is set
                // and Message stays null, so the run still counts as successful.
                if (results.SegmentResult != null)
                {
                    Bitmap imgBitmap = null;
                    Graphics graphics = null;
                    System.Drawing.Brush whiteBrush = null;
                    // The mask has the size of the image that was segmented, which is the region
                    // copy when a region is given, not the full input.
                    if (_IsOutputBinaryImage)
                    {
                        imgBitmap = new Bitmap(dCCKDL_IMAGE.Width, dCCKDL_IMAGE.Height);
                        graphics = Graphics.FromImage(imgBitmap);
                        SolidBrush solidBrush = new SolidBrush(Color.White);
                        whiteBrush = solidBrush;
                    }

                    // These lists stay parallel: entry i of each one describes the same block, in
                    // the order the engine returned the blocks.
                    List<CogPolygon> SegmentRegions = new List<CogPolygon>();//分割区域
                    List<CogRectangle> SegmentRectangles = new List<CogRectangle>();//分割区域
                    List<CogGraphicLabel> SegmentLabels = new List<CogGraphicLabel>();//分割类别
                    List<int> SegmentAreas = new List<int>();//分割面积
                    List<int> SegmentPerimeters = new List<int>();//分割周长
                    List<PointF> CentroidPoints = new List<PointF>();//分割中心
                    List<List<Point>> PerimeterPoints = new List<List<Point>>();//分割边缘


                    // Example with a region at X=100, Y=40: a block point (10,5) becomes polygon
                    // vertex (110,45), while segmentPerimeter, the mask and perimeterPoints keep
                    // (10,5).
                    foreach (SegmentBlock block in results.SegmentResult.segmentBlocks)
                    {
                        List<Point> segmentPerimeter = new List<Point>();
                        CogPolygon cogPolygon = new CogPolygon();
                        cogPolygon.LineWidthInScreenPixels = 2;
                        cogPolygon.FillMode = CogPolygonFillConstants.DoNotFill;
                        CogRectangle cogRectangle = new CogRectangle();
                        CogGraphicLabel cogLabel = new CogGraphicLabel();
                        // The same points as the polygon, but as System.Drawing points for
                        // FillPolygon on the mask bitmap.
                        Point[] perimeterPoints = new Point[block.PerimeterPoints.Count];
                        cogPolygon.Color = CogColorConstants.Yellow;
                        cogLabel.Color = CogColorConstants.Yellow;
                        cogLabel.Font = new System.Drawing.Font("宋体", 14f);
                        if (roiRegion != null)
                        {
                            cogPolygon.NumVertices = block.PerimeterPoints.Count;
                            for (int i = 0; i < block.PerimeterPoints.Count; i++)
                            {
                                cogPolygon.SetVertex(i, block.PerimeterPoints[i].pX+roiRegion.X, block.PerimeterPoints[i].pY+ roiRegion.Y);
                                segmentPerimeter.Add(new Point(block.PerimeterPoints[i].pX, block.PerimeterPoints[i].pY));
                                perimeterPoints[i].X = block.PerimeterPoints[i].pX;
                                perimeterPoints[i].Y = block.PerimeterPoints[i].pY;
                            }
                            cogPolygon.SelectedSpaceName = roiRegion.SelectedSpaceName;
                            // All carries the polygon's graphic settings over to the rectangle
                            // along with its shape; the branch without a region asks for geometry
                            // only.
                            cogRectangle = cogPolygon.EnclosingRectangle(CogCopyShapeConstants.All);
                            cogLabel.SelectedSpaceName = roiRegion.SelectedSpaceName;
                            // The class label is anchored at the enclosing rectangle's X,Y corner,
                            // in the same space as the polygon.
                            cogLabel.SetXYText(cogRectangle.X, cogRectangle.Y, block.ClassLabel);
                        }
                        else
                        {
                            cogPolygon.NumVertices = block.PerimeterPoints.Count;
                            for (int i = 0; i < block.PerimeterPoints.Count; i++)
                            {
                                cogPolygon.SetVertex(i, (double)block.PerimeterPoints[i].pX, (double)block.PerimeterPoints[i].pY);
                                segmentPerimeter.Add(new Point(block.PerimeterPoints[i].pX, block.PerimeterPoints[i].pY));
                                perimeterPoints[i].X = block.PerimeterPoints[i].pX;
                                perimeterPoints[i].Y = block.PerimeterPoints[i].pY;
                            }
                            // # is the image's root pixel space, which matches vertices that were
                            // not shifted by any region.
                            cogPolygon.SelectedSpaceName = "#";
                            cogRectangle = cogPolygon.EnclosingRectangle(CogCopyShapeConstants.GeometryOnly);
                            cogLabel.SelectedSpaceName = "#";
                            cogLabel.SetXYText(cogRectangle.X, cogRectangle.Y, block.ClassLabel);
                        }
                        // Filled in sub-image pixels, so the white areas line up with ROIImage
                        // rather than with the full input.
                        if (IsOutputBinaryImage) graphics.FillPolygon(whiteBrush, perimeterPoints);
                        SegmentRegions.Add(cogPolygon);
                        SegmentRectangles.Add(cogRectangle);
                        SegmentLabels.Add(cogLabel);
                        SegmentAreas.Add(block.Area);
                        SegmentPerimeters.Add(block.Perimeter);
                        CentroidPoints.Add(new PointF(block.CenterPoint.X, block.CenterPoint.Y));
                        PerimeterPoints.Add(segmentPerimeter);
                    }
                    //将Bitmap图像转换为CogImage8Grey结构图像
                    if (IsOutputBinaryImage)
                    {
                        CogImage8Grey binaryImage = new CogImage8Grey(imgBitmap);
                        results.BinaryImage = binaryImage;
                    }
                    results.SegmentRegions = SegmentRegions;
                    results.SegmentRectangles = SegmentRectangles;
                    results.SegmentLabels = SegmentLabels;
                    results.SegmentAreas = SegmentAreas;
                    results.SegmentPerimeters = SegmentPerimeters;
                    results.CentroidPoints = CentroidPoints;
                    results.PerimeterPoints = PerimeterPoints;
                    // This is the region copy when a region was given, and the input image object
                    // itself otherwise.
                    results.ROIImage = RoiImage;
                }
                #endregion
                // Clearing it through the property raises SfIsChnageRegionState when it was true.
                IsChangeRegionState = false;
                return results;
            }
            catch (CogException cogEx)
            {
                throw cogEx;
            }
        }
    }
}
