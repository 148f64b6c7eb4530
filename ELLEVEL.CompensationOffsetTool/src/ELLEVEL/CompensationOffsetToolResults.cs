/*
 * Implements a VisionPro tool that, when licensed, takes an input image and a list of point
 * markers and produces display graphics for them: the markers themselves, a rotated text label at
 * each marker, and line segments joining consecutive markers. CompensationOffsetTool holds the
 * inputs, and its InternalRun hands InputImage and ModelPoints to its CompensationOffset operator.
 * Execute rebuilds the operator's three graphics collections and returns a
 * CompensationOffsetToolResults carrying the image and a message; an empty message means Accept
 * and any other means Error. InternalCreateLastRunRecord then reads the operator's collections,
 * plus the tool's area rectangles and labels, to build the record shown after a run, so it depends
 * on Execute having filled them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using CompensationOffsets;

namespace ELLEVEL
{
    /// <summary>
    /// Result of one Execute call: the image passed through and a status message, where an empty
    /// string marks success and any other text is the error the tool reports.
    /// </summary>
    [Serializable()]
    public class CompensationOffsetToolResults : CogSerializableObjectBase, ICloneable
    {
        #region Properties

        private ICogImage _outputimage;
        public ICogImage OutputImage
        {
            get { return _outputimage;}
            set { _outputimage = value;}
        }
        
        private string _msg;
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }
        
        #endregion

        #region Constructors

        /// <summary>
        /// Leaves both fields null; Execute starts from this state and, when the license check
        /// fails, returns it with only Message set.
        /// </summary>
        public CompensationOffsetToolResults() : base()
        {
        }
        
        // Copy constructor. Useful for implementing Clone()
        public CompensationOffsetToolResults(CompensationOffsetToolResults other)
        {
            // Both fields are copied as references, so the copy and the source refer to the same
            // image object.
            _outputimage = other._outputimage;
            _msg = other._msg;
        }
        
        public CompensationOffsetToolResults(ICogImage image, string message)
        {
            _outputimage = image;
            _msg = message;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Deserialization constructor; it only forwards info and context to the base class and
        /// sets neither field itself.
        /// </summary>
        private CompensationOffsetToolResults(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #endregion
        
        #region ICloneable Members
        public object Clone()
        {
            // Make sure to use the copy constructor so that you don't do a shallow copy.
            return new CompensationOffsetToolResults(this);
        }
        #endregion
    }

    /// <summary>
    /// Run-time operator that turns a list of point markers into three graphics collections:
    /// interactive points, labels and connecting segments. Each collection property raises
    /// OnChanged with its own bit when a different collection is assigned, and Execute replaces all
    /// three on every licensed run.
    /// </summary>
    [Serializable()]
    public class CompensationOffset : CogSerializableChangedEventBase, ICloneable
    {
        #region Properties

        /// <summary>
        /// Feature code looked up in the license service at the start of each Execute; the run
        /// proceeds only when the service returns 1 for it.
        /// </summary>
        private int FeatureCode = 581;
        private Algorithm.License.LicenseService LicenseManager = Algorithm.License.LicenseService.Instance;

        /// <summary>
        /// Change bits passed to OnChanged by the three collection setters; each is a distinct
        /// single bit, so they can be combined in one mask.
        /// </summary>
        public const long SfPointsgraphics = 0x00000001;  // graphics
        public const long SfLabelgraphics = 0x00000002;  // graphics
        public const long SfSegmentgraphics = 0x00000004;  // graphics
        protected const long SfNextSf = 0x00008000;

        private CogGraphicInteractiveCollection _pointsgraphics;

        private CogGraphicCollection _labelgraphics;

        private CogGraphicCollection _segmentgraphics;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with three empty collections so the graphics properties are non-null before the
        /// first Execute.
        /// </summary>
        public CompensationOffset()
        {
            _pointsgraphics = new CogGraphicInteractiveCollection();
            _labelgraphics = new CogGraphicCollection();
            _segmentgraphics = new CogGraphicCollection();
        }

        // Copy constructor used by Clone()
        public CompensationOffset(CompensationOffset other)
        {
            // The copy refers to the same three collections as the source; whichever one runs
            // Execute next assigns fresh collections to itself only, after which they stop sharing
            // them.
            _pointsgraphics = other._pointsgraphics;
            _labelgraphics = other._labelgraphics;
            _segmentgraphics = other._segmentgraphics;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Deserialization constructor; it forwards to the base class and sets no field itself.
        /// </summary>
        private CompensationOffset(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region ICloneable Members
        public object Clone()
        {
            // Make sure to use the copy constructor
            return new CompensationOffset(this);
        }
        #endregion

        public CogGraphicInteractiveCollection Pointsgraphics
        {
            get
            {
                return _pointsgraphics;
            }
            set
            {
                // Compared by reference: assigning the same collection again raises no change,
                // while assigning a new one, as Execute does, raises SfPointsgraphics.
                if (value != _pointsgraphics)
                {
                    _pointsgraphics = value;
                    OnChanged(SfPointsgraphics);
                }
            }
        }

        public CogGraphicCollection Labelgraphics
        {
            get
            {
                return _labelgraphics;
            }
            set
            {
                if (value != _labelgraphics)
                {
                    _labelgraphics = value;
                    OnChanged(SfLabelgraphics);
                }
            }
        }

        public CogGraphicCollection Segmentgraphics
        {
            get
            {
                return _segmentgraphics;
            }
            set
            {
                if (value != _segmentgraphics)
                {
                    _segmentgraphics = value;
                    OnChanged(SfSegmentgraphics);
                }
            }
        }

        // Execute the tool.  This is where the user should put the tool's code to perform its
        // actual function. This code is called when the containing block runs, as well as when
        // running interactively from the user interface.
        public CompensationOffsetToolResults Execute(ICogImage inputImg, List<CogPointMarker> outputPoints)
        {
            CompensationOffsetToolResults toolResults = new CompensationOffsetToolResults();

            #region 特征码验证
            // License gate: any feature value other than 1 returns at once with only Message set,
            // so OutputImage stays null and the previous graphics collections are left as they
            // were.
            if (!(LicenseManager.GetFeatureData(FeatureCode) == 1))
            {
                var message = "X:渐变调整工具未授权!\r\n";
                toolResults.Message = message;
                return toolResults;
            }
            #endregion

            try
            {
                // The input image is passed through unchanged; a null image is accepted here and
                // simply becomes a null output.
                toolResults.OutputImage = inputImg;
                // Each marker in the list is switched to interactive with all degrees of freedom
                // enabled, so the caller's own marker objects are changed by this loop, not just
                // the graphics collection.
                Pointsgraphics = new CogGraphicInteractiveCollection();
                for (int i = 0; i < outputPoints.Count; i++)
                {
                    outputPoints[i].Interactive = true;
                    outputPoints[i].GraphicDOFEnable = CogPointMarkerDOFConstants.All;
                    Pointsgraphics.Add(outputPoints[i]);
                }

                // Labels
                Labelgraphics = new CogGraphicCollection();
                // With the label collection reset just before, this discards labels and segments
                // from an earlier run, so only graphics for the current points are drawn.
                Segmentgraphics = new CogGraphicCollection();           

                // Main Label
                for (int i = 0; i < Pointsgraphics.Count; i++)
                {
                    string[] strs = new string[5];
                    // One blue label per marker, placed at the marker position and rotated by
                    // -π/2, a quarter turn.
                    CogGraphicLabel label = new CogGraphicLabel();
                    label.Color = CogColorConstants.Blue;
                    label.Font = new System.Drawing.Font("", 15);
                    label.Rotation = -Math.PI / 2;
                    CogPointMarker point = (CogPointMarker)Pointsgraphics[i];
                    // The text comes from the marker at the same index in outputPoints; the
                    // indexes line up because Pointsgraphics was filled from that list in order.
                    label.SetXYText(point.X, point.Y, outputPoints[i].TipText);
                    Labelgraphics.Add(label);
                }

                // Joins each marker to the next: n markers give n-1 green segments, e.g. 4 markers
                // give segments 0-1, 1-2 and 2-3, and a list of 0 or 1 markers gives none. The
                // segments are non-interactive and use the marker positions at run time.
                for (int i = 0; i < Pointsgraphics.Count - 1; i++)
                {
                    CogLineSegment line = new CogLineSegment();
                    line.SetStartEnd(((CogPointMarker)Pointsgraphics[i]).X, ((CogPointMarker)Pointsgraphics[i]).Y,
                                   ((CogPointMarker)Pointsgraphics[i + 1]).X, ((CogPointMarker)Pointsgraphics[i + 1]).Y);
                    line.SelectedLineWidthInScreenPixels = 3;
                    line.Color = CogColorConstants.Green;
                    line.Interactive = false;
                    line.GraphicDOFEnable = CogLineSegmentDOFConstants.None;
                    Segmentgraphics.Add(line);
                }
                // InternalRun treats an empty message as Accept, so an empty point list still
                // succeeds, with no graphics.
                toolResults.Message = "";
                return toolResults;
            }
            catch (CogException ex)
            {
                // VisionPro exceptions propagate to the caller as they are.
                throw ex;
            }

            catch (Exception ex)
            {
                // Any other failure, for example a null point list failing at outputPoints.Count,
                // is rethrown as CompensationOffsetToolException carrying only the original
                // message text.
                throw new CompensationOffsetToolException(ex.Message);
            }
        }
    }


    /// <summary>
    /// VisionPro tool wrapper around CompensationOffset: it stores inputs, area graphics and
    /// settings, runs the operator, publishes OutputImage (marked by the attribute as the default
    /// output terminal) and builds the last-run record.
    /// </summary>
    [Serializable()]
    [DesignerCategory("")]
    [CogDefaultToolOutputTerminal(0, "OutputImage", "OutputImage")]
    [Editor(typeof(CompensationOffsetToolEditV2), typeof(System.Windows.Forms.Control))]
    public class CompensationOffsetTool : CogToolBase
    {
        #region IO

        public event NotifyReadDelegate NotifyRead;
        #endregion

        #region Properties
        // Tool output result
        private CompensationOffsetToolResults _Result = new CompensationOffsetToolResults();
        // Run-time operator object. If we were creating a VP library, this object would
        // be defined within the library and we simply have it here for demonstration purposes.
        private CompensationOffset _operator = new CompensationOffset();

        // Bit mask constants that can optionally be used with the Subject, LastRun, and
        // LastRunRecordDiag records

        public const long SfInputImage = 0x00000020;
        /// <summary>
        /// Change bits passed to OnChanged by the setters below, one per property; the OutputImage
        /// setter combines its bit with SfLastRunRecordEnable.
        /// </summary>
        public const long SfOrginalPoints = 0x00000100;
        public const long SfModelPoints = 0x00000200;
        public const long SfOutputPoints = 0x00000400;
        public const long SfAreaGraphic_RectAngle = 0x00000800;
        public const long SfAreaGraphic_Label = 0x00001000;
        public const long SfXuhao = 0x00002000;
        public const long SfAreaName = 0x00010000;
        public const long SfOffsetFilePath = 0x00008000;
        public const long SfStartPoint = 0x00020000;
        public const long SfEndPoint = 0x00040000;
        public const long SfOffset = 0x00080000;
        public const long SfOutputImage = 0x00000020;  // image
        public const long SfResult = 0x00000040;  // Result
        public const long SfOperator = 0x00000080;  // Operator
        public const long SfCurrentRunRecordEnable = 0x00000100;  // CurrentRunRecordEnable
        public const long SfLastRunRecordEnable = 0x00000200;  // LastRunRecordEnable
        protected const long SfNextSf = 0x00000400;
        

        //输入图像
        [CogSerializationOptions(CogSerializationOptionsConstants.ExcludeFromToolState)]
        private ICogImage _inputImage;

        private String _xuhao;//定义工具序号


        private string _offsetFilePath;

        private string _areaName;

        /// <summary>
        /// Of the three point lists, InternalRun reads only ModelPoints, and its markers are the
        /// ones Execute makes interactive and draws.
        /// </summary>
        private List<CogPointMarker> _orginalPoints;

        private List<CogPointMarker> _modelPoints;

        private List<CogPointMarker> _outputPoints;

        /// <summary>
        /// Area rectangles and labels that Execute does not produce; InternalCreateLastRunRecord
        /// adds their contents to the last-run record after the operator's graphics.
        /// </summary>
        private CogGraphicCollection _AreaGraphic_RectAngle;

        private CogGraphicCollection _AreaGraphic_Label;

        private int _startPoint;
        private int _endPoint;
        private double _offset;

        /// <summary>
        /// Image published through OutputImage after each run; it is also the image the last-run
        /// record displays.
        /// </summary>
        private ICogImage _outputimage;
        #endregion

        #region Constructors
        // Default constructor
        public CompensationOffsetTool()
        {
            // By default no current-run record is produced, and the last-run record includes the
            // output image with its graphics.
            CurrentRecordEnable_ = (int)CompensationOffsetCurrentRunRecordConstants.None;
            LastRunRecordEnable_ = (int)CompensationOffsetLastRunRecordConstants.OutputImages;

            // Every list, collection and string starts non-null and empty, so Execute and record
            // building can iterate them before any input is assigned.
            _orginalPoints = new List<CogPointMarker>();
            _modelPoints = new List<CogPointMarker>();
            _outputPoints = new List<CogPointMarker>();
            _AreaGraphic_RectAngle = new CogGraphicCollection();
            _AreaGraphic_Label = new CogGraphicCollection();
            _xuhao = "";

            _inputImage = null;
            _offsetFilePath = "";
            _areaName = "";
            _startPoint =0;
            _endPoint = 0;
            _offset = 0.0;
        }

        // Copy constructor for Clone
        public CompensationOffsetTool(CompensationOffsetTool otherTool) :
          base(otherTool)
        {
            // The copy takes over the image, input, point list, area graphic references and the
            // path, name and offset values of the source.
            if (otherTool._outputimage != null)
                _outputimage = otherTool._outputimage;

            // Because the lists are shared, adding or moving a marker through one tool changes
            // what the other tool draws on its next run.
            _inputImage = otherTool._inputImage;
            _xuhao = otherTool._xuhao;
            _offsetFilePath = otherTool._offsetFilePath;
            _areaName = otherTool._areaName;
            _orginalPoints = otherTool._orginalPoints;
            _modelPoints = otherTool._modelPoints;
            _outputPoints = otherTool._outputPoints;
            _AreaGraphic_RectAngle = otherTool._AreaGraphic_RectAngle;
            _AreaGraphic_Label = otherTool._AreaGraphic_Label;
            _startPoint = otherTool._startPoint;
            _endPoint = otherTool._endPoint;
            _offset = otherTool._offset;

            // Result and operator are cloned rather than shared; the operator clone still refers
            // to the source operator's graphics collections until its next Execute.
            if (otherTool._Result != null)
            {
                _Result = (CompensationOffsetToolResults)otherTool._Result.Clone();
            }

            if (otherTool._operator != null)
            {
                _operator = (CompensationOffset)otherTool._operator.Clone();
            }
        }
        #endregion

        protected override object Clone()
        {
            return new CompensationOffsetTool(this);
        }

        #region Serialization

        /// <summary>
        /// Deserialization constructor; it forwards to the base class and sets no field itself.
        /// </summary>
        private CompensationOffsetTool(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        public delegate void NotifyReadDelegate(Object this_);

        /// <summary>
        /// Stored as an int in the base class field; the setter raises OnChanged even when the
        /// value is unchanged.
        /// </summary>
        public CompensationOffsetLastRunRecordConstants LastRunRecordEnable
        {
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
            get { return (CompensationOffsetLastRunRecordConstants)LastRunRecordEnable_; }
        }

        /// <summary>
        /// Same pattern as LastRunRecordEnable, raising SfCurrentRunRecordEnable on every
        /// assignment.
        /// </summary>
        public CompensationOffsetCurrentRunRecordConstants CurrentRunRecordEnable
        {
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
            get { return (CompensationOffsetCurrentRunRecordConstants)CurrentRecordEnable_; }
        }

        #region 输入输出
        /// <summary>
        /// The setters below raise OnChanged with their own bit only when the value differs. Since
        /// NaN never equals itself, assigning NaN raises a change every time.
        /// </summary>
        public double Offset
        {
            set
            {
                if (value != _offset)
                {
                    _offset = value;
                    OnChanged(SfOffset);
                }
            }
            get { return _offset; }
        }

        public int EndPoint
        {
            set
            {
                if (value != _endPoint)
                {
                    _endPoint = value;
                    OnChanged(SfEndPoint);
                }
            }
            get { return _endPoint; }
        }


        public int StartPoint
        {
            set
            {
                if (value != _startPoint)
                {
                    _startPoint = value;
                    OnChanged(SfStartPoint);
                }
            }
            get { return _startPoint; }
        }


        /// <summary>
        /// Strings compare by content, so assigning an equal string built elsewhere raises no
        /// change; null and the empty string count as different.
        /// </summary>
        public string AreaName
        {
            set
            {

                if ((value != _areaName))
                {
                    _areaName = value;
                    OnChanged(SfAreaName);
                }
            }
            get { return _areaName; }
        }

        public string OffsetFilePath
        {
            set
            {

                if ((value != _offsetFilePath))
                {
                    _offsetFilePath = value;
                    OnChanged(SfOffsetFilePath);
                }
            }
            get { return _offsetFilePath; }
        }

        /// <summary>
        /// Compared by reference; the field's serialization attribute leaves the image out when
        /// only the tool state is saved.
        /// </summary>
        public ICogImage InputImage
        {
            set
            {
                if (value != _inputImage)
                {
                    _inputImage = value;
                    OnChanged(SfInputImage);
                }
            }
            get
            {
                return _inputImage;
            }
        }

        public String Xuhao
        {
            set
            {
                if (value != _xuhao)
                {
                    _xuhao = value;
                    OnChanged(SfXuhao);
                }
            }
            get { return _xuhao; }
        }

        public CogGraphicCollection AreaGraphic_Label
        {
            get { return _AreaGraphic_Label; }
            set
            {
                if (value != _AreaGraphic_Label)
                {
                    _AreaGraphic_Label = value;
                    OnChanged(SfAreaGraphic_Label);
                }
            }
        }

        public CogGraphicCollection AreaGraphic_RectAngle
        {
            get { return _AreaGraphic_RectAngle; }
            set
            {
                if (value != _AreaGraphic_RectAngle)
                {
                    _AreaGraphic_RectAngle = value;
                    OnChanged(SfAreaGraphic_RectAngle);
                }
            }
        }

        /// <summary>
        /// List properties compare by reference: adding, removing or moving markers in the current
        /// list raises no change notification, and only assigning a different list does.
        /// </summary>
        public List<CogPointMarker> OutputPoints
        {
            get
            {
                return _outputPoints;
            }
            set
            {
                if (value != _outputPoints)
                {
                    _outputPoints = value;
                    OnChanged(SfOutputPoints);
                }
            }
        }

        public List<CogPointMarker> OrginalPoints
        {
            get
            {
                return _orginalPoints;
            }
            set
            {
                if (value != _orginalPoints)
                {
                    _orginalPoints = value;
                    OnChanged(SfOrginalPoints);
                }
            }
        }

        public List<CogPointMarker> ModelPoints
        {
            get
            {
                return _modelPoints;
            }
            set
            {
                if (value != _modelPoints)
                {
                    _modelPoints = value;
                    OnChanged(SfModelPoints);
                }
            }
        }

        #endregion
        #region Output properties        
        /// <summary>
        /// Unlike the input setters, this uses Equals and always assigns when the current image is
        /// null, so a null-to-null update still raises the combined bits 0x20 | 0x200 = 0x220.
        /// </summary>
        public ICogImage OutputImage
        {
            set
            {
                if ((_outputimage == null) || (!_outputimage.Equals(value)))
                {
                    _outputimage = value;
                    OnChanged(SfOutputImage | SfLastRunRecordEnable);
                }
            }
            get
            {
                return _outputimage;
            }
        }

        /// <summary>
        /// Assigned once per InternalRun with the object Execute returns; raises SfResult when the
        /// current result is null or Equals reports a difference.
        /// </summary>
        public CompensationOffsetToolResults Result
        {
            set
            {
                if ((_Result == null) || (!_Result.Equals(value)))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
            get
            {
                return _Result;
            }
        }

        /// <summary>
        /// Replacing the operator also swaps the graphics that the last-run record shows, because
        /// the record reads them from Operator when it is built.
        /// </summary>
        public CompensationOffset Operator
        {
            set
            {
                if ((_operator == null) || (!_operator.Equals(value)))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
            get
            {
                return _operator;
            }
        }

        #endregion


        // This is called when this tool runs as part of an application. You create
        // the record here that will show up in the history log.
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord,
                                int mycurrentRecordEnable)
        {

        }

        /// <summary>
        /// Builds one record named InputImage holding the output image, with one sub-record per
        /// graphic: the operator's points, labels and segments, then the tool's area labels and
        /// rectangles, in that order.
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord,
                        int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // Only the OutputImages bit matters; with it cleared the last-run record stays empty.
            if ((LastRunRecordEnable & CompensationOffsetLastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord imageRecord = new CogRecord("InputImage", typeof(ICogImage),
                                       CogRecordUsageConstants.Result, false, _outputimage, "InputImage");
                //VisionPro图形
                foreach (CogPointMarker item in Operator.Pointsgraphics)
                {
                    // Markers are set interactive with all degrees of freedom before being
                    // recorded, matching what Execute applies.
                    CogPointMarker point = item;
                    point.Interactive = true;
                    point.GraphicDOFEnable = CogPointMarkerDOFConstants.All;
                    imageRecord.SubRecords.Add(new CogRecord("", typeof(CogPointMarker),
                                      CogRecordUsageConstants.Result, true, item, ""));
                }
                foreach (CogGraphicLabel item in Operator.Labelgraphics)
                {
                    imageRecord.SubRecords.Add(new CogRecord("", typeof(CogGraphicLabel),
                                      CogRecordUsageConstants.Result, true, item, ""));
                }
                foreach (CogLineSegment item in Operator.Segmentgraphics)
                {
                    imageRecord.SubRecords.Add(new CogRecord("", typeof(CogLineSegment),
                                      CogRecordUsageConstants.Result, true, item, ""));
                }
                // The typed foreach loops cast every element, so a collection holding any other
                // graphic type throws InvalidCastException while the record is built.
                foreach (CogGraphicLabel item in AreaGraphic_Label)
                {
                    imageRecord.SubRecords.Add(new CogRecord("", typeof(CogGraphicLabel),
                                      CogRecordUsageConstants.Result, true, item, ""));
                }
                foreach (CogRectangleAffine item in AreaGraphic_RectAngle)
                {
                    imageRecord.SubRecords.Add(new CogRecord("", typeof(CogRectangleAffine),
                                      CogRecordUsageConstants.Result, true, item, ""));
                }
                newRecord.SubRecords.Add(imageRecord);
                
                
            }
        }
        // Execute the tool.  This is called when the containing block runs, as well as when
        // running interactively from the user interface.
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // Execute receives ModelPoints; its result replaces Result, and OutputImage is copied
            // from it, becoming null when the license check fails. Exceptions from Execute are not
            // caught here and leave Result and OutputImage from the previous run in place.
            Result = _operator.Execute(InputImage, ModelPoints);
            OutputImage = Result.OutputImage;
            OnChanged(0x00000002);
            message = Result.Message;
            // The tool's status rests only on the message: an empty message gives Accept, and
            // anything else, such as the license message, gives Error.
            if (Result.Message == "")
                return CogToolResultConstants.Accept;
            else
                return CogToolResultConstants.Error;
        }
    }
    /// <summary>
    /// Exception whose Message is the stored msg field; the parameterless and deserialization
    /// constructors leave msg null, so Message then returns null.
    /// </summary>
    class CompensationOffsetToolException : CogException
    {
        public string msg;
        public CompensationOffsetToolException()
        {

        }
        public CompensationOffsetToolException(string srcMsg)
        {
            this.msg = srcMsg;
        }
        public override string Message
        {
            get { return msg; }
        }
        private CompensationOffsetToolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
