/*
 * Wraps a classifier as a VisionPro tool whose run happens on a background worker loop, one per
 * tool instance. Each constructor starts that loop, which sleeps on an AutoResetEvent. InternalRun
 * raises a running flag, signals the event and spins until the worker clears the flag. The worker
 * passes InputImage and Region to the Classify operator, stores the returned result and keeps a
 * pixel copy of the input as the output image. The record builders then expose the input, region,
 * output image and optional label and ROI graphics, and the result's Message decides whether the
 * run reports Accept or Error.
 */
namespace ELLEVEL
{
    using Cognex.VisionPro;
    using Cognex.VisionPro.Exceptions;
    using Cognex.VisionPro.Implementation;
    using Cognex.VisionPro.ImageProcessing;
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    /// <summary>
    /// Input terminal 0 feeds InputImage and input terminal 1 feeds Region; both output terminals
    /// read through Result, one to ClassifyResult and one to ClassifyScore.
    /// </summary>
    [Cognex.VisionPro.Implementation.CogDefaultToolInputTerminalAttribute(0, "InputImage", "InputImage")]
    [Cognex.VisionPro.Implementation.CogDefaultToolInputTerminalAttribute(1, "Region", "Region")]
    [Cognex.VisionPro.Implementation.CogDefaultToolOutputTerminalAttribute(0, "Result", "Result.ClassifyResult")]
    [Cognex.VisionPro.Implementation.CogDefaultToolOutputTerminalAttribute(1, "Result", "Result.ClassifyScore")]
    [Serializable]
    [Editor(typeof(classifytoolgpuV2), typeof(System.Windows.Forms.Control))]
    [DesignerCategory("")]
    public class ClassifyGPUTool : Cognex.VisionPro.Implementation.CogToolBase
    {
        /// <summary>
        /// Written by serialization only when the caller asks for input images, so a deserialized
        /// tool may start with no image.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private Cognex.VisionPro.ICogImage _InputImage;

        /// <summary>
        /// Set by the worker to a pixel copy of the input after each successful Execute; the last
        /// run record displays it, and the copy constructor does not carry it over.
        /// </summary>
        private Cognex.VisionPro.ICogImage _OutputImage;

        private Cognex.VisionPro.CogRectangle _CogRectangle;

        /// <summary>
        /// Change flags for OnChanged, one bit each, doubling from 32 up to 1024 so they can be
        /// OR-ed together without overlap.
        /// </summary>
        public const long SfInputImage = 32;
        public const long SfRegion = 64;
        public const long SfResult = 128;
        public const long SfOperator = 256;
        public const long SfCurrentRunRecordEnable = 512;
        public const long SfLastRunRecordEnable = 1024;

        /// <summary>
        /// First free bit after this tool's flags, left for derived tools to start their own flags
        /// from.
        /// </summary>
        protected const long SfNextSf = 2048;

        private ClassifyToolResults _Result = new ClassifyToolResults();

        private Classify _operator = new Classify();
        /// <summary>
        /// Starts unsignaled so the worker loop blocks until InputRun or Dispose calls Set; auto
        /// reset lets each Set release exactly one wait.
        /// </summary>
        private System.Threading.AutoResetEvent _autoResetEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// Volatile because InternalRun spins on it while the worker thread clears it in its
        /// finally block.
        /// </summary>
        private volatile bool _isRunning = false;
        private bool _needEndLoop = false;

        /// <summary>
        /// Clasifier
        /// </summary>
        public ClassifyGPUTool()
        {
            // Default record masks stored in the base fields that the CurrentRunRecordEnable and
            // LastRunRecordEnable properties cast to their enums.
            CurrentRecordEnable_ = 3;
            LastRunRecordEnable_ = 1;
            // Default region is a 50 by 50 interactive rectangle at the origin with all degrees of
            // freedom editable.
            this._CogRectangle = new Cognex.VisionPro.CogRectangle();
            this._CogRectangle.SelectedSpaceName = "@@@w100.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@n1.39_162,0";
            this._CogRectangle.SetXYWidthHeight(0, 0, 50, 50);
            this._CogRectangle.Interactive = true;
            this._CogRectangle.GraphicDOFEnable = Cognex.VisionPro.CogRectangleDOFConstants.All;
            // Each instance needs its own worker loop; without it, InternalRun would spin forever
            // waiting for a flag nobody clears.
            ExecuteTask();
        }

        /// <summary>
        /// Copies the input pixels and the region shape, and clones the result and operator, so the
        /// new tool shares no mutable state with the source before starting its own worker.
        /// </summary>
        public ClassifyGPUTool(ClassifyGPUTool otherTool) : base(otherTool)
        {
            if (otherTool._InputImage != null)
                _InputImage = otherTool._InputImage.CopyBase(Cognex.VisionPro.CogImageCopyModeConstants.CopyPixels);

            if (otherTool._CogRectangle != null)
                this._CogRectangle =
                    otherTool._CogRectangle.Copy(Cognex.VisionPro.CogCopyShapeConstants.All);

            if (otherTool._Result != null)
                _Result = (ClassifyToolResults)((ICloneable)otherTool._Result).Clone();

            if (otherTool._operator != null)
                _operator = (Classify)((ICloneable)otherTool._operator).Clone();

            ExecuteTask();
        }

        /// <summary>
        /// The base restores the serialized fields; only the worker loop needs starting here.
        /// </summary>
        public ClassifyGPUTool(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            ExecuteTask();
        }

        /// <summary>
        /// Queues a thread-pool loop that runs one classification per signal until Dispose sets
        /// _needEndLoop. Calling it twice would start two loops contending for the same event.
        /// </summary>
        public void ExecuteTask()
        {
            Task.Run(() =>
            {
                while (!_needEndLoop)
                {
                    // Blocks until InternalRun or Dispose signals; the flag is rechecked
                    // afterwards because Dispose wakes the loop only to end it.
                    _autoResetEvent.WaitOne();
                    if (_needEndLoop)
                        return;
                    try
                    {
                        if (InputImage == null)
                        {
                            // A non-null Message marks the run as an error in InternalRun.
                            _Result.Message = "@@@w102.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@h1.39_106,0";
                        }
                        else
                        {
                            // Assigning through Result raises SfResult only when the new result
                            // differs according to Equals.
                            Result = _operator.Execute(InputImage, Region);

                            _OutputImage = (ICogImage)_InputImage.CopyBase(Cognex.VisionPro.CogImageCopyModeConstants
                                .CopyPixels);
                        }
                    }
                    catch (ClassifyToolException e)
                    {
                        // ClassifyToolException carries its text in msg; one built without text
                        // leaves Message null, which InternalRun treats as Accept.
                        _Result.Message = e.msg;
                    }
                    catch (Exception e)
                    {
                        _Result.Message = e.Message;
                    }
                    finally
                    {
                        // Always clearing the flag releases the spin in InternalRun, even when the
                        // classifier throws.
                        _isRunning = false;
                    }
                }
            });
        }

        /// <summary>
        /// Sets the end flag before signaling so the woken worker sees it and returns; clearing
        /// _isRunning also releases any InternalRun still spinning.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _needEndLoop = true;
            _isRunning = false;
            _autoResetEvent.Set();
        }

        protected override object Clone()
        {
            return new ClassifyGPUTool(this);
        }

        public ClassifyLastRunRecordConstants LastRunRecordEnable
        {
            get { return (ClassifyLastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        public ClassifyCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (ClassifyCurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }

        public Cognex.VisionPro.ICogImage InputImage
        {
            get { return _InputImage; }
            set
            {
                // Setters raise change flags only when the stored value is null or Equals reports
                // a difference; with a null field, even assigning null raises the change.
                if ((_InputImage == null || !_InputImage.Equals(value)))
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | SfCreateCurrentRecord);
                }
            }
        }

        public Cognex.VisionPro.CogRectangle Region
        {
            get { return this._CogRectangle; }
            set
            {
                if ((this._CogRectangle == null || !this._CogRectangle.Equals(value)))
                {
                    this._CogRectangle = value;
                    OnChanged(SfRegion | SfCreateCurrentRecord);
                }
            }
        }

        public ClassifyToolResults Result
        {
            get { return _Result; }
            set
            {
                if ((_Result == null || !_Result.Equals(value)))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }

        public Classify Operator
        {
            get { return _operator; }
            set
            {
                if ((_operator == null || !_operator.Equals(value)))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }


        /// <summary>
        /// The input image record is added only when the InputImage bit of CurrentRunRecordEnable
        /// is set. The region graphic is nested under it, and is added only if the Region bit is
        /// also set and an image exists.
        /// </summary>
        protected override void InternalCreateCurrentRecord(Cognex.VisionPro.ICogRecord newRecord,
            int mycurrentRecordEnable)
        {
            Cognex.VisionPro.Implementation.CogRecord InputImageRecord, GraphicRecord;
            if ((CurrentRunRecordEnable & ClassifyCurrentRunRecordConstants.InputImage) >
                ClassifyCurrentRunRecordConstants.None)
            {
                InputImageRecord = new Cognex.VisionPro.Implementation.CogRecord("@@@w104.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@T1.39_164,0", typeof(Cognex.VisionPro.ICogImage),
                    CogRecordUsageConstants.Result, false, _InputImage,
                    "W_@@@w106.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@3.39_166,0 _ @@@w106.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@3.39_168,0 _ @@@w106.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@3.39_169,0");
                newRecord.SubRecords.Add(InputImageRecord);
                if ((CurrentRunRecordEnable & ClassifyCurrentRunRecordConstants.Region) >
                    ClassifyCurrentRunRecordConstants.None)
                {
                    if (_InputImage != null)
                    {
                        GraphicRecord = new Cognex.VisionPro.Implementation.CogRecord("@@@w109.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@H1.39_171,0", typeof(Cognex.VisionPro.CogRectangle), CogRecordUsageConstants.Diagnostics, true, _CogRectangle,
                            "@@@w110.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@9.39_173,0 _ @@@w109.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@T1.39_174,0");
                        InputImageRecord.SubRecords.Add(GraphicRecord);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the last run tree under the output image record. When the OutputImages bit is
        /// clear, no label or ROI graphic is added either.
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable,
            int lastRunRecordDiagEnable)
        {
            Cognex.VisionPro.Implementation.CogRecord ResultRecord, Sub1Record, GraphicRecord;
            if ((LastRunRecordEnable & ClassifyLastRunRecordConstants.OutputImages) > ClassifyLastRunRecordConstants.None)
            {
                ResultRecord = new Cognex.VisionPro.Implementation.CogRecord("@@@w112.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@T1.39_176,0", typeof(Cognex.VisionPro.ICogImage),
                    CogRecordUsageConstants.Result | CogRecordUsageConstants.Diagnostics, false,
                    _OutputImage,
                    "W_@@@w114.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@3.39_178,0 _ @@@w114.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@3.39_180,0 _ @@@w114.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@3.39_181,0");
                newRecord.SubRecords.Add(ResultRecord);

                // The label graphic appears only when the operator asks for it and the result
                // supplies a ResultLabel.
                if (Operator.IsDisplayLabel)
                {
                    if (_Result != null)
                    {
                        if (_Result.ResultLabel != null)
                        {
                            Sub1Record = new Cognex.VisionPro.Implementation.CogRecord("@@@w116.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@k1.39_183,0", typeof(Cognex.VisionPro.CogRectangle),
                                CogRecordUsageConstants.Result | CogRecordUsageConstants.Diagnostics, false, _Result.ResultLabel,
                                "@@@w117.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@/1.39_2+L,0");
                            ResultRecord.SubRecords.Add(Sub1Record);
                        }
                    }
                }

                // The ROI is shown only after a run that produced a ClassifyResult.
                if ((Operator.IsDisplayROIRegion) && (_Result.ClassifyResult != null) && (Region != null))
                {
                    // Draws a fresh yellow copy in the region's coordinate space, so the record's
                    // styling does not change the tool's interactive Region.
                    CogRectangle GraphicRectangle = new CogRectangle();
                    GraphicRectangle.Color = CogColorConstants.Yellow;
                    GraphicRectangle.LineWidthInScreenPixels = 2;
                    GraphicRectangle.SelectedSpaceName = Region.SelectedSpaceName;
                    GraphicRectangle.SetXYWidthHeight(Region.X, Region.Y, Region.Width, Region.Height);
                    GraphicRecord = new Cognex.VisionPro.Implementation.CogRecord("@@@w120.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@H1.39_2+N,0", typeof(Cognex.VisionPro.CogRectangle), CogRecordUsageConstants.Result | CogRecordUsageConstants.Diagnostics, false, GraphicRectangle,
                        "@@@w121.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@9.39_2+P,0 _ @@@w120.-x1.-y1,p.SS1.3^bx,10.4.0y,014.20c$-2z10.0@@@/2.39_2+Q,0");
                    ResultRecord.SubRecords.Add(GraphicRecord);
                }
            }
        }

        /// <summary>
        /// Hands the work to the worker thread and waits for it to finish, then rebuilds the last
        /// run record from the new state. For example, with no input image the worker writes a
        /// fixed message, so this returns Error with that message.
        /// </summary>
        protected override Cognex.VisionPro.CogToolResultConstants InternalRun(ref string message)
        {
            _isRunning = true;
            _autoResetEvent.Set();
            // Busy-waits until the worker's finally block clears the flag.
            while (_isRunning)
            {
            }

            OnChanged(SfCreateLastRunRecord);
            message = Result.Message;
            // A null message is the only success signal; any text, including the exception
            // messages caught by the worker, yields Error.
            if (message == null)
            {
                return Cognex.VisionPro.CogToolResultConstants.Accept;
            }

            return Cognex.VisionPro.CogToolResultConstants.Error;
        }
    }

    /// <summary>
    /// Exception type the worker catches separately, so the text it copies comes from msg.
    /// </summary>
    internal class ClassifyToolException : CogException
    {
        public string msg;

        public ClassifyToolException() : base()
        {
        }

        public ClassifyToolException(string srcMsg) : base()
        {
            msg = srcMsg;
        }

        private ClassifyToolException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Overridden so the text passed to the constructor is what callers see as Message.
        /// </summary>
        public override string Message
        {
            get { return this.msg; }
        }
    }
}
