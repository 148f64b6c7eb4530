/*
 * Represents one step of a hand-eye calibration sequence. A step holds the command it expects, the
 * command actually received, the reply string, snap and calculation statuses, the captured image
 * and record, and the resulting robot and pixel coordinates. The constructor parses the command
 * and builds a translated summary in Info. Execute drives a whole step: unless the command is SC,
 * EC or HNME it snaps an image through the owning camera stand, then asks the stand to calibrate,
 * which writes results straight into the backing fields by ref. Snap and Calibrate can also be
 * called on their own. Changed fires after most state changes and RecordChanged when the record is
 * replaced, while ResetTempData returns the step to its pre-run state.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Image;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// 标定参数
    /// </summary>
    public class CalibStep : ISerialize, ICalibStep
    {
       

        /// <summary>
        /// 标定步骤 - XML片段标签
        /// </summary>
        public const string SegCalibStep = "CalibStep";


        /// <summary>
        /// 序号 - XML片段标签
        /// </summary>
        public const string SegIndex = "Index";

        /// <summary>
        /// 设定命令 - XML片段标签
        /// </summary>
        public const string SegCommandFormat = "CommandFormat";

        /// <summary>
        /// 收到的命令 - XML片段标签
        /// </summary>
        public const string SegReceivedCommand = "ReceivedCommand";

        /// <summary>
        /// 接收命令的时间 - XML片段标签
        /// </summary>
        public const string SegReceivedCommandTime = "ReceivedCommandTime";

        /// <summary>
        /// 返回命令 - XML片段标签
        /// </summary>
        public const string SegReturnCommand = "ReturnCommand";

        /// <summary>
        /// 返回命令的时间 - XML片段标签
        /// </summary>
        public const string SegReturnCommandTime = "ReturnCommandTime";

        /// <summary>
        /// 标定计算状态 - XML片段标签
        /// </summary>
        public const string SegCalculateStatus = "CalculateStatus";

        /// <summary>
        /// 标定拍照状态 - XML片段标签
        /// </summary>
        public const string SegSnapStatus = "SnapStatus";

        /// <summary>
        /// 记录实体 - XML片段标签
        /// </summary>
        public const string SegRecord = "Record";

        /// <summary>
        /// 图像实体 - XML片段标签
        /// </summary>
        public const string SegImage = "Image";

        /// <summary>
        /// 为NPoint等命令时是否忽略该点 - XML片段标签
        /// </summary>
        public const string SegNeedIgnore = "NeedIgnore";

        /// <summary>
        /// X坐标 - XML片段标签
        /// </summary>
        public const string SegX = "X";

        /// <summary>
        /// Y坐标 - XML片段标签
        /// </summary>
        public const string SegY = "Y";

        /// <summary>
        /// 像素X坐标 - XML片段标签
        /// </summary>
        public const string SegPixelX = "PixelX";

        /// <summary>
        /// 像素Y坐标 - XML片段标签
        /// </summary>
        public const string SegPixelY = "PixelY";

        /// <summary>
        /// 标定过程出错的错误信息 - XML片段标签
        /// </summary>
        public const string SegErrorMessage = "ErrorMessage";

        /// <summary>
        /// 错误信息 - XML片段标签
        /// </summary>
        public const string SegError = "Error";

        /// <summary>
        /// 命令文字信息 - XML片段标签
        /// </summary>
        public const string SegInfo = "Info";

        /// <summary>
        /// 命令执行提示信息 - XML片段标签
        /// </summary>
        public const string SegCommandInfoTip = "CommandInfoTip";

        /// <summary>
        /// 结果实体
        /// </summary>
        private IVPRecord _record;

        /// <summary>
        /// 图像实体
        /// </summary>
        private IVPImage _image;

        /// <summary>
        /// X坐标
        /// </summary>
        private double _x;

        /// <summary>
        /// Y坐标
        /// </summary>
        private double _y;

        /// <summary>
        /// 像素X坐标
        /// </summary>
        private double _pixelX;

        /// <summary>
        /// 像素Y坐标
        /// </summary>
        private double _pixelY;

        /// <summary>
        /// 标定过程出错的错误信息
        /// </summary>
        private string _errorMessage;

        /// <summary>
        /// 为NPoint等命令时是否忽略该点 
        /// </summary>
        private bool _needIgnore;


        
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="index">序号</param>
        /// <param name="command">命令</param>
        /// <param name="stand">所属相机</param>
        public CalibStep(int index, string command, ICameraStand stand = null)
        {
            this.Index = index;
            // Both commands are parsed from the same text into separate objects, so the received
            // one can be replaced or edited without touching the configured one.
            this.CommandFormat = new CalibCommand(command);
            this.ReceivedCommand = new CalibCommand(command);
            // The as-cast leaves CameraStand null when stand is not a CameraStand. Snap and the
            // calibration calls need a stand, while NeedIgnore and CanIgnore treat null as a
            // non-main stand.
            this.CameraStand = stand as CameraStand;
            // GenerateInfo has to run after CameraStand is set, because for the HNM family of
            // controls it casts the stand to MainCameraStand and reads TranslateStepCount.
            this.GenerateInfo(this.CommandFormat);
        }

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// 设定命令
        /// </summary>
        public ICalibCommand CommandFormat { get; private set; }

        /// <summary>
        /// 收到的命令
        /// </summary>
        public ICalibCommand ReceivedCommand { get; private set; }

        /// <summary>
        /// 接收命令的时间
        /// </summary>
        public DateTime ReceivedCommandTime { get; private set; }

        /// <summary>
        /// 返回命令
        /// </summary>
        public string ReturnCommand { get; private set; }

        /// <summary>
        /// 返回命令的时间
        /// </summary>
        public DateTime ReturnCommandTime { get; private set; }

        /// <summary>
        /// 标定前简要信息
        /// </summary>
        public string Info { get; private set; }

        /// <summary>
        /// 标定拍照状态
        /// </summary>
        public CommandStatus SnapStatus { get; private set; } = CommandStatus.NoExecute;

        /// <summary>
        /// 标定计算状态
        /// </summary>
        public CommandStatus CalculateStatus { get; private set; } = CommandStatus.NoExecute;

        /// <summary>
        /// 结果实体
        /// </summary>
        public IVPRecord Record { get => this._record; private set => this._record = value; }

        /// <summary>
        /// 图像实体
        /// </summary>
        public IVPImage Image { get => this._image; private set => this._image = value; }

        /// <summary>
        /// 为NPoint等命令时是否忽略该点
        /// </summary>
        public bool NeedIgnore
        {
            get => this._needIgnore;
            // Only a changed value goes further, so repeating the same value does not call
            // SetIgnorePoint again. The new value is stored before the stand is consulted, so
            // NeedIgnore reflects it even when the point is not forwarded.
            set
            {
                if (this._needIgnore == value)
                {
                    return;
                }
                this._needIgnore = value;

                if (this.CameraStand is MainCameraStand mainCameraStand)
                {
                    // P is parsed before the NPoint check. On a main stand it must therefore be an
                    // integer string for every command, or int.Parse throws.
                    var point = int.Parse(this.CommandFormat.P);
                    // The first point and point TranslateStepCount+1 are never forwarded. With
                    // TranslateStepCount 9, points 1 and 10 stay fixed, while point 5 is passed to
                    // SetIgnorePoint.
                    if (this.CommandFormat.IsNPointCommand && point != 1 && point != (mainCameraStand.TranslateStepCount+1) )
                    {
                        mainCameraStand.SetIgnorePoint(point, value);
                    }
                }
            }
        }

        /// <summary>
        /// X坐标
        /// </summary>
        public double X { get => this._x;private set => this._x = value; }

        /// <summary>
        /// Y坐标
        /// </summary>
        public double Y { get => this._y; private set => this._y = value; }

        /// <summary>
        /// 像素X坐标
        /// </summary>
        public double PixelX { get => this._pixelX; private set => this._pixelX = value; }

        /// <summary>
        /// 像素Y坐标
        /// </summary>
        public double PixelY { get => this._pixelY; private set => this._pixelY = value; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get => this._errorMessage; private set => this._errorMessage = value; }

        /// <summary>
        /// 是否是NPoint旋转过程中的Step
        /// </summary>
        public bool IsNPointRotateStep { get;private set; } = false;

        /// <summary>
        /// Builds four CRLF-separated lines: receive time, translated label with the received
        /// command text, return time, and label with the reply. Times use millisecond precision,
        /// and a reset step shows 0001-01-01 00:00:00.000 for both.
        /// </summary>
        public string ExecutingInfoTip =>  ReceivedCommandTime.ToString("yyyy-MM-dd HH:mm:ss.fff")+ "\r\n" + Translate(SegReceivedCommand) + ": " + ReceivedCommand?.Command + "\r\n" +
                ReturnCommandTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\r\n" + Translate(SegReturnCommand) + ": " + ReturnCommand;
        

        /// <summary>
        /// 相机实体
        /// </summary>
        public ICameraStand CameraStand { get; private set; }

        /// <summary>
        /// 是否可以设置忽略NPoint等命令时该点
        /// </summary>
        public bool CanIgnore 
        { 
            get
            {
                // Only a MainCameraStand has ignorable points; any other stand, or none, gives
                // false.
                if (!(this.CameraStand is MainCameraStand mainCameraStand))
                {
                    return false;
                }

                // This applies the same rule as the NeedIgnore setter, but on the P string. With
                // TranslateStepCount 9, P "1" and "10" give false and "5" gives true. Non-NPoint
                // commands always give false.
                if (this.CommandFormat.IsNPointCommand && this.CommandFormat.P !="1")
                {
                    return this.CommandFormat.P != (mainCameraStand.TranslateStepCount+1 ).ToString();
                }

                return false;
            }
        }


       

        /// <summary>
        /// 公开实体变更事件
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Record变更事件
        /// </summary>
        public event EventHandler RecordChanged;

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns>标定步骤的XML片段</returns>
        public XElement Serialize()
        {
            var calibStep = new XElement(SegCalibStep);

            calibStep.SetAttributeValue(SegIndex, this.Index);
            // Only the command text is stored; Deserialize rebuilds both command objects from it.
            calibStep.SetAttributeValue(SegCommandFormat, this.CommandFormat.Command);
            calibStep.SetAttributeValue(SegReceivedCommand, this.ReceivedCommand.Command);
            // Times are stored as formatted text with milliseconds.
            calibStep.SetAttributeValue(SegReceivedCommandTime, this.ReceivedCommandTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            calibStep.SetAttributeValue(SegReturnCommand, this.ReturnCommand);
            calibStep.SetAttributeValue(SegReturnCommandTime, this.ReturnCommandTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            calibStep.SetAttributeValue(SegCalculateStatus, this.CalculateStatus);
            calibStep.SetAttributeValue(SegSnapStatus, this.SnapStatus);

            //仅当命令为EC（结束标定）时存储记录
            if (this.CommandFormat.Control == "EC"&& this.Record != null)
            {
                // The record's own XML is nested as the single child of a Record element, and
                // Deserialize reads it back from FirstNode.
                calibStep.Add(new XElement(SegRecord, this.Record.Serialize()));
            }

            calibStep.SetAttributeValue(SegNeedIgnore, this.NeedIgnore);
            calibStep.SetAttributeValue(SegX, this.X);
            calibStep.SetAttributeValue(SegY, this.Y);
            calibStep.SetAttributeValue(SegPixelX, this.PixelX);
            calibStep.SetAttributeValue(SegPixelY, this.PixelY);
            calibStep.SetAttributeValue(SegErrorMessage, this.ErrorMessage);
            calibStep.SetAttributeValue(SegInfo, this.Info);
            // Deserialize reads back neither Info nor this tip, so after loading Info is whatever
            // the constructor built.
            calibStep.SetAttributeValue(SegCommandInfoTip, this.ExecutingInfoTip);
            calibStep.SetAttributeValue(SegNeedIgnore, this.NeedIgnore);
            

            return calibStep;
        }

        /// <summary>
        /// 从XML中反序列化
        /// </summary>
        /// <param name="xml">XML数据</param>
        public void Deserialize(XElement xml)
        {
            // Every read sits in one try block whose catch discards the exception. A bad attribute
            // therefore stops loading at that point: earlier fields keep their new values and
            // later fields keep their old ones.
            try
            {
                this.Index = xml.GetAttributeValue(SegIndex, 0);
                this.CommandFormat = new CalibCommand(xml.GetAttributeValue<string>(SegCommandFormat));
                this.ReceivedCommand = new CalibCommand(xml.GetAttributeValue<string>(SegReceivedCommand));
                this.ReceivedCommandTime = xml.GetAttributeValue<DateTime>(SegReceivedCommandTime);
                this.ReturnCommand = xml.GetAttributeValue<string>(SegReturnCommand);
                this.ReturnCommandTime = xml.GetAttributeValue<DateTime>(SegReturnCommandTime);
                this.CalculateStatus = xml.GetAttributeValue<CommandStatus>(SegCalculateStatus);
                this.SnapStatus = xml.GetAttributeValue<CommandStatus>(SegSnapStatus);
                this.X = xml.GetAttributeValue(SegX, 0.0);
                this.Y = xml.GetAttributeValue(SegY, 0.0);
                this.PixelX = xml.GetAttributeValue(SegPixelX, 0.0);
                this.PixelY = xml.GetAttributeValue(SegPixelY, 0.0);
                this.ErrorMessage = xml.GetAttributeValue<string>(SegErrorMessage);
                // Assigning through the property rather than the field runs the setter, so loading
                // can call SetIgnorePoint on a main camera stand.
                this.NeedIgnore = xml.GetAttributeValue(SegNeedIgnore, false);
                var record = xml.Element(SegRecord);
                if (record != null)
                {
                    var rec = new VPRecord();
                    // The record XML is the first child of Record, which is the layout Serialize
                    // produces.
                    rec.Deserialize(record.FirstNode as XElement);
                    this.Record = rec;
                }
    

                var image = xml.Element(SegImage);
                if (image != null)
                {
                    // An Image element is expected to hold a nested Image element, and that inner
                    // element is what VPImage.Create receives.
                    this.Image = VPImage.Create(image.Element(SegImage));
                }
            }
            catch (Exception)
            {  
            }

        }

        /// <summary>
        /// 执行从其它机器人获取的命令
        /// </summary>
        /// <param name="command">某相机Stand收到的命令</param>
        public void Execute(ICalibCommand command)
        {

            // This first reply is kept only for HNME. Every other control overwrites it below with
            // an explicit success or failure reply.
            this.ReturnCommand = command.ToReturnCommand();
            this.ReceivedCommand = command;
            var info = "";
            // Start and end commands need no image or calculation, so they are marked successful
            // straight away.
            if (command.Control == "SC" || command.Control == "EC")
            {
                this.CalculateStatus = CommandStatus.Success;
                this.ReturnCommand = this.ReceivedCommand.ToReturnCommand(true);
                this.ReturnCommandTime = DateTime.Now;
            }
            else
            {
                // In this branch Control is already neither SC nor EC, so only HNME skips the
                // snap. Snap also sets ReturnCommand itself, and it is set again here from the
                // final SnapStatus.
                if (command.Control != "HNME" && command.Control != "SC" && command.Control != "EC")
                {
                    this.Snap(command);
                    if (this.SnapStatus == CommandStatus.Success)
                    {
                        this.ReturnCommand = this.ReceivedCommand.ToReturnCommand(true);
                    }
                    else
                    {
                        this.ReturnCommand = this.ReceivedCommand.ToReturnCommand(false);
                    }

                    this.ReturnCommandTime = DateTime.Now;
                }
                //标定
                //拍照命令未执行或执行未成功，不进行标定计算
                //机械手移动指令不做标定
                //系统校准开始、结束命令不做标定
                if (this.Image != null  || this.ReceivedCommand.Control == "SC" ||this.ReceivedCommand.Control == "HNME" || this.ReceivedCommand.Control == "EC")
                {
                    // Calibration runs when an image was captured or the command is HNME; SC and
                    // EC cannot reach this point.
                    try
                    {
                        this.CalculateStatus = CommandStatus.Executing;
                        // The stand writes the record, robot and pixel coordinates and the error
                        // text directly into this step's fields through ref and out. Because
                        // ErrorMessage is an out argument it is reassigned on every normal return,
                        // so the check below reflects this call only.
                        this.CameraStand.Calibrate(this.ReceivedCommand,this.Image, this.NeedIgnore, ref this._record ,ref this._x, ref this._y, ref this._pixelX, ref this._pixelY, out info, out this._errorMessage);
                        if (!string.IsNullOrEmpty(ErrorMessage))
                        {
                            this.CalculateStatus = CommandStatus.Fail;
                        }
                        else
                        {
                            this.CalculateStatus = CommandStatus.Success;
                        }

                    }
                    catch (System.Exception err)
                    {
                        // An exception marks both snap and calculation as failed and keeps its
                        // message as the error text.
                        this.ErrorMessage = err.Message;
                        SnapStatus = CommandStatus.Fail;
                        this.CalculateStatus = CommandStatus.Fail;
                    }

                }
            }

            // Changed fires once here whichever branch ran. RecordChanged is raised only inside
            // Snap, not for the record the stand writes by ref.
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 拍照
        /// </summary>
        /// <param name="command">命令，用来判断是拍照还是不处理图像</param>
        public bool Snap(ICalibCommand command)
        {
            // Status, receive time and record are cleared first. An ignored snap therefore returns
            // false with SnapStatus NoExecute and no record, and raises no Changed.
            this.SnapStatus = CommandStatus.NoExecute;
            this.ReceivedCommandTime = DateTime.Now;
                        
            this.Record = null;

            // The stand returns a tuple holding an ignore flag, the image and a command; that
            // command replaces ReceivedCommand below.
            var result  =  this.CameraStand.Snap(command);
   
            if (result.ignore)
            {
                return false;
            }

             this.Image = result.image;
            this.Record = null;
            this.ReceivedCommand = result.command;
            // A non-null image counts as success: it is wrapped in a new VPRecord and
            // RecordChanged is raised. A null image marks failure with a translated message.
            if (this.Image != null)
            {
                var rec = new VPRecord();
                rec.SetImage(this.Image);
                this.Record = rec;
                this.SnapStatus = CommandStatus.Success;
                this.RecordChanged?.Invoke(this, System.EventArgs.Empty);
            }
            else
            {
                this.SnapStatus = CommandStatus.Fail;
                this.ErrorMessage = Translate("SnapFailed");
            }

            if (SnapStatus == CommandStatus.Success)
            {
                this.ReturnCommand = this.ReceivedCommand.ToReturnCommand(true);
            }
            else
            {
                this.ReturnCommand = this.ReceivedCommand.ToReturnCommand(false);
            }

            this.ReturnCommandTime = DateTime.Now;
            // CalculateStatus goes back to NoExecute after every non-ignored snap.
            // SetCalculateStatus raises Changed itself, so such a snap raises Changed twice.
            this.SetCalculateStatus(CommandStatus.NoExecute);
            this.Changed?.Invoke(this, System.EventArgs.Empty);

            return SnapStatus == CommandStatus.Success;
        }

        /// <summary>
        /// 计算标定
        /// </summary>
        /// <param name="command">命令</param>
        public void Calibrate(ICalibCommand command)
        {
            // Status resets before the checks, so an SC or EC command, or a step with no image
            // that is not HNME, ends with NoExecute and one Changed event.
            this.CalculateStatus = CommandStatus.NoExecute;
            //标定
            //拍照命令未执行或执行未成功，不进行标定计算
            //机械手移动指令不做标定
            //系统校准开始、结束命令不做标定
            var info = "";
            // The SC/EC test uses the command argument, while the calculation itself runs on
            // ReceivedCommand and the stored image.
            if (command.Control != "SC" && command.Control != "EC")
            {
                if (this.Image != null || this.ReceivedCommand.Control == "HNME")
                {
                    try
                    {
                        this.CalculateStatus = CommandStatus.Executing;
                        this.CameraStand.Calibrate(this.ReceivedCommand, this._image, this.NeedIgnore, ref this._record, ref this._x, ref this._y, ref this._pixelX, ref this._pixelY, out info, out this._errorMessage);
                        // RecordChanged fires after every completed stand call, even one that
                        // reported an error, because the record was written by ref.
                        this.RecordChanged?.Invoke(this, System.EventArgs.Empty);
                        if (!string.IsNullOrEmpty(ErrorMessage))
                        {
                            // On an error text the step fails and returns right after its own
                            // Changed, so Changed still fires only once.
                            this.CalculateStatus = CommandStatus.Fail;
                            this.Changed?.Invoke(this, System.EventArgs.Empty);
                            return;

                        }
                        else
                        {
                            this.CalculateStatus = CommandStatus.Success;

                        }

                    }
                    catch (System.Exception err)
                    {
                        // Unlike in Execute, an exception here leaves SnapStatus untouched.
                        this.ErrorMessage = err.Message;
                        this.CalculateStatus = CommandStatus.Fail;
                    }

                }
            }
            this.Changed?.Invoke(this, System.EventArgs.Empty);

        }

        /// <summary>
        /// 判断命令是否相同
        /// </summary>
        /// <param name="command">命令</param>
        /// <returns>是否相同</returns>
        public bool IsMatchCommand(ICalibCommand command)
        {
            // Start, end and HNME commands match on control alone, whatever their head or index.
            // Matching compares against ReceivedCommand, which ResetTempData sets back to
            // CommandFormat.
            if (this.ReceivedCommand.Control == "SC" && command.Control == "SC" ||
               this.ReceivedCommand.Control =="EC" && command.Control =="EC"||
               this.ReceivedCommand.Control =="HNME"&& command.Control =="HNME"
               )
            {
                return true;
            }

            // For NPoint commands P must also agree. Two commands equal in head, index and control
            // but holding P 3 and P 4 do not match.
            if (command.IsNPointCommand)
            {
                return this.ReceivedCommand.Head == command.Head &&
                this.ReceivedCommand.Index == command.Index &&
                this.ReceivedCommand.Control == command.Control &&
                this.ReceivedCommand.P == command.P;
            }
            else
            {
                return this.ReceivedCommand.Head == command.Head &&
                this.ReceivedCommand.Index == command.Index &&
                this.ReceivedCommand.Control == command.Control;
            }
           
        }

        /// <summary>
        /// 重置临时数据，返回命令清空，状态恢复为未执行
        /// </summary>
       public void ResetTempData()
        {
           

            this.Record = null;
            this.Image = null;
            // Robot coordinates become NaN, while PixelX and PixelY keep their last values.
            this.X = double.NaN;
            this.Y = double.NaN;
            // The placeholders are written into the current received command object before it is
            // replaced, so any caller still holding that object sees them.
            this.ReceivedCommand.X = "X";
            this.ReceivedCommand.Y = "Y";
            this.ReceivedCommand.R = "R";
            // From here on, ReceivedCommand and CommandFormat are the same object.
            this.ReceivedCommand = this.CommandFormat;
            this.ReturnCommand = string.Empty;
            this.CalculateStatus = CommandStatus.NoExecute;
            this.SnapStatus = CommandStatus.NoExecute;
            this.ReceivedCommandTime = DateTime.MinValue;
            this.ReturnCommandTime = DateTime.MinValue;
            this.ErrorMessage = string.Empty;
            // The stand's ClearCalibData runs on every reset; the ?. operator skips it when no
            // stand is set.
            this.CameraStand?.ClearCalibData();
            this.Changed?.Invoke(this,System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置接收命令
        /// </summary>
        /// <param name="command">标定命令</param>
        public void SetReceivedCommand(ICalibCommand command)
        {
            this.ReceivedCommand = command;
            // The receive time is taken from the local clock at the moment of the call.
            this.ReceivedCommandTime = DateTime.Now;
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置返回命令
        /// </summary>
        /// <param name="returnCommand">返回命令</param>
        public void SetReturnCommand(string returnCommand)
        {
            this.ReturnCommand = returnCommand;
            this.ReturnCommandTime = DateTime.Now;
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置错误信息
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        public void SetErrorMessage(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置标定拍照状态
        /// </summary>
        /// <param name="status">状态</param>
        public void SetSnapStatus(CommandStatus status)
        {
            this.SnapStatus = status;
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置标定计算状态
        /// </summary>
        /// <param name="status">状态</param>
        public void SetCalculateStatus(CommandStatus status)
        {
            this.CalculateStatus = status;
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置记录实体
        /// </summary>
        /// <param name="record">记录实体</param>
        public void SetRecord(IVPRecord record)
        {
            this.Record = record;
            // Unlike the other setters, this raises only RecordChanged, not Changed.
            this.RecordChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 设置图像实体
        /// </summary>
        /// <param name="image">图像实体</param>
        public void SetImage(IVPImage image)
        {
            // Only the image is replaced; Record and SnapStatus stay as they were.
            this.Image = image;
            this.Changed?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// 要生成的信息
        /// </summary>
        /// <param name="command">命令</param>
        private void GenerateInfo(ICalibCommand command)
        {
            // Controls not listed here leave Info null.
            switch (command.Control)
            {
                case "SC":
                    this.Info = Translate("StartCalibrationProcess");
                    break;
                case "EC":
                    this.Info = Translate("EndCalibrationProcess");
                    break;
                case "HBF":
                    this.Info = Translate("SubCameraStand") + command.Index + Translate("CheckerboardCalibration");
                    break;
                case "HBM":
                    this.Info = Translate("MainCameraStand") + Translate("CheckerboardCalibration");
                    break;
                case "HNM":
                case "HNMM":
                case "HNMX":
                case "HNMY":
                case "HNMR":
                case "HNMXY":
                case "HNMXR":                    
                case "HNMYR":
                case "HNMXYR":
                    // These cases need a MainCameraStand and an integer P. With any other stand
                    // the cast gives null, and reading TranslateStepCount throws.
                    var mainCameraStand = this.CameraStand as MainCameraStand;
                    this.Info = Translate("MainCameraStand");
                    var index = int.Parse(command.P);
                    // Points up to TranslateStepCount are translation moves numbered as P, and
                    // later points are rotation moves renumbered from 1. With TranslateStepCount
                    // 9, P 4 gives "(Translate4)", while P 12 gives "(Rotate3)" and sets
                    // IsNPointRotateStep.
                    if (index <= mainCameraStand.TranslateStepCount)
                    {
                        this.Info += "("   + Translate("Translate") + command.P +")";
                    }
                    else
                    {
                        this.Info += "(" + Translate("Rotate") + (index - mainCameraStand.TranslateStepCount).ToString()+")"; 
                        this.IsNPointRotateStep = true;
                    }
                    break;
                case "HNME":
                    this.Info = Translate("EndMainCameraStandCalibration");
                    break;
            }
        }

        /// <summary>
        /// 翻译
        /// </summary>
        /// <param name="key">键</param>
        /// <returns>具有语言特性的文本</returns>
        private string Translate(string key)
        {
            // All keys share the Atom.Calibration. prefix, so SegReceivedCommand looks up
            // Atom.Calibration.ReceivedCommand.
            return TranslateHelper.Translate("Atom.Calibration." + key);
        }
    }

}
