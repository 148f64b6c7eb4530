/*
 * Wraps Classify as a VisionPro tool, exposing an input image and a rectangle region as terminals
 * and running the classification on a background task. It also builds the current and last-run
 * records that show the ROI, the output image and the result label. Each constructor starts one
 * worker task, and InternalRun signals it through an AutoResetEvent. InternalRun then spins on
 * _isRunning until the worker's finally clears the flag. The worker stores the outcome in Result,
 * and a null Result.Message makes the run count as accepted. Dispose stops the worker by setting
 * _needEndLoop and waking it.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;

namespace ELLEVEL
{
    /// <summary>
    /// The output terminals expose the class name and score held in Result; the input terminals
    /// feed InputImage and Region.
    /// </summary>
    [Serializable]
    [CogDefaultToolOutputTerminal(0, "Result", "Result.ClassifyResult")]
    [CogDefaultToolOutputTerminal(1, "Result", "Result.ClassifyScore")]
    [System.ComponentModel.DesignerCategory("")]
    [System.ComponentModel.Editor(typeof(classifytoolV2), typeof(Control))]
    [CogDefaultToolInputTerminal(0, "InputImage","InputImage")]
    [CogDefaultToolInputTerminal(1, "Region", "Region")]
    public class ClassifyCPUTool : CogToolBase
    {
        #region 构造函数

        public ClassifyCPUTool()
        {
            // Value 3 sets bits 1 and 2 of the current-record mask; bit 2 is the one that adds the
            // ROI sub-record in InternalCreateCurrentRecord.
            CurrentRecordEnable_ = 3;
            LastRunRecordEnable_ = (int)ClassifyLastRunRecordConstants.OutputImages;
            // The default region is a 50x50 interactive rectangle at the origin of the root space
            // "@", movable and resizable in every degree of freedom.
            _CogRectangle = new CogRectangle();
            _CogRectangle.SelectedSpaceName = "@";
            _CogRectangle.SetXYWidthHeight(0, 0, 50, 50);
            _CogRectangle.Interactive = true;
            _CogRectangle.GraphicDOFEnable = CogRectangleDOFConstants.All;
            // The worker must exist before any run, because InternalRun only signals it and waits.
            ExecuteTask();
        }

        /// <summary>
        /// Makes independent copies of the input pixels, region shape, result object and operator
        /// settings, and starts its own worker. The operator copy carries no model path or engine,
        /// as Classify's copy constructor shows.
        /// </summary>
        public ClassifyCPUTool(ClassifyCPUTool otherTool) : base(otherTool)
        {
            if (otherTool._InputImage != null)
                _InputImage = otherTool._InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
            if (otherTool._CogRectangle != null)
                _CogRectangle = otherTool._CogRectangle.Copy(CogCopyShapeConstants.All);
            if (otherTool._Result != null)
                _Result = (ClassifyToolResults)otherTool._Result.Clone();
            if (otherTool._operator != null)
                _operator = (Classify)otherTool._operator.Clone();
            ExecuteTask();

        }
        #endregion 构造函数

        #region Serialization 序列化
        /// <summary>
        /// A deserialised tool needs its own worker too, since InternalRun waits for a worker to
        /// clear _isRunning.
        /// </summary>
        public ClassifyCPUTool(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ExecuteTask();
        }
        #endregion Serialization 序列化

        #region public

        /// <summary>
        /// 标识符:
        ///	public const long SfInputImage = 32;<br/>
        /// public const long SfRegion = 64;<br/>
        /// public const long SfResult = 128;<br/>
        /// public const long SfOperator = 256;<br/>
        /// public const long SfCurrentRunRecordEnable = 512;<br/>
        /// public const long SfLastRunRecordEnable = 1024;<br/>
        ///	protected const long SfNextSf = 2048;
        /// </summary>
        public const long SfInputImage = 32;
        /// <summary>
        /// Distinct bits OR-ed into OnChanged masks; SfNextSf is the first bit left free for
        /// derived tools.
        /// </summary>
        public const long SfRegion = 64;
        public const long SfResult = 128;
        public const long SfOperator = 256;
        public const long SfCurrentRunRecordEnable = 512;
        public const long SfLastRunRecordEnable = 1024;
        protected const long SfNextSf = 2048;
        #endregion public
        #region 私有属性
        [CogSerializationOptionsAttribute(CogSerializationOptionsConstants.InputImages)]
        private ICogImage _InputImage;
        /// <summary>
        /// Full-size copy of the input taken after a successful run. The last-run record displays
        /// this, not the cropped ROI.
        /// </summary>
        private ICogImage _OutputImage;
        private CogRectangle _CogRectangle;
        /// <summary>
        /// Starts non-null so the worker can write an error message into it before any run has
        /// succeeded.
        /// </summary>
        private ClassifyToolResults _Result = new ClassifyToolResults();
        /// <summary>
        /// Carries the model path and display options; its Execute does the actual classification.
        /// </summary>
        private Classify _operator = new Classify();
        /// <summary>
        /// Set once per run by InternalRun and once by Dispose. Being auto-reset, each wake-up of
        /// the worker consumes the signal, so the loop waits again afterwards.
        /// </summary>
        private AutoResetEvent _autoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Set true by InternalRun before signalling and cleared by the worker's finally or by
        /// Dispose; InternalRun spins until it is false.
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// Once true, the worker returns at its next wake-up.
        /// </summary>
        private bool _needEndLoop = false;
        #endregion 私有属性

        #region new 属性
        /// <summary>
        /// 上次运行记录内容
        /// </summary>
        public ClassifyLastRunRecordConstants LastRunRecordEnable { get => (ClassifyLastRunRecordConstants)LastRunRecordEnable_; set { LastRunRecordEnable_ = (int)value; OnChanged(SfLastRunRecordEnable); } }
        /// <summary>
        /// 当前记录内容
        /// </summary>
        public ClassifyCurrentRunRecordConstants CurrentRunRecordEnable { get => (ClassifyCurrentRunRecordConstants)CurrentRecordEnable_; set { CurrentRecordEnable_ = (int)value; OnChanged(SfCurrentRunRecordEnable); } }
        /// <summary>
        /// 输入图像
        /// </summary>
        public ICogImage InputImage { get => _InputImage; set { if (_InputImage == null || !_InputImage.Equals(value)) { _InputImage = value; OnChanged(SfInputImage | 1L); } } }
        /// <summary>
        /// 区域
        /// </summary>
        public CogRectangle Region { get => _CogRectangle; set { if (_CogRectangle == null || !_CogRectangle.Equals(value)) { _CogRectangle = value; OnChanged(SfRegion | 1L); } } }
        /// <summary>
        /// 工具运行结果
        /// </summary>
        public ClassifyToolResults Result { get => _Result; set { if (_Result == null || !_Result.Equals(value)) { _Result = value; OnChanged(SfResult); } } }
        /// <summary>
        /// 工具模型操作
        /// </summary>
        public Classify Operator { get => _operator; set { if (_operator == null || !_operator.Equals(value)) { _operator = value; OnChanged(SfOperator); } } }
        #endregion 属性
        #region 函数
        /// <summary>
        /// 执行Task
        /// </summary>
        public void ExecuteTask()
        {
            // Runs on a thread-pool thread for the tool's lifetime, making one pass per signal.
            Task.Run(() =>
            {
                while (!_needEndLoop)
                {
                    _autoResetEvent.WaitOne();
                    // Re-checked after waking, because Dispose signals the event only so the loop
                    // can exit.
                    if (_needEndLoop)
                        return;
                    try
                    {
                        // A missing image is reported through the current result object, so that
                        // object's earlier ClassifyResult and label stay alongside the message.
                        if (InputImage == null)
                        {
                            _Result.Message = "加载图片无效!";
                        }
                        else
                        {
                            // The Result setter replaces the result object and raises SfResult. A
                            // result from a successful Execute has a null Message, which
                            // InternalRun turns into Accept.
                            Result = _operator.Execute(InputImage, Region);
                            _OutputImage = _InputImage.CopyBase(CogImageCopyModeConstants.CopyPixels);
                        }
                    }
                    catch (ClassifyToolException ex)
                    {
                        // Errors are written into the existing result object's Message rather than
                        // replacing the object.
                        _Result.Message = ex.msg;
                    }
                    catch (Exception ex)
                    {
                        _Result.Message = ex.Message;
                    }
                    finally
                    {
                        // Cleared in finally so InternalRun stops waiting whatever the outcome.
                        _isRunning = false;
                    }
                }
            });
        }
        /// <summary>
        /// Sets the flags and then signals, so the worker wakes, sees _needEndLoop and returns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _needEndLoop = true;
            _isRunning = false;
            _autoResetEvent.Set();
        }

        /// <summary>
        /// 克隆工具
        /// </summary>
        protected override object Clone()
        {
            return new ClassifyCPUTool(this);
        }
        /// <summary>
        /// 保存修改内容
        /// </summary>
        protected override void InternalCreateCurrentRecord(ICogRecord newRecord, int mycurrentRecordEnable)
        {
            // Records the input image. When bit 2 of the mask is set and an image exists, the
            // region is added as an interactive configuration sub-record so it can be edited on
            // the image.
            if ((CurrentRunRecordEnable & ClassifyCurrentRunRecordConstants.InputImage) > 0)
            {
                CogRecord Record = new CogRecord("InputImage", typeof(CogImage8Grey), CogRecordUsageConstants.Input, false, _InputImage, "");
                newRecord.SubRecords.Add(Record);
                if (((int)CurrentRunRecordEnable & 2) > 0 && null != _InputImage)
                {
                    Record.SubRecords.Add(new CogRecord("ROIRegion", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Configuration, true, _CogRectangle, ""));
                }
            }
        }
        /// <summary>
        /// 显示结果
        /// </summary>
        protected override void InternalCreateLastRunRecord(ICogRecord newRecord, int lastRunRecordEnable, int lastRunRecordDiagEnable)
        {
            if ((LastRunRecordEnable & ClassifyLastRunRecordConstants.OutputImages) > 0)
            {
                // The result graphics are added as sub-records of the output image record so they
                // are drawn over that image.
                CogRecord Record = new CogRecord("OutputImage", typeof(CogImage8Grey), CogRecordUsageConstants.Result, false, _OutputImage, "");
                newRecord.SubRecords.Add(Record);
                if (_operator.IsDisplayLabel && _Result != null)
                {
                    if (_Result.ResultLabel != null)
                    {
                        Record.SubRecords.Add(new CogRecord("ResultLabel", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Result, false, _Result.ResultLabel, ""));
                    }
                }
                // The yellow outline is a fresh, non-interactive copy of Region's position and
                // size, added only once a run has produced a class name.
                if (Operator.IsDisplayROIRegion && _Result.ClassifyResult != null && Region != null)
                {
                    CogRectangle rect = new CogRectangle
                    {
                        Color = CogColorConstants.Yellow,
                        LineWidthInScreenPixels = 2,
                        SelectedSpaceName = Region.SelectedSpaceName,
                    };

                    rect.SetXYWidthHeight(Region.X, Region.Y, Region.Width, Region.Height);
                    Record.SubRecords.Add(new CogRecord("DisplayRegion", typeof(ICogGraphicInteractive), CogRecordUsageConstants.Result, false, rect, ""));
                }
            }
        }

        /// <summary>
        /// 运行
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            // The flag is set before signalling so the worker's finally cannot clear it first. The
            // loop then blocks the calling thread until the worker finishes.
            _isRunning = true;
            _autoResetEvent.Set();
            while (_isRunning) { }
            base.OnChanged(2L);
            message = Result.Message;

            // Any non-null message yields Error, including the license and image-type messages
            // returned by Classify.Execute.
            return message == null ? CogToolResultConstants.Accept : CogToolResultConstants.Error;
        }

        #endregion 函数
    }
}
