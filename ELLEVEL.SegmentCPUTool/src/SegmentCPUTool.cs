/*
 * Wraps Segment as a Cognex tool whose inputs are an image and a rectangle region and whose output
 * is a SegmentToolResults; run records show the input with its region and the output image with
 * the result graphics. Every constructor starts a background task that waits on an AutoResetEvent.
 * InternalRun sets _isRunning, signals the event and spins until the task has called
 * Segment.Execute and cleared the flag, so the segmentation itself runs on the task's thread. A
 * null Message on the result means Accept and any text means Error. Dispose ends the task by
 * setting _needEndLoop and signalling once more.
 */
using System;
using System.Threading;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
namespace ELLEVEL
{
    [Serializable()]
    [CogDefaultToolInputTerminalAttribute(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminalAttribute(1, "Region", "Region")]
    [CogDefaultToolOutputTerminalAttribute(0, "Result", "Result.SegmentResult")]
    [System.ComponentModel.DesignerCategory("")]
    [System.ComponentModel.Editor(typeof(segmenttoolV2), typeof(System.Windows.Forms.Control))]
    public class SegmentCPUTool : CogToolBase
    {
        [CogSerializationOptionsAttribute(CogSerializationOptionsConstants.ClearName)]
        ICogImage _InputImage;
        /// <summary>
        /// Pixel copy of the input taken after each Execute that returns; the last-run record shows
        /// it.
        /// </summary>
        ICogImage _OutputImage;
        CogRectangle _Region;
        /// <summary>
        /// Starts as an empty result so the worker can write an error Message into it even before
        /// the first run.
        /// </summary>
        SegmentToolResults _Result = new SegmentToolResults();
        Segment _operator = new Segment();
        /// <summary>
        /// 通知线程继续执行任务
        /// </summary>
        AutoResetEvent _autoResetEvent = new AutoResetEvent(false);

        //Input/Output Enable State
        public const long SfInputImage = 1 << 5;
        public const long SfOutputImage = 1 << 6;
        public const long SfRegion = 1 << 7;
        public const long SfResult = 1 << 8;
        //Tool Setting State
        public const long SfOperator = 1 << 9;
        protected const long SfNextSf = 1 << 12;
        //---------- Record Control -------------
        public const long SfCurrentRunRecordEnable = 1 << 10;
        public const long SfLastRunRecordEnable = 1 << 11;

        /// <summary>
        /// Volatile so the spin loop in InternalRun rereads it each pass and sees the worker's
        /// write in its finally block.
        /// </summary>
        private volatile bool _isRunning = false;
        /// <summary>
        /// Set only by Dispose; the worker checks it before waiting and again right after each
        /// wake-up.
        /// </summary>
        private bool _needEndLoop = false;


        /// <summary>
        /// The default region is a 150 by 150 pixel rectangle at the origin that the user can move
        /// and resize; the current record shows the input and region, the last-run record the
        /// output images.
        /// </summary>
        public SegmentCPUTool()
        {
            CurrentRecordEnable_ = (int)(SegmentCurrentRunRecordConstants.InputImage | SegmentCurrentRunRecordConstants.Region);
            LastRunRecordEnable_ = (int)SegmentLastRunRecordConstants.OutputImages;
            _Region = new CogRectangle();
            _Region.SelectedSpaceName = CogCommon.PixelCoordSpaceName;
            _Region.SetXYWidthHeight(0, 0, 150, 150);
            _Region.Interactive = true;
            _Region.GraphicDOFEnable = CogRectangleDOFConstants.All;
            // Every constructor does this, so each instance, including clones and deserialized
            // ones, has its own waiting task.
            ExecuteTask();
        }
        public SegmentCPUTool(SegmentCPUTool otherTool)
           : base(otherTool)
        {
            // Input pixels and the region are copied, but the cloned result still shares its lists
            // and images with the source; the cloned operator has no engine and loads the model on
            // its first run.
            if (otherTool._InputImage != null)
                _InputImage = otherTool._InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
            if (otherTool._Region != null) _Region = otherTool._Region.Copy(CogCopyShapeConstants.All);
            if (otherTool._Result != null) _Result = (SegmentToolResults)((System.ICloneable)otherTool._Result).Clone();
            if (otherTool._operator != null) _operator = (Segment)((System.ICloneable)otherTool._operator).Clone();
            ExecuteTask();
        }
        #region serialize
        private SegmentCPUTool(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
            ExecuteTask();
        }
        #endregion
        protected override object Clone()
        {
            // copy using copy constructor
            return new SegmentCPUTool(this);
        }
        //----------- control ---------------
        public SegmentLastRunRecordConstants LastRunRecordEnable
        {
            get { return (SegmentLastRunRecordConstants)LastRunRecordEnable_; }
            set { LastRunRecordEnable_ = (int)value; OnChanged(SfLastRunRecordEnable); }
        }
        public SegmentCurrentRunRecordConstants CurrentRunRecordEnable
        {
            get { return (SegmentCurrentRunRecordConstants)CurrentRecordEnable_; }
            set { CurrentRecordEnable_ = (int)value; OnChanged(SfCurrentRunRecordEnable); }
        }

        //----------  Input/Output   -------------
        public ICogImage InputImage
        {
            get { return _InputImage; }
            set
            {
                if (_InputImage == null || !_InputImage.Equals(value)) { _InputImage = value; OnChanged(SfInputImage | 1L); }

            }
        }
        public CogRectangle Region
        {
            get { return _Region; }
            set
            {
                if (_Region == null || !_Region.Equals(value)) { _Region = value; OnChanged(SfRegion | 1L); }
            }
        }
        public SegmentToolResults Result
        {
            get
            { return _Result; }
            set
            {
                if (_Result == null || !_Result.Equals(value))
                { _Result = value; OnChanged(SfResult); }
            }
        }

        //----------  Tool Setting   -------------

        public Segment Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                if (_operator == null || !_operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }
        //--------  Record Control  --------------
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // The region sub-record hangs under the input image record, so it is added only when
            // both flags are set and an image exists.
            if ((CurrentRunRecordEnable & SegmentCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord image_record = new CogRecord(CogCommon.Resource.ResourceManager.GetString("RecordData_Input_Image"), typeof(ICogImage), CogRecordUsageConstants.InputImage, false, _InputImage, CogCommon.Resource.ResourceManager.GetString("RecordNodeName_InputImage"));
                newRecord.SubRecords.Add(image_record);
                if ((CurrentRunRecordEnable & SegmentCurrentRunRecordConstants.Region) > 0)
                    if (_InputImage != null)
                        image_record.SubRecords.Add(new CogRecord(CogCommon.Resource.ResourceManager.GetString("RecordData_Input"), typeof(CogRectangle), CogRecordUsageConstants.WorkingGraphic, true, _Region, CogCommon.Resource.ResourceManager.GetString("RecordNodeName_Input")));
            }
        }
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            // Annotations need both this output flag and the current-run InputImage flag, and each
            // kind appears only when the matching Operator display flag is on and its list exists.
            if ((LastRunRecordEnable & SegmentLastRunRecordConstants.OutputImages) > 0)
            {
                CogRecord image_record = new CogRecord(CogCommon.Resource.ResourceManager.GetString("RecordData_Output_Image"), typeof(ICogImage), CogRecordUsageConstants.ResultGraphics, false, _OutputImage, CogCommon.Resource.ResourceManager.GetString("RecordNodeName_OutputImage"));
                newRecord.SubRecords.Add(image_record);
                if ((CurrentRunRecordEnable & SegmentCurrentRunRecordConstants.InputImage) > 0 && _Result != null)
                {

                    if (_operator.IsDisplayRectangle && _Result.SegmentRectangles != null)
                    {
                        for (int i = 0; i < _Result.SegmentRegions.Count; i++)
                        {
                            // Names carry the block index, so each graphic gets a distinct
                            // sub-record name within its kind.
                            image_record.SubRecords.Add(new CogRecord("ClassRectangle" + i.ToString(),
                                                                typeof(CogRectangle), CogRecordUsageConstants.ResultGraphics, false,
                                                                _Result.SegmentRectangles[i], CogCommon.Resource.ResourceManager.GetString("RecordNodeName_Annotation")));
                        }
                    }
                    if (_operator.IsDisplayPolygon && _Result.SegmentRegions != null)
                    {
                        for (int i = 0; i < _Result.SegmentRegions.Count; i++)
                        {
                            image_record.SubRecords.Add(new CogRecord("ClassPolygon" + i.ToString(),
                                                            typeof(CogRectangle), CogRecordUsageConstants.ResultGraphics, false,
                                                            _Result.SegmentRegions[i], CogCommon.Resource.ResourceManager.GetString("RecordNodeName_Annotation")));
                        }
                    }
                    if (_operator.IsDisplayLabel && _Result.SegmentLabels != null)
                    {
                        for (int i = 0; i < _Result.SegmentLabels.Count; i++)
                        {
                            image_record.SubRecords.Add(new CogRecord("ClassLabel" + i.ToString(),
                                                            typeof(CogRectangle), CogRecordUsageConstants.ResultGraphics, false,
                                                            _Result.SegmentLabels[i], CogCommon.Resource.ResourceManager.GetString("RecordNodeName_Annotation")));
                        }
                    }
                }
            }
        }
        protected override Cognex.VisionPro.CogToolResultConstants InternalRun(ref string message)
        {
            // Set releases the worker from WaitOne, and this thread spins until the worker's
            // finally clears _isRunning, so the call stays synchronous for the caller.
            _isRunning = true;//设置任务状态为执行
            _autoResetEvent.Set();
            while (_isRunning) { } //等待任务线程执行完成，通过AutoResetEvent给_isRunning赋值假。
            OnChanged(2L);//任务执行完成需更新数据

            // Execute leaves Message null on success, while the worker writes error text into it,
            // so the message alone picks the result code.
            message = Result.Message;
            if (message == null)
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Error;
            }
        }

        #region Task
        /// <summary>
        /// 打开线程进行监控
        /// </summary>
        public void ExecuteTask()
        {
            // Each signal handles one run: wait, check for shutdown, run, clear _isRunning. The
            // finally clears the flag even after an exception, which is what lets InternalRun stop
            // spinning.
            System.Threading.Tasks.Task.Run(() =>
            {
                while (!_needEndLoop)
                {
                    _autoResetEvent.WaitOne();//线程执行，wait自动挂起线程。

                    // Dispose sets _needEndLoop before signalling, so this check ends the task
                    // instead of running once more.
                    if (_needEndLoop) return;

                    try
                    {
                        // Without an image the text goes into the current result object, which
                        // InternalRun then reports as Error.
                        if (_InputImage == null)
                        {
                            _Result.Message = "_InputImage is Null";
                        }
                        else
                        {
                            // Execute returns a fresh result that replaces the previous one, and
                            // the Result setter raises SfResult from this worker thread; the
                            // output image copies the full input, not the cropped ROI.
                            Result = _operator.Execute(InputImage,Region);
                            _OutputImage = this._InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
                        }
                    }
                    catch (SegmentToolException ex)
                    {
                        // Errors are written into whatever result object is current, so after a
                        // failure Result can still hold the previous run's graphics alongside the
                        // new message.
                        _Result.Message = ex.msg;
                    }
                    catch (Exception ex)
                    {
                        _Result.Message = ex.Message;
                    }
                    finally
                    {
                        _isRunning = false;//运行结束需改变任务执行状态
                    }
                }
            });
        }
        #endregion

        #region dispose
        /// <summary>
        /// The engine is disposed first; then the loop flag and the event wake the waiting task so
        /// it exits, and clearing _isRunning ends any spin still under way in InternalRun.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_operator.SegEngine != null)
                _operator.SegEngine.Dispose();
            base.Dispose(disposing);
            _needEndLoop = true;
            _isRunning = false;
            _autoResetEvent.Set();
        }
        #endregion
    }
}
