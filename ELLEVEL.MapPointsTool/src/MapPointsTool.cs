/*
 * Defines a VisionPro tool that maps a set of points, plus one extra point, from a template pose
 * to a target pose. Inputs arrive through terminals and property setters, and most setters raise a
 * change event carrying their own Sf bit. InternalRun parses the comma-separated X and Y strings
 * into lists and passes everything to the MapPoints_Process operator. It stores the returned
 * MapPoints_Results and turns its Message into Accept or Error. The record methods expose the
 * input image and, in the last-run record, green point markers for the mapped points in the chosen
 * coordinate space.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace ELLEVEL
{
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "TemplateBaseX", "TemplateBaseX")]
    [CogDefaultToolInputTerminal(2, "TemplateBaseY", "TemplateBaseY")]
    [CogDefaultToolInputTerminal(3, "TemplateBaseR", "TemplateBaseR")]
    [CogDefaultToolInputTerminal(4, "TargetBaseX", "TargetBaseX")]
    [CogDefaultToolInputTerminal(5, "TargetBaseY", "TargetBaseY")]
    [CogDefaultToolInputTerminal(6, "TargetBaseR", "TargetBaseR")]
    [CogDefaultToolInputTerminal(7, "InputPointsX", "InputPointsX")]
    [CogDefaultToolInputTerminal(8, "InputPointsY", "InputPointsY")]
    [CogDefaultToolInputTerminal(9, "SingleInputPointX", "SingleInputPointX")]
    [CogDefaultToolInputTerminal(10, "SingleInputPointY", "SingleInputPointY")]
    [CogDefaultToolOutputTerminal(0, "OutputPointsX", "Result.PointXs")]
    [CogDefaultToolOutputTerminal(1, "OutputPointsY", "Result.PointYs")]
    [Editor(typeof(MapPointsEditV2), typeof(System.Windows.Forms.Control))]
    [DesignerCategory("")]
    [Serializable()]
    public partial class MapPointsTool : CogToolBase
    {
        /// <summary>
        /// 输入图像1
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _inputImage;

        /// <summary>
        /// 输入X坐标
        /// </summary>
        private string _inputPointsX;

        /// <summary>
        /// 输入Y坐标
        /// </summary>
        private string _inputPointsY;

        /// <summary>
        /// 输入点X坐标
        /// </summary>
        private double _singleInputPointX;

        /// <summary>
        /// 输入点Y坐标
        /// </summary>
        private double _singleInputPointY;

        /// <summary>
        /// 模板基础X坐标
        /// </summary>
        private double _templateBaseX;

        /// <summary>
        /// 模板基础Y坐标
        /// </summary>
        private double _templateBaseY;

        /// <summary>
        /// 模板基础角度
        /// </summary>
        private double _templateBaseR;

        /// <summary>
        /// 目标基础X坐标
        /// </summary>
        private double _targetBaseX;

        /// <summary>
        /// 目标基础Y坐标
        /// </summary>
        private double _targetBaseY;

        /// <summary>
        /// 目标基础角度
        /// </summary>
        private double _targetBaseR;

        /// <summary>
        /// 是否显示映射点集
        /// </summary>
        private bool _displayMappedPointSet;

        /// <summary>
        /// Whether the last-run record draws the mapped single point; on by default, whereas the
        /// point-set flag starts false.
        /// </summary>
        private bool _displayMappedSinglePoint = true;

        /// <summary>
        /// 输入坐标所在坐标空间
        /// </summary>
        private string _baseSpace = "";

        /// <summary>
        /// 输出坐标所在坐标空间
        /// </summary>
        private string _outputSpace = "";

        /// <summary>
        /// 是否在用户坐标系下进行点集转换
        /// </summary>
        private bool _changeCoordinate = true;

        /// <summary>
        /// 结果数据
        /// </summary>
        private MapPoints_Results _result = new MapPoints_Results();

        /// <summary>
        /// 工具算法操作对象
        /// </summary>
        private MapPoints_Process _operator = new MapPoints_Process();

        // Property identifiers
        public const long SfInputImage = 0x20L;

        public const long SfInputPointsX = 0x40L;

        public const long SfInputPointsY = 0x80L;

        public const long SfSingleInputPointX = 0x100L;

        public const long SfSingleInputPointY = 0x200L;

        public const long SfTemplateBaseX = 0x400L;

        public const long SfTemplateBaseY = 0x800L;

        public const long SfTemplateBaseR = 0x1000L;

        public const long SfTargetBaseX = 0x2000L;

        public const long SfTargetBaseY = 0x4000L;

        public const long SfTargetBaseR = 0x8000L;

        public const long SfResult = 0x10000L;

        public const long SfOperator = 0x20000L;

        // Event identifiers
        public const long SfCurrentRunRecordEnable = 0x40000L;

        public const long SfLastRunRecordEnable = 0x80000L;

        /// <summary>
        /// The first bit above all identifiers defined here, each a distinct power of two from 0x20
        /// to 0x80000, so several of them can be OR-ed into one OnChanged argument and still be
        /// told apart.
        /// </summary>
        protected const long SfNextSf = 0x100000L;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MapPointsTool() : base()
        {

            // 15 sets bits 0 to 3 of the current-record mask and 3 sets bits 0 and 1 of the
            // last-run mask; the record methods below test bit 0 (value 1) before adding the input
            // image.
            CurrentRecordEnable_ = 15;
            LastRunRecordEnable_ = 3;
        }

        // Cortex - Serialization Constructor
        private MapPointsTool(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {

            // Deserialized state may leave the space names null; they then fall back to the same
            // default space name that the InputImage setter applies.
            if (_baseSpace == null)
            {
                _baseSpace = "@/Table(0)";
            }

            if (_outputSpace == null)
            {
                _outputSpace = "@/Table(0)";
            }
        }

        /// <summary>
        /// 复制当前对象
        /// </summary>
        protected override object Clone()
        {
            return new MapPointsTool(this);
        }

        /// <summary>
        /// 最后一次执行记录
        /// </summary>
        public MapPoints_LastRunRecordConstants LastRunRecordEnable
        {
            [DebuggerStepThrough()]
            get
            {
                // The enum view is a direct cast of the base class's integer mask, so any bit
                // combination stored in LastRunRecordEnable_ passes through unchanged.
                return (MapPoints_LastRunRecordConstants)LastRunRecordEnable_;
            }
            [DebuggerStepThrough()]
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        /// <summary>
        /// 执行记录
        /// </summary>
        public MapPoints_CurrentRunRecordConstants CurrentRunRecordEnable
        {
            [DebuggerStepThrough()]
            get
            {
                return (MapPoints_CurrentRunRecordConstants)CurrentRecordEnable_;
            }
            [DebuggerStepThrough()]
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }

        /// <summary>
        /// 输入图像
        /// </summary>
        public ICogImage InputImage
        {
            [DebuggerStepThrough()]
            get
            {
                return _inputImage;
            }
            [DebuggerStepThrough()]
            set
            {
                // Assigns and notifies only when the image changes. If no image is set yet, any
                // value, even null, is taken; otherwise a value equal per Equals is ignored and
                // raises no event.
                if ((_inputImage == null) || (!_inputImage.Equals(value)))
                {
                    _inputImage = value;

                    // Empty or missing space names get a default whenever a new image arrives, so
                    // Execute and the markers have a space name to use even when none was
                    // configured.
                    if (_baseSpace == null || _baseSpace == "")
                    {
                        _baseSpace = "@/Table(0)";
                    }

                    if (_outputSpace == null || _outputSpace == "")
                    {
                        _outputSpace = "@/Table(0)";
                    }

                    OnChanged(SfInputImage | 1L);
                }
            }
        }

        public string InputPointsX
        {
            [DebuggerStepThrough()]
            get
            {
                return _inputPointsX;
            }
            [DebuggerStepThrough()]
            set
            {
                _inputPointsX = value;
                OnChanged(SfInputPointsX);
            }
        }

        /// <summary>
        /// Comma-separated Y values matching InputPointsX one for one; a null value on either makes
        /// InternalRun fail before parsing.
        /// </summary>
        public string InputPointsY
        {
            [DebuggerStepThrough()]
            get
            {
                return _inputPointsY;
            }
            [DebuggerStepThrough()]
            set
            {
                _inputPointsY = value;
                OnChanged(SfInputPointsY);
            }
        }

        /// <summary>
        /// Point mapped alongside the set; its result lands in Result.SingleOutputPointX/Y and is
        /// drawn when DisplayMappedSinglePoint is on.
        /// </summary>
        public double SingleInputPointX
        {
            [DebuggerStepThrough()]
            get
            {
                return _singleInputPointX;
            }
            [DebuggerStepThrough()]
            set
            {
                _singleInputPointX = value;
                OnChanged(SfSingleInputPointX);
            }
        }

        public double SingleInputPointY
        {
            [DebuggerStepThrough()]
            get
            {
                return _singleInputPointY;
            }
            [DebuggerStepThrough()]
            set
            {
                _singleInputPointY = value;
                OnChanged(SfSingleInputPointY);
            }
        }

        /// <summary>
        /// The template and target base poses feed the transform built in Execute. The R values go
        /// straight into Math.Cos and Math.Sin, so they are in radians.
        /// </summary>
        public double TemplateBaseX
        {
            [DebuggerStepThrough()]
            get
            {
                return _templateBaseX;
            }
            [DebuggerStepThrough()]
            set
            {
                _templateBaseX = value;
                OnChanged(SfTemplateBaseX);
            }
        }

        public double TemplateBaseY
        {
            [DebuggerStepThrough()]
            get
            {
                return _templateBaseY;
            }
            [DebuggerStepThrough()]
            set
            {
                _templateBaseY = value;
                OnChanged(SfTemplateBaseY);
            }
        }

        /// <summary>
        /// This is also the only rotation used when drawing markers with ChangeCoordinate on.
        /// </summary>
        public double TemplateBaseR
        {
            [DebuggerStepThrough()]
            get
            {
                return _templateBaseR;
            }
            [DebuggerStepThrough()]
            set
            {
                _templateBaseR = value;
                OnChanged(SfTemplateBaseR);
            }
        }

        /// <summary>
        /// When the template and target poses are equal, the rigid part of the mapping is the
        /// identity in both modes.
        /// </summary>
        public double TargetBaseX
        {
            [DebuggerStepThrough()]
            get
            {
                return _targetBaseX;
            }
            [DebuggerStepThrough()]
            set
            {
                _targetBaseX = value;
                OnChanged(SfTargetBaseX);
            }
        }

        public double TargetBaseY
        {
            [DebuggerStepThrough()]
            get
            {
                return _targetBaseY;
            }
            [DebuggerStepThrough()]
            set
            {
                _targetBaseY = value;
                OnChanged(SfTargetBaseY);
            }
        }

        public double TargetBaseR
        {
            [DebuggerStepThrough()]
            get
            {
                return _targetBaseR;
            }
            [DebuggerStepThrough()]
            set
            {
                _targetBaseR = value;
                OnChanged(SfTargetBaseR);
            }
        }

        /// <summary>
        /// Unlike the numeric inputs, this setter raises no change event. With ChangeCoordinate
        /// off, Execute maps results through the image's transform from this space into
        /// OutputSpace; with it on, the markers are placed in this space.
        /// </summary>
        public string BaseSpace
        {
            [DebuggerStepThrough()]
            get
            {
                return _baseSpace;
            }
            [DebuggerStepThrough()]
            set
            {
                _baseSpace = value;
            }
        }

        /// <summary>
        /// The destination space of the image transform when ChangeCoordinate is off, and the space
        /// the markers use in that mode.
        /// </summary>
        public string OutputSpace
        {
            [DebuggerStepThrough()]
            get
            {
                return _outputSpace;
            }
            [DebuggerStepThrough()]
            set
            {
                _outputSpace = value;
            }
        }

        /// <summary>
        /// Chooses one of two transform formulas in Execute, whether the image-space transform is
        /// applied, and which points and space the last-run markers use; this setter also raises no
        /// change event.
        /// </summary>
        public bool ChangeCoordinate
        {
            [DebuggerStepThrough()]
            get
            {
                return _changeCoordinate;
            }
            [DebuggerStepThrough()]
            set
            {
                _changeCoordinate = value;
            }
        }

        /// <summary>
        /// Gates the point-set markers in the last-run record; off by default.
        /// </summary>
        public bool DisplayMappedPointSet
        {
            [DebuggerStepThrough()]
            get
            {
                return _displayMappedPointSet;
            }
            [DebuggerStepThrough()]
            set
            {
                _displayMappedPointSet = value;
            }
        }

        public bool DisplayMappedSinglePoint
        {
            [DebuggerStepThrough()]
            get
            {
                return _displayMappedSinglePoint;
            }
            [DebuggerStepThrough()]
            set
            {
                _displayMappedSinglePoint = value;
            }
        }

        /// <summary>
        /// Holds the latest operator result. It starts as an empty MapPoints_Results, so the
        /// last-run record can read it before any run.
        /// </summary>
        public MapPoints_Results Result
        {
            [DebuggerStepThrough()]
            get
            {
                return _result;
            }
            [DebuggerStepThrough()]
            set
            {
                // Replaces the result and raises the change event only when the new value differs
                // per Equals.
                if (_result == null || !_result.Equals(value))
                {
                    _result = value;
                    OnChanged(SfResult | 2L);
                }
            }
        }

        /// <summary>
        /// The object that does the arithmetic; InternalRun calls its Execute on every run, and
        /// replacing it raises SfOperator.
        /// </summary>
        public MapPoints_Process Operator
        {
            [DebuggerStepThrough()]
            get
            {
                return _operator;
            }
            [DebuggerStepThrough()]
            set
            {
                if (_operator == null || !_operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }

        /// <summary>
        /// 创建执行记录子条目
        /// </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Adds the input image only when bit 0 of the current-record mask is set and an image
            // exists; nothing else goes into this record.
            if (((int)CurrentRunRecordEnable & 1) > 0 && _inputImage != null)
            {
                newRecord.SubRecords.Add(new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, _inputImage, "InputImage"));
            }

            return;
        }

        /// <summary>
        /// 创建最后一次执行记录子条目
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // Everything in the last-run record hangs off the input image sub-record. That
            // sub-record is added whenever bit 0 is set, even if the image is null, but markers
            // are attached only when an image exists.
            if (((int)LastRunRecordEnable & 1) > 0)
            {
                CogRecord inputImageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Result, false, _inputImage, "InputImage");
                newRecord.SubRecords.Add(inputImageRecord);

                // Coefficients of x' = s·x + r·y + tx and y' = ry·x + sy·y + bx; the defaults are
                // the identity, used as-is when ChangeCoordinate is off.
                double s = 1,
                    r = 0,
                    tx = 0,
                    ry = 0,
                    sy = 1,
                    bx = 0;

                if (_inputImage != null)
                {
                    // With ChangeCoordinate on, markers rotate by TemplateBaseR and shift by the
                    // template base. For example, template base (100,50) at angle 0 moves point
                    // (1,2) to (101,52).
                    if (_changeCoordinate)
                    {
                        // calculate transform matrix
                        double cosB = Math.Cos(_templateBaseR);
                        double sinB = Math.Sin(_templateBaseR);

                        s = sy = cosB;
                        r = -sinB;
                        ry = -r;
                        tx = _templateBaseX;
                        bx = _templateBaseY;
                    }

                    // 增加点的图形
                    if ((int)CurrentRunRecordEnable > 0 && _result.PointXs != null && _result.PointYs != null
                        && _displayMappedPointSet)
                    {
                        // 映射后输出点集
                        string[] xs = _result.PointXs.Split(new char[] { ',' });
                        string[] ys = _result.PointYs.Split(new char[] { ',' });
                        // In this mode the raw input strings replace the result strings, so the
                        // markers show the input points placed by the template pose. With it off,
                        // the result points are drawn unchanged; either way the set is drawn only
                        // when both result strings are non-null.
                        if (_changeCoordinate)
                        {
                            xs = _inputPointsX.Split(new char[] { ',' });
                            ys = _inputPointsY.Split(new char[] { ',' });
                        }

                        // One marker per X token; the Y list is indexed with the same i.
                        for (int i = 0; i < xs.Length; i++)
                        {
                            CogPointMarker newPoint = new CogPointMarker();
                            // Markers live in OutputSpace when ChangeCoordinate is off and in
                            // BaseSpace when it is on; the single-point marker below makes the
                            // same choice.
                            if (!_changeCoordinate)
                            {
                                newPoint.SelectedSpaceName = _outputSpace;
                            }
                            else
                            {
                                newPoint.SelectedSpaceName = _baseSpace;
                            }
                            newPoint.Color = CogColorConstants.Green;

                            try
                            {
                                // A token that fails to parse, or a Y list shorter than the X
                                // list, throws here and the catch ends the loop, so markers exist
                                // only for the points before the first bad one.
                                double x = Convert.ToDouble(xs[i]);
                                double y = Convert.ToDouble(ys[i]);
                                newPoint.X = s * x + r * y + tx;
                                newPoint.Y = ry * x + sy * y + bx;
                                newPoint.Interactive = false;
                                // Sub-record names are OutputPoint0, OutputPoint1 and so on by
                                // index; the single point below uses plain OutputPoint.
                                string outputPointName = "OutputPoint" + i.ToString();
                                CogRecord pointRecord = new CogRecord(outputPointName, typeof(ICogRecord), CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Result, false, newPoint, outputPointName);
                                inputImageRecord.SubRecords.Add(pointRecord);
                            }
                            catch
                            {
                                break;
                            }
                        }
                    }

                    // 增加点的图形
                    if (CurrentRecordEnable_ > 0 && _displayMappedSinglePoint)
                    {
                        // 映射后输出点
                        CogPointMarker newPoint = new CogPointMarker();
                        // The single mapped point is drawn whenever any current-record bit is set
                        // and DisplayMappedSinglePoint is on, independent of the point-set flag.
                        if (!_changeCoordinate)
                        {
                            newPoint.SelectedSpaceName = _outputSpace;
                        }
                        else
                        {
                            newPoint.SelectedSpaceName = _baseSpace;
                        }
                        newPoint.Color = CogColorConstants.Green;

                        // Unlike the set, this always starts from the result's single output point
                        // and then applies the same coefficients.
                        double x = _result.SingleOutputPointX;
                        double y = _result.SingleOutputPointY;
                        newPoint.X = s * x + r * y + tx;
                        newPoint.Y = ry * x + sy * y + bx;
                        newPoint.Interactive = false;
                        string outputPointName = "OutputPoint";
                        CogRecord pointRecord = new CogRecord(outputPointName, typeof(ICogRecord), CogRecordUsageConstants.Diagnostic | CogRecordUsageConstants.Result, false, newPoint, outputPointName);
                        inputImageRecord.SubRecords.Add(pointRecord);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 运行
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // Check for NULL input image
            if (_inputImage == null)
            {
                // A missing image fails the run before the inputs are parsed.
                message = "输入图像为空！";
                return CogToolResultConstants.Error;
            }

            // Null point strings are rejected here with their own message rather than reaching the
            // parser.
            if (_inputPointsX == null || _inputPointsY == null)
            {
                message = "输入点为空！";
                return CogToolResultConstants.Error;
            }

            try
            {
                // Parsing errors and any exception thrown by the operator fall through to the
                // catch below, which turns them into an Error result carrying their message.
                ConvertPointFormat_string2Double(_inputPointsX, _inputPointsY, out List<double> xs, out List<double> ys);
                // Going through the Result setter rather than the field raises the result change
                // event when the value differs.
                Result = _operator.Execute(_inputImage, xs, ys, _singleInputPointX, _singleInputPointY, _templateBaseX, _templateBaseY, _templateBaseR,
                    _targetBaseX, _targetBaseY, _targetBaseR, _changeCoordinate, _baseSpace, _outputSpace);
                // A second change event is raised unconditionally, so listeners hear of the run
                // even when the setter saw no difference.
                OnChanged(2L);

                message = Result.Message;

                // An empty message means success: Execute starts it as "" and fills it only on
                // failure, such as a failed license check, which becomes an Error with that text.
                if (Result.Message == "")
                {
                    return CogToolResultConstants.Accept;
                }
                else
                {
                    return CogToolResultConstants.Error;
                }
            }

            catch (Exception e)
            {
                // Result is assigned only after Execute returns, so on an exception the previous
                // run's result stays in place.
                message = e.Message;
                return CogToolResultConstants.Error;
            }
        }

        /// <summary>
        /// 将标准格式的点集坐标转换为double类型
        /// </summary>
        private void ConvertPointFormat_string2Double(string pxstr, string pystr, out List<double> px, out List<double> py)
        {
            // An empty string splits into one empty token, which fails to parse below and is
            // reported with the format message.
            string[] xs = pxstr.Split(new char[] { ',' });
            string[] ys = pystr.Split(new char[] { ',' });
            // The counts must match: "1,2" against "3" throws before any parsing.
            if (xs.Length != ys.Length || xs.Length == 0) throw new Exception("输入点格式错误，x与y数量不一致或为空");
            string tx = "";
            string ty = "";

            try
            {
                px = new List<double>();
                py = new List<double>();
                // Tokens are converted in pairs, so "1,2,3" and "4,5,6" give px [1,2,3] and py
                // [4,5,6]; tx and ty keep the last tokens tried, for the error text.
                for (int i = 0; i < xs.Length; i++)
                {
                    tx = xs[i];
                    ty = ys[i];
                    px.Add(Convert.ToDouble(tx));
                    py.Add(Convert.ToDouble(ty));
                }
            }
            catch
            {
                // Any conversion failure, whichever list it came from, is replaced by one
                // exception whose text ends with the offending X and Y tokens.
                throw new Exception("输入点格式错误，点集格式必须为[x,y;x,y]，当前值为[" + tx + "," + ty);
            }
        }
    }
}
