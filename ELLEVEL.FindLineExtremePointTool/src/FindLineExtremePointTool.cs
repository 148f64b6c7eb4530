/*
 * Wraps an extreme-point search as a VisionPro tool. Callers set InputImage, LineResults and
 * LineRunParams, which are the output and settings of a line find. InternalRun then passes them to
 * the FindLineExtremePoints operator and stores the returned FindLineExtremePointToolResults in
 * Result. The run outcome follows that result's Message: empty means Accept, anything else means
 * Error. The record builders later read the same fields to draw used caliper points, a line, and
 * the minimum and maximum points over the input image, each gated by its Display flag and the
 * record-enable settings. Every property setter raises a change with its own Sf bit so the host
 * can react to edits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ToolGroup;
using Algorithm.License;
using System.Numerics;

namespace ELLEVEL
{
    [Serializable()]
    [DesignerCategory("")]
    
    [CogDefaultToolInputTerminalAttribute(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminalAttribute(1, "Line.Results", "LineResults")]
    [CogDefaultToolInputTerminalAttribute(2, "Line.RunParams", "LineRunParams")]

    [CogDefaultToolOutputTerminalAttribute(0, "MinimumX", "Result.MinimumX")]
    [CogDefaultToolOutputTerminalAttribute(1, "MinimumY", "Result.MinimumY")]
    [CogDefaultToolOutputTerminalAttribute(2, "MaximumX", "Result.MaximumX")]
    [CogDefaultToolOutputTerminalAttribute(3, "MaximumY", "Result.MaximumY")]

    [Editor(typeof(FindLineExtremePointToolEditV2), typeof(System.Windows.Forms.Control))]
    public partial class FindLineExtremePointTool : CogToolBase
    {
        /// <summary>
        /// Per the attribute, the image is serialized only when the host's serialization options
        /// include input images.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage = null;

        /// <summary>
        /// Both come from an upstream line find; the copy constructor shares these references
        /// rather than copying them.
        /// </summary>
        private CogFindLineResults _LineResults = null;
        private CogFindLine _LineRunParams = null;
        /// <summary>
        /// By default the used-point and caliper-line graphics are off and the minimum and maximum
        /// markers are on.
        /// </summary>
        private bool _displayUsedPoint = false;
        private bool _displayCaliperLine = false;
        private bool _displayMinimumPoint = true;
        private bool _displayMaximumPoint = true;

        /// <summary>
        /// Change-flag bits, one per property, each a distinct power of two so several can be OR'd
        /// into one OnChanged call; the values 1, 2 and 3 that some setters OR in are not declared
        /// here.
        /// </summary>
        public const long SfInputImage = 32;
        public const long SfLineResults = 64;
        public const long SfLineRunParams = 128;
        public const long SfDisplayUsedPoint = 256;
        public const long SfDisplayCaliperLine = 512;
        public const long SfDisplayMinPoint = 1024;
        public const long SfDisplayMaxPoint = 2048;
        public const long SfResult = 4096;
        public const long SfOperator = 8192;
        public const long SfCurrentRunRecordEnable = 16384L;
        public const long SfLastRunRecordEnable = 32768L;

        /// <summary>
        /// This is the bit after SfLastRunRecordEnable, so flags added by a subclass would start at
        /// 65536 without clashing with the ones above.
        /// </summary>
        protected new const long SfNextSf = 65536L;

        /// <summary>
        /// Both start non-null so InternalRun and the record builders can use them before any run;
        /// a default result has a null Message, which the last-run record does not count as
        /// success.
        /// </summary>
        private FindLineExtremePointToolResults _Result = new FindLineExtremePointToolResults();
        private FindLineExtremePoints _operator = new FindLineExtremePoints();

        public FindLineExtremePointTool()
        {
            // Default record-enable bit sets, stored as raw ints and read back through the
            // enum-typed properties below.
            this.CurrentRecordEnable_ = 3;
            this.LastRunRecordEnable_ = 1;
        }


        protected FindLineExtremePointTool(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Image, line results and run params are shared by reference, while Result and Operator
        /// are cloned, so editing one tool's result or operator object does not show in the other.
        /// </summary>
        public FindLineExtremePointTool(FindLineExtremePointTool otherTool)
            : base(otherTool)
        {
            this._InputImage = otherTool._InputImage;
            this._LineResults = otherTool._LineResults;
            this._LineRunParams = otherTool._LineRunParams;
            this._displayUsedPoint = otherTool._displayUsedPoint;
            this._displayCaliperLine = otherTool._displayCaliperLine;
            this._displayMinimumPoint = otherTool._displayMinimumPoint;
            this._displayMaximumPoint = otherTool._displayMaximumPoint;
            if (otherTool._Result != null)
            {
                this._Result = (FindLineExtremePointToolResults)otherTool._Result.Clone();
            }
            if (otherTool._operator != null)
            {
                this._operator = (FindLineExtremePoints)otherTool._operator.Clone();
            }
        }

        /// <summary>
        /// Cloning goes through the copy constructor above, so the clone follows the same sharing
        /// rules.
        /// </summary>
        protected override object Clone()
        {
            return new FindLineExtremePointTool(this);
        }

        #region public properties
        /// <summary>
        /// Hides the base int property with an enum view of the same backing field; the setter
        /// raises SfLastRunRecordEnable even when the value does not change.
        /// </summary>
        public new CreatFindLineExtremePointsLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (CreatFindLineExtremePointsLastRunRecordConstants)this.LastRunRecordEnable_;
            }
            set
            {
                this.LastRunRecordEnable_ = (int)value;
                this.OnChanged(SfLastRunRecordEnable);
            }
        }
        /// <summary>
        /// This is the enum view of CurrentRecordEnable_, and the record builders read it instead
        /// of their int parameters; like the last-run property, its setter always raises a change.
        /// </summary>
        public new CreatFindLineExtremePointsCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (CreatFindLineExtremePointsCurrentRunRecordConstants)this.CurrentRecordEnable_;
            }
            set
            {
                this.CurrentRecordEnable_ = (int)value;
                this.OnChanged(SfCurrentRunRecordEnable);
            }
        }
        /// <summary>
        /// If the current image is null, any assignment raises a change, even assigning null;
        /// otherwise Equals decides, so reassigning the same image is silent.
        /// </summary>
        public ICogImage InputImage
        {
            set
            {
                if (this._InputImage == null || !this._InputImage.Equals(value))
                {
                    this._InputImage = value;
                    this.OnChanged(SfInputImage | 1L);
                }
            }
            get
            {
                return this._InputImage;
            }
        }
        /// <summary>
        /// This follows the same change rule as InputImage: a null field always raises, otherwise
        /// only a value that is not Equal does.
        /// </summary>
        public CogFindLineResults LineResults
        {
            set
            {
                if (this._LineResults == null || !this._LineResults.Equals(value))
                {
                    this._LineResults = value;
                    this.OnChanged(SfLineResults);
                }
            }
            get
            {
                return this._LineResults;
            }
        }
        public CogFindLine LineRunParams
        {
            set
            {
                if (this._LineRunParams == null || !this._LineRunParams.Equals(value))
                {
                    this._LineRunParams = value;
                    this.OnChanged(SfLineRunParams);
                }
            }
            get
            {
                return this._LineRunParams;
            }
        }
        /// <summary>
        /// The display toggles compare by value, so only a real change raises; used-point and
        /// caliper-line toggles OR in 3 and the min and max toggles OR in 2, each alongside its own
        /// bit.
        /// </summary>
        public bool DisplayUsedPoint
        {
            set
            {
                if (value != this._displayUsedPoint)
                {
                    this._displayUsedPoint = value;
                    this.OnChanged(SfDisplayUsedPoint | 3L);
                }
            }
            get
            {
                return this._displayUsedPoint;
            }
        }

        public bool DisplayCaliperLine
        {
            set
            {
                if (value != this._displayCaliperLine)
                {
                    this._displayCaliperLine = value;
                    this.OnChanged(SfDisplayCaliperLine | 3L);
                }
            }
            get
            {
                return this._displayCaliperLine;
            }
        }

        public bool DisplayMinimumPoint
        {
            set
            {
                if (value != this._displayMinimumPoint)
                {
                    this._displayMinimumPoint = value;
                    this.OnChanged(SfDisplayMinPoint | 2L);
                }
            }
            get
            {
                return this._displayMinimumPoint;
            }
        }
        public bool DisplayMaximumPoint
        {
            set
            {
                if (value != this._displayMaximumPoint)
                {
                    this._displayMaximumPoint = value;
                    this.OnChanged(SfDisplayMaxPoint | 2L);
                }
            }
            get
            {
                return this._displayMaximumPoint;
            }
        }
        /// <summary>
        /// InternalRun assigns a new result here after every run, so SfResult fires whenever that
        /// object is not Equal to the previous one.
        /// </summary>
        public FindLineExtremePointToolResults Result
        {
            set
            {
                if (this._Result == null || !this._Result.Equals(value))
                {
                    this._Result = value;
                    this.OnChanged(SfResult);
                }
            }
            get
            {
                return this._Result;
            }
        }
        public FindLineExtremePoints Operator
        {
            set
            {
                if (this._operator == null || !this._operator.Equals(value))
                {
                    this._operator = value;
                    this.OnChanged(SfOperator);
                }
            }
            get
            {
                return this._operator;
            }
        }
#endregion
        /// <summary>
        /// Adds the input image to the current record, but only when the InputImage flag is set;
        /// when LineResults is set, it also adds green markers at every used caliper point and the
        /// line stored by the last run.
        /// </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            if ((CurrentRunRecordEnable & CreatFindLineExtremePointsCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord imageRecord = new CogRecord("原圖", typeof(ICogImage), CogRecordUsageConstants.Input, false, this._InputImage, "原圖");
                newRecord.SubRecords.Add(imageRecord);

                // The image record is added even without LineResults; only the graphics below need
                // it.
                if ((CurrentRunRecordEnable & CreatFindLineExtremePointsCurrentRunRecordConstants.InputImage) > 0 && this.LineResults != null)
                {
                    if (this.DisplayUsedPoint)
                    {
                        for (int i = 0; i < this.LineResults.Count; i++)
                        {
                            if (this.LineResults[i].Used)
                            {
                                CogPointMarker Marker = new CogPointMarker();
                                Marker.Color = CogColorConstants.Green;
                                Marker.X = this.LineResults[i].X;
                                Marker.Y = this.LineResults[i].Y;
                                imageRecord.SubRecords.Add(new CogRecord("使用點", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, Marker, "使用點"));
                            }
                        }
                    }

                    // Draws Result.CalculateLine, the offset line the operator measured distances
                    // from, so it appears only once a run has stored one; LineRunParams must also
                    // be set, though it is not drawn here.
                    if (this.DisplayCaliperLine && this.LineRunParams != null && this.Result != null && this.Result.CalculateLine != null)
                    {
                        CogLine CalculateLine = this.Result.CalculateLine;
                        imageRecord.SubRecords.Add(new CogRecord("計算線段", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, CalculateLine, "計算線段"));
                    }
                }
                
            }
        }
        /// <summary>
        /// The minimum and maximum markers depend on the Result flag of the current-run flags,
        /// not the last-run flags, and on a successful last run.
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {

            // Unlike the current record, the image itself is added only when LineResults is set,
            // and the used-point markers keep the marker's default colour.
            if ((LastRunRecordEnable & CreatFindLineExtremePointsLastRunRecordConstants.OutputImages) > 0)
            {
                if (this.LineResults != null)
                {
                    CogRecord imageRecord = new CogRecord("原圖", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, this._InputImage, "原圖");
                    newRecord.SubRecords.Add(imageRecord);

                    try
                    {
                        if (this.DisplayUsedPoint)
                        {
                            for (int i = 0; i < this.LineResults.Count; i++)
                            {
                                if (this.LineResults[i].Used)
                                {
                                    CogPointMarker Marker = new CogPointMarker();
                                    Marker.X = this.LineResults[i].X;
                                    Marker.Y = this.LineResults[i].Y;
                                    imageRecord.SubRecords.Add(new CogRecord("使用點", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, Marker, "使用點"));
                                }
                            }
                        }

                        // Draws the expected segment held by LineRunParams, not the offset
                        // CalculateLine shown in the current record; the record holds that segment
                        // object itself.
                        if (this.DisplayCaliperLine && this.LineRunParams != null)
                        {
                            CogLineSegment lsLine = new CogLineSegment();
                            lsLine = this.LineRunParams.ExpectedLineSegment;
                            imageRecord.SubRecords.Add(new CogRecord("計算線段", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, lsLine, "計算線段"));

                        }

                        // Message must equal the empty string: a fresh Result has a null Message
                        // and a failed run has a non-empty one, so both suppress the marker.
                        if (this.DisplayMinimumPoint && (CurrentRunRecordEnable & CreatFindLineExtremePointsCurrentRunRecordConstants.Result) > 0 && _Result.Message == "")
                        {
                            CogPointMarker pmLocMarker = new CogPointMarker();

                            double MinimumXGetTransform, MinimumYGetTransform;
                            // Result points come from LineResults in the space of the found line;
                            // they are mapped back into the image's selected space so the marker
                            // lands on the pixels, through the general transform interface so
                            // linear and non-linear calibrations both map.
                            ICogTransform2D m_Lin2DSpace = this.InputImage.GetTransform(this.InputImage.SelectedSpaceName, this.LineResults.GetLine().SelectedSpaceName);

                            // With identical image and line spaces the transform is the identity,
                            // so a stored minimum of (12.5, 40.0) is drawn at (12.5, 40.0).
                            m_Lin2DSpace.MapPoint(this._Result.MinimumX, this._Result.MinimumY, out MinimumXGetTransform, out MinimumYGetTransform);

                            pmLocMarker.SelectedSpaceName = this.InputImage.SelectedSpaceName;

                            pmLocMarker.Color = CogColorConstants.Yellow;
                            pmLocMarker.SizeInScreenPixels = 16;
                            pmLocMarker.X = MinimumXGetTransform;
                            pmLocMarker.Y = MinimumYGetTransform;
                            // Turns the marker by 45 degrees so it stands apart from the unrotated
                            // used-point markers.
                            pmLocMarker.Rotation = Math.PI / 4;
                            // The tip shows the stored line-space coordinates rather than the
                            // mapped ones, with two decimals, so 12.3456 prints as 12.35.
                            pmLocMarker.TipText = "最小位置" + " X : " + this._Result.MinimumX.ToString("F2")+ " Y : " + this._Result.MinimumY.ToString("F2");
                            pmLocMarker.Interactive = true;
                            imageRecord.SubRecords.Add(new CogRecord("最小點", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pmLocMarker, "最小點"));
                        }

                        // The maximum marker follows the same steps as the minimum one, fed from
                        // MaximumX and MaximumY and coloured green instead of yellow.
                        if (this.DisplayMaximumPoint && (CurrentRunRecordEnable & CreatFindLineExtremePointsCurrentRunRecordConstants.Result) > 0 && _Result.Message == "")
                        {
                            CogPointMarker pmLocMarker = new CogPointMarker();

                            double MaximumXGetTransform, MaximumYGetTransform;
                            ICogTransform2D m_Lin2DSpace = this.InputImage.GetTransform(this.InputImage.SelectedSpaceName, this.LineResults.GetLine().SelectedSpaceName);

                            m_Lin2DSpace.MapPoint(this._Result.MaximumX, this._Result.MaximumY, out MaximumXGetTransform, out MaximumYGetTransform);

                            pmLocMarker.SelectedSpaceName = this.InputImage.SelectedSpaceName;

                            pmLocMarker.Color = CogColorConstants.Green;
                            pmLocMarker.SizeInScreenPixels = 16;
                            pmLocMarker.X = MaximumXGetTransform;
                            pmLocMarker.Y = MaximumYGetTransform;
                            pmLocMarker.Rotation = Math.PI / 4;
                            pmLocMarker.TipText = "最大位置" + " X : " + this._Result.MaximumX.ToString("F2") + " Y : " + this._Result.MaximumY.ToString("F2");
                            pmLocMarker.Interactive = true;
                            imageRecord.SubRecords.Add(new CogRecord("最大點", typeof(ICogGraphic), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, true, pmLocMarker, "最大點"));
                        }

                    }
                    catch (CogOperatorNoInputImageException e)
                    {
                        throw e;
                    }
                }
            }

        }

        /// <summary>
        /// Throws if there is no input image; otherwise the operator runs on all three inputs, and
        /// its result decides the outcome.
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (this._InputImage == null)
            {
                throw new CogOperatorNoInputImageException();
            }

            this.Result = this._operator.Execute(this._InputImage, this._LineResults, this._LineRunParams);
            // Raises 2 after the Result setter's own SfResult change, so this fires even when the
            // setter saw an Equal result and stayed silent.
            this.OnChanged(2L);
            message = this.Result.Message;
            // Execute sets Message on every path it returns from, so an empty message means both
            // extremes were found, and any other text becomes the Error message.
            if (this.Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }
        
    }

    /// <summary>
    /// Carries the text of a non-VisionPro exception raised inside FindLineExtremePoints.Execute;
    /// Message returns the stored text, which is null after the parameterless constructor.
    /// </summary>
    class FindLineExtremePointToolException : CogException
    {
        public string msg;

        public FindLineExtremePointToolException()
        {

        }
        public FindLineExtremePointToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        protected FindLineExtremePointToolException(SerializationInfo info,
                             StreamingContext context)
           : base(info, context)
        {

        }


        public override string Message
        {
            get
            {
                return msg;
            }
        }
    }

}
