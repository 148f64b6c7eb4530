/*
 * Computes where two user-placed lines cross after each is shifted by its own X/Y offset, as a
 * VisionPro tool with image, line and offset inputs and intersection and offset-line outputs.
 * Property setters store the inputs and raise OnChanged with a matching flag. InternalRun hands
 * the stored image, both lines and the four offsets to the TwoLineOffset_Process held in
 * _operator, and stores the returned TwoLineOffset_Results through the Result setter. The record
 * builders read that stored result and the display switches, so the last-run graphics always
 * reflect the most recent run. Clone goes through the copy constructor, which deep-copies the
 * lines and clones the result and operator.
 */
using System;
using System.Runtime.Serialization;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using System.Drawing.Design;
using System.ComponentModel;



namespace ELLEVEL
{
    [Serializable]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "LineA", "LineA")]
    [CogDefaultToolInputTerminal(2, "LineB", "LineB")]
    [CogDefaultToolInputTerminal(3, "OffsetX1", "OffsetX1")]
    [CogDefaultToolInputTerminal(4, "OffsetY1", "OffsetY1")]
    [CogDefaultToolInputTerminal(5, "OffsetX2", "OffsetX2")]
    [CogDefaultToolInputTerminal(6, "OffsetY2", "OffsetY2")]

    [CogDefaultToolOutputTerminal(0, "IntersectionX", "Result.IntersctionX")]
    [CogDefaultToolOutputTerminal(1, "IntersectionY", "Result.IntersectionY")]
    [CogDefaultToolOutputTerminal(2, "OffsetLineA", "Result.OffsetLineA")]
    [CogDefaultToolOutputTerminal(3, "OffsetLineB", "Result.OffsetLineB")]

    [Editor(typeof(TwoLineOffsetEditV2), typeof(System.Windows.Forms.Control))]
    [System.ComponentModel.DesignerCategory("")]
    public partial class TwoLineOffsetTool : CogToolBase
    {
        /// <summary>
        /// Each Sf constant is a distinct power of two, so flags can be ORed into one OnChanged
        /// call and tested apart. The matching property setter passes its own flag.
        /// </summary>
        public const long SfInputImage = 32; // sf for InputImage
        public const long SfTopLine = 64; // sf for TopLine
        public const long SfRightLine = 128; // sf for RightLine
        public const long SfOffsetX = 256; // sf for OffsetX
        public const long SfOffsetY = 512; // sf for OffsetY

        /// <summary>
        /// SfResult and SfOperator are raised by the Result and Operator setters. The two
        /// record-enable flags are raised by the CurrentRunRecordEnable and LastRunRecordEnable
        /// setters.
        /// </summary>
        public const long SfResult = 1024; // sf for Result
        public const long SfOperator = 2048; // sf for Operator
        public const long SfCurrentRunRecordEnable = 4096; // sf for CurrentRunRecordEnable
        public const long SfLastRunRecordEnable = 8192; // sf for LastRunRecordEnable
        /// <summary>
        /// 16384 is twice 8192, the highest flag above it, so new flags can start here without
        /// sharing a bit.
        /// </summary>
        protected const long SfNextSf = 16384; // next sf
        //--------------Private data members-------------------//
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage;

        /// <summary>
        /// Each source line keeps its own SelectedSpaceName. Execute maps it into the image's
        /// selected space before applying any offset.
        /// </summary>
        private CogLine _lineA = new CogLine();
        private CogLine _lineB = new CogLine();
        /// <summary>
        /// _offsetX1 and _offsetY shift line A, and _offsetX2 and _offsetY2 shift line B. _offsetY
        /// is the backing field of OffsetY1. They are added after mapping, so they are in units of
        /// the image's selected space.
        /// </summary>
        private double _offsetX1 = 0;
        private double _offsetY = 0;
        private double _offsetX2 = 0;
        private double _offsetY2 = 0;

        /// <summary>
        /// These switches are read only by InternalCreateLastRunRecord, where each one decides
        /// whether a graphic is added under the image record. The source lines start hidden.
        /// </summary>
        private bool _displayCenter = true;
        private bool _displayOffsetLineA = true;
        private bool _displayOffsettLineB = true;
        private bool _displaySourceLineA = false;
        private bool _displaySourceLineB = false;



        /// <summary>
        /// _result is replaced by a new object on every run. _operator does the computation and is
        /// reused across runs.
        /// </summary>
        private TwoLineOffset_Results _result = new TwoLineOffset_Results();
        private TwoLineOffset_Process _operator = new TwoLineOffset_Process();

        #region Constructor
        //--------------Public Constructors--------------------//
        /// <summary> Default constructor for TwoLineOffset tool. </summary>
        public TwoLineOffsetTool()
        {
  
            // InternalCreateCurrentRecord tests this value against
            // TwoLineOffset_CurrentRunRecordConstants.InputImage through the
            // CurrentRunRecordEnable property.
            this.CurrentRecordEnable_ = 7; // CurrentRecord default is 7(111b)
            // OutputImages is the only bit InternalCreateLastRunRecord checks, so the image and
            // its graphics appear in the last-run record by default.
            this.LastRunRecordEnable_ = (int)(TwoLineOffset_LastRunRecordConstants.OutputImages); // For last run record

            // Both lines get the same start state: a point at (0,0), a rotation of 1 radian, and
            // all degrees of freedom enabled, so a user can drag and rotate them in a display.
            _lineA = new CogLine();
            _lineA.SelectedSpaceName = CogEllipseRingSelectedSpaceConstants.PixelAlignedRaw;
            _lineA.SetXYRotation(0, 0, 1);
            _lineA.Interactive = true;
            _lineA.GraphicDOFEnable = CogLineDOFConstants.All;

            _lineB = new CogLine();
            _lineB.SelectedSpaceName = CogEllipseRingSelectedSpaceConstants.PixelAlignedRaw;
            _lineB.SetXYRotation(0, 0, 1);
            _lineB.Interactive = true;
            _lineB.GraphicDOFEnable = CogLineDOFConstants.All;


            // Matches the field initializers, so a new tool applies no shift to either line.
            _offsetX1 = _offsetY = _offsetX2 = _offsetY2 =  0;
 
        }
        #endregion

        #region Serialization 
        //----------------------------Serialization--------------------------
        //** Default serialization does not save field which is added.
        //** So you have to serialize changes manually 
      
        /// <summary> Required implementation for Serialize </summary>
        private TwoLineOffsetTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Copy constructor used by Clone: the input image is shared, the lines are copied,
        /// offsets and display switches are taken over, result and operator are cloned.
        /// </summary>
        public TwoLineOffsetTool(TwoLineOffsetTool other)
            : base(other)
        {
            _InputImage = other._InputImage;
            // A null line, result or operator in the source stays null in the copy instead of
            // throwing on Copy or Clone.
            _lineA = other._lineA == null ? null : (CogLine)other._lineA.Copy(CogCopyShapeConstants.All);
            _lineB = other._lineB == null ? null : (CogLine)other._lineB.Copy(CogCopyShapeConstants.All);
            _offsetX1 = other._offsetX1;
            _offsetY = other._offsetY;
            _offsetX2 = other._offsetX2;
            _offsetY2 = other._offsetY2;
            _displayCenter = other._displayCenter;
            _displayOffsetLineA = other._displayOffsetLineA;
            _displayOffsettLineB = other._displayOffsettLineB;
            _displaySourceLineA = other._displaySourceLineA;
            _displaySourceLineB = other._displaySourceLineB;
            // The result's copy constructor copies its offset lines too, so recoloring graphics in
            // one tool's record does not touch the other tool.
            _result = other._result == null ? null : (TwoLineOffset_Results)other._result.Clone();
            _operator = other._operator == null ? null : (TwoLineOffset_Process)other._operator.Clone();
        }

        /// <summary>
        /// Required implementation for Clone()
        /// attention: base.Clone() is not used, because it needs copy all other class included user class
        /// </summary>
        /// <returns></returns>
        /// Initializing with copy construtor contributs serialization

        protected override object Clone()
        {

            return new TwoLineOffsetTool(this);
        }
    
        #endregion


        #region Public properties
        //--------------------Public properties-------------------//
        /// <summary> Additional out put as record (into ToolBlock) </summary>
        public TwoLineOffset_LastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                // The stored int is cast straight to the enum, so bit combinations that no single
                // enum member names survive a get/set round trip.
                return (TwoLineOffset_LastRunRecordConstants)(this.LastRunRecordEnable_);
            }
            set
            {
                this.LastRunRecordEnable_ = (int)value;
                OnChanged(TwoLineOffsetTool.SfLastRunRecordEnable);
            }
        }


        /// <summary>  Additional out put as record (into ToolBlock) </summary>
        public TwoLineOffset_CurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (TwoLineOffset_CurrentRunRecordConstants)(this.CurrentRecordEnable_);
            }
            set
            {
                this.CurrentRecordEnable_ = (int)value;
                OnChanged(TwoLineOffsetTool.SfCurrentRunRecordEnable);
            }
        }



        /// <summary> Input Image </summary>
        public ICogImage InputImage
        {
            get { return _InputImage; }
            set
            {

                // A change is raised only when Equals reports a different image. While the stored
                // image is null, any assignment raises one, including assigning null.
                if (_InputImage == null || !_InputImage.Equals(value))
                {
                    _InputImage = value;
                    // ORing SfInputImage (32) with 1 gives 33, so this one notification carries
                    // both bits.
                    OnChanged(TwoLineOffsetTool.SfInputImage | 1);
                }
            }
        }

        /// <summary> TopLine </summary>
        public CogLine LineA
        {
            get
            {
                return _lineA;
            }
            set
            {

                // The caller's instance is stored, not a copy. Later edits to that object move the
                // tool's input line as well.
                if (_lineA == null || !_lineA.Equals(value))
                {
                    _lineA = value;
                    OnChanged(TwoLineOffsetTool.SfTopLine);
                }
            }
        }

        /// <summary> RightLine </summary>
        public CogLine LineB
        {
            get
            {
                return _lineB;
            }
            set
            {

                if (_lineB == null || !_lineB.Equals(value))
                {
                    _lineB = value;
                    OnChanged(TwoLineOffsetTool.SfRightLine);
                }
            }
        }

        /// <summary>
        /// Every assignment notifies with SfOffsetX, even when the value is unchanged.
        /// </summary>
        public double OffsetX1
        {
            get
            {
                return _offsetX1;
            }
            set
            {
                _offsetX1 = value;
                OnChanged(TwoLineOffsetTool.SfOffsetX);
            }
        }

        public double OffsetY1
        {
            get
            {
                return _offsetY;
            }
            set
            {
                _offsetY = value;
                OnChanged(TwoLineOffsetTool.SfOffsetY);
            }
        }

        /// <summary>
        /// Stores the value without calling OnChanged. Execute reads it at the next run.
        /// </summary>
        public double OffsetX2
        {
            get
            {
                return _offsetX2;
            }
            set
            {
                this._offsetX2 = value;
            }
        }

        public double OffsetY2
        {
            get
            {
                return _offsetY2;
            }
            set
            {
                this._offsetY2 = value;
            }
        }





        /// <summary> Display or not the intersection point </summary>
        public bool DisplayIntersection
        {
            get
            {
                return (_displayCenter);
            }
            set
            {
                _displayCenter = value;
                // Notifies on every assignment, without comparing to the old value. The display
                // switches take effect when the last-run record is next built.
                OnChanged(2L);
            }
        }

        /// <summary> Display or not the offset line A </summary>
        public bool DisplayOffsetLineA
        {
            get
            {
                return (_displayOffsetLineA);
            }
            set
            {
                _displayOffsetLineA = value;
                OnChanged(2L);
            }
        }

        /// <summary> Display or not the offset line B </summary>
        public bool DisplayOffsetLineB
        {
            get
            {
                return (_displayOffsettLineB);
            }
            set
            {
                _displayOffsettLineB = value;
                OnChanged(2L);
            }
        }


        /// <summary> Display or not the source line A </summary>
        public bool DisplaySourceLineA
        {
            get
            {
                return (_displaySourceLineA);
            }
            set
            {
                _displaySourceLineA = value;
                OnChanged(2L);
            }
        }

        /// <summary> Display or not the source line B </summary>
        public bool DisplaySourceLineB
        {
            get
            {
                return (_displaySourceLineB);
            }
            set
            {
                _displaySourceLineB = value;
                OnChanged(2L);
            }
        }




        /// <summary> Result </summary>
        public TwoLineOffset_Results Result
        {
            get
            {
                return _result;
            }
            set
            {

                // InternalRun assigns a new result object after each run through this setter,
                // which is how SfResult is raised when a run finishes.
                if (_result == null || !_result.Equals(value))
                {
                    _result = value;
                    OnChanged(TwoLineOffsetTool.SfResult);
                }
            }
        }
        /// <summary> Operator </summary>
        public TwoLineOffset_Process Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                // Replacing the operator changes which TwoLineOffset_Process instance the next
                // InternalRun calls.
                if (_operator == null || !_operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(TwoLineOffsetTool.SfOperator);
                }
            }
        }
        #endregion

     
        /// <summary> Make result record for CurrentRecord of the tool </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // The enum is ANDed with the InputImage constant and tested against zero, so any other
            // bits set in the value are ignored here.
            if((this.CurrentRunRecordEnable & TwoLineOffset_CurrentRunRecordConstants.InputImage ) > 0)
            {
                CogRecord recordSubject = new CogRecord(Strings.RECORD_INPUT_IMAGE, typeof(ICogImage), CogRecordUsageConstants.Input, false, this._InputImage, Strings.RECORD_INPUT_IMAGE_ANNOTATION);
                newRecord.SubRecords.Add(recordSubject);
            }
  
        }


        /// <summary> Make result record for LastRecord of the tool </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            //** Record for subject
            if((this.LastRunRecordEnable & TwoLineOffset_LastRunRecordConstants.OutputImages ) > 0 )
            {
                // The graphics below are added as sub-records of this image record, not of
                // newRecord, so a display shows them over the input image.
                CogRecord recordSubject = new CogRecord(Strings.RECORD_INPUT_IMAGE, typeof(ICogImage), CogRecordUsageConstants.Result, false, this._InputImage, Strings.RECORD_INPUT_IMAGE_ANNOTATION);
                newRecord.SubRecords.Add(recordSubject);

                if(this._displayCenter)
                {

                    // 45 * (π/180) is about 0.785 rad, which turns the crosshair marker 45
                    // degrees. Its position comes from the last result. After a run that stopped
                    // before finding an intersection, those coordinates are still 0, so the marker
                    // sits at (0,0).
                    CogPointMarker cp = new CogPointMarker();
                    cp.GraphicType = CogPointMarkerGraphicTypeConstants.Crosshair;
                    cp.LineWidthInScreenPixels = 5;
                    cp.Color = CogColorConstants.Yellow;
                    cp.Rotation = 45 * (Math.PI / 180);
                    cp.X = this._result.IntersctionX;
                    cp.Y = this._result.IntersectionY;
                    cp.Interactive = false;
                    recordSubject.SubRecords.Add(new CogRecord(Strings.RECORD_INTERSECTION, cp.GetType(), CogRecordUsageConstants.Result, false, cp, Strings.RECORD_INTERSECTION));



                }

                if (this._displayOffsetLineA)
                {
                    if(Result.OffsetLineA != null )
                    {
                        // The color is set on the line held by Result itself, not on a copy. The
                        // null check covers runs that ended before the offset lines were filled
                        // in.
                        Result.OffsetLineA.Color = CogColorConstants.Green;
                        recordSubject.SubRecords.Add(new CogRecord(Strings.RECORD_OFFSET_LINE, Result.OffsetLineA.GetType(), CogRecordUsageConstants.Diagram, true, Result.OffsetLineA, Strings.RECORD_OFFSET_LINE));
                    }


                }

                if (this._displayOffsettLineB)
                {
                    if (Result.OffsetLineB != null)
                    {
                        Result.OffsetLineB.Color = CogColorConstants.Green;
                        // "B" is appended to the record key so the two offset-line records get
                        // different names. The annotation string is the same for both.
                        recordSubject.SubRecords.Add(new CogRecord(Strings.RECORD_OFFSET_LINE + "B", Result.OffsetLineB.GetType(), CogRecordUsageConstants.Diagram, true , Result.OffsetLineB, Strings.RECORD_OFFSET_LINE));
                    }

                }

                if(this._displaySourceLineA)
                {
                    if(this._lineA != null)
                    {
                        // The line is copied before being recolored and made non-interactive, so
                        // the tool's own input line keeps its settings and stays editable.
                        CogLine copyLineA = (CogLine)_lineA.Copy(CogCopyShapeConstants.All);
                        copyLineA.Color = CogColorConstants.Blue;
                        copyLineA.Interactive = false;

                        recordSubject.SubRecords.Add(new CogRecord(Strings.RECORD_SOURCE_LINE_A, copyLineA.GetType(), CogRecordUsageConstants.Diagram, true, copyLineA, Strings.RECORD_SOURCE_LINE_A));
                    }
                }

                if(this._displaySourceLineB)
                {
                    if(this._lineB != null)
                    {
                        CogLine copyLineB = (CogLine)_lineB.Copy(CogCopyShapeConstants.All);
                        copyLineB.Color = CogColorConstants.Blue;
                        copyLineB.Interactive = false;

                        recordSubject.SubRecords.Add(new CogRecord(Strings.RECORD_SOURCE_LINE_B, copyLineB.GetType(), CogRecordUsageConstants.Diagram, true, copyLineB, Strings.RECORD_SOURCE_LINE_B));
                    }

                }
                



            }


        }

        /// <summary> Run TwoLineOffsetTool  </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // check input 
            if (_InputImage == null)
            {
                // A missing image ends the run with an exception rather than an Error result.
                throw new CogOperatorNoInputImageException();
            }

            // The arguments are line A's offset (X1, Y1) and then line B's (X2, Y2). Assigning
            // through Result raises SfResult.
            this.Result = this._operator.Execute(_InputImage, _lineA, _lineB, _offsetX1, _offsetY, _offsetX2, _offsetY2);
    
            OnChanged(2L);


            message = Result.Message;

            // Execute sets Message to "" at the start and overwrites it only on failure. An empty
            // message therefore means Accept, and any text means Error. Exceptions thrown by
            // Execute propagate out of this method.
            if (Result.Message == "")
                return CogToolResultConstants.Accept;
            else
                return CogToolResultConstants.Error;



        }
    }
}
