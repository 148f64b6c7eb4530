/*
 * Runs a detection operator as a VisionPro tool, but on a background task rather than on the
 * calling thread. Each instance starts a worker loop when it is built, and the loop sleeps on an
 * auto-reset event. InternalRun signals that event, spins until the worker clears the running
 * flag, and then turns the result's message into Accept or Error. The worker calls the operator
 * with the input image and region, stores the returned results and a pixel copy of the input, and
 * writes any failure text into the results. Dispose sets the end flag and signals once more so the
 * worker wakes and exits.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;

using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.Exceptions;

namespace ELLEVEL
{
    /// <summary>
    /// Exposes InputImage and Region as input terminals, and Result.DetLabels as the output
    /// terminal named Result.
    /// </summary>
    [Serializable]
    [DesignerCategory("")]
    [CogDefaultToolInputTerminalAttribute(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminalAttribute(1, "Region", "Region")]
    [CogDefaultToolOutputTerminalAttribute(0, "Result", "Result.DetLabels")]
    [System.ComponentModel.Editor(typeof(detectiontoolV2), typeof(Control))]
    public class DetectionCPUTool : CogToolBase
    {
        /// <summary>
        /// The Base64 option applies only to the input image field that follows; the output image
        /// and region carry no such attribute.
        /// </summary>
        [CogSerializationOptions(CogSerializationOptionsConstants.UseBase64Encoding)]
        ICogImage _InputImage;
        /// <summary>
        /// Set by the worker to a pixel copy of the input after the operator returns; the copy
        /// constructor does not carry it over, so a cloned tool has no output image until it runs.
        /// </summary>
        ICogImage _OutputImage;
        CogRectangle _Region;

        /// <summary>
        /// State flags passed to OnChanged, each a separate power of two so they can be ORed;
        /// SfNextSf is the next free bit after the ones declared here.
        /// </summary>
        public const long SfInputImage = 32L;
        public const long SfOutputImage = 64L;
        public const long SfRegion = 128L;
        public const long SfResult = 256L;
        public const long SfOperator = 512L;
        public const long SfCurrentRunRecordEnable = 1024L;
        public const long SfLastRunRecordEnable = 2048L;
        protected const long SfNextSf = 4096L;

        private DetectionToolResults _Result = new DetectionToolResults();
        private Detection _operator = new Detection();

        /// <summary>
        /// Handshake with the worker: InternalRun sets _isRunning and signals the event, the worker
        /// clears _isRunning when its pass ends, and _needEndLoop tells the worker to return. The
        /// flags are volatile because another thread reads them in loops.
        /// </summary>
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        private volatile bool _isRunning = false;
        private volatile bool _needEndLoop = false;

#region Constructor
        public DetectionCPUTool()
        {
            // By default the current record holds the input image and region, and the last-run
            // record holds the output image.
            CurrentRecordEnable_ = (int)(DetectionCurrentRunRecordConstants.InputImage
                              | DetectionCurrentRunRecordConstants.Region
                              );
            LastRunRecordEnable_ = (int)DetectionLastRunRecordConstants.OutputImages;

            // Default region is a 150 by 150 rectangle at the origin in the root space "#", with
            // every degree of freedom enabled for dragging.
            _Region = new CogRectangle();
            _Region.SelectedSpaceName = "#";
            _Region.SetXYWidthHeight(0, 0, 150, 150);
            _Region.Interactive = true;
            _Region.GraphicDOFEnable = CogRectangleDOFConstants.All;

            // Every constructor starts its own worker, which stays blocked on the event until the
            // first run.
            ExecuteTask();
        }

        /// <summary>
        /// Copies input pixels and region and clones results and operator, each only when non-null,
        /// so the copy gets its own instances rather than references to otherTool's.
        /// </summary>
        public DetectionCPUTool(DetectionCPUTool otherTool) : base(otherTool)
        {
            if (otherTool._InputImage != null)
                _InputImage = otherTool._InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
            if (otherTool._Region != null)
                _Region = otherTool._Region.Copy(CogCopyShapeConstants.All);

            if (otherTool._Result != null)
                _Result = (DetectionToolResults)((ICloneable)otherTool._Result).Clone();
            if (otherTool._operator != null)
                _operator = (Detection)((ICloneable)otherTool._operator).Clone();

            ExecuteTask();
        }

        /// <summary>
        /// Beyond the base call it only starts the worker; the event and flags come from their
        /// field initializers.
        /// </summary>
        DetectionCPUTool(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
            ExecuteTask();
        }

        protected override object Clone()
        {
            // The copy starts a second worker of its own.
            return (new DetectionCPUTool(this));
        }
#endregion Constructor

#region Property
        /// <summary>
        /// Kept in the base's integer field as the enum value; the setter raises its flag even when
        /// the value is unchanged.
        /// </summary>
        public DetectionLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (DetectionLastRunRecordConstants)LastRunRecordEnable_;
            }
            set
            {
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        public DetectionCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (DetectionCurrentRunRecordConstants)CurrentRecordEnable_;
            }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }

        public ICogImage InputImage
        {
            get { return _InputImage; }
            set
            {
                // Notifies only when the stored image is null or unequal to the new one: assigning
                // null over a set image clears it and notifies, and any assignment over a null
                // image notifies.
                if (_InputImage == null || !_InputImage.Equals(value))
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | 1L);
                }
            }
        }

        public CogRectangle Region
        {
            get { return _Region; }
            set
            {
                if (_Region == null || !_Region.Equals(value))
                {
                    _Region = value;
                    OnChanged(SfRegion | 1L);
                }
            }
        }

        public DetectionToolResults Result
        {
            get { return _Result; }
            set
            {
                // Also assigned by the worker thread after each operator call, so the SfResult
                // change is raised on that thread.
                if (_Result == null || !_Result.Equals(value))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }

        public Detection Operator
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
#endregion Property

#region Method Overrides
        /// <summary>
        /// The region is nested under the input image record, and only when an image exists, so a
        /// tool with no image shows no region.
        /// </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            if ((CurrentRunRecordEnable & DetectionCurrentRunRecordConstants.InputImage) != 0)
            {
                CogRecord imageSubRecord = new CogRecord(
                                            "InputImage",
                                            typeof(ICogImage),
                                            CogRecordUsageConstants.Input,
                                            false,
                                            _InputImage,
                                            "Input Image"
                                            );
                newRecord.SubRecords.Add(imageSubRecord);

                if (((CurrentRunRecordEnable & DetectionCurrentRunRecordConstants.Region) != 0) && (_InputImage != null))
                    imageSubRecord.SubRecords.Add(new CogRecord(
                                            "Region",
                                            typeof(CogRectangle),
                                            CogRecordUsageConstants.Configuration,
                                            true,
                                            _Region,
                                            "Region Diagnostics"
                                            ));
            }
        }

        /// <summary>
        /// Nests one record per detection box when the operator's IsDisplayRegion is set, and one
        /// per label when IsDisplayLabel is set, under the output image. These children depend on
        /// the current-run InputImage flag, not a last-run flag. Names count from zero, so three
        /// boxes give DetBox0, DetBox1 and DetBox2.
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            if ((LastRunRecordEnable & DetectionLastRunRecordConstants.OutputImages) != 0)
            {
                CogRecord imageSubRecord = new CogRecord(
                                            "OutputImage",
                                            typeof(ICogImage),
                                            CogRecordUsageConstants.Result,
                                            false,
                                            _OutputImage,
                                            "Output Image"
                                            );
                newRecord.SubRecords.Add(imageSubRecord);

                if (((CurrentRunRecordEnable & DetectionCurrentRunRecordConstants.InputImage) != 0) && (_Result != null))
                {
                    if (_operator.IsDisplayRegion)
                    {
                        if (_Result.DetBoxs != null)
                        {
                            for (int i = 0; i < _Result.DetBoxs.Count; ++i)
                            {
                                imageSubRecord.SubRecords.Add(new CogRecord(
                                                                "DetBox" + i.ToString(),
                                                                typeof(CogRectangle),
                                                                CogRecordUsageConstants.Result,
                                                                false,
                                                                _Result.DetBoxs[i],
                                                                "DetBox Result"
                                                                ));
                            }
                        }
                    }
                    if (_operator.IsDisplayLabel)
                    {
                        if (_Result.DetLabels != null)
                        {
                            // Labels are recorded under the names DetCenter0, DetCenter1 and so
                            // on.
                            for (int i = 0; i < _Result.DetLabels.Count; ++i)
                            {
                                imageSubRecord.SubRecords.Add(new CogRecord(
                                                                "DetCenter" + i.ToString(),
                                                                typeof(CogRectangle),
                                                                CogRecordUsageConstants.Result,
                                                                false,
                                                                _Result.DetLabels[i],
                                                                "DetCenter Result"
                                                                ));
                            }
                        }
                    }
                }
            }
        }

#region protected InternalRun
        /// <summary>
        /// Setting the flag before signalling means the worker clearing it marks the end of this
        /// pass. The loop spins without sleeping or yielding, so the calling thread stays occupied
        /// for the whole operator call.
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            _isRunning = true;
            _autoResetEvent.Set();
            while (_isRunning) ;

            // After the pass a null message means Accept; a missing input image, for example,
            // leaves "Input image is not set" and returns Error.
            OnChanged(2L);
            message = Result.Message;
            if (message == null)
                return CogToolResultConstants.Accept;
            else
                return CogToolResultConstants.Error;
        }

        /// <summary>
        /// Each wake from the event runs one pass. A wake that finds _needEndLoop set returns
        /// without clearing _isRunning, and Dispose clears that flag itself.
        /// </summary>
        public void ExecuteTask()
        {
            Task.Run(() =>
            {
                while (!_needEndLoop)
                {
                    _autoResetEvent.WaitOne();

                    // Checked after the wait because Dispose signals the event only to wake the
                    // worker for exit.
                    if (_needEndLoop)
                        return;
                    try
                    {
                        if (_InputImage == null)
                        {
                            _Result.Message = "Input image is not set";
                        }
                        else
                        {
                            // Goes through the Result property, so the new results object replaces
                            // the old one and raises SfResult, and its message decides Accept or
                            // Error.
                            Result = _operator.Execute(InputImage, Region);

                            // Copied only after the operator returns, so a throw leaves the
                            // previous output image in place.
                            _OutputImage = _InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
                        }
                    }
                    catch (DetectionToolException ex)
                    {
                        // On failure Result is not replaced, so the text lands on the previous
                        // results object, and InternalRun reports Error with it.
                        _Result.Message = ex.msg;
                    }
                    catch (Exception ex)
                    {
                        _Result.Message = ex.Message;
                    }
                    finally
                    {
                        // Always cleared, whether the pass succeeds, hits the null-image path or
                        // throws, so the waiting run can return and the loop continues.
                        _isRunning = false;
                    }
                }
            });
        }
#endregion

#region protected Dispose
        /// <summary>
        /// Sets the end flag before signalling so the woken worker sees it and returns; clearing
        /// _isRunning also releases a run still spinning in InternalRun.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _needEndLoop = true;
            _isRunning = false;
            _autoResetEvent.Set();
        }
#endregion
#endregion
    };

#region exceptions
    /// <summary>
    /// Carries its text in msg, which Message returns in place of the base message; the worker
    /// reads msg directly for this type.
    /// </summary>
    class DetectionToolException : CogException
    {
        public string msg;

        /// <summary>
        /// Leaves msg null, so Message is null too.
        /// </summary>
        public DetectionToolException()
        {
        }

        public DetectionToolException(string srcMsg) : base()
        {
            msg = srcMsg;
        }

        DetectionToolException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override string Message
        {
            get { return msg; }
        }

    }
#endregion exceptions
}
