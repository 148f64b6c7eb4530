/*
 * Runs a circle fit inside a VisionPro tool: it takes an input image and up to four circle-finding
 * results, hands them to a fitting operator, and exposes the fitted circle through Result and the
 * declared output terminals. Each input and setting is a property whose setter stores the value
 * and calls OnChanged with that property's state-flag bit, so the tool framework learns what
 * changed. InternalRun needs an image before anything else happens; it calls the operator and maps
 * an empty result message to Accept. The two record builders draw the image and the circles picked
 * by Operator.InputCircleNum, filtered by the record-enable masks and the display flags. A small
 * exception type that carries its own message is declared alongside.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization;
using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Caliper;


namespace ELLEVEL
{
    [DesignerCategory("")]
    [Editor(typeof(FitCircleToolEditV2), typeof(Control))]
    [Serializable()]
    [CogDefaultToolInputTerminal(0, "InputImage", "InputImage")]
    [CogDefaultToolInputTerminal(1, "CircleA.Results", "CircleAResult")]
    [CogDefaultToolInputTerminal(2, "CircleB.Results", "CircleBResult")]
    [CogDefaultToolInputTerminal(3, "CircleC.Results", "CircleCResult")]
    [CogDefaultToolInputTerminal(4, "CircleD.Results", "CircleDResult")]
    [CogDefaultToolOutputTerminal(0, "OutputFitCircle", "Result.FitCircle")]
    [CogDefaultToolOutputTerminal(1, "CenterX", "Result.CenterX")]
    [CogDefaultToolOutputTerminal(2, "CenterY", "Result.CenterY")]
    [CogDefaultToolOutputTerminal(3, "Radius", "Result.Radius")]

    public partial class FitCircleTool : CogToolBase
    {
        #region 变量定义
        [CogSerializationOptions((CogSerializationOptionsConstants)256)]
        private ICogImage _InputImage;
        /// <summary>
        /// One circle-finding result per input terminal. Any of them may be null; the record
        /// builders skip null ones, and which of them are drawn depends on Operator.InputCircleNum.
        /// </summary>
        private CogFindCircleResults _CircleAResult;
        private CogFindCircleResults _CircleBResult;
        private CogFindCircleResults _CircleCResult;
        private CogFindCircleResults _CircleDResult;
        /// <summary>
        /// Display switches that gate whether the fitted circle and each input circle go into the
        /// records. The constructor sets all five to true.
        /// </summary>
        private bool _displayFitCircle;
        private bool _displayCircleA;
        private bool _displayCircleB;
        private bool _displayCircleC;
        private bool _displayCircleD;

        /// <summary>
        /// Created at field initialization so Result is never null before the first run.
        /// InternalCreateLastRunRecord reads _Result.FitCircle directly and would throw on a null
        /// result.
        /// </summary>
        private FitCircleToolResults _Result = new FitCircleToolResults();
        /// <summary>
        /// Holds the fitting settings, including InputCircleNum, which the record builders switch
        /// on. Its Execute produces each run's Result.
        /// </summary>
        private FitMutiCircles _operator = new FitMutiCircles();
        #endregion

        #region sf编号变量定义
        /// <summary>
        /// State-flag constants passed to OnChanged. Each is a single bit, doubling from 32 up to
        /// 262144, so several can be combined with a bitwise OR without overlapping.
        /// </summary>
        public const long SfInputImage = 32L;
        public const long SfCircleAResults = 64L;
        public const long SfCircleBResults = 128L;
        public const long SfCircleCResults = 256L;
        public const long SfCircleDResults = 512L;

        public const long SfDisplayFitCircle = 1024L;
        public const long SfDisplayCircleA = 2048L;
        public const long SfDisplayCircleB = 4096L;
        public const long SfDisplayCircleC = 8192L;
        public const long SfDisplayCircleD = 16384L;

        public const long SfResult = 32768L;
        public const long SfOperator = 65536L;
        public const long SfCurrentRunRecordEnable = 131072L;
        public const long SfLastRunRecordEnable = 262144L;

        /// <summary>
        /// Hides the base constant with the next unused bit, 524288 (twice SfLastRunRecordEnable),
        /// so any further flags start above the ones declared here.
        /// </summary>
        protected new const long SfNextSf = 524288L;
        #endregion

        #region 初始化构造函数
        /// <summary>
        /// Default construction turns on every display flag and sets both record-enable masks, so a
        /// new tool draws the image, the input circles and the fit without extra setup.
        /// </summary>
        public FitCircleTool()
            : base()
        {
            _displayFitCircle = true;
            _displayCircleA = true;
            _displayCircleB = true;
            _displayCircleC = true;
            _displayCircleD = true;

            // The value 7 sets the three lowest bits of the current-run mask. Which record parts
            // those bits enable depends on the CreatFitCirclesCurrentRunRecordConstants values.
            CurrentRecordEnable_ = 7;
            LastRunRecordEnable_ = (int)CreatFitCirclesLastRunRecordConstants.OutputImages;
        }
        #endregion

        #region 反序列化构造函数
        /// <summary>
        /// Used when the tool is deserialized; the base class restores the tool's state from info.
        /// </summary>
        private FitCircleTool(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region 克隆函数
        /// <summary>
        /// Returns a new tool built from this instance through a constructor that takes the source
        /// tool.
        /// </summary>
        protected override object Clone()
        {
            return new FitCircleTool(this);
        }
        #endregion

        #region Tool扩展属性
        /// <summary>
        /// 最后一次运行记录用户使能
        /// </summary>
        public CreatFitCirclesLastRunRecordConstants LastRunRecordEnable
        {
            // The mask is stored as an int in the base-class field; the getter and setter cast
            // between that int and the enum.
            get { return (CreatFitCirclesLastRunRecordConstants)LastRunRecordEnable_; }
            set
            {
                // Every assignment raises the change event, even if the value did not change,
                // unlike the input setters further down.
                LastRunRecordEnable_ = (int)value;
                OnChanged(SfLastRunRecordEnable);
            }
        }

        /// <summary>
        /// 当前运行记录用户使能
        /// </summary>
        public CreatFitCirclesCurrentRunRecordConstants CurrentRunRecordEnable
        {
            // Same pattern as LastRunRecordEnable, but over the current-run mask that both record
            // builders read.
            get { return (CreatFitCirclesCurrentRunRecordConstants)CurrentRecordEnable_; }
            set
            {
                CurrentRecordEnable_ = (int)value;
                OnChanged(SfCurrentRunRecordEnable);
            }
        }

        /// <summary>
        /// 输入图形
        /// </summary>
        public ICogImage InputImage
        {
            get { return _InputImage; }
            set
            {
                // The change event fires only when the stored image is null or not Equal to the
                // new one. Assigning the same image again does nothing, while assigning null when
                // the field is already null still reassigns and raises the event.
                if ((_InputImage == null) || !_InputImage.Equals(value))
                {
                    _InputImage = value;
                    OnChanged(SfInputImage | 1L);
                }
            }
        }

        /// <summary>
        /// 输入圆
        /// </summary>
        public CogFindCircleResults CircleAResult
        {
            get { return _CircleAResult; }
            set
            {
                // Same guard as InputImage. For example, setting CircleAResult to the object it
                // already holds skips the event, and the next run still uses that object.
                if ((_CircleAResult == null) || !_CircleAResult.Equals(value))
                {
                    _CircleAResult = value;
                    OnChanged(SfCircleAResults);
                }
            }
        }
        public CogFindCircleResults CircleBResult
        {
            get { return _CircleBResult; }
            set
            {
                if ((_CircleBResult == null) || !_CircleBResult.Equals(value))
                {
                    _CircleBResult = value;
                    OnChanged(SfCircleBResults);
                }
            }
        }
        public CogFindCircleResults CircleCResult
        {
            get { return _CircleCResult; }
            set
            {
                if ((_CircleCResult == null) || !_CircleCResult.Equals(value))
                {
                    _CircleCResult = value;
                    OnChanged(SfCircleCResults);
                }
            }
        }
        public CogFindCircleResults CircleDResult
        {
            get { return _CircleDResult; }
            set
            {
                if ((_CircleDResult == null) || !_CircleDResult.Equals(value))
                {
                    _CircleDResult = value;
                    OnChanged(SfCircleDResults);
                }
            }
        }

        public bool DisplayFitCircle
        {
            get { return _displayFitCircle; }
            set
            {
                // Plain bools are compared directly, so only a real toggle raises the event.
                if (value != _displayFitCircle)
                {
                    _displayFitCircle = value;
                    OnChanged(SfDisplayFitCircle | 2L);
                }
            }
        }

        public bool DisplayCircleA
        {
            get { return _displayCircleA; }
            set
            {
                if (value != _displayCircleA)
                {
                    _displayCircleA = value;
                    // DisplayCircleA through DisplayCircleD raise the same low bits together with
                    // their own flag, while DisplayFitCircle uses a different low bit.
                    OnChanged(SfDisplayCircleA | 3L);
                }
            }
        }
        public bool DisplayCircleB
        {
            get { return _displayCircleB; }
            set
            {
                if (value != _displayCircleB)
                {
                    _displayCircleB = value;
                    OnChanged(SfDisplayCircleB | 3L);
                }
            }
        }
        public bool DisplayCircleC
        {
            get { return _displayCircleC; }
            set
            {
                if (value != _displayCircleC)
                {
                    _displayCircleC = value;
                    OnChanged(SfDisplayCircleC | 3L);
                }
            }
        }
        public bool DisplayCircleD
        {
            get { return _displayCircleD; }
            set
            {
                if (value != _displayCircleD)
                {
                    _displayCircleD = value;
                    OnChanged(SfDisplayCircleD | 3L);
                }
            }
        }

        /// <summary>
        /// 输出值
        /// </summary>
        public FitCircleToolResults Result
        {
            get { return _Result; }
            set
            {
                // InternalRun assigns through this property, so each run raises SfResult when the
                // new result is not Equal to the old one.
                if ((_Result == null) || !_Result.Equals(value))
                {
                    _Result = value;
                    OnChanged(SfResult);
                }
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        public FitMutiCircles Operator
        {
            get { return _operator; }
            set
            {
                // Replacing the operator swaps the fitting settings, including InputCircleNum,
                // used by the next run and the next records.
                if ((_operator == null) || !_operator.Equals(value))
                {
                    _operator = value;
                    OnChanged(SfOperator);
                }
            }
        }
        #endregion


        #region 当前模块记录
        /// <summary>
        /// Builds the current-run record: the input image becomes a sub-record of newRecord, and
        /// the enabled input circles are attached under that image record. Each circle comes from
        /// its result's GetCircle().
        /// </summary>
        protected override void InternalCreateCurrentRecord(
            ICogRecord newRecord,
            int mycurrentRecordEnable)
        {
            // The whole record, image and circles, is added only when the InputImage bit is set in
            // the current-run mask. Otherwise newRecord is left unchanged.
            if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.InputImage) > 0)
            {
                var imageRecord = new CogRecord("InputImage", typeof(ICogImage), (CogRecordUsageConstants)4, true, _InputImage, "InputImage");
                newRecord.SubRecords.Add(imageRecord);

                // The circle count selects which inputs are drawn: 2 gives A and B, 3 gives A to
                // C, and 4 gives A to D. Any other count adds no circles, though the image is
                // still added. For example, with a count of 3, CircleCResult present, ResultC set
                // and DisplayCircleC on, circle C is drawn; circle D is never drawn, even if
                // CircleDResult is set.
                switch (Operator.InputCircleNum)
                {
                    case 2:
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultA) > 0)
                        {
                            // A circle is added only when all three checks pass: its mask bit is
                            // set, its result is non-null, and its display flag is on.
                            if (CircleAResult != null && DisplayCircleA)
                                imageRecord.SubRecords.Add(new CogRecord("CircleAResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleAResult.GetCircle(), "CircleAResult"));
                        }

                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultB) > 0)
                        {
                            if (CircleBResult != null && DisplayCircleB)
                                imageRecord.SubRecords.Add(new CogRecord("CircleBResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleBResult.GetCircle(), "CircleBResult"));
                        }
                        break;
                    case 3:
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultA) > 0)
                        {
                            if (CircleAResult != null && DisplayCircleA)
                                imageRecord.SubRecords.Add(new CogRecord("CircleAResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleAResult.GetCircle(), "CircleAResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultB) > 0)
                        {
                            if (CircleBResult != null && DisplayCircleB)
                                imageRecord.SubRecords.Add(new CogRecord("CircleBResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleBResult.GetCircle(), "CircleBResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultC) > 0)
                        {
                            if (CircleCResult != null && DisplayCircleC)
                                imageRecord.SubRecords.Add(new CogRecord("CircleCResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleCResult.GetCircle(), "CircleCResult"));
                        }
                        break;
                    case 4:
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultA) > 0)
                        {
                            if (CircleAResult != null && DisplayCircleA)
                                imageRecord.SubRecords.Add(new CogRecord("CircleAResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleAResult.GetCircle(), "CircleAResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultB) > 0)
                        {
                            if (CircleBResult != null && DisplayCircleB)
                                imageRecord.SubRecords.Add(new CogRecord("CircleBResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleBResult.GetCircle(), "CircleBResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultC) > 0)
                        {
                            if (CircleCResult != null && DisplayCircleC)
                                imageRecord.SubRecords.Add(new CogRecord("CircleCResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleCResult.GetCircle(), "CircleCResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultD) > 0)
                        {
                            if (CircleDResult != null && DisplayCircleD)
                                imageRecord.SubRecords.Add(new CogRecord("CircleDResult", typeof(CogCircle), (CogRecordUsageConstants)2, false, CircleDResult.GetCircle(), "CircleDResult"));
                        }
                        break;
                }
            }
        }
        #endregion

        #region 上次运行记录
        /// <summary>
        /// Builds the record of the last run: the input image, the input circles selected by
        /// InputCircleNum, and the fitted circle. All of these are added only when
        /// OutputImages is enabled.
        /// </summary>
        protected override void InternalCreateLastRunRecord(
            ICogRecord newRecord,
            int lastRunRecordEnable,
            int lastRunRecordDiagEnable)
        {
            // Nothing at all is added unless OutputImages is set in the last-run mask. The image
            // and every overlay hang from this one image record.
            if ((LastRunRecordEnable & CreatFitCirclesLastRunRecordConstants.OutputImages) > 0)
            {
                var inputImageRecord = new CogRecord("InputImage", typeof(ICogImage), (CogRecordUsageConstants)6, false, _InputImage, "InputImage");
                newRecord.SubRecords.Add(inputImageRecord);

                // Chooses circles with the same count switch as the current-run record. The
                // per-circle bits are read from the current-run mask, CurrentRunRecordEnable, not
                // from the last-run mask.
                switch (Operator.InputCircleNum)
                {
                    case 2:
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultA) > 0)
                        {
                            if (CircleAResult != null && DisplayCircleA)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleAResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleAResult.GetCircle(), "CircleAResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultB) > 0)
                        {
                            if (CircleBResult != null && DisplayCircleB)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleBResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleBResult.GetCircle(), "CircleBResult"));
                        }
                        break;
                    case 3:
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultA) > 0)
                        {
                            if (CircleAResult != null && DisplayCircleA)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleAResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleAResult.GetCircle(), "CircleAResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultB) > 0)
                        {
                            if (CircleBResult != null && DisplayCircleB)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleBResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleBResult.GetCircle(), "CircleBResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultC) > 0)
                        {
                            if (CircleCResult != null && DisplayCircleC)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleCResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleCResult.GetCircle(), "CircleCResult"));
                        }
                        break;
                    case 4:
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultA) > 0)
                        {
                            if (CircleAResult != null && DisplayCircleA)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleAResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleAResult.GetCircle(), "CircleAResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultB) > 0)
                        {
                            if (CircleBResult != null && DisplayCircleB)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleBResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleBResult.GetCircle(), "CircleBResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultC) > 0)
                        {
                            if (CircleCResult != null && DisplayCircleC)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleCResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleCResult.GetCircle(), "CircleCResult"));
                        }
                        if ((CurrentRunRecordEnable & CreatFitCirclesCurrentRunRecordConstants.ResultD) > 0)
                        {
                            if (CircleDResult != null && DisplayCircleD)
                                inputImageRecord.SubRecords.Add(new CogRecord("CircleDResult", typeof(CogCircle), (CogRecordUsageConstants)6, false, CircleDResult.GetCircle(), "CircleDResult"));
                        }
                        break;
                }

                // The fitted circle needs a nonzero current-run mask, a non-null FitCircle from
                // the last run and DisplayFitCircle on. Before the first run FitCircle is whatever
                // a fresh FitCircleToolResults holds.
                if (CurrentRunRecordEnable > 0 && _Result.FitCircle != null && DisplayFitCircle)
                {
                    // A new CogCircle is made from the fitted circle and colored green, so the
                    // color change applies to the drawn circle and not to the shape kept in
                    // Result.
                    var tRect = new CogCircle(_Result.FitCircle);
                    tRect.Color = CogColorConstants.Green;
                    inputImageRecord.SubRecords.Add(new CogRecord("FitCircle", typeof(CogCircle), (CogRecordUsageConstants)6, false, tRect, "FitCircle"));
                }
            }
        }
        #endregion

        #region 核心函数
        /// <summary>
        /// Executes one run. A missing image stops the run by throwing before the operator is
        /// called. The four circle results are passed as they are, including any that are null, and
        /// the operator decides how many to use.
        /// </summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            if (_InputImage == null)
            {
                throw new CogOperatorNoInputImageException();
            }

            // Storing through the Result property raises SfResult when the new result differs from
            // the old one.
            Result = _operator.Execute(_InputImage, CircleAResult, CircleBResult, CircleCResult, CircleDResult);
            OnChanged(2L);
            // The operator's message becomes the tool's run message, so the text shown for a
            // rejected run is whatever Execute produced.
            message = Result.Message;

            // Only an exactly empty message gives Accept. Any other text, and also a null message
            // because it is not equal to "", gives Reject.
            if (Result.Message == "")
            {
                return CogToolResultConstants.Accept;
            }
            else
            {
                return CogToolResultConstants.Reject;
            }
        }
        #endregion
    }

    /// <summary>
    /// 定义异常类
    /// </summary>
    internal class FitCircleToolException : CogException
    {
        /// <summary>
        /// Leaves msg null, so Message returns null for an exception built this way.
        /// </summary>
        public FitCircleToolException()
        {
        }

        /// <summary>
        /// Keeps the given text in msg, which the Message override returns.
        /// </summary>
        public FitCircleToolException(string srcMsg)
        {
            msg = srcMsg;
        }

        #region 序列化构造函数
        /// <summary>
        /// Constructor for deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private FitCircleToolException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        /// <summary>
        /// Returns the msg field instead of the base message, so the text comes from the
        /// constructor argument or a later assignment to msg.
        /// </summary>
        public override string Message
        {
            get { return msg; }
        }

        /// <summary>
        /// Public and writable, so the message can also be set or changed after the exception is
        /// created and before it is shown.
        /// </summary>
        public string msg=null;    //将参数存储于该字段 即可显示于异常对话框中
    }
}
