/*
 * Wraps a range-image stitching step as a VisionPro tool. Input images, calibration images,
 * regions and point markers are set through properties, and each setter raises its own change bit.
 * InternalRun passes the two input images and Operator.GetMatrix to Operator.Execute, but only
 * when both of the operator's TransModel flags are set. It then keeps the returned
 * RangeImageStitchResults and maps its Message to Accept or Error. Helper methods gather points
 * from a polygon region, either inside it or along its edges, into a PlaneEstimatorTool, and
 * CalcIntersection solves three planes for their common point.
 */
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro3D;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MathNet.Numerics.LinearAlgebra;
using System.Windows.Forms;
namespace ELLEVEL
{
    /// <summary>
    /// The tool declares four default input terminals, numbered 0 to 3, bound to the image
    /// properties of the same names, with the two calibration images first. It also names
    /// RangeImageStitchEditV2 as its editor control.
    /// </summary>
    [Serializable()]
    [Editor(typeof(RangeImageStitchEditV2), typeof(Control))]
    [CogDefaultToolInputTerminal(2, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(3, "InputImage2", "InputImage2")]
    [CogDefaultToolInputTerminal(0, "InputCalibImage1", "InputCalibImage1")]
    [CogDefaultToolInputTerminal(1, "InputCalibImage2", "InputCalibImage2")]
    [DesignerCategory("")]
    
    public class RangeImageStitchTool : CogToolBase
    {
        #region changed flags
        /// <summary>
        /// These two bits stay private. The public flags below start at 32, so any combination of
        /// flags can be ORed into one OnChanged call without overlap.
        /// </summary>
        private const long SfRecordChanged = 1L;
        private const long SfRunning = 2L;

        /// <summary>
        /// Each later flag doubles the one before: InputImage2 is 64, InputCalibrationImage1 is
        /// 128, and so on up to SfLastRunRecordEnable at 524288.
        /// </summary>
        public const long SfInputImage = 32L;
        public const long SfInputImage2 = SfInputImage << 1; 
        public const long SfInputCalibrationImage1 = SfInputImage2 << 1;
        public const long SfInputCalibrationImage2 = SfInputCalibrationImage1 << 1;
        public const long SfOutputImage = SfInputCalibrationImage2 << 1;
        public const long SfResult = SfOutputImage << 1;           
        public const long SfOperator = SfResult << 1;
        public const long SfRegions = SfOperator << 1;
        public const long SfPoints = SfRegions << 1;
        public const long SfRegions2 = SfPoints << 1;
        public const long SfPoints2 = SfRegions2 << 1;

        public const long SfAlignMeghod = SfPoints2 << 1;
        public const long SfParamError = SfAlignMeghod << 1;

        public const long SfCurrentRunRecordEnable = SfParamError << 1;
        public const long SfLastRunRecordEnable = SfCurrentRunRecordEnable << 1;
        /// <summary>
        /// This is the next free bit, 1048576, so a derived tool can add its own flags above every
        /// bit used here.
        /// </summary>
        protected const long SfNextSf = SfLastRunRecordEnable << 1;

        #endregion

        #region event notify
        public delegate void NotifyReadDelegate(object sender, bool isFromOthers);
        public event NotifyReadDelegate NotifyRead;
        #endregion
        /// <summary>
        /// This has the shape of a CogChangedEventArgs handler, so it can be subscribed to a
        /// graphic's change event. Unlike Res, it raises only SfRegions, without SfRecordChanged.
        /// </summary>
        public void RegionsChange(object sender, CogChangedEventArgs e)
        {
            OnChanged(SfRegions);
        }
        public void RegionsChange2(object sender, CogChangedEventArgs e)
        {
            OnChanged(SfRegions2);
        }
        /// <summary>
        /// The list setters below only fire when a different list instance is assigned. Adding or
        /// editing polygons or markers in place raises nothing, so Res, ResPoints, Res2 and
        /// ResPoints2 raise the same flags on demand.
        /// </summary>
        public void Res()
        {
            OnChanged(SfRecordChanged | SfRegions);
        }
        public void ResPoints()
        {
            OnChanged(SfRecordChanged | SfPoints);
        }
        public void Res2()
        {
            OnChanged(SfRecordChanged | SfRegions2);
        }
        public void ResPoints2()
        {
            OnChanged(SfRecordChanged | SfPoints2);
        }

        #region member
        private RangeImageStitchResults _Result = new RangeImageStitchResults();
        private RangeImageStitchProcess _operator = new RangeImageStitchProcess();
        private double _pyramidWidth_bottom = 1; 
        private double _pyramidWidth_top = 1;
        private double _pyramidHeight = 1;//通常情况下三个参数共用，但也可以单使用，修正倾斜

        private List<CogPolygon> _polygons = new List<CogPolygon>();
        private List<CogPointMarker> _cogPointMarkers = new List<CogPointMarker>();
        private List<CogPolygon> _polygons2 = new List<CogPolygon>();
        private List<CogPointMarker> _cogPointMarkers2 = new List<CogPointMarker>();
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public RangeImageStitchTool()
        {
            // By default, the current-run record includes every input part and the last-run record
            // includes only the output images.
            CurrentRecordEnable_ = (int)RangeImageStitchCurrentRunRecordConstants.All;
            LastRunRecordEnable_ = (int)RangeImageStitchLastRunRecordConstants.OutputImages;
            _useMultiplePyramid = false;
            _pyramidWidth_bottom = 1;
            _pyramidWidth_top = 1;//通常情况下三个参数共用，但也可以单使用，修正倾斜
            _pyramidHeight = 1;
        }
        /// <summary>
        /// The four input images are taken through Copy() instead of sharing references with
        /// otherTool. The multiple-pyramid flag and the three pyramid sizes are copied by value.
        /// </summary>
        public RangeImageStitchTool(RangeImageStitchTool otherTool)
            : base(otherTool)
        {
            //Copy the interactive input images
            if (otherTool._InputImage != null)
            {
                _InputImage = otherTool._InputImage.Copy();
            }
            if (otherTool._InputImage2 != null)
            {
                _InputImage2 = otherTool._InputImage2.Copy();
            }
            if (otherTool._InputCalibrationImage1 != null)
            {
                _InputCalibrationImage1 = otherTool._InputCalibrationImage1.Copy();
            }
            if (otherTool._InputCalibrationImage2 != null)
            {
                _InputCalibrationImage2 = otherTool._InputCalibrationImage2.Copy();
            }
            _useMultiplePyramid = otherTool._useMultiplePyramid;
            _pyramidWidth_bottom = otherTool._pyramidWidth_bottom;
            _pyramidWidth_top = otherTool._pyramidWidth_top;
            _pyramidHeight = otherTool._pyramidHeight;
        }
        /// <summary>
        /// This is the ISerializable-style constructor that the serializer calls when a saved tool
        /// is loaded. It leaves all restoring to the base class.
        /// </summary>
        private RangeImageStitchTool(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
        /// <summary>
        /// Begin for public implements
        /// </summary>
        #region public implement
        protected override object Clone()
        {
            // The framework's clone path goes through the copy constructor, so anything it does
            // not copy is not carried over by Clone either.
            return new RangeImageStitchTool(this);
        }
        /// <summary>
        /// This is stored as an int in the base field and cast back on read. Setting it always
        /// raises SfLastRunRecordEnable, even when the value is unchanged.
        /// </summary>
        public RangeImageStitchLastRunRecordConstants LastRunRecordEnable
        {
            get { return (RangeImageStitchLastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                LastRunRecordEnable_ = (int)value;

                OnChanged(SfLastRunRecordEnable);
            }
        }

        public RangeImageStitchCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (RangeImageStitchCurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }
        /// <summary>
        /// The attribute applies only to _InputImage. The other three image fields below carry no
        /// serialization option.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private CogImage16Range _InputImage;
        private CogImage16Range _InputImage2;
        private CogImage16Range _InputCalibrationImage1;
        private CogImage16Range _InputCalibrationImage2;
        public CogImage16Range InputImage
        {
            get
            {
                return _InputImage;
            }
            set
            {
                // Assigning the image that is already held raises no event. A different image
                // raises SfRecordChanged together with this image's own bit.
                if (_InputImage != value)
                {
                    _InputImage = value;
                    OnChanged(SfRecordChanged | SfInputImage);
                }
            }
        }
        public CogImage16Range InputImage2
        {
            get
            {
                return _InputImage2;
            }
            set
            {
                if (_InputImage2 != value)
                {
                    _InputImage2 = value;
                    OnChanged(SfRecordChanged | SfInputImage2);
                }
            }
        }
        public CogImage16Range InputCalibImage1
        {
            get
            {
                return _InputCalibrationImage1;
            }
            set
            {
                if (_InputCalibrationImage1 != value)
                {
                    _InputCalibrationImage1 = value;
                    OnChanged(SfRecordChanged | SfInputCalibrationImage1);
                }
            }
        }
        public CogImage16Range InputCalibImage2
        {
            get
            {
                return _InputCalibrationImage2;
            }
            set
            {
                if (_InputCalibrationImage2 != value)
                {
                    _InputCalibrationImage2 = value;
                    OnChanged(SfRecordChanged | SfInputCalibrationImage2);
                }
            }
        }
        public List<CogPolygon> Polygons
        {
            get
            {
                return _polygons;
            }
            set
            {
                // List<T> does not override Equals, so this is a reference check. Assigning the
                // same list again is ignored, and a null current list is always replaced.
                if (_polygons == null || !_polygons.Equals(value))
                {
                    _polygons = value;
                    OnChanged(SfRecordChanged | SfRegions);
                }
            }
        }
        public List<CogPolygon> Polygons2
        {
            get
            {
                return _polygons2;
            }
            set
            {
                if (_polygons2 == null || !_polygons2.Equals(value))
                {
                    _polygons2 = value;
                    OnChanged(SfRecordChanged | SfRegions2);
                }
            }
        }
        public List<CogPointMarker> PointMarkers
        {
            get
            {
                return _cogPointMarkers;
            }
            set
            {
                if (_cogPointMarkers == null || !_cogPointMarkers.Equals(value))
                {
                    _cogPointMarkers = value;
                    OnChanged(SfRecordChanged | SfPoints);
                }
            }
        }
        public List<CogPointMarker> PointMarkers2
        {
            get
            {
                return _cogPointMarkers2;
            }
            set
            {
                if (_cogPointMarkers2 == null || !_cogPointMarkers2.Equals(value))
                {
                    _cogPointMarkers2 = value;
                    OnChanged(SfRecordChanged | SfPoints2);
                }
            }
        }
        private int _alignMethod = 0;
        public int AlignMethod
        {
            get { return _alignMethod; }
            set
            {
                if (_alignMethod != value)
                {
                    _alignMethod = value;
                    OnChanged(SfAlignMeghod);
                }
            }
        }
        private bool _useMultiplePyramid = false;
        /// <summary>
        /// Unlike the other settings, this flag raises no change event when it is set.
        /// </summary>
        public bool UseMultiplePyramid
        {
            get { return _useMultiplePyramid; }
            set { _useMultiplePyramid = value; }
        }
        public double PyramidWidth_Bottom
        {
            get
            {
                return _pyramidWidth_bottom;
            }
            set
            {
                // A zero or negative width is not stored. The old value stays and only
                // SfParamError is raised. A valid width is stored without any change event.
                if (value <= 0)
                {
                    OnChanged(SfParamError);
                    return;
                }
                _pyramidWidth_bottom = value;
            }
        }
        public double PyramidWidth_Top
        {
            get
            {
                return _pyramidWidth_top;
            }
            set
            {
                if (value <= 0)
                {
                    OnChanged(SfParamError);
                    return;
                }
                _pyramidWidth_top = value;
            }
        }
        public double PyramidHeight
        {
            get
            {
                return _pyramidHeight;
            }
            set
            {
                // Only exactly zero is rejected here, so a negative height is stored. The width
                // setters reject every value at or below zero.
                if (value == 0)
                {
                    OnChanged(SfParamError);
                    return;
                }

                _pyramidHeight = value;
            }
        }
        public RangeImageStitchResults Result
        {
            get { return _Result; }
            set
            {
                // The value is replaced, and SfResult raised, only when Equals reports a
                // difference or no result is held yet.
                if (_Result == null || !_Result.Equals(value))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }
        public RangeImageStitchProcess Operator
        {
            get { return _operator; }
            set
            {
                if (_operator == null || !_operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }
        #endregion
        /// <summary>
        /// End for public implements
        /// Begin for protects
        /// </summary>
        #region  protect internals
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int currentRecordEnable)
        {
            //  创建输入图像记录
            if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.InputCalibrationImage1) > 0)
            {
                // This record holds the first calibration image. When their bits are enabled, the
                // regions and point markers are nested under it as configuration sub-records.
                CogRecord subbRec1 = new CogRecord("InputCalibImage1", typeof(CogImage16Range), CogRecordUsageConstants.Input, false, _InputCalibrationImage1, "1");
                newRecord.SubRecords.Add(subbRec1);  //  添加输入图像记录
                // The Polygons and Points bits are checked only inside the calibration-image
                // branch. If the InputCalibrationImage1 bit is clear, no regions or points are
                // recorded even when their own bits are set.
                if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.Polygons) > 0)//存储区域
                    for (int i = 0; i < Polygons.Count; i++)
                    {
                        subbRec1.SubRecords.Add(new CogRecord("Polygon", typeof(CogPolygon), CogRecordUsageConstants.Configuration, false, Polygons[i], "Polygone"));//红色多边形区域
                    }
                if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.Points) > 0)//存储点集
                    for (int i = 0; i < PointMarkers.Count; i++)
                    {
                        subbRec1.SubRecords.Add(new CogRecord("point", typeof(CogPolygon), CogRecordUsageConstants.Configuration, false, PointMarkers[i], "pointvsdf"));//pointMarkers是producse_train之后为float参数拟平面参数它是特征点集
                    }
            }
            if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.InputCalibrationImage2) > 0)
            {
                CogRecord subbRec2 = new CogRecord("InputCalibImage2", typeof(CogImage16Range), CogRecordUsageConstants.Input, false, _InputCalibrationImage2, "21");
                newRecord.SubRecords.Add(subbRec2);  //  添加输入图像记录
                if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.Polygons2) > 0)
                    for (int i = 0; i < Polygons2.Count; i++)
                    {
                        subbRec2.SubRecords.Add(new CogRecord("red polygones2", typeof(CogPolygon), CogRecordUsageConstants.Configuration, false, Polygons2[i], "Polygone2"));//红色多边形区域
                }
                if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.Points2) > 0)
                    for (int i = 0; i < PointMarkers2.Count; i++)
                {
                    subbRec2.SubRecords.Add(new CogRecord("point2s", typeof(CogPolygon), CogRecordUsageConstants.Configuration, false, PointMarkers2[i], "point2vssdf"));//pointMarkers是producse_train之后为float参数拟平面参数它是特征点集
                }
            }
            // The two stitching inputs are added as flat sub-records with no nested graphics.
            // Either image may be null, since InternalRun accepts a run with only one of them.
            if ((CurrentRunRecordEnable & (RangeImageStitchCurrentRunRecordConstants.InputImage)) > 0)
            {
                CogRecord subbRec2 = new CogRecord("imageskl", typeof(CogImage16Range), CogRecordUsageConstants.Input, false, _InputImage, "imagselklkljs");
                newRecord.SubRecords.Add(subbRec2);  //  添加输入图像记录
            }
            if ((CurrentRunRecordEnable & RangeImageStitchCurrentRunRecordConstants.InputImage2) > 0)
            {
                CogRecord subbRec2 = new CogRecord("image2skl", typeof(CogImage16Range), CogRecordUsageConstants.Input, false, _InputImage2, "image2selklkljs");
                newRecord.SubRecords.Add(subbRec2);  //  添加输入图像记录
            }
        }
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable,
            int lastRunRecordDiagEnable)
        {
            //经过InternalRun 计算结果将保存在_Result
            //所以这个里面的参数用上面传入的值即可，不必新建。
            CogRecord cogRecord = new CogRecord("OutImagestitch", typeof(CogImage16Range), CogRecordUsageConstants.Result, false, Result.OutputStitchImage, "OutImagestitch2");
            newRecord.SubRecords.Add(cogRecord);
        }
        /// <summary>
        /// Treats each plane as Normal·p = Offset and solves the 3×3 system N·p = d for the point
        /// shared by all three planes. For example, normals (1,0,0), (0,1,0) and (0,0,1) with
        /// offsets 1, 2 and 3 give an identity inverse and the point (1,2,3).
        /// </summary>
        public Vector<double> CalcIntersection(Cog3DPlane p0, Cog3DPlane p1, Cog3DPlane p2)
        {
            double[,] array1 = new double[3, 3];
            array1[0, 0] = p0.Normal.X;
            array1[0, 1] = p0.Normal.Y;
            array1[0, 2] = p0.Normal.Z;
            array1[1, 0] = p1.Normal.X;
            array1[1, 1] = p1.Normal.Y;
            array1[1, 2] = p1.Normal.Z;
            array1[2, 0] = p2.Normal.X;
            array1[2, 1] = p2.Normal.Y;
            array1[2, 2] = p2.Normal.Z;
            double[,] array2 = array1;
            var normal = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(array2);
            double[] temparray = new double[3];
            temparray[0] = p0.Offset;
            temparray[1] = p1.Offset;
            temparray[2] = p2.Offset;
            var normalB = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(temparray);
            // The inverse exists only when the three normals are linearly independent. Two
            // parallel planes, or three planes whose normals lie in one plane, have no single
            // common point.
            normal = normal.Inverse();
            Vector<double> ret = Vector<double>.Build.Dense(3);
            // Each output coordinate is the dot product of one row of the inverse with the offset
            // vector, so this is inverse(N)·d written out term by term.
            ret[0] = normal[0, 0] * normalB[0] + normal[0, 1] * normalB[1] + normal[0, 2] * normalB[2];
            ret[1] = normal[1, 0] * normalB[0] + normal[1, 1] * normalB[1] + normal[1, 2] * normalB[2];
            ret[2] = normal[2, 0] * normalB[0] + normal[2, 1] * normalB[1] + normal[2, 2] * normalB[2];
            return ret;
        }
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // The run is refused only when both inputs are missing. A single null image still
            // passes through to Execute.
            if (_InputImage == null && _InputImage2 == null)
            {
                throw (new CogOperatorNoInputImageException());
            }
            // Stitching runs only when both transform models are ready. Otherwise the output image
            // is cleared, the message is set and the run reports Error.
            if (Operator.TransModel1 && Operator.TransModel2)
            {
                // SfRunning is raised before Execute. Afterwards SfRunning and SfResult are raised
                // together, in addition to the SfResult that the Result setter raises when the
                // result object changes.
                OnChanged(SfRunning);
                Result = _operator.Execute(_InputImage, _InputImage2, Operator.GetMatrix);
                message = Result.Message;
                OnChanged(SfRunning | SfResult);
            }
            else
            {
                OnChanged(SfRunning);
                Result.OutputStitchImage = null;
                message = "Imagenulll";
                return CogToolResultConstants.Error;
            }
            // Only an empty message counts as success. Any text, or a null Message, makes the run
            // report Error.
            if (Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else return CogToolResultConstants.Error;
        }
        /// <summary>
        /// Maps the region's vertices into the pixel grid, then scans the polygon's bounding box.
        /// Every pixel that has a nonzero mask byte and lies inside the polygon is mapped through
        /// the second transform and added to planeTool.Points as a marker.
        /// </summary>
        public void PushPointsInRegion2PlaneTool(CogImage16Range image, ref PlaneEstimatorTool planeTool, CogPolygon region)
        {
            CogImage16Grey temp1 = image.GetPixelData();
            ICogImage16PixelMemory pm = temp1.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, temp1.Width, temp1.Height);
            IntPtr pData = pm.Scan0;
            int stride = pm.Stride;
            int iWidth = pm.Width;
            int nHeight = pm.Height;

            CogImage8Grey Maskimage = image.GetMaskData();
            ICogImage8PixelMemory spm = Maskimage.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, Maskimage.Width, Maskimage.Height);

            IntPtr pMask = spm.Scan0;
            int Maskstride = spm.Stride;
            int MaskiWidth = spm.Width;
            int MasknHeight = spm.Height;
            byte[] data8_t = new byte[Maskstride * MasknHeight];

            // The mask is copied row by row with its stride. Row y therefore starts at
            // y*Maskstride, and pixel x is read at that offset plus x.
            System.Runtime.InteropServices.Marshal.Copy(pMask, data8_t, 0, data8_t.Length);
            //get2D convert
            ICogTransform2D lTransform = image.GetTransform("15wd", "1163");
            ICogTransform2D s_transform = image.GetTransform("15wd", "663667");
            int Count = region.NumVertices;
            CogPolygon polygon = new CogPolygon();
            //计算外接矩形
            double TmpVertexx = 0;
            double TmpVertexy = 0;
            double minx = 10000000000000000;
            double maxx = -99999999999999;
            double miny = minx;
            double maxy = maxx;
            // Each vertex is mapped once. The mapped copy builds the test polygon while the min
            // and max values track its bounding box.
            for (int i = 0; i < Count; i++)
            {
                lTransform.MapPoint(region.GetVertexX(i), region.GetVertexY(i), out TmpVertexx, out TmpVertexy);
                polygon.AddVertex(TmpVertexx, TmpVertexy, i);
                if (TmpVertexx < minx)
                {
                    minx = TmpVertexx;
                }
                if (TmpVertexx > maxx)
                {
                    maxx = TmpVertexx;
                }
                if (TmpVertexy < miny)
                {
                    miny = TmpVertexy;
                }
                if (TmpVertexy > maxy)
                {
                    maxy = TmpVertexy;
                }
            }
            // The int casts truncate toward zero. Mapped extremes of x 10.7 to 20.3 and y 5.2 to
            // 15.9 give a box from 10 to 20 and from 5 to 15. The loops below cover x 10 to 19 and
            // y 5 to 14.
            int x1 = (int)minx;
            int x2 = (int)maxx;
            int y1 = (int)miny;
            int y2 = (int)maxy;
            // The box is clamped to the image size. Because the loops stop before x2 and y2, the
            // largest column read is Width-1 and the largest row is Height-1.
            if (x1 < 0) x1 = 0;
            if (x2 > image.Width) x2 = image.Width;
            if (y1 < 0) y1 = 0;
            if (y2 > image.Height) y2 = image.Height;
            // A region lying wholly outside the image leaves the clamped box inverted, and that
            // case ends in this exception.
            if (x1 > x2 || y1 > y2)
            {
                throw new Exception("extern box2d error!");
            }
            for (int y = y1; y < y2; y++)
            {
                int MaskRowoffset = y * Maskstride;
                for (int x = x1; x < x2; x++)
                {
                    // Pixels whose mask byte is zero are skipped before the more costly polygon
                    // test is run.
                    if (data8_t[MaskRowoffset + x] != 0)
                    {
                        if (polygon.DistanceToPoint(x, y) < 0)///在此多边形内部
                        {
                            CogPointMarker temp = new CogPointMarker();
                            temp.SelectedSpaceName = "pointmarker";//PlaneEstimation OnlySupport -PointvectorSpcae;
                            double px = 0;
                            double py = 0;
                            // The marker stores the position mapped by s_transform, not the raw
                            // pixel indices x and y.
                            s_transform.MapPoint(x, y, out px, out py);
                            temp.X = px;
                            temp.Y = py;
                            planeTool.Points.Add(temp);
                        }
                    }
                }
            }
            // The tool's point space name is set once after the scan, whether or not any points
            // were added.
            planeTool.PointSpaceName = "point";
        }
        /// <summary>
        /// Samples points along each edge of the closed region outline, about one point per unit of
        /// mapped length. Each point is mapped through s_transform and added to planeTool.Points,
        /// so only the border feeds the plane fit, not the interior.
        /// </summary>
        public void PushPointsInRegionBoarders2PlaneTool(CogImage16Range image, ref PlaneEstimatorTool planeTool, CogPolygon region)
        {
            CogImage16Grey temp1 = image.GetPixelData();
            ICogImage16PixelMemory pm1 = temp1.Get16GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, temp1.Width, temp1.Height);
            IntPtr pData = pm1.Scan0;
            int stride = pm1.Stride;
            int iWidth = pm1.Width;
            int nHeight = pm1.Height;
            short[] data16_t = new short[stride * nHeight];
            System.Runtime.InteropServices.Marshal.Copy(pData, data16_t, 0, data16_t.Length);

            CogImage8Grey Maskimage = image.GetMaskData();
            ICogImage8PixelMemory spm = Maskimage.Get8GreyPixelMemory(CogImageDataModeConstants.Read, 0, 0, Maskimage.Width, Maskimage.Height);
            IntPtr pMask = spm.Scan0;
            int Maskstride = spm.Stride;
            int MaskiWidth = spm.Width;
            int MasknHeight = spm.Height;
            byte[] data8_t = new byte[Maskstride * MasknHeight];
            System.Runtime.InteropServices.Marshal.Copy(pMask, data8_t, 0, data8_t.Length);

            //get2D convert
            ICogTransform2D lTransform = image.GetTransform("15wd", "1164");
            ICogTransform2D s_transform = image.GetTransform("15wd", "663668");
            int Count = region.NumVertices;
            for (int i = 0; i < Count; i++)
            {
                // The last vertex pairs with vertex 0, so the closing edge of the polygon is
                // sampled as well.
                int i1 = i + 1;
                if (i1 >= Count)
                    i1 = 0;
                double X1 = region.GetVertexX(i);
                double Y1 = region.GetVertexY(i);
                double X2 = region.GetVertexX(i1);
                double Y2 = region.GetVertexY(i1);
              
                double x11 = 0, y11 = 0;
                double x22 = 0, y22 = 0;
                lTransform.MapPoint(X1, Y1, out x11, out y11);
                lTransform.MapPoint(X2, Y2, out x22, out y22);
                double DX = x22 - x11;
                double DY = y22 - y11;
                // The edge length in the mapped space sets the sample count TN by truncation. For
                // an edge from (0,0) to (3,4), the length is 5, TN is 5, and the unit step is
                // (0.6,0.8).
                double Length = DX * DX + DY * DY;
                Length = Math.Sqrt(Length);
                int TN = (int)Length;//取多少个点
                // A mapped edge shorter than one unit gives TN of 0. Such edges, including
                // repeated vertices, stop the whole call with this exception.
                if (TN < 1)
                {
                    throw (new Exception("region process first!"));
                }
                DX /= Length;
                DY /= Length;//单位长度
                double x = x11, y = y11;
                // Sampling starts at the edge's first vertex and advances one unit per step, so
                // the end vertex is not sampled here. In the example, points run from (0,0) to
                // (2.4,3.2), and (3,4) is taken as the start of the next edge.
                for (int j = 0; j < TN; j++)
                {
                    double sx = 0, sy = 0;
                    s_transform.MapPoint(x, y, out sx, out sy);
                    CogPointMarker temp = new CogPointMarker();
                    temp.X = sx;
                    temp.Y = sy;
                    planeTool.Points.Add(temp);
                    x += DX;
                    y += DY;
                }
            }
        }
        #endregion
    }
    #region exception
    /// <summary>
    /// This is a CogException that carries a plain text message.
    /// </summary>
    class RangeImageStitchToolException : CogException
    {
        public string msg;
        public RangeImageStitchToolException()
        {
        }
        public RangeImageStitchToolException(string srcMsg)
        {
            msg = srcMsg;
        }
        private RangeImageStitchToolException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        /// <summary>
        /// Message returns the stored msg field. The parameterless constructor leaves msg null, so
        /// Message is then null too.
        /// </summary>
        public override string Message
        {
            get
            {
                return msg;
            }
        }
    }
    #endregion

}
