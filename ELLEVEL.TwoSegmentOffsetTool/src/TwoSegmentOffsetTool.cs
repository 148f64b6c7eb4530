/*
 * Custom VisionPro tool that takes an input image and two line segments, shifts each segment by
 * its own X/Y offset, and reports where the lines through the two shifted segments cross. Inputs
 * are stored by property setters, which raise change events using the single-bit flags declared
 * below. InternalRun passes every input to the Operator's Execute and stores the returned result.
 * It turns an empty result message into Accept and any other text into Error. The record methods
 * then build the run images and overlay graphics from the stored inputs and the last result, gated
 * by the record-enable enums and the Display switches.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using System;
using System.Linq;
using System.Runtime.Serialization;

using System.Drawing;//size structure
using System.ComponentModel;
using System.Drawing.Design;//ui design
using Cognex.VisionPro.Exceptions.Internal;


namespace ELLEVEL
{
    [Editor(typeof(TwoSegmentOffsetEditV2), typeof(System.Windows.Forms.Control))]
    [Serializable]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "SegmentA", "SegmentA")]
    [CogDefaultToolInputTerminal(2, "SegmentB", "SegmentB")]
    [CogDefaultToolInputTerminal(3, "OffsetX1", "OffsetX1")]
    [CogDefaultToolInputTerminal(4, "OffsetY1", "OffsetY1")]
    [CogDefaultToolInputTerminal(5, "OffsetX2", "OffsetX2")]
    [CogDefaultToolInputTerminal(6, "OffsetY2", "OffsetY2")]

    [CogDefaultToolOutputTerminal(0, "IntersectionX", "Result.IntersectionX")]
    [CogDefaultToolOutputTerminal(1, "IntersectionY", "Result.IntersectionY")]
    [CogDefaultToolOutputTerminal(2, "OffsetSegmentA", "Result.OffsetSegmentA")]
    [CogDefaultToolOutputTerminal(3, "OffsetSegmentB", "Result.OffsetSegmentB")]
    [DesignerCategory("")]

    public partial class TwoSegmentOffsetTool : CogToolBase
    {
        #region Subject to change serializtion field and programmer access setting
        //Input Terminals
        [CogSerializationOptionsAttribute(CogSerializationOptionsConstants.CloneOnly)]
        private ICogImage _InputImage;

        /// <summary>
        /// The field initializers give every constructor a non-null segment to start from; the
        /// parameterless constructor then replaces both with configured segments, and the copy
        /// constructor overwrites them with copies or null.
        /// </summary>
        private CogLineSegment _segmentA = new CogLineSegment();
        private CogLineSegment _segmentB = new CogLineSegment();

        /// <summary>
        /// Translations added to both endpoints of segment A (X1, Y1) and segment B (X2, Y2), in
        /// the input image's selected space, before the lines are intersected.
        /// </summary>
        private double _offsetX1;
        private double _offsetY1;
        private double _offsetX2;
        private double _offsetY2;

        //Public Property Display Settings

        private bool _displayCenter = true;
        /// <summary>
        /// Display switches only decide which graphics InternalCreateLastRunRecord adds; they never
        /// influence the computed intersection or the offset segments.
        /// </summary>
        private bool _displayOffsetSegmentA = true;
        private bool _displayOffsetSegmentB = true;
        private bool _displaySourceSegmentA = false;
        private bool _displaySourceSegmentB = false;
        private bool _displaySourceLineA = false;
        private bool _displaySourceLineB = false;

        //Outout Terminals
        private TwoSegmentOffset_Results _result = new TwoSegmentOffset_Results();
        /// <summary>
        /// Algorithm object whose Execute produces each run's result; the copy constructor clones
        /// it, so a cloned tool gets its own operator.
        /// </summary>
        private TwoSegmentOffset_Process _operator = new TwoSegmentOffset_Process();
        #endregion

        #region Subject to change serializtion field bit masks for cogserialization / ChangedEvent signalling.
        //Input Terminals
        public const long SfInputImage = 1L << 5; //32
        /// <summary>
        /// Each flag is a distinct single bit, so several can be OR-ed into one OnChanged call;
        /// SfSemgnetB is the flag the SegmentB setter raises.
        /// </summary>
        public const long SfSegmentA  = 1L << 6;//64
        public const long SfSemgnetB  = 1L << 7;//128
        public const long SfOffsetX1  = 1L << 8;//256
        public const long SfOffsetY1 = 1L << 9;//512
        public const long SfOffsetX2 = 1L << 10;//1024
        public const long SfOffsetY2 = 1L << 11;//2048

        //output terminals
        public const long SfResult    = 1L << 12;//4096
        /// <summary>
        /// SfResult and SfOperator are raised only when the Result or Operator setter actually
        /// stores a new object.
        /// </summary>
        public const long SfOperator  = 1L << 13;//8192

        //Run mode tools(subject to change)
        public const long SfCurrentRunRecordEnable = 1L << 14;//16384
        /// <summary>
        /// Raised by the LastRunRecordEnable and CurrentRunRecordEnable setters respectively.
        /// </summary>
        public const long SfLastRunRecordEnable = 1L << 15;//32768

        // Increment above here
        protected new const long SfNextSf = 1L << 16;//65536

        #endregion

        #region Subject to change special subrecord enum serialized and setter
        /// <summary>
        /// Exposes the integer LastRunRecordEnable_ as a flag enum; the setter has no equality
        /// check, so every assignment raises SfLastRunRecordEnable, even with an unchanged value.
        /// </summary>
        public TwoSegmentOffset_LastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (TwoSegmentOffset_LastRunRecordConstants)(LastRunRecordEnable_);
            }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        /// <summary>
        /// Same pattern as LastRunRecordEnable, backed by CurrentRecordEnable_.
        /// InternalCreateCurrentRecord reads this property to decide whether the input image is
        /// recorded.
        /// </summary>
        public TwoSegmentOffset_CurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (TwoSegmentOffset_CurrentRunRecordConstants)(CurrentRecordEnable_);
            }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }
        #endregion

        #region Subject to change subrecord and interface property.
        //Input Terminals
        public ICogImage InputImage
        {
            get
            {
                return _InputImage;
            }
            // Stores the value when no image is held or when the new value is not Equal to the
            // current one. Assigning the same image again raises nothing, while assigning null
            // over an image stores it and raises the event.
            set
            {
                //if value was actually changed, store it, and send event OnChanged
                if ((_InputImage == null) || (!_InputImage.Equals(value)))
                {
                    _InputImage = value;
                    // The constant 1L is OR-ed with SfInputImage, so one event carries both bits.
                    OnChanged(SfInputImage | 1L);
                }
            }
        }

        public CogLineSegment SegmentA
        {
            get
            {
                return _segmentA;
            }
            // Same guard as InputImage. The setter stores the caller's own object rather than a
            // copy, so later edits to that segment change the tool's input without raising
            // SfSegmentA.
            set
            {
                //if value was actually changed, store it, and send event OnChanged
                if ((_segmentA == null) || (!_segmentA.Equals(value)))
                {
                    _segmentA = value;
                    OnChanged(SfSegmentA);
                }
            }
        }

        public CogLineSegment SegmentB
        {
            get
            {
                return _segmentB;
            }
            // Same rule as SegmentA: the caller's object is stored as is, and the SfSemgnetB flag
            // is raised.
            set
            {
                //if value was actually changed, store it, and send event OnChanged
                if ((_segmentB == null) || (!_segmentB.Equals(value)))
                {
                    _segmentB = value;
                    OnChanged(SfSemgnetB);
                }
            }
        }

        public double OffsetX1
        {
            get
            {
                return _offsetX1;
            }
            // None of the offset setters checks for equality, so each assignment raises its flag
            // even when the value is the same.
            set
            {
                _offsetX1 = value;
                OnChanged(SfOffsetX1);
            }
        }

        public double OffsetY1
        {
            get
            {
                return _offsetY1;
            }
            set
            {
                _offsetY1 = value;
                OnChanged(SfOffsetY1);
            }
        }

        public double OffsetX2
        {
            get
            {
                return _offsetX2;
            }
            set
            {
                _offsetX2 = value;
                OnChanged(SfOffsetX2);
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
                _offsetY2 = value;
                OnChanged(SfOffsetY2);
            }
        }

        //interactive terminals
        public bool DisplayIntersection
        {
            get
            {
                return _displayCenter;
            }
            // Every Display switch raises the same constant 2L, so a listener learns that a
            // display switch changed but not which one.
            set
            {
                _displayCenter = value;
                OnChanged(2L);
            }
        }

        public bool DisplayOffsetSegmentA
        {
            get
            {
                return _displayOffsetSegmentA;
            }
            set
            {
                _displayOffsetSegmentA = value;
                OnChanged(2L);
            }
        }

        public bool DisplayOffsetSegmentB
        {
            get
            {
                return _displayOffsetSegmentB;
            }
            set
            {
                _displayOffsetSegmentB = value;
                OnChanged(2L);
            }
        }

        public bool DisplaySourceSegmentA
        {
            get
            {
                return _displaySourceSegmentA;
            }
            set
            {
                _displaySourceSegmentA = value;
                OnChanged(2L);
            }
        }

        public bool DisplaySourceSegmentB
        {
            get
            {
                return _displaySourceSegmentB;
            }
            set
            {
                _displaySourceSegmentB = value;
                OnChanged(2L);
            }
        }

        public bool DisplaySourceLineA
        {
            get
            {
                return _displaySourceLineA;
            }
            set
            {
                _displaySourceLineA = value;
                OnChanged(2L);
            }
        }

        public bool DisplaySourceLineB
        {
            get
            {
                return _displaySourceLineB;
            }
            set
            {
                _displaySourceLineB = value;
                OnChanged(2L);
            }
        }

        //output terminals
        public TwoSegmentOffset_Results Result
     {
         get
         {
             return _result;
         }
         // InternalRun assigns the object returned by Execute here on every run that does not
         // throw; the event is skipped only when Equals reports the current result.
         set
         {
             //if value was actually changed, store it, and send event OnChanged
             if ((_result == null) || (!_result.Equals(value)))
             {
                 _result = value;
                 OnChanged(SfResult);
             }
         }
     }

      public TwoSegmentOffset_Process Operator
      {
          get
          {
              return _operator;
          }
          // Replacing the operator changes which Execute the next InternalRun calls; the old
          // operator keeps no link to the tool.
          set
          {
              //if value was actually changed, store it, and send event OnChanged
              if ((_operator == null) || (!_operator.Equals(value)))
              {
                  _operator = value;
                  OnChanged(SfOperator);
              }
          }
      }
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the default record-enable values, two diagonal segments from (0,0) to (1,1), and
        /// zero offsets. Both segments are interactive with all degrees of freedom enabled, so they
        /// can be dragged in a display.
        /// </summary>
        public TwoSegmentOffsetTool()
        {
            //set the run subrecord enable default value
            CurrentRecordEnable_ = 1;
            LastRunRecordEnable_ = 7;

            _segmentA = new CogLineSegment();
            // The two segments start in different named spaces. Execute maps each one into the
            // image's selected space with its own transform, so the segments never need to share a
            // space.
            _segmentA.SelectedSpaceName = "@";
            _segmentA.StartX = _segmentA.StartY = 0;
            _segmentA.EndX = _segmentA.EndY = 1;
            _segmentA.Interactive = true;
            _segmentA.GraphicDOFEnable = CogLineSegmentDOFConstants.All;

            _segmentB = new CogLineSegment();
            _segmentB.SelectedSpaceName = "#";
            _segmentB.StartX = _segmentB.StartY = 0;
            _segmentB.EndX = _segmentB.EndY = 1;
            _segmentB.Interactive = true;
            _segmentB.GraphicDOFEnable = CogLineSegmentDOFConstants.All;

            _offsetX1 = _offsetY1 = 0;
            _offsetX2 = _offsetY2 = 0;
          
        }

        /// <summary>
        /// Deserialization constructor. Its body assigns nothing, so any value set here comes from
        /// the field initializers or the base constructor.
        /// </summary>
        private TwoSegmentOffsetTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Copy constructor used by Clone: the input image is shared, the segments are copied,
        /// offsets and display switches are taken over, result and operator are cloned.
        /// </summary>
        public TwoSegmentOffsetTool(TwoSegmentOffsetTool other)
            : base(other)
        {
            _InputImage = other._InputImage;
            // A null segment in the source stays null; otherwise the clone gets an independent
            // copy, so moving one tool's segment leaves the other tool untouched.
            _segmentA = other._segmentA?.Copy(CogCopyShapeConstants.All);
            _segmentB = other._segmentB?.Copy(CogCopyShapeConstants.All);
            _offsetX1 = other._offsetX1;
            _offsetY1 = other._offsetY1;
            _offsetX2 = other._offsetX2;
            _offsetY2 = other._offsetY2;
            _displayCenter = other._displayCenter;
            _displayOffsetSegmentA = other._displayOffsetSegmentA;
            _displayOffsetSegmentB = other._displayOffsetSegmentB;
            _displaySourceSegmentA = other._displaySourceSegmentA;
            _displaySourceSegmentB = other._displaySourceSegmentB;
            _displaySourceLineA = other._displaySourceLineA;
            _displaySourceLineB = other._displaySourceLineB;
            _result = (TwoSegmentOffset_Results)other._result?.Clone();
            _operator = (TwoSegmentOffset_Process)other._operator?.Clone();
        }

      
        #endregion

        /// <summary>
        /// Every clone is made through the copy constructor above.
        /// </summary>
        protected override object Clone()
        {
            return new TwoSegmentOffsetTool(this);
        }

        //create current run record, and subrecords 
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Tests the CurrentRunRecordEnable property rather than the mycurrentRecordEnable
            // argument. When the InputImage bit is set, the image is added under the key
            // InputImage and declared as CogImage8Grey, whatever the actual image type is.
            if ((CurrentRunRecordEnable & TwoSegmentOffset_CurrentRunRecordConstants.InputImage) != TwoSegmentOffset_CurrentRunRecordConstants.None)
            {
                CogRecord imageRecord = new CogRecord("InputImage", typeof(CogImage8Grey), CogRecordUsageConstants.VisualizationOnly, false, _InputImage, "InputImage");
                newRecord.SubRecords.Add(imageRecord);
            }
        }

        //create the last run record and subrecords
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            //1. if tool run, input image shows as background, the show the tool result graphic as foregroud.
            if ((LastRunRecordEnable & TwoSegmentOffset_LastRunRecordConstants.OutputImages) != TwoSegmentOffset_LastRunRecordConstants.None)
            {
                // The input image is this record's content, so the graphics added below as its
                // subrecords are drawn over it.
                CogRecord compositeResultRecord = new CogRecord("LastRunRecord", typeof(CogCompositeShape), CogRecordUsageConstants.Result | CogRecordUsageConstants.VisualizationOnly, false, _InputImage, "IRAmpZoom");
                newRecord.SubRecords.Add(compositeResultRecord);

                //2. add interactive graphic
                if (_displayCenter == true)
                {
                    // Positioned from the stored result. After a run that ends with a message,
                    // Execute has returned a fresh result whose intersection is still 0, so the
                    // marker sits at (0,0). A rotation of pi/4 turns the marker by 45 degrees.
                    CogPointMarker center = new CogPointMarker();
                    center.GraphicType = CogPointMarkerGraphicTypeConstants.Pixel;
                    center.LineWidthInScreenPixels = 5;
                    center.Color = CogColorConstants.Yellow;
                    center.Rotation = Math.PI / 4.0;
                    center.X = _result.IntersectionX;
                    center.Y = _result.IntersectionY;
                    center.Interactive = false;

                    compositeResultRecord.SubRecords.Add(new CogRecord("Center", typeof(CogPointMarker), CogRecordUsageConstants.Result | CogRecordUsageConstants.VisualizationOnly, false, center, "EdgeletPair"));
                }

                // The color is set on the segment object held by Result, not on a copy, so
                // building this record turns the stored result segment green.
                if (_displayOffsetSegmentA == true && Result.OffsetSegmentA != null)
                {
                    Result.OffsetSegmentA.Color = CogColorConstants.Green;
                    compositeResultRecord.SubRecords.Add(new CogRecord("OffsetSegmentA", typeof(CogLineSegment), CogRecordUsageConstants.Result, true, Result.OffsetSegmentA, "OffsetSegmentA"));
                }
                if (_displayOffsetSegmentB == true && Result.OffsetSegmentB != null)
                {
                    Result.OffsetSegmentB.Color = CogColorConstants.Green;
                    compositeResultRecord.SubRecords.Add(new CogRecord("OffsetSegmentB", typeof(CogLineSegment), CogRecordUsageConstants.Result, true, Result.OffsetSegmentB, "OffsetSegmentB"));
                }

                // The source graphics are made from a copy of the segment or from a line derived
                // from it, with interactivity switched off. Because of this, the configured input
                // segments keep their own color, width and draggability.
                if (_segmentA != null)
                {
                    if (_displaySourceSegmentA == true)
                    {
                        CogLineSegment myls = _segmentA.Copy(CogCopyShapeConstants.All);
                        myls.Color = CogColorConstants.Blue;
                        myls.LineWidthInScreenPixels = 3;
                        myls.Interactive = false;

                        compositeResultRecord.SubRecords.Add(new CogRecord("SourceSegmentA", typeof(CogLineSegment), CogRecordUsageConstants.Result, true, myls, "OffsetSegmentA"));
                    }

                    if (_displaySourceLineA == true)
                    {
                        // CreateLine gives the unbounded line through the source segment, before
                        // any offset is applied, in the segment's own space.
                        CogLine line=_segmentA.CreateLine();
                        line.Color=CogColorConstants.Blue;
                        line.Interactive=false;
                        compositeResultRecord.SubRecords.Add(new CogRecord("SourceLineA", typeof(CogLine), CogRecordUsageConstants.Result, true, line, "OffsetSegmentA"));
                    }
                }
                if (_segmentB != null)
                {
                    if (_displaySourceSegmentB == true)
                    {
                        CogLineSegment myls = _segmentB.Copy(CogCopyShapeConstants.All);
                        myls.Color = CogColorConstants.Blue;
                        myls.LineWidthInScreenPixels = 3;
                        myls.Interactive = false;
                        compositeResultRecord.SubRecords.Add(new CogRecord("SourceSegmentB", typeof(CogLineSegment), CogRecordUsageConstants.Result, true, myls, "OffsetSegmentA"));
                    }

                    if (_displaySourceLineB == true)
                    {
                        CogLine line = _segmentB.CreateLine();
                        line.Color = CogColorConstants.Blue;
                        line.Interactive = false;
                        compositeResultRecord.SubRecords.Add(new CogRecord("SourceLineB", typeof(CogLine), CogRecordUsageConstants.Result, true, line, "OffsetSegmentB"));
                    }
                }
            }
        }

        //run 
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // A missing image stops the run with an exception before the operator is called,
            // because Execute needs the image to map the segments into its space.
            if (_InputImage == null)
            {
                throw new CogOperatorNoInputImageException();
            }

            // Execute operator
            Result = _operator.Execute(_InputImage, _segmentA, _segmentB, _offsetX1,_offsetY1,_offsetX2,_offsetY2);

            // Raised after Result is stored, so display listeners read the new result. If Execute
            // throws, neither the assignment nor this call runs, and the previous result remains.
            OnChanged(2L);
             message = Result.Message;

            // An empty message is the only success case. For example, segments whose shifted lines
            // do not cross give the text "Segment A and Segment B are Parallels", and the run
            // returns Error.
            if (Result.Message == "")
                return CogToolResultConstants.Accept;
            return CogToolResultConstants.Error;
        }
    }
}
