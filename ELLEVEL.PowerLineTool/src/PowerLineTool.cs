/*
 * Finds a straight line in an 8-bit grey image by training a model inside a native EasyLine handle
 * and running it through a PowerLine_Process operator. Three interactive shapes are kept in step
 * by paired DraggingStopped/Changed handlers: the search rectangle _roi, the expected line segment
 * inside the CogFindLineTool run parameters, and the caliper rectangle _caliperROI. Editing one
 * shape reshapes the other two and clears the trained flag. Train sends the train image and
 * parameters to the handle and reads the model back into fields and lists. ConfigModel pushes
 * those saved values into a new handle after a copy or deserialization. InternalRun needs an input
 * image and a set TrainFlag, and accepts only when the operator returns an empty message.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using WelmeFen;
using System.Windows.Forms;

namespace ELLEVEL
{
    /// <summary>
    /// The terminal attributes declare one input, InputImage, and three outputs read from
    /// Results.Line, Results.Segment and Results.LinePoints. Serializable pairs with the private
    /// serialization constructor below, which rebuilds the native side after the base has restored
    /// the fields.
    /// </summary>
    [DesignerCategory("")]
    [Editor(typeof(PowerLineEditV2), typeof(Control))]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolOutputTerminal(0, "Line", "Results.Line")]
    [CogDefaultToolOutputTerminal(1, "LineSegment", "Results.Segment")]
    [CogDefaultToolOutputTerminal(2, "Points", "Results.LinePoints")]
    [Serializable()]
    public class PowerLineTool : CogToolBase
    {
        /// <summary>
        /// Holds the image that runs use. It is set only through the InputImage setter or copied by
        /// reference in the copy constructor. Its pixels are handed to the native handle on every
        /// set and again before every run.
        /// </summary>
        private CogImage8Grey _inputImage = null;
        /// <summary>
        /// Holds the image that Train and the current-record graphics use. Train dereferences it
        /// with no check, so it must be set before Train is called.
        /// </summary>
        private CogImage8Grey _trainImage = null;
        /// <summary>
        /// Native EasyLine handle, created by InitializeToolPtr and released by the finalizer when
        /// nonzero. Every constructor creates its own handle, so a copy never shares the source's
        /// handle.
        /// </summary>
        private long _easyLineToolPtr = 0;
        /// <summary>
        /// Cleared before the native initialize call and set again only once CheckFunction has
        /// accepted its return code. A failed call throws, and the flag stays false.
        /// </summary>
        private bool _toolPtrValid = false;
        /// <summary>
        /// Set to true by parameter edits and shape changes. Only the TrainParamChanged setter sets
        /// it back to false.
        /// </summary>
        private bool _trainParamChanged = false;
        /// <summary>
        /// Gate for InternalRun, which refuses to run while this is false. Train sets it at its
        /// very end. Any handler that sees a shape move clears it.
        /// </summary>
        private bool _trainedFlag = false;
        private bool _displayRoiInResult = false;
        private bool _displaySegmentInResult = false;
        /// <summary>
        /// Sent to the native trainer as 1 or 0, and read after training to decide whether the
        /// expected line is replaced by the relocated region.
        /// </summary>
        private bool _autoRelcateRoi = false;
        /// <summary>
        /// Sent to the native trainer as 1 or 0, and read after training to decide whether the
        /// caliper count and projection length are overwritten with the trained values.
        /// </summary>
        private bool _autoCaliperParams = false;

        /// <summary>
        /// Model geometry filled through ref parameters by the native model query in Train and sent
        /// back unchanged by ConfigModel. Between trainings these fields mirror the native model.
        /// _roiAngle is in degrees, as the conversion in Train shows.
        /// </summary>
        private float _roiCenterX;                       // Roi中心X
        private float _roiCenterY;                       // Roi中心Y
        private float _roiWidth;                         // Roi宽度
        private float _roiHeight;                        // Roi高度
        private float _roiAngle;                         // Roi角度
        private float _caliperHeight;                    // 卡尺高度
        private int _numberOfCaliper;                    // 卡尺数量
        private int _smoothSize;                         // 一维平滑尺寸
        private int _edgeTransation;                     // 卡尺边缘极性，0暗至亮，1亮至暗
        /// <summary>
        /// Dimensions of the trained buffers. The value buffer holds inner × middle × outer floats
        /// and the profile buffer holds inner × outer floats. Train uses these products as element
        /// counts.
        /// </summary>
        private int _innerValueVecSize;
        private int _middleValueVecSize;
        private int _outerValueVecSize;
        private int _innerProfileVecSize;
        private int _outerProfileVecSize;

        /// <summary>
        /// Model line coefficients and points as returned by the native trainer, in the space named
        /// Graphics that Train maps the expected line into.
        /// </summary>
        private float _modelLineA;                        // 模板A
        private float _modelLineB;                        // 模板B
        private float _modelLineC;                        // 模板C
        private float _modelLineAngle;                  // 模板角度
        private float _modelLineStartPointX;            // 模板起点X
        private float _modelLineStartPointY;            // 模板起点Y
        private float _modelLineEndPointX;              // 模板终点X
        private float _modelLineEndPointY;              // 模板终点Y
        private float _modelLineCenterPointX;              // 模板中心X
        private float _modelLineCenterPointY;              // 模板中心Y

        /// <summary>
        /// Change bits passed to OnChanged, from 1&lt;&lt;5 = 32 (SfInputImage) up to 1&lt;&lt;14 =
        /// 16384. Callers combine them with the low values 1 or 2, for example SfModelParam | 1 =
        /// 257. SfNextSf holds the following bit, 1&lt;&lt;15 = 32768.
        /// </summary>
        public const long SfInputImage = (1 << 5);
        public const long SfTrainImage = (1 << 6);
        public const long SfRoi = (1 << 7);
        public const long SfModelParam = (1 << 8);
        public const long SfTrainFlag = (1 << 9);
        public const long SfCogFineLineParam = (1 << 10);
        public const long SfResults = (1 << 11);
        public const long SfOperator = (1 << 12);
        public const long SfCurrentRunRecordEnable = (1 << 13);
        public const long SfLastRunRecordEnable = (1 << 14);
        protected const long SfNextSf = (1 << 15);

        /// <summary>
        /// Stored in the base class's integer field and exposed as the PowerLine enum. The setter
        /// always raises SfLastRunRecordEnable, even when the value does not change.
        /// </summary>
        public PowerLine_LastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (PowerLine_LastRunRecordConstants)this.LastRunRecordEnable_;
            }
            set
            {
                this.LastRunRecordEnable_ = (int)value;
                this.OnChanged(SfLastRunRecordEnable);
            }
        }
        /// <summary>
        /// Same pattern as LastRunRecordEnable, over the base field CurrentRecordEnable_.
        /// InternalCreateCurrentRecord and InternalCreateLastRunRecord both test bits of this
        /// property.
        /// </summary>
        public PowerLine_CurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (PowerLine_CurrentRunRecordConstants)this.CurrentRecordEnable_;
            }
            set
            {
                this.CurrentRecordEnable_ = (int)value;
                this.OnChanged(SfCurrentRunRecordEnable);
            }
        }
        /// <summary>
        /// Ignores null and any image that Equals the current one. A new image is pushed into the
        /// native handle at once and raises SfInputImage | 1, so setting the same image twice
        /// raises only once.
        /// </summary>
        public CogImage8Grey InputImage
        {
            get
            {
                return _inputImage;
            }
            set
            {
                if ((this._inputImage == null || !this._inputImage.Equals(value)) && value != null)
                {
                    this._inputImage = value;
                    SetEasyLineToolPtr(_inputImage);
                    this.OnChanged(SfInputImage | 1);
                }
            }
        }
        /// <summary>
        /// Unlike InputImage, this setter accepts null. While the field is null, any assignment,
        /// null included, is stored and raises SfTrainImage | 1. The pixels reach the native handle
        /// only when Train runs.
        /// </summary>
        public CogImage8Grey TrainImage
        {
            get
            {
                return _trainImage;
            }
            set
            {
                if (this._trainImage == null || !this._trainImage.Equals(value))
                {
                    this._trainImage = value;
                    this.OnChanged(SfTrainImage | 1);
                }
            }
        }
        /// <summary>
        /// Returns the live CogFindLineTool, not a copy. Changes to its RunParams change what Train
        /// sends and what InternalRun passes to the operator.
        /// </summary>
        public CogFindLineTool CogFindLineToolPtr
        {
            get
            {
                return _cogFindLineTool;
            }
        }
        /// <summary>
        /// Live search rectangle. InternalCreateCurrentRecord replaces the instance each time it
        /// builds graphics, so a reference held by a caller can go stale.
        /// </summary>
        public CogRectangleAffine TrainROI
        {
            get
            {
                return _roi;
            }
        }
        /// <summary>
        /// Live caliper rectangle that the editor draws. It is centred on _roi and turned 90° from
        /// it.
        /// </summary>
        public CogRectangleAffine CaliperROI
        {
            get
            {
                return _caliperROI;
            }
        }
        /// <summary>
        /// Arrow drawn over the caliper rectangle's X side. Its direction is chosen in
        /// InternalCreateCurrentRecord from the handedness of ROISpaceName.
        /// </summary>
        public CogLineSegment CaliperArrow
        {
            get
            {
                return _caliperArrow;
            }
        }
        /// <summary>
        /// Name of the space that InternalCreateCurrentRecord maps into Graphics to choose the
        /// arrow direction. Setting it raises no change event.
        /// </summary>
        public string ROISpaceName
        {
            get { return _roiSpaceName; }
            set { _roiSpaceName = value; }
        }
        /// <summary>
        /// The setter stores a copy made by CopyBase, so later edits to the argument do not reach
        /// the tool. A null value throws on the CopyBase call.
        /// </summary>
        public CogLineSegment CogModelLine
        {
            get
            {
                return (_cogModelSegment);
            }
            set
            {
                _cogModelSegment = value.CopyBase((CogCopyShapeConstants)1) as CogLineSegment;
            }
        }
        /// <summary>
        /// The setter raises SfTrainFlag | 1. The handlers and Train write the field directly, so
        /// they raise no event through this property.
        /// </summary>
        public bool TrainFlag
        {
            get { return _trainedFlag; }
            set { _trainedFlag = value; this.OnChanged(SfTrainFlag | 1); ; }
        }
        public bool TrainParamChanged
        {
            get { return _trainParamChanged; }
            set { _trainParamChanged = value; }
        }
        /// <summary>
        /// Raises the change 2 only when the value really flips. The two setters below raise it on
        /// every assignment.
        /// </summary>
        public bool DisplayRoiInResult
        {
            get { return _displayRoiInResult; }
            set
            {
                bool changed = _displayRoiInResult;
                _displayRoiInResult = value;
                if (changed != this._displayRoiInResult)
                {
                    this.OnChanged(2);
                }
            }
        }
        public bool DisplaySegmentInResult
        {
            get { return _displaySegmentInResult; }
            set
            {
                _displaySegmentInResult = value;
                this.OnChanged(2);
            }
        }
        public bool DisplayLineInResult
        {
            get { return _displayLineInResult; }
            set
            {
                _displayLineInResult = value;
                this.OnChanged(2);
            }
        }
        /// <summary>
        /// Raises SfModelParam but does not mark the training parameters as changed. The value
        /// takes effect only at the next Train.
        /// </summary>
        public bool AutoRelocateRoi
        {
            get
            {
                return _autoRelcateRoi;
            }
            set
            {
                _autoRelcateRoi = value;
                OnChanged(SfModelParam);
            }
        }
        public bool AutoCaliperParameters
        {
            get
            {
                return _autoCaliperParams;
            }
            set
            {
                _autoCaliperParams = value;
                OnChanged(SfModelParam);
            }
        }
        /// <summary>
        /// Raw native handle value, 0 until the constructor has initialized it.
        /// </summary>
        public long PowerLineToolPtr
        {
            get { return (_easyLineToolPtr); }
        }
        /// <summary>
        /// Returns null when there is no CogFindLineTool. Train reads several members through this
        /// property without a null check.
        /// </summary>
        public CogFindLine CogTrainFindLineParams
        {
            get
            {
                if (_cogFindLineTool != null)
                    return _cogFindLineTool.RunParams;
                return null;
            }
        }
        /// <summary>
        /// The getter reads the search rectangle's SideYLength, not RunParams.CaliperSearchLength.
        /// The setter then calls InteractiveInputRegion_Changed directly, which copies the new
        /// height into RunParams and the caliper rectangle and compares _roi with _oldRoi.
        /// </summary>
        public double CaliperSearchLength
        {
            get
            {
                return _roi.SideYLength;
            }
            set
            {
                _roi.SideYLength = value;
                InteractiveInputRegion_Changed(new object(), new CogChangedEventArgs(0));
            }
        }
        /// <summary>
        /// Writes both the run parameter and the caliper rectangle's height. The change test casts
        /// old and stored values to float, so differences below float precision do not mark the
        /// training as changed.
        /// </summary>
        public double CaliperProjectionLength
        {
            get
            {
                return _cogFindLineTool.RunParams.CaliperProjectionLength;
            }
            set
            {
                double oldValue = _cogFindLineTool.RunParams.CaliperProjectionLength;
                _cogFindLineTool.RunParams.CaliperProjectionLength = value;
                _caliperROI.SideYLength = value;
                if ((float)oldValue != (float)_cogFindLineTool.RunParams.CaliperProjectionLength)
                {
                    _trainParamChanged = true;
                    OnChanged(SfModelParam);
                }
            }
        }
        /// <summary>
        /// The change test reads NumCalipers back after the assignment, so it compares what
        /// RunParams actually holds with the old count.
        /// </summary>
        public int CaliperNumber
        {
            get
            {
                return _cogFindLineTool.RunParams.NumCalipers;
            }
            set
            {
                int oldValue = _cogFindLineTool.RunParams.NumCalipers;
                _cogFindLineTool.RunParams.NumCalipers = value;
                if (oldValue != _cogFindLineTool.RunParams.NumCalipers)
                {
                    _trainParamChanged = true;
                    OnChanged(SfModelParam);
                }
            }
        }
        /// <summary>
        /// Maps to the caliper filter half size, which Train sends as SmoothSize. Only a real
        /// change marks the training parameters as changed.
        /// </summary>
        public int CaliperSmoothSize
        {
            get
            {
                return _cogFindLineTool.RunParams.CaliperRunParams.FilterHalfSizeInPixels;
            }
            set
            {
                int oldValue = _cogFindLineTool.RunParams.CaliperRunParams.FilterHalfSizeInPixels;
                _cogFindLineTool.RunParams.CaliperRunParams.FilterHalfSizeInPixels = value;
                if (oldValue != _cogFindLineTool.RunParams.CaliperRunParams.FilterHalfSizeInPixels)
                {
                    _trainParamChanged = true;
                    OnChanged(SfModelParam);
                }
            }
        }
        /// <summary>
        /// After moving the start point, calls ExpectLine_Changed by hand. That handler rebuilds
        /// _roi and the caliper rectangle from the line and clears the trained flag when the
        /// endpoints differ, as floats, from _oldLineSegment.
        /// </summary>
        public double CogTrainLineParam_StartX
        {
            get
            {
                return _cogFindLineTool.RunParams.ExpectedLineSegment.StartX;
            }
            set
            {
                if (_cogFindLineTool != null)
                {
                    _cogFindLineTool.RunParams.ExpectedLineSegment.StartX = value;
                    ExpectLine_Changed(new object(), new CogChangedEventArgs(0));
                }
            }
        }
        /// <summary>
        /// Same path as CogTrainLineParam_StartX, for the start Y coordinate.
        /// </summary>
        public double CogTrainLineParam_StartY
        {
            get
            {
                return _cogFindLineTool.RunParams.ExpectedLineSegment.StartY;
            }
            set
            {
                if (_cogFindLineTool != null)
                {
                    _cogFindLineTool.RunParams.ExpectedLineSegment.StartY = value;
                    ExpectLine_Changed(new object(), new CogChangedEventArgs(0));
                }
            }
        }
        /// <summary>
        /// Same path as CogTrainLineParam_StartX, for the end X coordinate.
        /// </summary>
        public double CogTrainLineParam_EndX
        {
            get
            {
                return _cogFindLineTool.RunParams.ExpectedLineSegment.EndX;
            }
            set
            {
                if (_cogFindLineTool != null)
                {
                    _cogFindLineTool.RunParams.ExpectedLineSegment.EndX = value;
                    ExpectLine_Changed(new object(), new CogChangedEventArgs(0));
                }
            }
        }
        /// <summary>
        /// Same path as CogTrainLineParam_StartX, for the end Y coordinate.
        /// </summary>
        public double CogTrainLineParam_EndY
        {
            get
            {
                return _cogFindLineTool.RunParams.ExpectedLineSegment.EndY;
            }
            set
            {
                if (_cogFindLineTool != null)
                {
                    _cogFindLineTool.RunParams.ExpectedLineSegment.EndY = value;
                    ExpectLine_Changed(new object(), new CogChangedEventArgs(0));
                }
            }
        }
        /// <summary>
        /// Read-only view of the trained model line's start X. It stays 0 until Train or a copy
        /// fills it.
        /// </summary>
        public float ModelLine_StartPointX
        {
            get
            {
                return (_modelLineStartPointX);
            }
        }
        public float ModelLine_StartPointY
        {
            get
            {
                return (_modelLineStartPointY);
            }
        }
        public float ModelLine_EndPointX
        {
            get
            {
                return (_modelLineEndPointX);
            }
        }
        public float ModelLine_EndPointY
        {
            get
            {
                return (_modelLineEndPointY);
            }
        }
        /// <summary>
        /// The setter raises SfResults only for a result that is not Equal to the current one.
        /// InternalRun raises SfResults | 2 again after every run anyway.
        /// </summary>
        public PowerLine_Result Results
        {
            get
            {
                return (this._result);
            }
            set
            {
                if (this._result == null || !this._result.Equals(value))
                {
                    this._result = value;
                    this.OnChanged(SfResults);
                }
            }
        }
        /// <summary>
        /// Operator whose Execute does the per-run line search in InternalRun.
        /// </summary>
        public PowerLine_Process Operator
        {
            get
            {
                return (this._operator);
            }
            set
            {
                if (this._operator == null || !this._operator.Equals(value))
                {
                    this._operator = value;
                    this.OnChanged(SfOperator);
                }
            }
        }
        /// <summary>
        /// True once InitializeToolPtr has completed in this instance's constructor.
        /// </summary>
        public bool ToolPtrValid
        {
            get { return _toolPtrValid; }
        }
        /// <summary>
        /// 构造器
        /// </summary>
        public PowerLineTool()
        {
            // Default record contents: the input and train images for the current record, and
            // output images plus the All flag for the last-run record. InitializeToolPtr runs
            // before the caliper defaults and throws if the native handle cannot be created.
            CurrentRecordEnable_ = (int)(PowerLine_CurrentRunRecordConstants.InputImage | PowerLine_CurrentRunRecordConstants.TrainImage);
            LastRunRecordEnable_ = (int)(PowerLine_LastRunRecordConstants.OutputImages | PowerLine_LastRunRecordConstants.All);
            InitializeToolPtr();

            InitialCogLineSegmentParams();
        }

        /// <summary>
        /// Search rectangle. SideX runs along the expected line and SideY equals the caliper search
        /// length, and the handlers keep both in step with the line.
        /// </summary>
        private CogRectangleAffine _roi = new CogRectangleAffine();        // 搜索区域
        /// <summary>
        /// Baseline that InteractiveInputRegion_Changed compares against to decide whether the
        /// search rectangle really moved.
        /// </summary>
        private CogRectangleAffine _oldRoi = new CogRectangleAffine();
        private CogFindLineTool _cogFindLineTool = new CogFindLineTool();          // 直线
        /// <summary>
        /// Baseline for ExpectLine_Changed's float comparison of the line endpoints.
        /// </summary>
        private CogLineSegment _oldLineSegment = new CogLineSegment();
        /// <summary>
        /// Footprint of one caliper at the search rectangle's centre, turned +90°. SideX is the
        /// search length and SideY is the projection length.
        /// </summary>
        private CogRectangleAffine _caliperROI = new CogRectangleAffine();    // 卡尺Roi
        /// <summary>
        /// Baseline for CaliperROI_Changed's float comparison.
        /// </summary>
        private CogRectangleAffine _oldCaliperRoi = new CogRectangleAffine();    
        private CogLineSegment _caliperArrow = new CogLineSegment();         // 可视化箭头
        private CogLineSegment _cogModelSegment = new CogLineSegment();
        private string _roiSpaceName = "@";
        private PowerLine_Result _result = new PowerLine_Result();
        private PowerLine_Process _operator = new PowerLine_Process(); 
        private bool _displayLineInResult = true;
        /// <summary>
        /// Trained model buffers, filled by Train from native memory, copied element by element by
        /// the copy constructor, and pinned and sent by ConfigModel.
        /// </summary>
        private List<double> _transformData = new List<double>();
        private List<float> _valueData = new List<float>();
        private List<float> _profileData = new List<float>();
        private List<float> _derivateData = new List<float>();
        private List<float> _distData = new List<float>();
        private List<float> _pointsInModelLineData = new List<float>();
        private List<int> _caliperFlagData = new List<int>();
        /// <summary>
        /// Copy constructor. Shapes, the find-line tool, results and operator are rebuilt as
        /// independent copies, while the two images are shared by reference. A new native handle is
        /// created, the source's model fields and lists are copied, and ConfigModel loads them into
        /// the new handle, so a trained copy can run without training again.
        /// </summary>
        public PowerLineTool(PowerLineTool otherTool)
             : base(otherTool)
        {
            _roi = new CogRectangleAffine();
            _oldRoi = new CogRectangleAffine();
            _cogFindLineTool = new CogFindLineTool();
            _oldLineSegment = new CogLineSegment();
            _caliperROI = new CogRectangleAffine();
            _oldCaliperRoi = new CogRectangleAffine();
            _caliperArrow = new CogLineSegment();
            _cogModelSegment = new CogLineSegment();
            _roiSpaceName = "@";
            _result = new PowerLine_Result();
            _operator = new PowerLine_Process(); ;
            _displayLineInResult = true;
            _transformData = new List<double>();
            _valueData = new List<float>();
            _profileData = new List<float>();
            _derivateData = new List<float>();
            _distData = new List<float>();
            _pointsInModelLineData = new List<float>();
            _caliperFlagData = new List<int>();

            if (otherTool._inputImage != null)
            {
                _inputImage = otherTool._inputImage;
            }
            if (otherTool._trainImage != null)
            {
                _trainImage = otherTool._trainImage;
            }
            if (otherTool._cogFindLineTool != null)
            {
                // Deep copy through the serializer, so the copy's RunParams and expected segment
                // are separate objects from the source's.
                _cogFindLineTool = CogSerializer.DeepCopyObject(otherTool._cogFindLineTool) as CogFindLineTool;
            }
            if (otherTool._cogModelSegment != null)
            {
                _cogModelSegment = otherTool._cogModelSegment.Copy(CogCopyShapeConstants.All);
            }
            if (otherTool._roi != null)
            {
                _roi = otherTool._roi.Copy(CogCopyShapeConstants.All);
            }
            if (otherTool._caliperROI != null)
            {
                _caliperROI = otherTool.CaliperROI.Copy(CogCopyShapeConstants.All);
            }
            _roiSpaceName = otherTool._roiSpaceName;
            // Must come before ConfigModel, which writes the model into the handle created here.
            InitializeToolPtr();
            // 参数
            _roiCenterX = otherTool._roiCenterX;
            _roiCenterY = otherTool._roiCenterY;
            _roiWidth = otherTool._roiWidth;
            _roiHeight = otherTool._roiHeight;
            _roiAngle = otherTool._roiAngle;
            _caliperHeight = otherTool._caliperHeight;
            _numberOfCaliper = otherTool._numberOfCaliper;
            _smoothSize = otherTool._smoothSize;
            _edgeTransation = otherTool._edgeTransation;
            _modelLineA = otherTool._modelLineA;
            _modelLineB = otherTool._modelLineB;
            _modelLineC = otherTool._modelLineC;
            _modelLineAngle = otherTool._modelLineAngle;
            _modelLineStartPointX = otherTool._modelLineStartPointX;
            _modelLineStartPointY = otherTool._modelLineStartPointY;
            _modelLineEndPointX = otherTool._modelLineEndPointX;
            _modelLineEndPointY = otherTool._modelLineEndPointY;
            _modelLineCenterPointX = otherTool._modelLineCenterPointX;
            _modelLineCenterPointY = otherTool._modelLineCenterPointY;

            _transformData = new List<double>(otherTool._transformData);
            _valueData = new List<float>(otherTool._valueData);
            _innerValueVecSize = otherTool._innerValueVecSize;
            _middleValueVecSize = otherTool._middleValueVecSize;
            _outerValueVecSize = otherTool._outerValueVecSize;
            _profileData = new List<float>(otherTool._profileData);
            _innerProfileVecSize = otherTool._innerProfileVecSize;
            _outerProfileVecSize = otherTool._outerProfileVecSize;
            _derivateData = new List<float>(otherTool._derivateData);
            _distData = new List<float>(otherTool._distData);
            _pointsInModelLineData = new List<float>(otherTool._pointsInModelLineData);
            _caliperFlagData = new List<int>(otherTool._caliperFlagData);

            _trainedFlag = otherTool._trainedFlag;
            // Runs after every model field and list has been copied, because ConfigModel sends all
            // of them in one native call.
            ConfigModel();

            if (otherTool._result != null)
            {
                // Copy through ICloneable, so the new tool's result and operator are not the
                // source's instances.
                _result = (PowerLine_Result)((ICloneable)otherTool._result).Clone();
            }
            if (otherTool._operator != null)
            {
                _operator = (PowerLine_Process)((ICloneable)otherTool._operator).Clone();
            }
        }

        /// <summary>
        /// Deserialization path. InitializeToolPtr gives this instance its own native handle before
        /// the saved model is loaded into it.
        /// </summary>
        private PowerLineTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            InitializeToolPtr();
            // The base has restored the model fields and lists, so ConfigModel loads the saved
            // model into the new handle.
            ConfigModel();
        }
        /// <summary>
        /// Cloning goes through the copy constructor, so a clone gets its own native handle and a
        /// reloaded model.
        /// </summary>
        protected override object Clone() { return new PowerLineTool(this); }

        /// <summary>
        /// Releases the native handle on finalization, only when one was obtained. A handle value
        /// of 0 means nothing to release.
        /// </summary>
        ~PowerLineTool()
        {
            if (_easyLineToolPtr != 0)
            {
                WelmeFen.DalreNo_Structure_ToolPtr_Advanced toolPtr = new WelmeFen.DalreNo_Structure_ToolPtr_Advanced();
                toolPtr.Type = WelmeFen.DalreNo_Enum_ToolType_Advanced.EasyLine;
                toolPtr.ToolHandle = _easyLineToolPtr;
                WelmeFen.BasicFunctions_advanced.DalreNo_Function_ReleaseTool_Advanced(ref toolPtr);
            }
        }
        /// <summary>
        /// 创建单次运行记录
        /// </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Bits are tested against the CurrentRunRecordEnable property. The input image is
            // added only when one is set.
            if (((int)CurrentRunRecordEnable & (int)PowerLine_CurrentRunRecordConstants.InputImage) > 0)
            {
                if (_inputImage != null)
                {
                    CogRecord record = new CogRecord(@"InputImage", typeof(CogImage8Grey),
                        (CogRecordUsageConstants)4, false, _inputImage, @"InputImage");
                    newRecord.SubRecords.Add(record);
                }
            }
            if (((int)CurrentRunRecordEnable & (int)PowerLine_CurrentRunRecordConstants.TrainImage) > 0)
            {
                if (_trainImage != null)
                {
                    CogRecord record = new CogRecord(@"TrainImage", typeof(CogImage8Grey),
                        (CogRecordUsageConstants)4, false, _trainImage, @"TrainImage");
                    newRecord.SubRecords.Add(record);
                    // Handlers are detached before the shapes are replaced or reconfigured, so
                    // building graphics does not start the syncing logic, and the old _roi stops
                    // calling into this tool. Removing a handler that is not attached has no
                    // effect.
                    if (_roi != null)
                    {
                        _roi.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                        _roi.Changed -= new CogChangedEventHandler(InteractiveInputRegion_Changed);
                    }
                    if (_cogFindLineTool != null)
                    {
                        _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped -= new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                        _cogFindLineTool.RunParams.ExpectedLineSegment.Changed -= new CogChangedEventHandler(ExpectLine_Changed);
                    }
                    if (_caliperROI != null)
                    {
                        _caliperROI.DraggingStopped -= new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                        _caliperROI.Changed -= new CogChangedEventHandler(CaliperROI_Changed);
                    }
                    // The search rectangle is rebuilt from the expected line and
                    // CaliperSearchLength each time, so the drawn rectangle always matches the
                    // line. _trainImage is non-null here, so GetExternalRegion does not return
                    // null.
                    _roi = GetExternalRegion(_trainImage, _cogFindLineTool.RunParams);
                    // Only DraggingStopped is attached at first. Each DraggingStopped handler
                    // swaps itself for its Changed handler, and each Changed handler swaps back
                    // after one update, so syncing runs once per finished drag, and the shapes a
                    // handler edits itself do not call back into it.
                    _roi.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                    CogRecord recTrainImageRegion = new CogRecord(@"TrainImageGraphics", typeof(ICogGraphic),
                        (CogRecordUsageConstants)2, false, _roi, @"TrainImageGraphics");
                    record.SubRecords.Add(recTrainImageRegion);
                    // Fresh baseline, so the float comparison in InteractiveInputRegion_Changed
                    // starts from the rectangle as drawn.
                    _oldRoi = _roi.Copy(CogCopyShapeConstants.All);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.GraphicDOFEnable = CogLineSegmentDOFConstants.All;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.Interactive = true;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.LineStyle = CogGraphicLineStyleConstants.Dash;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped += new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    CogRecord recLine = new CogRecord(@"CogFindLineTool.RunParams.ExpectedLineSegment", typeof(ICogGraphic),
                                    (CogRecordUsageConstants)2, false, _cogFindLineTool.RunParams.ExpectedLineSegment, @"CogFindLineTool.RunParams.ExpectedLineSegment");
                    record.SubRecords.Add(recLine);
                    _oldLineSegment = _cogFindLineTool.RunParams.ExpectedLineSegment.Copy(CogCopyShapeConstants.All);
                    // Caliper rectangle at the search rectangle's centre, as wide as the search
                    // length and as tall as the projection length, turned 90° from the line.
                    // Example: rotation 0, SideY 40 and projection 10 give a 40 × 10 rectangle at
                    // rotation π/2.
                    _caliperROI.CenterX	= _roi.CenterX;
                    _caliperROI.CenterY	= _roi.CenterY;
                    _caliperROI.SideXLength = _roi.SideYLength;
                    _caliperROI.SideYLength = CaliperProjectionLength;
                    _caliperROI.Rotation = _roi.Rotation + Math.PI / 2.0;
                    _caliperROI.DragLineStyle = CogGraphicLineStyleConstants.DashDot;
                    _caliperROI.LineStyle = CogGraphicLineStyleConstants.Solid;
                    _caliperROI.SelectedColor = CogColorConstants.DarkGreen;
                    _caliperROI.GraphicDOFEnable = CogRectangleAffineDOFConstants.Position;
                    _caliperROI.Interactive = true;
                    _caliperROI.DraggingStopped += new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                    // 创建graphics
                    CogRecord recCaliperRoi = new CogRecord(@"CaliperROI", typeof(ICogGraphic),
                                    (CogRecordUsageConstants)2, false, _caliperROI, @"CaliperROI");
                    record.SubRecords.Add(recCaliperRoi);
                    _oldCaliperRoi = _caliperROI.Copy(CogCopyShapeConstants.All);
                    // Maps the origin and the unit X and Y points of _roiSpaceName into Graphics
                    // and takes the cross product of the two mapped axes. Its sign tells whether
                    // the space keeps or flips orientation. For an identity mapping it is 1 × 1 −
                    // 0 × 0 = 1, which is at least 0, so the arrow runs from the corner origin to
                    // the X corner. A negative value reverses the arrow.
                    ICogTransform2D spaceTransform = _trainImage.GetTransform(@"Graphics", _roiSpaceName);
                    spaceTransform.MapPoint(0, 0, out double originX, out double originY);
                    spaceTransform.MapPoint(1, 0, out double xAxisX, out double xAxisY);
                    spaceTransform.MapPoint(0, 1, out double yAxisX, out double yAxisY);

                    if ((xAxisX - originX) * (yAxisY - originY) - (yAxisX - originX) * (xAxisY - originY) >= 0)
                    {
                        _caliperArrow.StartX = _caliperROI.CornerOriginX;
                        _caliperArrow.StartY = _caliperROI.CornerOriginY;
                        _caliperArrow.EndX = _caliperROI.CornerXX;
                        _caliperArrow.EndY = _caliperROI.CornerXY;
                    }
                    else
                    {
                        _caliperArrow.StartX = _caliperROI.CornerXX;
                        _caliperArrow.StartY = _caliperROI.CornerXY;
                        _caliperArrow.EndX = _caliperROI.CornerOriginX;
                        _caliperArrow.EndY = _caliperROI.CornerOriginY;
                    }
                    _caliperArrow.EndPointAdornment = CogLineSegmentAdornmentConstants.Arrow;
                    _caliperArrow.LineWidthInScreenPixels = 3;
                    _caliperArrow.Interactive = false;
                    CogRecord recCaliperArrow = new CogRecord(@"CaliperArrow", typeof(ICogGraphic),
                                    (CogRecordUsageConstants)2, false, _caliperArrow, @"CaliperArrow");
                    record.SubRecords.Add(recCaliperArrow);

                    // The trained model line is drawn only after training, as a non-interactive
                    // copy shifted by 0.5 in each coordinate and shown in the Graphics space.
                    if (_trainedFlag == true)
                    {
                        CogLineSegment resultsLineSeg = _cogModelSegment.Copy(CogCopyShapeConstants.All);
                        resultsLineSeg.StartX += 0.5;
                        resultsLineSeg.StartY += 0.5;
                        resultsLineSeg.EndX += 0.5;
                        resultsLineSeg.EndY += 0.5;
                        resultsLineSeg.Interactive = false;
                        resultsLineSeg.Color = CogColorConstants.Green;
                        resultsLineSeg.SelectedSpaceName = @"Graphics";
                        CogRecord recModelLine = new CogRecord(@"ModelLine", typeof(ICogGraphic),
                                        (CogRecordUsageConstants)2, false, resultsLineSeg, @"ModelLine");
                        record.SubRecords.Add(recModelLine);
                    }
                }
            }
        }
        /// <summary>
        /// 上一次运行记录
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // The input image record is added whenever OutputImages is set. Shapes are added only
            // when the current-record mask is nonzero.
            if (((int)LastRunRecordEnable & (int)PowerLine_LastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord record = new CogRecord(@"InputImage", typeof(CogImage8Grey),
                         (CogRecordUsageConstants)6, false, _inputImage, @"InputImage");
                newRecord.SubRecords.Add(record);
                if ((int)CurrentRunRecordEnable > 0)
                {
                    // The segment is drawn when either the segment flag or the line flag is set.
                    // The infinite line is added only under the line flag, so with the line flag
                    // alone both shapes appear.
                    if (_operator != null && _result != null && _result.Segment != null)
                    {
                        if (_displaySegmentInResult || _displayLineInResult)
                        {
                            // 创建CogLineSegment
                            if (_result.Segment != null)
                            {
                                CogLineSegment lineSegTemp = _result.Segment.Copy(CogCopyShapeConstants.All);
                                lineSegTemp.Color = CogColorConstants.Green;
                                lineSegTemp.EndPointAdornment = CogLineSegmentAdornmentConstants.Arrow;
                                lineSegTemp.GraphicDOFEnable = CogLineSegmentDOFConstants.None;
                                // 创建graphics
                                CogRecord recTool = new CogRecord(@"Graphics.Shapes", typeof(ICogGraphic),
                                    (CogRecordUsageConstants)6, false, lineSegTemp, @"Graphics.Shapes");
                                record.SubRecords.Add(recTool);
                            }
                        }
                        if (_displayLineInResult)
                        {
                            if (_result.Line != null)
                            {
                                CogLine cogTempLine = _result.Line.Copy(CogCopyShapeConstants.All);
                                cogTempLine.GraphicDOFEnable = CogLineDOFConstants.None;
                                cogTempLine.Color = CogColorConstants.Green;
                                // 创建graphics
                                CogRecord recTool = new CogRecord(@"Graphics.Shapes", typeof(ICogGraphic),
                                    (CogRecordUsageConstants)6, false, cogTempLine, @"Graphics.Shapes");
                                record.SubRecords.Add(recTool);
                            }
                        }
                    }
                    // The search rectangle is drawn as a non-interactive copy, so the last-run
                    // display cannot move the live _roi.
                    if (_displayRoiInResult)
                    {
                        if (_roi != null)
                        {
                            CogRectangleAffine cogTempRoi = _roi.Copy(CogCopyShapeConstants.All);
                            cogTempRoi.Interactive = false;
                            CogRecord recTool = new CogRecord(@"TrainImageGraphics", typeof(ICogGraphic),
                                (CogRecordUsageConstants)2, false, cogTempRoi, @"TrainImageGraphics");
                            record.SubRecords.Add(recTool);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 测量/定位
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // 参数和图像检查
            if (_inputImage == null || TrainFlag == false) return (CogToolResultConstants)(-1);
            // 配置dump文件夹
            WelmeFen.BasicFunctions.DALRENO_ConfigDumpFile();
            // Handle descriptor for the operator, built from the instance's native handle.
            WelmeFen.DalreNo_Structure_ToolPtr_Advanced toolPtr = new WelmeFen.DalreNo_Structure_ToolPtr_Advanced();
            toolPtr.ToolHandle = _easyLineToolPtr;
            toolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyLine;
            // The image is sent to the handle again on each run, because Train loads the train
            // image into the same handle and would otherwise leave it there.
            SetEasyLineToolPtr(_inputImage);
            // The operator receives the find-line parameters, the search rectangle and the native
            // handle. Assigning Results raises SfResults when the result differs.
            Results = _operator.Execute(_inputImage, _cogFindLineTool, _roi, toolPtr);
            this.OnChanged(SfResults | 2);
            message = Results.Message;
            // Success is defined only by an empty result message. Any text at all is returned as
            // -1 and also copied into message.
            if (Results.Message == @"")
            {
                return (CogToolResultConstants.Accept);
            }
            else
            {
                return (CogToolResultConstants)(-1);
            }
        }
        /// <summary>
        /// 返回值检查
        /// </summary>
        private void CheckFunction(int i)
        {
            // Converts a nonzero native return code into an exception whose message is the code.
            // For example, a return of 3 throws an Exception with message "3".
            if (i != 0)
            {
                throw new Exception(Convert.ToString(i));
            }
        }
        /// <summary>
        /// ptr初始化
        /// </summary>
        private void InitializeToolPtr()
        {
            // The flag is cleared first, so if CheckFunction throws, ToolPtrValid reports false
            // and _easyLineToolPtr keeps its previous value.
            _toolPtrValid = false;
            WelmeFen.DalreNo_Structure_ToolPtr_Advanced toolPtr = new WelmeFen.DalreNo_Structure_ToolPtr_Advanced();
            toolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyLine;
            CheckFunction((int)BasicFunctions_advanced.DalreNo_Function_InitializeTool_Advanced(ref toolPtr));
            _easyLineToolPtr = toolPtr.ToolHandle;
            _toolPtrValid = true;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitialCogLineSegmentParams()
        {
            // Defaults for a new tool: 20 calipers, dark-to-light edges, a single position scorer,
            // and no last-run record kept by the inner find-line tool. The model segment is
            // collapsed to the origin until training or a copy replaces it.
            _cogFindLineTool.RunParams.NumCalipers = 20;
            _cogFindLineTool.RunParams.DecrementNumToIgnore = true;
            _cogFindLineTool.RunParams.CaliperRunParams.Edge0Polarity = CogCaliperPolarityConstants.DarkToLight;
            _cogFindLineTool.RunParams.CaliperRunParams.SingleEdgeScorers.Clear();
            _cogFindLineTool.RunParams.CaliperRunParams.SingleEdgeScorers.Add(new CogCaliperScorerPosition());
            _cogFindLineTool.LastRunRecordEnable = CogFindLineLastRunRecordConstants.None;
            this._cogModelSegment.StartX = _cogModelSegment.StartY = _cogModelSegment.EndX = _cogModelSegment.EndY = 0;
        }
        /// <summary>
        /// 从dsh中得到错误记录
        /// </summary>
        private void LogFunction(long s)
        {

        }
        /// <summary>
        /// 图像设置
        /// </summary>
        private void SetEasyLineToolPtr(CogImage8Grey inputImage)
        {
            // Locks the whole image as 8-bit pixel memory and passes its first-row pointer, width,
            // height and stride to the handle. The stride is sent separately because rows may be
            // padded: a 640-pixel row can sit in a wider stride.
            try
            {
                WelmeFen.BasicFunctions.LogFunctions myLog = new WelmeFen.BasicFunctions.LogFunctions(LogFunction);
                ICogImage8PixelMemory ImageMemory = inputImage.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, inputImage.Width, inputImage.Height);
                WelmeFen.DalreNo_Structure_Image DC1DImage = new WelmeFen.DalreNo_Structure_Image();
                DC1DImage.Data = (long)ImageMemory.Scan0;
                DC1DImage.Type = DalreNo_Enum_ImageType.Grey8;
                DC1DImage.Width = inputImage.Width;
                DC1DImage.Height = inputImage.Height;
                DC1DImage.Stride = ImageMemory.Stride;
                CheckFunction(WelmeFen.BasicFunctions.DalreNo_Function_SetInputImage(_easyLineToolPtr, DC1DImage, myLog));
            }
            catch (Exception e)
            {
                string Trace = e.StackTrace + @"   " + e.Message;
            }
        }
        /// <summary>
        /// 训练区域设置
        /// </summary>
        public void TrainRegionFit()
        {
            try
            {
                // Runs only when a train image exists. The DraggingStopped handlers are detached
                // while the shapes are rewritten and reattached at the end.
                if (this.TrainImage != null && _cogFindLineTool.RunParams != null)
                {
                    _roi.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped -= new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    _caliperROI.DraggingStopped -= new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                    _cogFindLineTool.RunParams.NumCalipers = 20;
                    CogLineSegment cogTmpLine = new CogLineSegment();
                    cogTmpLine.SelectedSpaceName = this.TrainImage.SelectedSpaceName;
                    // Fits a temporary segment to the train image with fractions 0.25 and 0.25,
                    // then maps it into the expected line's space with a linear transform.
                    cogTmpLine.FitToImage(this.TrainImage, 0.25, 0.25);
                    CogTransform2DLinear linearTransform = this.TrainImage.GetTransform(_cogFindLineTool.RunParams.ExpectedLineSegment.SelectedSpaceName, this.TrainImage.SelectedSpaceName) as CogTransform2DLinear;
                    CogLineSegment cogLineSeg = cogTmpLine.MapLinear(linearTransform, CogCopyShapeConstants.GeometryOnly);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.StartX = cogLineSeg.StartX;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.StartY = cogLineSeg.StartY;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.EndX = cogLineSeg.EndX;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.EndY = cogLineSeg.EndY;
                    // Lengths come from the fitted segment. Search length is a quarter of a half
                    // length, and projection length divides the length among the 20 calipers.
                    // Example: length 400 gives search 50 and projection 20.
                    _cogFindLineTool.RunParams.CaliperSearchLength = cogTmpLine.Length / 8;
                    _cogFindLineTool.RunParams.CaliperProjectionLength = cogTmpLine.Length / _cogFindLineTool.RunParams.NumCalipers;
                    _cogFindLineTool.RunParams.CaliperSearchDirection = CogMisc.DegToRad(90);
                    CogLineSegment cogLine = _cogFindLineTool.RunParams.ExpectedLineSegment;
                    // Search rectangle centred on the line's midpoint: line length × search
                    // length, at the line's rotation. The skew is the search direction minus π/2,
                    // which is 0 for the 90° direction set above.
                    _roi.SetCenterLengthsRotationSkew(cogLine.MidpointX, cogLine.MidpointY, cogLine.Length, _cogFindLineTool.RunParams.CaliperSearchLength,
                        cogLine.Rotation, _cogFindLineTool.RunParams.CaliperSearchDirection - Math.PI / 2.0);

                    _caliperROI.SetCenterLengthsRotationSkew(cogLine.MidpointX, cogLine.MidpointY, _cogFindLineTool.RunParams.CaliperSearchLength,
                        CaliperProjectionLength, cogLine.Rotation + Math.PI / 2.0, 0);

                    _roi.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped += new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    _caliperROI.DraggingStopped += new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                    // Marks the parameters as changed and raises SfModelParam | 1 but leaves
                    // _trainedFlag alone, so an earlier model can still run until the user drags a
                    // shape.
                    _trainParamChanged = true;
                    this.OnChanged(SfModelParam | 1);
                }
            }
            catch
            {

            }
        }
        #region CogFindLine数据操作
        /// <summary>
        /// 搜索区域改变后，应取消事件注册
        /// </summary>
        private void InteractiveInputRegion_DraggingStopped(Object sender, CogDraggingEventArgs e)
        {
            // First half of the two-step subscription: once a drag of the search rectangle ends,
            // its Changed handler takes over.
            if (_roi != null)
            {
                _roi.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                _roi.Changed += new CogChangedEventHandler(InteractiveInputRegion_Changed);

            }
        }
        /// <summary>
        /// 搜索区域
        /// </summary>
        private void InteractiveInputRegion_Changed(Object sender, CogChangedEventArgs e)
        {
            if (_roi != null)
            {
                try
                {
                    // Detaches itself first, so the rectangle edits that follow cannot re-enter
                    // it. Reattaching DraggingStopped at the end restores the cycle.
                    _roi.Changed -= new CogChangedEventHandler(InteractiveInputRegion_Changed);
                    double cosAngle = Math.Cos(_roi.Rotation);
                    double sinAngle = Math.Sin(_roi.Rotation);
                    double StartX = _roi.CenterX - _roi.SideXLength * cosAngle * 0.5;
                    double StartY = _roi.CenterY - _roi.SideXLength * sinAngle * 0.5;
                    double EndX = _roi.CenterX + _roi.SideXLength * cosAngle * 0.5;
                    double EndY = _roi.CenterY + _roi.SideXLength * sinAngle * 0.5;
                    // The line's DraggingStopped handler is removed around SetStartEnd and added
                    // back afterwards.
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped -= new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.SetStartEnd(StartX, StartY, EndX, EndY);
                    _oldLineSegment = _cogFindLineTool.RunParams.ExpectedLineSegment.Copy(CogCopyShapeConstants.All);
                    _cogFindLineTool.RunParams.CaliperSearchLength = _roi.SideYLength;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped += new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    _caliperROI.DraggingStopped -= new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                    _caliperROI.CenterX = _roi.CenterX;
                    _caliperROI.CenterY = _roi.CenterY;
                    _caliperROI.SideXLength = _roi.SideYLength;
                    _oldCaliperRoi = _caliperROI.Copy(CogCopyShapeConstants.All);
                    _caliperROI.DraggingStopped += new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                    _roi.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                }
                catch
                {

                }
                // The comparison is done as floats against _oldRoi, which this method does not
                // update. Example: a centre of 100.0000001 against 100.0 casts to the same float
                // and counts as unchanged.
                if ((float)_roi.CenterX != (float)_oldRoi.CenterX ||
                    (float)_roi.CenterY != (float)_oldRoi.CenterY ||
                    (float)_roi.SideXLength != (float)_oldRoi.SideXLength ||
                    (float)_roi.SideYLength != (float)_oldRoi.SideYLength ||
                    (float)_roi.Rotation != (float)_oldRoi.Rotation)
                {
                    _trainParamChanged = true;
                    _trainedFlag = false;
                    this.OnChanged(SfModelParam | 1);
                }
            }
        }
        /// <summary>
        /// 直线
        /// </summary>
        private void ExpectLine_DraggingStopped(Object sender, CogDraggingEventArgs e)
        {
            if (_cogFindLineTool != null)
            {
                if (_cogFindLineTool.RunParams.ExpectedLineSegment != null)
                {
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped -= new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.Changed += new CogChangedEventHandler(ExpectLine_Changed);
                }
            }
        }
        /// <summary>
        /// 直线
        /// </summary>
        private void ExpectLine_Changed(Object sender, CogChangedEventArgs e)
        {
            if (_cogFindLineTool != null)
            {
                if (_cogFindLineTool.RunParams.ExpectedLineSegment != null)
                {
                    try
                    {
                        _cogFindLineTool.RunParams.ExpectedLineSegment.Changed -= new CogChangedEventHandler(ExpectLine_Changed);
                        CogLineSegment cogLine = _cogFindLineTool.RunParams.ExpectedLineSegment;
                        _roi.Changed -= new CogChangedEventHandler(InteractiveInputRegion_Changed);
                        _roi.CenterX = (cogLine.StartX + cogLine.EndX) * 0.5;
                        _roi.CenterY = (cogLine.StartY + cogLine.EndY) * 0.5;
                        // Holds the squared length for one step; the next line takes the square
                        // root.
                        _roi.SideXLength = (cogLine.StartX - cogLine.EndX) * (cogLine.StartX - cogLine.EndX) + (cogLine.StartY - cogLine.EndY) * (cogLine.StartY - cogLine.EndY);
                        _roi.SideXLength = Math.Sqrt(_roi.SideXLength);
                        _roi.Rotation = Math.Atan2((cogLine.EndY - cogLine.StartY), (cogLine.EndX - cogLine.StartX));
                        // The rectangle baselines are refreshed here, but the line is compared
                        // with _oldLineSegment, which keeps its earlier value.
                        _oldRoi = _roi.Copy(CogCopyShapeConstants.All);
                        _caliperROI.Changed -= new CogChangedEventHandler(CaliperROI_Changed);
                        _caliperROI.SetCenterLengthsRotationSkew(_roi.CenterX, _roi.CenterY, _roi.SideYLength, CaliperProjectionLength, _roi.Rotation + Math.PI / 2.0, 0);
                        _oldCaliperRoi = _caliperROI.Copy(CogCopyShapeConstants.All);
                        _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped += new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                        if ((float)cogLine.StartX != (float)_oldLineSegment.StartX ||
                            (float)cogLine.StartY != (float)_oldLineSegment.StartY ||
                            (float)cogLine.EndX != (float)_oldLineSegment.EndX ||
                            (float)cogLine.EndY != (float)_oldLineSegment.EndY)
                        {
                            _trainParamChanged = true;
                            _trainedFlag = false;
                            this.OnChanged(SfModelParam | 1);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// 卡尺Roi
        /// </summary>
        private void CaliperROI_DraggingStopped(Object sender, CogDraggingEventArgs e)
        {
            if (_caliperROI != null)
            {
                _caliperROI.DraggingStopped -= new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                _caliperROI.Changed += new CogChangedEventHandler(CaliperROI_Changed);
            }
        }
        /// <summary>
        /// 卡尺Roi
        /// </summary>
        private void CaliperROI_Changed(Object sender, CogChangedEventArgs e)
        {
            if (_caliperROI != null)
            {
                try
                {
                    _caliperROI.Changed -= new CogChangedEventHandler(CaliperROI_Changed);
                    _roi.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                    _roi.SideYLength = _caliperROI.SideXLength;
                    _roi.CenterX = _caliperROI.CenterX;
                    _roi.CenterY = _caliperROI.CenterY;
                    _roi.SideYLength = _caliperROI.SideXLength;
                    _oldRoi = _roi.Copy(CogCopyShapeConstants.All);
                    _roi.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped -= new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    double cosAngle = Math.Cos(_roi.Rotation);
                    double sinAngle = Math.Sin(_roi.Rotation);

                    double StartX = _roi.CenterX - _roi.SideXLength * cosAngle * 0.5;
                    double StartY = _roi.CenterY - _roi.SideXLength * sinAngle * 0.5;
                    double EndX = _roi.CenterX + _roi.SideXLength * cosAngle * 0.5;
                    double EndY = _roi.CenterY + _roi.SideXLength * sinAngle * 0.5;
                    _cogFindLineTool.RunParams.CaliperSearchLength = _caliperROI.SideXLength;
                    _cogFindLineTool.RunParams.CaliperProjectionLength = _caliperROI.SideYLength;
                    _cogFindLineTool.RunParams.ExpectedLineSegment.SetStartEnd(StartX, StartY, EndX, EndY);
                    _oldLineSegment = _cogFindLineTool.RunParams.ExpectedLineSegment.Copy(CogCopyShapeConstants.All);
                    _cogFindLineTool.RunParams.ExpectedLineSegment.DraggingStopped += new CogDraggingStoppedEventHandler(ExpectLine_DraggingStopped);
                    _caliperROI.DraggingStopped += new CogDraggingStoppedEventHandler(CaliperROI_DraggingStopped);
                    // Compared as floats with _oldCaliperRoi. Any real move marks the training as
                    // changed and clears the trained flag.
                    if ((float)_caliperROI.CenterX != (float)_oldCaliperRoi.CenterX ||
                        (float)_caliperROI.CenterY != (float)_oldCaliperRoi.CenterY ||
                        (float)_caliperROI.SideXLength != (float)_oldCaliperRoi.SideXLength ||
                        (float)_caliperROI.SideYLength != (float)_oldCaliperRoi.SideYLength ||
                        (float)_caliperROI.Rotation != (float)_oldCaliperRoi.Rotation)
                    {
                        _trainParamChanged = true;
                        _trainedFlag = false;
                        this.OnChanged(SfModelParam | 1);
                    }
                }
                catch
                {

                }
            }
        }
        #endregion
        /// <summary>
        /// 由初始的直线创建Roi
        /// </summary>
        public static CogRectangleAffine GetExternalRegion(CogImage8Grey InputImage, CogFindLine RunParams)
        {
            if (InputImage == null || RunParams == null)
            {
                return null;
            }
            CogLineSegment cogLine = RunParams.ExpectedLineSegment;
            CogRectangleAffine roiRectAffine = new CogRectangleAffine();
            roiRectAffine.SelectedSpaceName = RunParams.ExpectedLineSegment.SelectedSpaceName;

            roiRectAffine.SetCenterLengthsRotationSkew(cogLine.MidpointX, cogLine.MidpointY, cogLine.Length, RunParams.CaliperSearchLength, cogLine.Rotation, 0);
            roiRectAffine.Interactive = true;
            roiRectAffine.Color = CogColorConstants.Orange; 
            roiRectAffine.GraphicDOFEnable = (CogRectangleAffineDOFConstants)(-2147483647);
            
            return roiRectAffine;
        }
        /// <summary>
        /// Model配置
        /// </summary>
        private void ConfigModel()
        {
            WelmeFen.BasicFunctions.LogFunctions myLog = new WelmeFen.BasicFunctions.LogFunctions(LogFunction);
            WelmeFen.DalreNo_Structure_ToolPtr_Advanced toolPtr = new WelmeFen.DalreNo_Structure_ToolPtr_Advanced();
            toolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyLine;
            toolPtr.ToolHandle = _easyLineToolPtr;
            // The copies are pinned until the native call returns, so a collection cannot move them.
            GCHandle[] pins = { GCHandle.Alloc(_transformData.ToArray(), GCHandleType.Pinned), GCHandle.Alloc(_valueData.ToArray(), GCHandleType.Pinned),
                GCHandle.Alloc(_profileData.ToArray(), GCHandleType.Pinned), GCHandle.Alloc(_derivateData.ToArray(), GCHandleType.Pinned),
                GCHandle.Alloc(_distData.ToArray(), GCHandleType.Pinned), GCHandle.Alloc(_pointsInModelLineData.ToArray(), GCHandleType.Pinned),
                GCHandle.Alloc(_caliperFlagData.ToArray(), GCHandleType.Pinned) };
            try
            {
            long transformDataPtr = (long)pins[0].AddrOfPinnedObject();
            long valueDataPtr = (long)pins[1].AddrOfPinnedObject();
            long profileDataPtr = (long)pins[2].AddrOfPinnedObject();
            long derivateDataPtr = (long)pins[3].AddrOfPinnedObject();
            // Lengths are taken from the lists, so they match the pinned copies. The value and
            // profile buffers pass no length of their own, because their sizes follow from the
            // vector dimensions.
            int derivateDataLen = _derivateData.Count;
            long distDataPtr = (long)pins[4].AddrOfPinnedObject();
            int distDataLen = _distData.Count;
            long pointsInModelLineDataPtr = (long)pins[5].AddrOfPinnedObject();
            int pointsInModelLineDataLen = _pointsInModelLineData.Count;
            long caliperFlagDataPtr = (long)pins[6].AddrOfPinnedObject();
            int caliperFlagDataLen = _caliperFlagData.Count;
            CheckFunction(WelmeFen.EasyLineFunctions.DalreNo_Function_EasyLine_SetModel(toolPtr, _roiCenterX, _roiCenterY, _roiWidth, _roiHeight,
                _roiAngle, _caliperHeight, _numberOfCaliper, _smoothSize, _edgeTransation,
                transformDataPtr, valueDataPtr,
                _innerValueVecSize, _middleValueVecSize, _outerValueVecSize, profileDataPtr,
                _innerProfileVecSize, _outerProfileVecSize, derivateDataPtr,
                derivateDataLen, distDataPtr, distDataLen,
                _modelLineA, _modelLineB, _modelLineC, _modelLineAngle,
                _modelLineStartPointX, _modelLineStartPointY, _modelLineEndPointX, _modelLineEndPointY,
                _modelLineCenterPointX, _modelLineCenterPointY,
                pointsInModelLineDataPtr, pointsInModelLineDataLen,
                caliperFlagDataPtr, caliperFlagDataLen, myLog));
            }
            finally
            {
                foreach (GCHandle pin in pins)
                    pin.Free();
            }
        }
        /// <summary>
        /// 训练完成
        /// </summary>
        public void TrainComplete()
        {
            // Raises the change 1, which Train itself never raises.
            this.OnChanged(1);
        }
        /// <summary>
        /// 训练
        /// </summary>
        public unsafe void Train()
        {
            WelmeFen.BasicFunctions.LogFunctions myLog = new WelmeFen.BasicFunctions.LogFunctions(LogFunction);
            CogTransform2DLinear linearSearchTransform = _trainImage.GetTransform(@"Graphics", _cogFindLineTool.RunParams.ExpectedLineSegment.SelectedSpaceName) as CogTransform2DLinear;
            // Scale converts lengths from the line's space into Graphics. Example: a scale of 2
            // and a search rectangle height of 25 give a SearchLength of 50.
            float scale = (float)linearSearchTransform.Scaling;
            CogLineSegment tranformedCogLine = _cogFindLineTool.RunParams.ExpectedLineSegment.MapLinear(linearSearchTransform, CogCopyShapeConstants.GeometryOnly);

            WelmeFen.DalreNo_Structure_EasyLine_ModelParam modelIn = new WelmeFen.DalreNo_Structure_EasyLine_ModelParam();
            modelIn.RoiStartPoint.X = (float)tranformedCogLine.StartX;
            modelIn.RoiStartPoint.Y = (float)tranformedCogLine.StartY;
            modelIn.RoiEndPoint.X = (float)tranformedCogLine.EndX;
            modelIn.RoiEndPoint.Y = (float)tranformedCogLine.EndY;
            // Taken from the search rectangle's height, which the handlers keep equal to
            // RunParams.CaliperSearchLength.
            modelIn.SearchLength = (float)(_roi.SideYLength) * scale;       // 单位像素
            modelIn.ProjectionLength = (float)(CogTrainFindLineParams.CaliperProjectionLength) * scale;    // 单位像素
            modelIn.CaliperNumber = CogTrainFindLineParams.NumCalipers;
            modelIn.SmoothSize = CogTrainFindLineParams.CaliperRunParams.FilterHalfSizeInPixels;
            if (_autoRelcateRoi == true)
            {
                modelIn.AutoRelocateRoi = 1;
            }
            else
            {
                modelIn.AutoRelocateRoi = 0;
            }
            if (_autoCaliperParams == true)
            {
                modelIn.AutoCaliperParameters = 1;
            }
            else
            {
                modelIn.AutoCaliperParameters = 0;
            }
            // Any polarity other than DarkToLight is sent as light-to-dark.
            if (CogTrainFindLineParams.CaliperRunParams.Edge0Polarity == CogCaliperPolarityConstants.DarkToLight)
            {
                modelIn.EdgeTransition = WelmeFen.DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleDarkToLight;
            }
            else
            {
                modelIn.EdgeTransition = WelmeFen.DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark;
            }
            WelmeFen.DalreNo_Structure_ToolPtr_Advanced toolPtr = new WelmeFen.DalreNo_Structure_ToolPtr_Advanced();
            toolPtr.ToolHandle = _easyLineToolPtr;
            toolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyLine;
            // Replaces the image in the handle with the train image; InternalRun sends the input
            // image again before running.
            SetEasyLineToolPtr(_trainImage);
            CheckFunction(WelmeFen.EasyLineFunctions.DalreNo_Function_EasyLineTool_SetTrainModelParameters(toolPtr, modelIn, myLog));
            CheckFunction(WelmeFen.EasyLineFunctions.DalreNo_Function_EasyLineTool_TrainModel(toolPtr, myLog));
            // Start at zero and are filled by the model query with addresses and counts of the
            // native buffers, which are read below.
            long transformDataPtr = 0; int transformDataLen = 0;
            long valueDataPtr = 0;
            long profileDataPtr = 0;
            long derivateDataPtr = 0; int derivateDataLen = 0;
            long distDataPtr = 0; int distDataLen = 0;
            long pointsInModelLineDataPtr = 0; int pointsInModelLineDataLen = 0;
            long caliperFlagDataPtr = 0; int caliperFlagDataLen = 0;
            CheckFunction(WelmeFen.EasyLineFunctions.DalreNo_Function_EasyLine_ModelParameters(toolPtr,
                ref _roiCenterX, ref _roiCenterY, ref _roiWidth, ref _roiHeight,
                ref _roiAngle, ref _caliperHeight, ref _numberOfCaliper, ref _smoothSize, ref _edgeTransation,
                ref transformDataPtr, ref transformDataLen, ref valueDataPtr,
                ref _innerValueVecSize, ref _middleValueVecSize, ref _outerValueVecSize, ref profileDataPtr,
                ref _innerProfileVecSize, ref _outerProfileVecSize, ref derivateDataPtr,
                ref derivateDataLen, ref distDataPtr, ref distDataLen,
                ref _modelLineA, ref _modelLineB, ref _modelLineC, ref _modelLineAngle,
                ref _modelLineStartPointX, ref _modelLineStartPointY, ref _modelLineEndPointX, ref _modelLineEndPointY,
                ref _modelLineCenterPointX, ref _modelLineCenterPointY,
                ref pointsInModelLineDataPtr, ref pointsInModelLineDataLen,
                ref caliperFlagDataPtr, ref caliperFlagDataLen, myLog));
            // Copies transformDataLen doubles from the native buffer into the list.
            double* transform = (double*)transformDataPtr;
            _transformData.Clear();
            for (int i = 0; i < transformDataLen; i++)
            {
                _transformData.Add(transform[i]);
            }

            float* value = (float*)valueDataPtr;
            _valueData.Clear();
            // The count is the product of the three dimensions. Example: 4, 5 and 6 give 120
            // floats.
            int valueCount = _innerValueVecSize * _middleValueVecSize * _outerValueVecSize;
            for (int i = 0; i < valueCount; i++)
            {
                _valueData.Add(value[i]);
            }

            float* profile = (float*)profileDataPtr;
            _profileData.Clear();
            // The count is the product of the inner and outer profile sizes.
            int profileCount = _innerProfileVecSize * _outerProfileVecSize;
            for (int i = 0; i < profileCount; i++)
            {
                _profileData.Add(profile[i]);
            }

            float* derivate = (float*)derivateDataPtr;
            _derivateData.Clear();
            for (int i = 0; i < derivateDataLen; i++)
            {
                _derivateData.Add(derivate[i]);
            }

            float* dist = (float*)distDataPtr;
            _distData.Clear();
            for (int i = 0; i < distDataLen; i++)
            {
                _distData.Add(dist[i]);
            }

            float* pointsInModelLineData = (float*)pointsInModelLineDataPtr;
            _pointsInModelLineData.Clear();
            // Reads twice the reported count. Example: a reported 15 copies 30 floats.
            for (int i = 0; i < 2*pointsInModelLineDataLen; i++)
            {
                _pointsInModelLineData.Add(pointsInModelLineData[i]);
            }

            int* caliperFlagData = (int*)caliperFlagDataPtr;
            _caliperFlagData.Clear();
            for (int i = 0; i < caliperFlagDataLen; i++)
            {
                _caliperFlagData.Add(caliperFlagData[i]);
            }

            // Takes the trained caliper count, and converts the trained caliper height back into
            // the line's space by dividing by scale. Example: height 20 at scale 2 gives a
            // projection length of 10.
            if (_autoCaliperParams == true)
            {
                _cogFindLineTool.RunParams.NumCalipers = _numberOfCaliper;
                _cogFindLineTool.RunParams.CaliperProjectionLength = (double)(_caliperHeight / scale);
            }

            // Builds the relocated line from the trained region: centre ± half width along the
            // angle in degrees, plus 0.5 on each coordinate, mapped back through the inverted
            // transform. Example: centre (100, 100), width 80 and angle 0 give (60.5, 100.5) and
            // (140.5, 100.5) before the mapping.
            if (_autoRelcateRoi == true)
            {
                double angleDouRad = _roiAngle * Math.PI / 180.0;
                double cosAngle = Math.Cos(angleDouRad);
                double sinAngle = Math.Sin(angleDouRad);
                double radius = _roiWidth * 0.5;
                double rectLineEndX1 = _roiCenterX - radius * cosAngle + 0.5;
                double rectLineEndY1 = _roiCenterY - radius * sinAngle + 0.5;
                double rectLineEndX2 = _roiCenterX + radius * cosAngle + 0.5;
                double rectLineEndY2 = _roiCenterY + radius * sinAngle + 0.5;
                double stratX = 0;
                double startY = 0;
                double endX = 0;
                double endY = 0;
                linearSearchTransform.Invert().MapPoint(rectLineEndX1, rectLineEndY1, out stratX, out startY);
                linearSearchTransform.Invert().MapPoint(rectLineEndX2, rectLineEndY2, out endX, out endY);
                _cogFindLineTool.RunParams.ExpectedLineSegment.StartX = stratX;
                _cogFindLineTool.RunParams.ExpectedLineSegment.StartY = startY;
                _cogFindLineTool.RunParams.ExpectedLineSegment.EndX = endX;
                _cogFindLineTool.RunParams.ExpectedLineSegment.EndY = endY;
            }
            // Set only after every native call and copy has succeeded. No change event is raised
            // here; TrainComplete raises one.
            _trainedFlag = true;
        }
    }
}
