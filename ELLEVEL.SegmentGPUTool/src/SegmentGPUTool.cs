/*
 * Wraps Segment as a VisionPro tool with an input image, an optional region rectangle and a
 * SegmentToolResults output. Each constructor starts a background task that waits on an
 * AutoResetEvent. InternalRun sets _isRunning, signals the event and spins until the task has
 * called Operator.Execute and cleared the flag in its finally block. Errors reach the caller only
 * through Result.Message, where null gives Accept and any text gives Error. The record methods
 * then expose the image, region and result graphics, gated by the record flags and the operator's
 * display switches, and Dispose ends the task by setting _needEndLoop and signalling once more.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Dimensioning;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ImageProcessing;
using ELLEVEL;
using System;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Algorithm.License;

namespace ELLEVEL
{
    /// <summary>
    /// Default tool input terminal 
    /// </summary>
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    /// <summary>
    /// Default tool input terminal 
    /// </summary>
    [CogDefaultToolInputTerminal(1, "Region", "Region")]
    /// <summary>
    /// Default tool output terminal 
    /// </summary>
    [CogDefaultToolOutputTerminal(0, "Result", "Result.SegmentResult")]
    [Serializable]
    [DesignerCategory("")]
    [Editor(typeof(segmenttoolgpuV2), typeof(Control))]
    public class SegmentGPUTool : CogToolBase
    {
        //The fields which contain the settable properties
        [CogSerializationOptions(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage;
        /// <summary>
        /// Pixel copy of the full input made after each completed run; the last-run record shows it
        /// as OutputImage and attaches the result graphics to it.
        /// </summary>
        private ICogImage _OutputImage;
        private SegmentToolResults _Result = new SegmentToolResults();
        /// <summary>
        /// Holds the settings and the cached engine; its Execute is called only from the worker
        /// task.
        /// </summary>
        private Segment _operator = new Segment();
        private CogRectangle _Region;
        /// <summary>
        /// Signalled once per run by InternalRun and once by Dispose; each Set releases the single
        /// waiting worker.
        /// </summary>
        private AutoResetEvent _autoResetEvent= new AutoResetEvent(false);
        /// <summary>
        /// InternalRun sets it true before signalling and the worker's finally block sets it false,
        /// which tells the spinning InternalRun that the run is over.
        /// </summary>
        private volatile bool _isRunning = false;
        /// <summary>
        /// Set only by Dispose and checked both before and after each wait, so the woken worker
        /// exits instead of running once more.
        /// </summary>
        private volatile bool _needEndLoop = false;


        /// <summary>
        /// This tool's change bits start at 0x20 and are combined with base flags such as
        /// SfCreateCurrentRecord; SfNextSf is the first bit after them.
        /// </summary>
        public const long SfInputImage = 0x00000020;
        public const long SfOutputImage = 0x00000040;
        public const long SfRegion = 0x00000080;
        public const long SfResult = 0x00000100;
        public const long SfOperator = 0x00000200;
        public const long SfCurrentRunRecordEnable = 0x00000400;
        public const long SfLastRunRecordEnable = 0x00000800;

        protected const long SfNextSf = 0x00001000;
        /// <summary>
        /// The current record keeps the input image and region, and the last run keeps the output
        /// image. The default region is an interactive 150 by 150 rectangle at the origin of
        /// #RegionSpace.
        /// </summary>
        public SegmentGPUTool()
        {
            base.CurrentRecordEnable_ = (int)(SegmentCurrentRunRecordConstants.InputImage | SegmentCurrentRunRecordConstants.Region);
            base.LastRunRecordEnable_ = (int)(SegmentLastRunRecordConstants.OutputImages);
            _Region = new CogRectangle();
            _Region.SelectedSpaceName = "#RegionSpace";
            _Region.SetXYWidthHeight(0, 0, 150, 150);
            _Region.Interactive = true;
            _Region.GraphicDOFEnable = CogRectangleDOFConstants.All;
            // Starts this instance's worker; the copy and deserialization constructors do the
            // same, so a tool made any of these ways has its own waiting task.
            ExecuteTask();
        }

        public SegmentGPUTool(
        SegmentGPUTool otherTool
        )
          : base(otherTool)
        {
            // Deep copies the image and region. The result is only shallow-cloned, and the
            // operator clone has the model path but no engine.
            if (otherTool._InputImage != null)
                _InputImage = otherTool._InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
            if (otherTool._Region != null)
                _Region = otherTool._Region.Copy(CogCopyShapeConstants.All);
            if (otherTool._Result != null)
                _Result = (SegmentToolResults)((ICloneable)otherTool._Result).Clone();
            if (otherTool._operator != null)
                _operator = (Segment)((ICloneable)otherTool._operator).Clone();
            ExecuteTask();
        }

        #region Implementation of ISerializable

        private SegmentGPUTool(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            ExecuteTask();
        }
        #endregion
        protected override object Clone()
        {
            return new SegmentGPUTool(this);
        }

        /// <summary>
        /// Unlike the image and region properties, both record-enable setters raise their change
        /// bit even when the value is unchanged.
        /// </summary>
        public SegmentLastRunRecordConstants LastRunRecordEnable
        {
            get
            {
                return (SegmentLastRunRecordConstants)base.LastRunRecordEnable_;
            }
            set
            {
                base.LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        public SegmentCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get
            {
                return (SegmentCurrentRunRecordConstants)base.CurrentRecordEnable_;
            }
            set
            {
                base.CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }
        /*
   ***********************************************************************************
   *  The interface for this tool
   */

        public ICogImage InputImage
        {
            get
            {
                return _InputImage;
            }
            // Raises SfCreateCurrentRecord along with the input bit so that the current record is
            // rebuilt around the new image.
            set
            {
                if (_InputImage == null || _InputImage.Equals(value) == false)
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | SfCreateCurrentRecord);
                }
            }
        }

        public CogRectangle Region
        {
            get
            {
                return _Region;
            }
            set
            {
                if (_Region == null || _Region.Equals(value) == false)
                {
                    _Region = value;
                    OnChanged(SfRegion | SfCreateCurrentRecord);
                }
            }
        }
        /// <summary>
        /// Assigned by the worker after each completed Execute, so this change event is raised on
        /// the worker thread.
        /// </summary>
        public SegmentToolResults Result
        {
            get
            {
                return _Result;
            }
            set
            {
                if (_Result == null || _Result.Equals(value) == false)
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }

        public Segment Operator
        {
            get
            {
                return _operator;
            }
            // The previous operator's cached engine is not disposed here; the next run uses
            // whatever engine the new operator holds or builds.
            set
            {
                if (_operator == null || _operator.Equals(value) == false)
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }

        /****************************
        * Virtual Methods
        ****************************/
        /// <summary>
        /// Method called to create all the subrecords that correspond to the currentRecordEnable flags
        ///
        /// </summary>
        /// <param name="newRecord">The new CogRecord that contains this SegmentGPUTool as its RecordData</param>
        /// <param name="mycurrentRecordEnable">The run record flags for this instance</param>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Region is nested under the input image record, so it appears only when both flags
            // are set and an input image exists.
            if ((CurrentRunRecordEnable & SegmentCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord inputImageRecord = new CogRecord("InputImage", typeof(ICogImage), CogRecordUsageConstants.Input, false, _InputImage, "输入图像");
                newRecord.SubRecords.Add(inputImageRecord);

                if ((CurrentRunRecordEnable & SegmentCurrentRunRecordConstants.Region) > 0)
                {
                    if (_InputImage != null)
                        inputImageRecord.SubRecords.Add(new CogRecord("Region",typeof(CogRectangle), CogRecordUsageConstants.Configuration, true, _Region, "HALF的Region"));//将图像理论范围框显示出来。
                }
            }
        }

        /// <summary>
        /// Method called to create all the subrecords that correspond to the lastRunRecordEnable flags
        ///
        /// </summary>
        /// <param name="newRecord">The new CogRecord that contains this SegmentGPUTool as its RecordData</param>
        /// <param name="lastRunRecordEnable">The lastRunRecordEnable for this instance</param>
        /// <param name="lastRunRecordDiagEnable">The lastRunRecordDiagEnable for this instance</param>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // Result graphics become children of the output image record, and only when the
            // InputImage current-record flag is also set; each group is further gated by the
            // matching display switch on the operator.
            if ((LastRunRecordEnable & SegmentLastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord inputImageSubRecord = new CogRecord("OutputImage", typeof(ICogImage), CogRecordUsageConstants.Result, false, _OutputImage, "输出图像");
                newRecord.SubRecords.Add(inputImageSubRecord);
                if (((SegmentCurrentRunRecordConstants)CurrentRunRecordEnable & SegmentCurrentRunRecordConstants.InputImage) > 0)
                {
                    if (_Result != null)
                    {
                        if (_operator.IsDisplayRectangle && _Result.SegmentRectangles != null)
                        {
                            for (int i = 0; i < _Result.SegmentRegions.Count; i++)
                            {
                                // Names carry the block index, for example Rectangles0 and
                                // Rectangles1, so each sub-record key is distinct.
                                inputImageSubRecord.SubRecords.Add(new CogRecord("Rectangles" + i.ToString(), typeof(CogRectangle), CogRecordUsageConstants.Result, false, _Result.SegmentRectangles[i], "分割矩形框"));
                            }
                        }
                        if (_operator.IsDisplayPolygon && _Result.SegmentRegions != null)
                        {
                            for (int i = 0; i < _Result.SegmentRegions.Count; i++)
                            {
                                inputImageSubRecord.SubRecords.Add(new CogRecord("Polygons" + i.ToString(), typeof(CogRectangle), CogRecordUsageConstants.Result, false, _Result.SegmentRegions[i], "分割轮廓区域"));
                            }
                        }
                        if (_operator.IsDisplayLabel && _Result.SegmentLabels != null)
                        {
                            for (int i = 0; i < _Result.SegmentLabels.Count; i++)
                            {
                                inputImageSubRecord.SubRecords.Add(new CogRecord("Labels" + i.ToString(), typeof(CogRectangle), CogRecordUsageConstants.Result, false, _Result.SegmentLabels[i], "分割组件类别标签"));
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Run the tool, and set the ResultCode to Success.
        ///
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // _isRunning is raised before the signal, so the worker's final clear cannot be
            // overwritten afterwards.
            _isRunning = true;
            _autoResetEvent.Set();
            // Holds the calling thread until the worker's finally block clears _isRunning, which
            // happens on every path, including the early continue for a missing image.
            while (_isRunning)
            {
            }
            // The last-run record is requested only after the worker is done, so it reads the new
            // Result and _OutputImage.
            OnChanged(SfCreateLastRunRecord);
            message = this.Result.Message;
            // Example: a missing image or a license failure leaves a message and gives Error,
            // while a completed segmentation leaves Message null and gives Accept.
            if (message == null)
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }

        /// <summary>
        /// Runs on a thread-pool task for the tool's lifetime, and each signal leads to at most one
        /// Execute.
        /// </summary>
        public void ExecuteTask()
        {
                Task.Run(() =>
                {
                    while (!_needEndLoop)
                    {
                        _autoResetEvent.WaitOne();
                        if (_needEndLoop) break;
                        try
                        {
                            // Writes into the existing result rather than a new one, so the
                            // earlier graphics lists stay in Result.
                            if (_InputImage == null )
                            {
                                _Result.Message = "未读取图像，请读取图像";
                                continue;
                            }
                            {
                                // Execute gets the full input and the tool's region; a region set
                                // to null makes it segment the whole image.
                                Result = _operator.Execute(InputImage, Region);
                                _OutputImage = _InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
                                continue;
                            }
                        }
                        catch
                        {
                            // Any exception from Execute ends up here, including file errors from
                            // reading class_infor.txt. Result was not replaced, so the message
                            // lands on the previous result object.
                            _Result.Message = "分割读取的图像类型暂不支持业务算法，请预处理后再读取";
                        }
                        finally
                        {
                            _isRunning = false;
                        }
                    }
                });
        }
        /// <summary>
        /// The flag is set before the final signal, so the woken worker sees it and breaks out;
        /// clearing _isRunning releases any InternalRun still spinning.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _needEndLoop= true;
            _isRunning = false;
            _autoResetEvent.Set();
        }
    }
}
