/*
 * Defines a VisionPro tool that finds a circle through a native circle-fitting library. The user
 * places an arc ROI and a caliper rectangle on a training image; Train sends their geometry to the
 * native tool and stores the model it returns; InternalRun then hands each input image and the ROI
 * to a process object that produces the result. The native tool lives behind a handle created in
 * every constructor and released in the finalizer. Copied and deserialized tools rebuild the
 * native model from the stored model fields through ConfigModel. Most setters that alter the ROI,
 * caliper or edge settings clear the trained flag, and InternalRun refuses to run until Train sets
 * it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.Implementation;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using WelmeFen;

namespace ELLEVEL
{
    #region PowerCircle ToolBlock Class Definition
    /// <summary>
    /// The attributes make InputImage the default input terminal, expose Results.Circle and
    /// Results.CirclePoints as output terminals, and register PowerCircleEditV2 as the editor
    /// control.
    /// </summary>
    [Serializable]
    [System.ComponentModel.DesignerCategory("")]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolOutputTerminal(0, "Circle", "Results.Circle")]
    [CogDefaultToolOutputTerminal(1, "Points", "Results.CirclePoints")]
    [System.ComponentModel.Editor(typeof(PowerCircleEditV2), typeof(System.Windows.Forms.Control))]
    public class PowerCircleTool : CogToolBase
    {

        #region DalreNoConstants
        /// <summary>
        /// The values are single bits, so they are combined with bitwise OR and tested with AND. A
        /// mask of 3 enables both the input image and the best circle.
        /// </summary>
        public enum PowerCircle_LastRunRecordConstants
        {

            LastRunRecord_InputImage = 0x00000001,

            LastRunRecord_BestCircle = 0x00000002

        }

        public enum PowerCircle_CurrentRunRecordConstants
        {

            CurrentRunRecord_InputImage = 0x00000001,
            
            CurrentRunRecord_All = 0x00000002

        }
        /// <summary>
        /// This property is an enum-typed view over the integer field LastRunRecordEnable_. Setting
        /// it also raises SfLastRunRecordEnable, which writing the field directly does not do.
        /// </summary>
        public PowerCircle_LastRunRecordConstants LastRunRecordEnable
        {

            get { return (PowerCircle_LastRunRecordConstants)this.LastRunRecordEnable_; }

            set { this.LastRunRecordEnable_ = (int)value; OnChanged(SfLastRunRecordEnable); }

        }

        public PowerCircle_CurrentRunRecordConstants CurrentRunRecordEnable
        {

            get { return (PowerCircle_CurrentRunRecordConstants)this.CurrentRecordEnable_; }

            set { this.CurrentRecordEnable_ = (int)value; OnChanged(SfCurrentRunRecordEnable); }

        }
        #endregion

        #region PowerCircleToolStateFlags
        /// <summary>
        /// Each state flag is its own power of two, from 32 through 2048, so several can be ORed
        /// into one OnChanged call.
        /// </summary>
        public const long SfInputImage = 32;
        public const long SfTrainImage = 64;
        public const long SfNeedTrain = 128;
        public const long SfResetSpace = 256;
        public const long SfResults = 512;
        public const long SfCurrentRunRecordEnable = 1024;
        public const long SfLastRunRecordEnable = 2048;
        /// <summary>
        /// 4096 is the first bit above this tool's own flags, so any further flag must start there
        /// to avoid colliding with them.
        /// </summary>
        protected new const long SfNextSf = 4096;
        #endregion

        #region PowerCircleToolData
        CogImage8Grey _inputImage;
        CogImage8Grey _trainImage;

        //属性
        int _edgeTranslation;
        /// <summary>
        /// By default, untrained tools use 6 calipers and a smoothing size of 3.
        /// </summary>
        int _caliperNumber = 6;
        int _smoothSize = 3;
        bool _autoRoi;
        bool _autoCaliper;
        bool _trainedFlag;

        //训练参数
        float _model_circleCenterX;
        /// <summary>
        /// The _model_ fields hold the values the native tool returned from training. ConfigModel
        /// sends them back unchanged to rebuild the native model after a copy or deserialization,
        /// so they have to stay consistent with one another.
        /// </summary>
        float _model_circleCenterY;

        float _model_circleRadius;
        float _model_circleStartAngle;
        float _model_circleAngleRange;

        float _model_searchLength;
        float _model_projectionLength;
        int _model_caliperNumber;
        int _model_smoothSize;
        int _model_edgeTranslation;

        List<double> _model_transformData = new List<double>();
        int _model_autoRoi;
        int _model_autoCaliper;

        /// <summary>
        /// This list holds the model points as flat x,y float pairs. Its count is twice the native
        /// point count: Train reads count * 2 floats, and ConfigModel passes Count / 2.
        /// </summary>
        List<float> _model_pointsInModelCircle = new List<float>();
        List<float> _model_distances = new List<float>();
        List<float> _model_derivates = new List<float>();
        List<int> _model_caliperFlags = new List<int>();

        CogCircle _model_circle = new CogCircle();

        /// <summary>
        /// Train sets this radius from the trained model circle's radius, and InternalRun passes it
        /// to the process object on every run.
        /// </summary>
        float _modelRoiRadius = 0;

        //显示
        bool _displayCircleRoi;
        bool _displayResultCircle = true;

        //结果
        PowerCircle_Result _result = new PowerCircle_Result();
        PowerCircle_Process _operator = new PowerCircle_Process();


        //ROI
        CogFindCircle _roi = new CogFindCircle();
        /// <summary>
        /// The caliper rectangle's X side is the search length and its Y side the projection
        /// length, both in the ROI's selected space.
        /// </summary>
        CogRectangleAffine _caliperRoi = new CogRectangleAffine();
        CogLineSegment _caliperArrow = new CogLineSegment();

        //指针
        // ELLEVEL fields
        bool _toolPtrValid = false;
        /// <summary>
        /// This handle identifies the native tool instance. InitializeToolPtr fills it in, every
        /// native call uses it, and the finalizer releases it when it is nonzero.
        /// </summary>
        long _easyCircleHandle;
        #endregion

        #region DALRENOToolProperties
        public CogImage8Grey InputImage
        {
            get { return this._inputImage; }
            set
            {

                // A null value is ignored, and a value that Equals the current image changes
                // nothing. The new image is stored by reference, and OnChanged(1) fires only when
                // a different image arrives.
                if (((_inputImage == null) || (!_inputImage.Equals(value))))
                {

                    if ((value != null))
                    {

                        this._inputImage = value;

                        OnChanged(1);

                    }

                }

            }

        }

        public CogImage8Grey TrainImage
        {

            get { return _trainImage; }
            set
            {
                if (((_trainImage == null) || (!_trainImage.Equals(value))))
                {
                    // The image is copied with its pixels, so later edits to the caller's image do
                    // not reach the training image. The three ROI graphics are then moved into its
                    // selected space.
                    _trainImage = value.Copy(CogImageCopyModeConstants.CopyPixels);
                    _roi.ExpectedCircularArc.SelectedSpaceName = _trainImage.SelectedSpaceName;
                    _caliperRoi.SelectedSpaceName = _trainImage.SelectedSpaceName;
                    _caliperArrow.SelectedSpaceName = _trainImage.SelectedSpaceName;

                    // Order matters here. The arc is first sized to the new image, and then the
                    // caliper is rebuilt from that arc with flag true, which also resets the
                    // caliper's lengths.
                    ArcRegionFitImage();
                    CaliperRegionFitArc(true);

                }

            }

        }

        public int EdgeTranslation
        {

            get { return _edgeTranslation; }

            set
            {

                // There is no equality check, so assigning even the same value clears the trained
                // flag. Train maps 0 to dark-to-light and any other value to light-to-dark.
                _edgeTranslation = value;
                _trainedFlag = false;
                OnChanged(SfNeedTrain);

            }

        }

        public double CaliperSearchLength
        {

            // Train multiplies this length by the ROI-space-to-pixel scaling before sending it to
            // the native tool.
            get { return _caliperRoi.SideXLength; }

            set
            {
                if (_caliperRoi.SideXLength != value)
                {
                    _caliperRoi.SideXLength = value;
                    _trainedFlag = false;
                    ConfigCaliperArrow();
                    // Changing the size alters the corner positions, so the arrow is recomputed
                    // before the change is announced.
                    OnChanged(SfNeedTrain | 1);
                }

            }

        }

        public double CaliperProjectionLength
        {

            get { return _caliperRoi.SideYLength; }

            set
            {
                if (_caliperRoi.SideYLength != value)
                {
                    _caliperRoi.SideYLength = value;
                    _trainedFlag = false;
                    ConfigCaliperArrow();
                    OnChanged(SfNeedTrain | 1);
                }

            }

        }

        public int CaliperNumber
        {

            get { return _caliperNumber; }

            set
            {
                // Only a real change invalidates the training. Assigning the current count leaves
                // the trained flag as it was.
                if (_caliperNumber != value)
                {
                    _caliperNumber = value;
                    _trainedFlag = false;
                    OnChanged(SfNeedTrain);
                }

            }

        }

        public int CaliperSmoothSize
        {

            get { return _smoothSize; }

            set
            {
                if (_smoothSize != value)
                {
                    _smoothSize = value;
                    _trainedFlag = false;
                    OnChanged(SfNeedTrain);
                }
            }
        }

        public bool AutoCaliperParameters
        {

            get { return _autoCaliper; }

            set
            {
                _autoCaliper = value;
                _trainedFlag = false;
                OnChanged(SfNeedTrain);
            }

        }

        public bool AutoRelocateRoi
        {

            get { return _autoRoi; }

            set
            {
                _autoRoi = value;
                _trainedFlag = false;
                OnChanged(SfNeedTrain);
            }

        }

        public bool DisplayCircleRoi
        {

            get { return this._displayCircleRoi; }

            set
            {

                this._displayCircleRoi = value;
                OnChanged(2);

            }

        }

        public bool DisplayResultCircle
        {

            get { return _displayResultCircle; }

            set { _displayResultCircle = value; OnChanged(2); }

        }
        public PowerCircle_Result Results
        {

            get { return _result; }

            set
            {

                if (((_result == null) || (!_result.Equals(value))))
                {

                    _result = value;

                    OnChanged(SfResults | 2);

                }

            }

        }
        #endregion

        #region Roi region

        /// <summary>
        /// This returns the live arc object, so callers that modify it bypass the setters below and
        /// do not clear the trained flag.
        /// </summary>
        public CogCircularArc RoiArc { get { return _roi.ExpectedCircularArc; } }
        public double RoiArcCenterX
        {

            set
            {
                // The arc setters are write-only. Each one changes a single arc value and then
                // re-centres the caliper rectangle on the arc.
                if (_roi.ExpectedCircularArc.CenterX != value)
                {
                    _roi.ExpectedCircularArc.CenterX = value;
                    _trainedFlag = false;
                    // CaliperRegionFitArc also clears the trained flag and raises SfNeedTrain | 1,
                    // so a single arc edit announces the change twice.
                    CaliperRegionFitArc(false);
                    OnChanged(SfNeedTrain | 1);
                }
            }

        }
        public double RoiArcCenterY
        {

            set
            {
                if (_roi.ExpectedCircularArc.CenterY != value)
                {
                    _roi.ExpectedCircularArc.CenterY = value;
                    _trainedFlag = false;
                    CaliperRegionFitArc(false);
                    OnChanged(SfNeedTrain | 1);
                }
            }

        }
        public double RoiArcRadius
        {

            set
            {
                if (_roi.ExpectedCircularArc.Radius != value)
                {
                    _roi.ExpectedCircularArc.Radius = value;
                    _trainedFlag = false;
                    CaliperRegionFitArc(false);
                    OnChanged(SfNeedTrain | 1);
                }
            }

        }
        public double RoiArcStartAngle
        {

            set
            {
                if (_roi.ExpectedCircularArc.AngleStart != value)
                {
                    _roi.ExpectedCircularArc.AngleStart = value;
                    _trainedFlag = false;
                    CaliperRegionFitArc(false);
                    OnChanged(SfNeedTrain | 1);
                }
            }

        }
        public double RoiArcAngleRange
        {

            set
            {
                if (_roi.ExpectedCircularArc.AngleSpan != value)
                {
                    _roi.ExpectedCircularArc.AngleSpan = value;
                    _trainedFlag = false;
                    CaliperRegionFitArc(false);
                    OnChanged(SfNeedTrain | 1);
                }
            }

        }
        #endregion

        /// <summary>
        /// The setter raises SfNeedTrain | 1, whose exact-match test in the editor fails, but the
        /// editor still refreshes on it.
        /// </summary>
        public bool TrainFlag
        {

            get { return _trainedFlag; }

            set
            {

                _trainedFlag = value;
                OnChanged(SfNeedTrain | 1);

            }

        }

        #region Constructors (3)
        public PowerCircleTool()
            : base()
        {

            // A new tool starts with every record bit enabled for both masks: 1 | 2 = 3 in each.
            this.CurrentRecordEnable_ = ((int)(PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_InputImage | PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_All));

            this.LastRunRecordEnable_ = ((int)(PowerCircle_LastRunRecordConstants.LastRunRecord_InputImage | PowerCircle_LastRunRecordConstants.LastRunRecord_BestCircle));

            // A native handle is created for every tool. InitializeToolPtr throws if the native
            // library returns a nonzero status.
            InitializeToolPtr();
        }

        /// <summary>
        /// Copy constructor. The model lists are copied, so the clone and the source own separate
        /// list objects.
        /// </summary>
        public PowerCircleTool(PowerCircleTool otherTool)
            : base((CogToolBase)otherTool)
        {
            // Images are deep-copied with their pixels, so the clone and the source do not share
            // pixel buffers.
            if (otherTool._inputImage != null)
            {
                _inputImage = otherTool._inputImage.Copy(CogImageCopyModeConstants.CopyPixels);
            }

            if (otherTool._trainImage != null)
            {
                _trainImage = otherTool._trainImage.Copy(CogImageCopyModeConstants.CopyPixels);
            }

            _edgeTranslation = otherTool._edgeTranslation;
            _caliperNumber = otherTool._caliperNumber;
            _smoothSize = otherTool._smoothSize;
            _autoRoi = otherTool._autoRoi;
            _autoCaliper = otherTool._autoCaliper;
            _trainedFlag = otherTool._trainedFlag;

            _model_circleCenterX = otherTool._model_circleCenterX;
            _model_circleCenterY = otherTool._model_circleCenterY;

            _model_circleRadius = otherTool._model_circleRadius;
            _model_circleStartAngle = otherTool._model_circleStartAngle;
            _model_circleAngleRange = otherTool._model_circleAngleRange;

            _model_searchLength = otherTool._model_searchLength;
            _model_projectionLength = otherTool._model_projectionLength;

            _model_caliperNumber = otherTool._model_caliperNumber;
            _model_smoothSize = otherTool._model_smoothSize;
            _model_edgeTranslation = otherTool._model_edgeTranslation;

            _model_transformData = new List<double>(otherTool._model_transformData);

            _model_autoRoi = otherTool._model_autoRoi;
            _model_autoCaliper = otherTool._model_autoCaliper;

            _model_pointsInModelCircle = new List<float>(otherTool._model_pointsInModelCircle);
            _model_distances = new List<float>(otherTool._model_distances);
            _model_derivates = new List<float>(otherTool._model_derivates);
            _model_caliperFlags = new List<int>(otherTool._model_caliperFlags);

            _model_circle = otherTool._model_circle.Copy(CogCopyShapeConstants.All);

            // Only the arc inside the clone's own find-circle object is replaced, while the
            // caliper rectangle and arrow are replaced as whole objects.
            if (otherTool._roi != null)
            {
                _roi.ExpectedCircularArc = otherTool._roi.ExpectedCircularArc.Copy(CogCopyShapeConstants.All);
            }
            if (otherTool._caliperRoi != null)
            {
                _caliperRoi = otherTool._caliperRoi.Copy(CogCopyShapeConstants.All);
            }
            if (otherTool._caliperArrow != null)
            {
                _caliperArrow = otherTool._caliperArrow.Copy(CogCopyShapeConstants.All);
            }


            // The handle has to exist before ConfigModel runs, because ConfigModel loads the
            // copied model into that handle.
            InitializeToolPtr();
            ConfigModel();
        }

        /// <summary>
        /// Any handle value read from the stream is overwritten with a new native handle, and the
        /// model is then rebuilt from the restored model fields.
        /// </summary>
        private PowerCircleTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            InitializeToolPtr();
            ConfigModel();
        }
        #endregion
         #region Clone, Finalize
        protected override object Clone()
        {

            // Clone uses the copy constructor, so a cloned tool gets its own native handle and its
            // own rebuilt model.
            return new PowerCircleTool(this);

        }

        // ELLEVEL finalizer
        ~PowerCircleTool()
        {
            // The native tool is released only if a handle was obtained. A wrapper struct is
            // rebuilt because the release call takes the handle and the tool type together.
            if (_easyCircleHandle != 0)
            {
                DalreNo_Structure_ToolPtr_Advanced tempToolPtr = new DalreNo_Structure_ToolPtr_Advanced();

                tempToolPtr.ToolHandle = _easyCircleHandle;

                tempToolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyCircle;

                BasicFunctions_advanced.DalreNo_Function_ReleaseTool_Advanced(ref tempToolPtr);
            }
        }
        #endregion

        #region Create last run records
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // The tool's own LastRunRecordEnable property decides what is recorded; the
            // lastRunRecordEnable argument is not read.
            if (((this.LastRunRecordEnable & PowerCircle_LastRunRecordConstants.LastRunRecord_InputImage) > 0))
            {
                if (_inputImage != null)
                {
                    CogRecord inputImageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, _inputImage, "InputImage");
                    newRecord.SubRecords.Add(inputImageRecord);

                    if (_displayCircleRoi)
                    {
                        // The ROI is copied before being marked non-interactive, so the live,
                        // draggable arc used for training is left unchanged.
                        CogCircularArc oldArc = _roi.ExpectedCircularArc.Copy(CogCopyShapeConstants.All);
                        oldArc.Interactive = false;
                        inputImageRecord.SubRecords.Add(new CogRecord("ROI_Circular", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, oldArc, "ROI_Circular"));
                    }

                    //Result Point
                    if (this.CurrentRunRecordEnable > 0)
                    {
                        // The best circle is drawn only when the current-run mask is nonzero, the
                        // result holds a circle, and DisplayResultCircle is set. The copy is
                        // locked against dragging and coloured green.
                        if (_result != null && _result.Circle != null && _displayResultCircle)
                        {
                            CogCircle resultCircle = _result.Circle.Copy(CogCopyShapeConstants.All);
                            resultCircle.GraphicDOFEnable = CogCircleDOFConstants.None;
                            resultCircle.Color = CogColorConstants.Green;
                            inputImageRecord.SubRecords.Add(new CogRecord("BestCircle", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, resultCircle, "BestCircle"));
                        }
                    }
                }
            }
        }
        #endregion

        #region Create current run record
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            if ((this.CurrentRunRecordEnable & PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_InputImage) > 0)
            {
                if (_inputImage != null)
                {

                    CogRecord inputImageRecord = new CogRecord("InputImage", typeof(CogImage8Grey), CogRecordUsageConstants.Result, false, _inputImage, "InputImage");
                    newRecord.SubRecords.Add(inputImageRecord);
                }

                // Train Info
                if ((this.CurrentRunRecordEnable & PowerCircle_CurrentRunRecordConstants.CurrentRunRecord_All) > 0 && _trainImage != null)
                {
                    // Train information appears only when the All bit is set and a training image
                    // exists. The graphics are then attached beneath the training image record.
                    CogRecord modelImageRecord = new CogRecord("TrainImage", typeof(CogImage8Grey), CogRecordUsageConstants.Result, false, _trainImage, "TrainImage");
                    newRecord.SubRecords.Add(modelImageRecord);

                    if (_roi != null)
                    {
                        // Removing the handler before adding it keeps exactly one subscription no
                        // matter how many times records are rebuilt. Removing a delegate that is
                        // not subscribed has no effect.
                        _roi.ExpectedCircularArc.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                        _roi.ExpectedCircularArc.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);

                        // The live arc is added with full freedom and interactive, so dragging it
                        // on screen edits the tool's ROI directly.
                        _roi.ExpectedCircularArc.GraphicDOFEnable = CogCircularArcDOFConstants.All;
                        _roi.ExpectedCircularArc.Interactive = true;
                        modelImageRecord.SubRecords.Add(new CogRecord("ROI_Circular", typeof(ICogGraphic), CogRecordUsageConstants.Input, false, _roi.ExpectedCircularArc, "ROI_Circular"));
                    }
                    if (_caliperRoi != null)
                    {
                        _caliperRoi.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputCaliperRegion_DraggingStopped);
                        _caliperRoi.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputCaliperRegion_DraggingStopped);

                        // The caliper can only be moved, not resized or rotated, by dragging. Its
                        // size comes from the properties or from training.
                        _caliperRoi.GraphicDOFEnable = CogRectangleAffineDOFConstants.Position;
                        _caliperRoi.Interactive = true;
                        modelImageRecord.SubRecords.Add(new CogRecord("Caliper_Rectangle", typeof(ICogGraphic), CogRecordUsageConstants.Input, false, _caliperRoi, "Caliper_Rectangle"));
                    }

                    //arrow
                    if (_caliperArrow != null)
                    {
                        _caliperArrow.EndPointAdornment = CogLineSegmentAdornmentConstants.Arrow;
                        _caliperArrow.LineWidthInScreenPixels = 3;
                        _caliperArrow.Interactive = false;
                        modelImageRecord.SubRecords.Add(new CogRecord("CaliperArrow", typeof(ICogGraphic), CogRecordUsageConstants.Input, false, _caliperArrow, "CaliperArrow"));
                    }

                    if (_trainedFlag && _model_circle != null)
                    {
                        CogCircle modelCircle = _model_circle.Copy(CogCopyShapeConstants.All);
                        // The model circle is in pixel space. It is shown shifted by 0.5 in X and
                        // Y, the same offset Train adds when it relocates the ROI.
                        modelCircle.CenterX += 0.5;
                        modelCircle.CenterY += 0.5;
                        modelCircle.Color = CogColorConstants.Green;
                        modelCircle.Interactive = false;
                        modelImageRecord.SubRecords.Add(new CogRecord("ModelCircle", typeof(ICogGraphic), CogRecordUsageConstants.Input, false, modelCircle, "ModelCircle"));
                    }

                }
            }
        }
        #endregion

        #region Run
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // Running without an input image or before a successful Train returns Error without
            // calling the native tool.
            if (_inputImage == null || !_trainedFlag)
            {
                return CogToolResultConstants.Error;
            }

            BasicFunctions.DALRENO_ConfigDumpFile();
            // Local ELLEVEL objects
            DalreNo_Structure_ToolPtr_Advanced tempToolPtr = new DalreNo_Structure_ToolPtr_Advanced();

            // A fresh wrapper around the shared handle is built for each run.
            tempToolPtr.ToolHandle = _easyCircleHandle;

            tempToolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyCircle;

            // Tool configuration
            SetEasyCircleToolPtr(_inputImage);

            // tool run

            _result = _operator.Execute(_inputImage, _roi.ExpectedCircularArc, _modelRoiRadius, tempToolPtr);

            // _result is assigned directly, bypassing the Results setter, so the same flags the
            // setter would raise are raised here by hand.
            OnChanged(SfResults | 2);

            message = Results.Message;

            // An empty message is the only success condition; any text turns the run into Error
            // and is passed back through message.
            if (Results.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }
        #endregion

        #region Interactive inputs

        public void ArcRegionFitImage()
        {
            if ((_trainImage != null) && (_roi != null))
            {
                // This sizes the arc to the training image using the two 0.25 arguments. It does
                // nothing until a training image is set.
                _roi.ExpectedCircularArc.FitToImage(_trainImage, 0.25, 0.25);
            }
        }

        public void CaliperRegionFitArc(bool flag)
        {
            if (_roi != null && _caliperRoi != null && _caliperArrow != null)
            {
                if (flag)
                {
                    // With flag true, the caliper is resized from the arc. For a radius of 200,
                    // the search length becomes 300 and the projection length 60.
                    _caliperRoi.SideXLength = _roi.ExpectedCircularArc.Radius * 1.5;
                    _caliperRoi.SideYLength = _caliperRoi.SideXLength / 5;
                }

                // The rectangle is centred on the arc midpoint and rotated to the mid angle in
                // radians. For a start of 0 and a span of π, it lies at π/2, so the search side
                // runs along the radius there.
                double midAngle = RoiArc.AngleStart + RoiArc.AngleSpan / 2;
                _caliperRoi.SetCenterLengthsRotationSkew(RoiArc.MidpointX, RoiArc.MidpointY,
                    _caliperRoi.SideXLength, _caliperRoi.SideYLength, midAngle, 0);
                ConfigCaliperArrow();
                // Any refit invalidates the model, which is why Train must set the trained flag
                // only after its own call to this method.
                _trainedFlag = false;
                OnChanged(SfNeedTrain | 1);
            }
        }


        #endregion

        /// <summary>
        /// This is an empty callback handed to the native library as its log function, so native
        /// log output is discarded.
        /// </summary>
        private void LogFunction(long s) { }
        #region DALRENO functions

        public void Train()
        {
            // Log function
            BasicFunctions.LogFunctions logFuncs = new BasicFunctions.LogFunctions(LogFunction);

            // inspection region
            CogTransform2DLinear trainTransform = _trainImage.GetTransform("@", _roi.ExpectedCircularArc.SelectedSpaceName) as CogTransform2DLinear;
            // The ROI lengths are multiplied by this scaling to get pixels, and Train divides by
            // it to go back. A scaling of 2 turns a 50-unit search length into 100 pixels.
            float trainImageScaling = (float)trainTransform.Scaling;

            // Rough circle configuration
            double centerX, centerY, tempX, tempY, endX, endY;
            // The arc's centre, start and end points are mapped from the ROI's selected space into
            // pixel space "@", where the native tool works.
            trainTransform.MapPoint(_roi.ExpectedCircularArc.CenterX, _roi.ExpectedCircularArc.CenterY, out centerX, out centerY);
            trainTransform.MapPoint(_roi.ExpectedCircularArc.StartX, _roi.ExpectedCircularArc.StartY, out tempX, out tempY);
            trainTransform.MapPoint(_roi.ExpectedCircularArc.EndX, _roi.ExpectedCircularArc.EndY, out endX, out endY);
            // This is the squared distance; its square root below gives the pixel-space radius, so
            // scaling and rotation of the space are taken into account.
            double tempRadius = Math.Pow(centerX - tempX, 2) + Math.Pow(centerY - tempY, 2);
            // This is the z component of the cross product of (start − centre) and (end − centre).
            // For centre (0,0), start (10,0) and end (0,10), it is 100 > 0.
            double clockwise = (tempX - centerX) * (endY - centerY) - (tempY - centerY) * (endX - centerX);
            // model
            DalreNo_Structure_EasyCircle_ModelParam modelParam = new DalreNo_Structure_EasyCircle_ModelParam();
            modelParam.RoiCircleCenter.X = (float)centerX;
            modelParam.RoiCircleCenter.Y = (float)centerY;
            modelParam.RoiCircleRadius = (float)Math.Sqrt(tempRadius);
            modelParam.RoiStartAngle = (float)(Math.Atan2(tempY - centerY, tempX - centerX) * 180 / Math.PI);// radian to degrees
            // If the cross product and the arc's span have the same sign, the span is kept;
            // otherwise it is negated. With the example above and a span of π/2, this gives 90
            // degrees, while a mirrored space would give −90.
            if (clockwise * _roi.ExpectedCircularArc.AngleSpan > 0)
            {
                modelParam.RoiAngleRange = (float)(_roi.ExpectedCircularArc.AngleSpan * 180.0 / Math.PI);
            }
            else
            {
                modelParam.RoiAngleRange = (float)(-_roi.ExpectedCircularArc.AngleSpan * 180.0 / Math.PI);
            }
            modelParam.SearchLength = (float)(_caliperRoi.SideXLength) * trainImageScaling;
            modelParam.ProjectionLength = (float)(_caliperRoi.SideYLength) * trainImageScaling;
            modelParam.CaliperNumber = _caliperNumber;
            modelParam.SmoothSize = _smoothSize;
            if (_autoRoi)
            {
                modelParam.AutoRelocateRoi = 1;
            }
            else
            {
                modelParam.AutoRelocateRoi = 0;
            }
            if (_autoCaliper)
            {
                modelParam.AutoCaliperParam = 1;
            }
            else
            {
                modelParam.AutoCaliperParam = 0;
            }

            if (_edgeTranslation == 0)
            {
                modelParam.EdgeTransition = DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleDarkToLight;
            }
            else
            {
                modelParam.EdgeTransition = DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark;
            }
            // Local ELLEVEL objects
            DalreNo_Structure_ToolPtr_Advanced tempToolPtr = new DalreNo_Structure_ToolPtr_Advanced();

            tempToolPtr.ToolHandle = _easyCircleHandle;

            tempToolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyCircle;

            // Train Model
            SetEasyCircleToolPtr(_trainImage);

            // Each native call is checked; a nonzero status throws before later steps run, which
            // leaves _trainedFlag as it was.
            CheckFunction(EasyCircleFunctions.DalreNo_Function_EasyCircleTool_SetTrainModelParameters(tempToolPtr, modelParam, logFuncs));
            CheckFunction(EasyCircleFunctions.DalreNo_Function_EasyCircleTool_TrainModel(tempToolPtr, logFuncs));


            // Model returns
            long tempPointerToTransformData = 0;
            int tempLengthOfTransformData = 0;
            long tempPointerToDerivates = 0;
            int tempLengthOfDerivates = 0;
            long tempPointerToDistances = 0;
            int tempLengthOfDistances = 0;
            long tempPointerToPointsInModelCircle = 0;
            int tempSizeOfPointsInModelCircle = 0;
            long tempPointerToCaliperFlags = 0;
            int tempLengthOfCaliperFlags = 0;

            float tempTrainedCircleCenterX = 0;
            float tempTrainedCircleCenterY = 0;
            float tempTrainedCircleRadius = 0;

            // ELLEVEL call
            CheckFunction(EasyCircleFunctions.DalreNo_Function_EasyCircle_ModelParameters(tempToolPtr,
                ref _model_circleCenterX, ref _model_circleCenterY, ref _model_circleRadius,
                ref _model_circleStartAngle, ref _model_circleAngleRange,
                ref _model_searchLength, ref _model_projectionLength,
                ref _model_caliperNumber, ref _model_smoothSize, ref _model_edgeTranslation,
                ref tempPointerToTransformData, ref tempLengthOfTransformData,
                ref _model_autoRoi, ref _model_autoCaliper,
                ref tempPointerToPointsInModelCircle,
                ref tempSizeOfPointsInModelCircle,
                ref tempPointerToDistances,
                ref tempLengthOfDistances,
                ref tempPointerToDerivates,
                ref tempLengthOfDerivates,
                ref tempPointerToCaliperFlags,
                ref tempLengthOfCaliperFlags,
                ref tempTrainedCircleCenterX, ref tempTrainedCircleCenterY, ref tempTrainedCircleRadius,
                logFuncs));

            // The native call returns raw pointers and counts, and each block copies that native
            // memory into a managed list, replacing the previous model.
            unsafe
            {
                // model transform
                double* tempPointer = (double*)tempPointerToTransformData;
                _model_transformData.Clear();
                for (int i = 0; i < tempLengthOfTransformData; i++)
                {
                    _model_transformData.Add(tempPointer[i]);
                }
                // model derivates
                float* tempPointer2 = (float*)tempPointerToDerivates;
                _model_derivates.Clear();
                for (int i = 0; i < tempLengthOfDerivates; i++)
                {
                    _model_derivates.Add(tempPointer2[i]);
                }
                // model distances
                float* tempPointer3 = (float*)tempPointerToDistances;
                _model_distances.Clear();
                for (int i = 0; i < tempLengthOfDistances; i++)
                {
                    _model_distances.Add(tempPointer3[i]);
                }
                // model points in circle
                float* tempPointer4 = (float*)tempPointerToPointsInModelCircle;
                _model_pointsInModelCircle.Clear();
                // Points are read as tempSizeOfPointsInModelCircle x,y pairs, so 10 points means
                // 20 floats.
                for (int i = 0; i < tempSizeOfPointsInModelCircle * 2; i++)
                {
                    _model_pointsInModelCircle.Add(tempPointer4[i]);
                }
                // model caliper flags
                int* tempPointer5 = (int*)tempPointerToCaliperFlags;
                _model_caliperFlags.Clear();
                for (int i = 0; i < tempLengthOfCaliperFlags; i++)
                {
                    _model_caliperFlags.Add(tempPointer5[i]);
                }
            }

            // The trained circle is stored in pixel space "@", the space in which the native tool
            // reported it.
            _model_circle = new CogCircle();
            _model_circle.SelectedSpaceName = "@";
            _model_circle.CenterX = tempTrainedCircleCenterX;
            _model_circle.CenterY = tempTrainedCircleCenterY;
            _model_circle.Radius = tempTrainedCircleRadius;

            _modelRoiRadius = _model_circleRadius;

            //update caliper data
            if (_autoCaliper)
            {
                // With automatic caliper parameters, the native tool's chosen count and its
                // lengths (given in pixels) are divided by the scaling to bring them back into ROI
                // space.
                _caliperNumber = _model_caliperNumber;
                _caliperRoi.SideXLength = _model_searchLength / trainImageScaling;
                _caliperRoi.SideYLength = _model_projectionLength / trainImageScaling;

                ConfigCaliperArrow();
            }

            //update roi
            if (_autoRoi)
            {
                // With automatic ROI relocation, the model arc is rebuilt in pixel space shifted
                // by 0.5. The returned start angle is treated as degrees and the range is
                // converted to radians.
                CogCircularArc modelTransRoi = new CogCircularArc();
                modelTransRoi.CenterX = _model_circleCenterX + 0.5;
                modelTransRoi.CenterY = _model_circleCenterY + 0.5;
                modelTransRoi.Radius = _model_circleRadius;
                modelTransRoi.AngleStart = _model_circleStartAngle;
                modelTransRoi.AngleSpan = _model_circleAngleRange * Math.PI / 180;

                CogTransform2DLinear trainImageTransform = _trainImage.GetTransform(_roi.ExpectedCircularArc.SelectedSpaceName, "@") as CogTransform2DLinear;

                // The start point is computed in pixel space, so mapping it together with the
                // centre back to ROI space gives a radius that includes the space's scaling.
                double r1 = modelTransRoi.AngleStart * Math.PI / 180;
                double cosValue = (Math.Cos(r1));
                double sinValue = (Math.Sin(r1));
                double startPointXInput = modelTransRoi.CenterX + cosValue * (modelTransRoi.Radius);
                double startPointYInput = modelTransRoi.CenterY + sinValue * (modelTransRoi.Radius);

                double inputCenterX, inputCenterY, inputStartArcX, inputStartArcY;
                trainImageTransform.MapPoint(modelTransRoi.CenterX, modelTransRoi.CenterY, out inputCenterX, out inputCenterY);
                trainImageTransform.MapPoint(startPointXInput, startPointYInput, out inputStartArcX, out inputStartArcY);

                // Only the ROI's centre and radius are updated; its start angle and span keep
                // their earlier values.
                _roi.ExpectedCircularArc.CenterX = inputCenterX;
                _roi.ExpectedCircularArc.CenterY = inputCenterY;
                _roi.ExpectedCircularArc.Radius = Math.Sqrt(Math.Pow(inputCenterX - inputStartArcX, 2) + Math.Pow(inputCenterY - inputStartArcY, 2));

                CaliperRegionFitArc(false);
            }

            // CaliperRegionFitArc just above clears the flag, so setting it last is what leaves
            // the tool marked trained. Train itself raises no change event for this step.
            _trainedFlag = true;

        }

        public void TrainComplete()
        {
            // Callers invoke this after Train to announce the new model, since Train does not
            // announce it on every path.
            OnChanged(1);
        }

        public void SetRoiSpace(string name)
        {
            // All three ROI graphics are moved together, so the arc, the caliper rectangle and the
            // arrow stay in the same coordinate space.
            _roi.ExpectedCircularArc.SelectedSpaceName = name;
            _caliperRoi.SelectedSpaceName = name;
            _caliperArrow.SelectedSpaceName = name;

            OnChanged(1);
        }


        #endregion

        #region Helper functions

        /// <summary> 通过训练好的训练浮点参数生成模板 </summary>
        private void ConfigModel()
        {

            // Log function
            BasicFunctions.LogFunctions logFuncs = new BasicFunctions.LogFunctions(LogFunction);

            // Local ELLEVEL objects
            DalreNo_Structure_ToolPtr_Advanced tempToolPtr = new DalreNo_Structure_ToolPtr_Advanced();

            // ConfigModel sends the stored model fields to the native handle. It is used after
            // copying or deserializing, when no Train has run on this handle.
            tempToolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyCircle;

            tempToolPtr.ToolHandle = _easyCircleHandle;

            // Format inputs; the copies are pinned until the native call returns, so a collection cannot move them.
            GCHandle[] pins = { GCHandle.Alloc(_model_transformData.ToArray(), GCHandleType.Pinned), GCHandle.Alloc(_model_derivates.ToArray(), GCHandleType.Pinned),
                GCHandle.Alloc(_model_distances.ToArray(), GCHandleType.Pinned), GCHandle.Alloc(_model_pointsInModelCircle.ToArray(), GCHandleType.Pinned),
                GCHandle.Alloc(_model_caliperFlags.ToArray(), GCHandleType.Pinned) };
            try
            {
            // Each pointer refers to a pinned array copy, not to the list itself. The counts are
            // taken from the lists, which match the copies in length.
            long tempTransformDataPointer = (long)pins[0].AddrOfPinnedObject();

            int tempLengthOfTransformData = _model_transformData.Count;

            long tempDerivatePointer = (long)pins[1].AddrOfPinnedObject();

            int tempLengthOfDerivates = _model_derivates.Count;

            long tempDistancesPointer = (long)pins[2].AddrOfPinnedObject();

            int tempLengthOfDistances = _model_distances.Count;

            long tempPointsPointer = (long)pins[3].AddrOfPinnedObject();

            // The list holds x,y pairs, so the native point count is half its length: 20 floats
            // give 10 points.
            int tempSizeOfPoints = _model_pointsInModelCircle.Count / 2;

            long tempCaliperFlagPointer = (long)pins[4].AddrOfPinnedObject();

            int tempLengthOfCaliperFlags = _model_caliperFlags.Count;

            // Pass model training parameters to tool
            CheckFunction(EasyCircleFunctions.DalreNo_Function_EasyCircle_SetModel(tempToolPtr,
                _model_circleCenterX, _model_circleCenterY, _model_circleRadius,
                _model_circleStartAngle, _model_circleAngleRange,
                _model_searchLength, _model_projectionLength,
                _model_caliperNumber, _model_smoothSize, _model_edgeTranslation,
                tempTransformDataPointer, tempLengthOfTransformData,
                _model_autoRoi, _model_autoCaliper,
                tempPointsPointer, tempSizeOfPoints,
                tempDistancesPointer, tempLengthOfDistances,
                tempDerivatePointer, tempLengthOfDerivates,
                tempCaliperFlagPointer, tempLengthOfCaliperFlags,
                (float)_model_circle.CenterX, (float)_model_circle.CenterY, (float)_model_circle.Radius,
                logFuncs));
            }
            finally
            {
                // The pins are freed in finally, so a throwing CheckFunction does not leave arrays
                // pinned.
                foreach (GCHandle pin in pins)
                    pin.Free();
            }

        }

        #region Mouse event process
        /// <summary>
        /// When an arc drag ends, the handler switches from watching DraggingStopped to watching
        /// the next Changed, so the caliper is refit once after the drag instead of on every
        /// intermediate move.
        /// </summary>
        private void InteractiveInputRegion_DraggingStopped(object sender, CogDraggingEventArgs e)
        {
            if (_roi != null)
            {
                _roi.ExpectedCircularArc.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                _roi.ExpectedCircularArc.Changed += new CogChangedEventHandler(InteractiveInputRegion_Changed);
            }
        }
        private void InteractiveInputRegion_Changed(object sender, CogChangedEventArgs e)
        {
            if (_roi != null)
            {
                try
                {
                    // The Changed handler is removed first, so refitting the caliper cannot
                    // re-enter this method, and the drag-stopped handler is re-armed for the next
                    // drag.
                    _roi.ExpectedCircularArc.Changed -= new CogChangedEventHandler(InteractiveInputRegion_Changed);

                    CaliperRegionFitArc(false);
                    _roi.ExpectedCircularArc.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputRegion_DraggingStopped);
                }
                catch { }
            }
            // SfNeedTrain is raised even if the refit threw, because the catch swallows the
            // exception.
            OnChanged(SfNeedTrain);
        }

        /// <summary>
        /// This uses the same two-stage pattern as the arc: after the drag stops, the next Changed
        /// event on the rectangle is handled once.
        /// </summary>
        private void InteractiveInputCaliperRegion_DraggingStopped(object sender, CogDraggingEventArgs e)
        {
            if (_caliperRoi != null)
            {
                _caliperRoi.DraggingStopped -= new CogDraggingStoppedEventHandler(InteractiveInputCaliperRegion_DraggingStopped);
                _caliperRoi.Changed += new CogChangedEventHandler(InteractiveInputCaliperRegion_Changed);
            }
        }
        private void InteractiveInputCaliperRegion_Changed(object sender, CogChangedEventArgs e)
        {
            if (_caliperRoi != null)
            {
                try
                {
                    _caliperRoi.Changed -= new CogChangedEventHandler(InteractiveInputCaliperRegion_Changed);
                    if (_roi != null)
                    {
                        // The arc follows the dragged caliper. If the rectangle moved 10 units
                        // right of the arc midpoint, the arc centre also moves 10 units right, so
                        // the midpoint lines up again.
                        double offsetX = _caliperRoi.CenterX - RoiArc.MidpointX;
                        double offsetY = _caliperRoi.CenterY - RoiArc.MidpointY;

                        RoiArc.CenterX += offsetX;
                        RoiArc.CenterY += offsetY;
                    }

                    ConfigCaliperArrow();
                    // Moving the caliper invalidates the model. The rectangle's drag handler is
                    // re-armed only after the arc has been moved.
                    _trainedFlag = false;
                    _caliperRoi.DraggingStopped += new CogDraggingStoppedEventHandler(InteractiveInputCaliperRegion_DraggingStopped);
                }
                catch { }
            }
            OnChanged(SfNeedTrain);
        }
        /// <summary>
        /// The arrow runs along the caliper's X side and starts at whichever end corner is nearer
        /// the arc centre, so it points away from the centre.
        /// </summary>
        private void ConfigCaliperArrow()
        {
            if ((_trainImage != null) && (_caliperRoi != null) && (_caliperArrow != null) && _roi != null)
            {
                double circleCenterX = _roi.ExpectedCircularArc.CenterX;
                double circleCenterY = _roi.ExpectedCircularArc.CenterY;

                double dis1 = Math.Pow(circleCenterX - _caliperRoi.CornerOriginX, 2) + Math.Pow(circleCenterY - _caliperRoi.CornerOriginY, 2);
                double dis2 = Math.Pow(circleCenterX - _caliperRoi.CornerXX, 2) + Math.Pow(circleCenterY - _caliperRoi.CornerXY, 2);
                // The distances are squared, so no root is needed. With 100 for the origin corner
                // and 400 for the X corner, the arrow goes from the origin corner to the X corner.
                if (dis1 < dis2)
                {
                    _caliperArrow.StartX = _caliperRoi.CornerOriginX;
                    _caliperArrow.StartY = _caliperRoi.CornerOriginY;
                    _caliperArrow.EndX = _caliperRoi.CornerXX;
                    _caliperArrow.EndY = _caliperRoi.CornerXY;
                }
                else
                {
                    _caliperArrow.StartX = _caliperRoi.CornerXX;
                    _caliperArrow.StartY = _caliperRoi.CornerXY;
                    _caliperArrow.EndX = _caliperRoi.CornerOriginX;
                    _caliperArrow.EndY = _caliperRoi.CornerOriginY;
                }
            }
        }
        #endregion
        /// <summary>
        /// Native calls return 0 on success. Any other status becomes an Exception whose message is
        /// the status number in decimal.
        /// </summary>
        private void CheckFunction(int i)
        {
            if (i != 0)
            {
                throw new Exception(Convert.ToString(i));
            }
        }
        private void InitializeToolPtr()
        {
            // The valid flag stays false if the native initialization throws, and it becomes true
            // only after a handle has been stored.
            _toolPtrValid = false;

            DalreNo_Structure_ToolPtr_Advanced tempToolPtr = new DalreNo_Structure_ToolPtr_Advanced();

            tempToolPtr.Type = DalreNo_Enum_ToolType_Advanced.EasyCircle;

            CheckFunction(BasicFunctions_advanced.DalreNo_Function_InitializeTool_Advanced(ref tempToolPtr));

            _easyCircleHandle = tempToolPtr.ToolHandle;

            _toolPtrValid = true;
        }
        private void SetEasyCircleToolPtr(CogImage8Grey inputImage)
        {
            try
            {
                // Log function
                BasicFunctions.LogFunctions logFuncs = new BasicFunctions.LogFunctions(LogFunction);

                // Format input image
                ICogImage8PixelMemory tempImageData = inputImage.Get8GreyPixelMemory(CogImageDataModeConstants.ReadWrite, 0, 0, inputImage.Width, inputImage.Height);

                DalreNo_Structure_Image tempInputImage = new DalreNo_Structure_Image();
                // The image's pixel buffer address, dimensions and stride are passed through. The
                // stride can exceed the width because of row padding.
                tempInputImage.Data = (long)tempImageData.Scan0;
                tempInputImage.Type = DalreNo_Enum_ImageType.Grey8;
                tempInputImage.Width = inputImage.Width;
                tempInputImage.Height = inputImage.Height;
                tempInputImage.Stride = tempImageData.Stride;

                // call function
                CheckFunction(BasicFunctions.DalreNo_Function_SetInputImage(_easyCircleHandle, tempInputImage, logFuncs));
            }
            catch (Exception)
            {
                // The catch rethrows unchanged, so callers see the original exception from the
                // pixel access or the native call.
                throw;
            }
        }
        #endregion
    }
    #endregion

}
