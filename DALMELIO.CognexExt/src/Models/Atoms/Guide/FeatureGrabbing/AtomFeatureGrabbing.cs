/*
 * Runs one guide feature-grabbing step: it parses robot X, Y and R out of a comma-separated
 * command and takes a referenced image. It can pass a copy of that image through a calibration
 * inner atom, then has the setting's feature package locate a point and angle on it. DoRun drives
 * the sequence InitGuideData, DoCalib, RunPackge, GenGuideData and WriteResult. It publishes
 * robot, pixel, command and record outputs, plus a combined WorkpieceData or TrainData output
 * chosen by the constructor's type. When that type is TrainData, a successful run also asks the
 * user, on the main dispatcher thread, whether to save the pair as a text file plus a bitmap.
 */
using Cognex.VisionPro;
using System;
using System.Collections.Generic;
using DALMELIO.Core;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Guide.FeatureGrabbing;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.IO;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Guide;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.FeatureGrabbing
{
    [DALMELIO.Models.Base.Specific.EditByHMIAttribute]
    public class AtomFeatureGrabbing : AtomBase, IAtomCog, IDisposable
    {
        public const string CogImageInput = "CogImageInput";
        /// <summary>
        /// Raised with true at the start of every DoRun, after the inner setting checks pass and
        /// before the command is parsed.
        /// </summary>
        public event EventHandler<bool> AtomStartRun;

        /// <summary>
        /// Folder under ZalnovioFolder where SaveTrainDataFile writes DisplayName.txt.
        /// </summary>
        private const string CALIB_PATH = @"Config\FlowAndTool\Calibration\";
        /// <summary>
        /// Folder under ZalnovioFolder where SaveBitmap writes DisplayName.bmp; it differs from
        /// CALIB_PATH, so the text and image of one training land in separate folders.
        /// </summary>
        private const string IMAGE_PATH = @"Config\FlowAndTool\ModuleTool\GuideTool\Images\";

        public const string SegRelativeFolder = @"Config\FlowAndTool\ModuleTool\GuideTool";

        /// <summary>
        /// Translation key whose text SaveBitmap hands back through errorMessage when it gets no
        /// bitmap.
        /// </summary>
        private const string SegImageFormatIncorrect = "ImageFormatIncorrect";
        /// <summary>
        /// Same object as Setting once CreateSetting has run; Clone, OnDeleted, Validate and
        /// Dispose read it directly.
        /// </summary>
        public AtomSettingFeatureGrabbing _setting;

        public override FeatureCodeType FeatureCode => FeatureCodeType.FeatureGrabbing;


        #region 输出
        /// <summary>
        /// Not const because the constructor renames it: FeatureResult for WorkpieceData,
        /// TrainResult for TrainData; any other type keeps TrainResult.
        /// </summary>
        private string OUTPUT_TRAIN_RESULT = "TrainResult";
        private const string OUTPUT_CMD = "Command";
        // 应该也是这个原子输出一个统一的命名
        private const string OUTPUT_PIXEL_X = "ImageX";
        private const string OUTPUT_PIXEL_Y = "ImageY";
        private const string OUTPUT_PIXEL_R = "ImageR";
        private const string OUTPUT_REAL_X = "RobotX";
        private const string OUTPUT_REAL_Y = "RobotY";
        private const string OUTPUT_REAL_R = "RobotR";
        private const string OUTPUT_RECORD = "Record";

        // CMD的分级
        private const int INPUTCMD_MINIMUM_LENGTH = 8;
        /// <summary>
        /// Command fields from this index onward are parsed as numbers; with
        /// INPUTCMD_MINIMUM_LENGTH of 8 that leaves at least 3 values, which GetGuideData reads as
        /// robot X, Y and R.
        /// </summary>
        private const int INPUT_POSITION_INDEX = 5;
        #endregion

        #region 单次跑时的统计值
        /// <summary>
        /// Fetched once in the constructor; each run's TimeUsed is added to it only while its Valid
        /// flag is set.
        /// </summary>
        private ICTAnalysisService _analysisService = null;

        #endregion

        #region 结果类型
        /// <summary>
        /// Decides the result output's name, whether WorkpieceData or TrainData is built, and
        /// whether SaveTrainDataFile does anything.
        /// </summary>
        private Type _targetResultType { get; set; }
        #endregion


        // 截图功能, 让原子线程阻塞直到主线程结束
        private System.Threading.ManualResetEvent _runOpenEvent = new System.Threading.ManualResetEvent(true);
        /// <summary>
        /// Waits in one-second slices until the event is set, then resets it, closing the gate
        /// again until SetRunOpenSignal is called; the event starts set, so the first call returns
        /// at once.
        /// </summary>
        public void WaitRunOpenSignal() { while (!_runOpenEvent.WaitOne(1000)); _runOpenEvent.Reset(); }
        public void SetRunOpenSignal() { _runOpenEvent.Set(); }

        public AtomFeatureGrabbing(Type targetResultType)
        {
            _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>();
            _targetResultType = targetResultType;
            if (targetResultType == typeof(WorkpieceData))
            {
                OUTPUT_TRAIN_RESULT = "FeatureResult";
            }
            else if (targetResultType == typeof(TrainData))
            {
                OUTPUT_TRAIN_RESULT = "TrainResult";
            }
        }

        #region 克隆
        /// <summary>
        /// Settings are exported from this atom before base.DoClone and imported into the clone's
        /// _setting after it, so this atom's setting values are applied last; the clone gets the
        /// same result type, so its result output name matches.
        /// </summary>
        public override IAtom Clone()
        {
            AtomFeatureGrabbing atom = new AtomFeatureGrabbing(_targetResultType);
            var items = this._setting.Export();
            base.DoClone(atom);
            atom._setting.Import(items);
            return atom;
        }

        #endregion

        #region 统计时间
        protected override void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            base.UpdateCommonResultStatus(runResult, startTime, endTime);
            if (_analysisService.Valid)
            {
                object timeUsed = CommonResultItems.GetValueByName("TimeUsed");
                if (timeUsed != null)
                {
                    // Only a boxed double counts: a TimeUsed stored as any other numeric type, or
                    // null, is not submitted.
                    if (timeUsed is double)
                    {
                        SubmitTimeUsed(DisplayName, (double)timeUsed);
                    }
                }
            }
        }
        public void SubmitTimeUsed(string name, double timeUsed)
        {
            _analysisService.Add(name, timeUsed);
        }

        #endregion

        public override void OnDeleted()
        {
            base.OnDeleted();
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // The file is parked in the temporary removed area rather than deleted, and OnAdded
            // reverts it from there, so deleting and re-adding the atom brings the file back.
            if (System.IO.File.Exists(this._setting.LocalFilePath))
            {
                TempFileHelper.MoveToTempRemoved(zalnovioService.ZalnovioFolder, $@"Config\FlowAndTool\ModuleTool\GuideTool\{this._setting.LocalFileName}");
            }
            // Stops the calibration inner atom watching once the atom is deleted.
            _setting.CalibForRunModeInnerAtom.StopWatching();
        }
        public override void OnAdded()
        {
            base.OnAdded();
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            // Runs without checking whether anything was parked; the relative path matches the one
            // OnDeleted uses.
            TempFileHelper.RevertFromTempRemoved(zalnovioService.ZalnovioFolder, $@"Config\FlowAndTool\ModuleTool\GuideTool\{this._setting.LocalFileName}");
        }

        #region 运行
        // 设置应当保存在其中, 因为设置中在toolgroup的情况下会作为公共变量设置
        protected override void CreateSetting()
        {
            _setting = new AtomSettingFeatureGrabbing(this);
            Setting = _setting;

            // InitResult adds nothing when _targetResultType is neither WorkpieceData nor
            // TrainData; WriteResult adds the item later if it is missing.
            this.InitResult();
            AddOutputItem(OUTPUT_REAL_X, true, typeof(double));
            AddOutputItem(OUTPUT_REAL_Y, true, typeof(double));
            AddOutputItem(OUTPUT_REAL_R, true, typeof(double));
            AddOutputItem(OUTPUT_PIXEL_X, true, typeof(double));
            AddOutputItem(OUTPUT_PIXEL_Y, true, typeof(double));
            AddOutputItem(OUTPUT_PIXEL_R, true, typeof(double));
            AddOutputItem(OUTPUT_RECORD, true, typeof(ICogRecord));
            AddOutputItem(OUTPUT_CMD, true, typeof(string));

        }

        private void InitResult()
        {
            if (_targetResultType == typeof(WorkpieceData))
            {
                AddOutputItem(OUTPUT_TRAIN_RESULT, true, typeof(WorkpieceData));
            }
            else if (_targetResultType == typeof(TrainData))
            {
                AddOutputItem(OUTPUT_TRAIN_RESULT, true, typeof(TrainData));
            }
        }
        /// <summary>
        /// A null data clears the result output; otherwise a new WorkpieceData or TrainData is
        /// built from the six coordinates, so the output receives a copy rather than the GuideData
        /// instance, after the item is added if it is missing.
        /// </summary>
        private void WriteResult(GuideData data)
        {
            if (data == null)
            {
                OutputItems.SetValueByName(OUTPUT_TRAIN_RESULT, null);
            }
            else
            {
                if (OutputItems.GetItemByName(OUTPUT_TRAIN_RESULT) == null)
                {
                    InitResult();
                }
                if (_targetResultType == typeof(WorkpieceData))
                {
                    OutputItems.SetValueByName(OUTPUT_TRAIN_RESULT, new WorkpieceData()
                    {
                        ImageR = data.ImageR,
                        ImageX = data.ImageX,
                        ImageY = data.ImageY,
                        RobotR = data.RobotR,
                        RobotX = data.RobotX,
                        RobotY = data.RobotY
                    });
                }
                else if (_targetResultType == typeof(TrainData))
                {
                    OutputItems.SetValueByName(OUTPUT_TRAIN_RESULT, new TrainData()
                    {
                        ImageR = data.ImageR,
                        ImageX = data.ImageX,
                        ImageY = data.ImageY,
                        RobotR = data.RobotR,
                        RobotX = data.RobotX,
                        RobotY = data.RobotY
                    });
                }
            }
        }

        // 应当由主原子加载生成图像
        public void LoadImageAndRegister(ICogImage image)
        {
            (this.Setting as AtomSettingFeatureGrabbing).FeatureGrabbingPackge.RegisterImage(this, image);
        }

        public ICogImage DoCalib()
        {
            var setting = this.Setting as AtomSettingFeatureGrabbing;
            // GetReferencedData resolves RefImage; anything that is not an ICogImage, including
            // null, gives error 0x00430014.
            var iimage = setting.GetReferencedData(setting.RefImage) as ICogImage;
            if (iimage == null)
            {
                SetErrorInfo("0x00430014", "", null);
                return null;
            }
            else
            {
                // All later work, calibrated or not, uses the image returned by
                // CogImageHelper.CloneImage rather than the referenced object.
                ICogImage image = CogImageHelper.CloneImage(iimage, true);
                if (setting.UseCurrentCalibration)
                {
                    // With UseCurrentCalibration the calibration inner atom runs on the image and
                    // its OutputImage is what gets registered and returned; a null or
                    // non-ICogImage value gives 0x00430015, and an absent OutputImage item throws
                    // a NullReferenceException that reaches DoRun's catch.
                    setting.CalibForRunModeInnerAtom.Setting.InputImage = image;
                    setting.CalibForRunModeInnerAtom.Run(false);
                    var outImage = setting.CalibForRunModeInnerAtom.OutputItems.GetItemByName("OutputImage").Value as ICogImage;
                    if (outImage != null)
                    {
                        // DoRun calls RunPackge only after this registration with the feature
                        // package.
                        LoadImageAndRegister(outImage);
                        return outImage;
                    }
                    else
                    {
                        SetErrorInfo("0x00430015", "", null);
                        return null;
                    }
                }
                else
                {
                    LoadImageAndRegister(image);
                    return image;
                }
            }
        }
        public override bool Validate()
        {

            // In custom mode the ValidateRefItem result is replaced: the command counts as valid
            // only when CustomValue is non-null and its text is not empty. In reference mode
            // ValidateRefItem alone decides.
            bool inputValid = _setting.ValidateRefItem(_setting.RefCMD);
            if (!_setting.RefCMD.IsReferenceMode)
            {
                if (_setting.RefCMD.CustomValue == null)
                {
                    inputValid = false;
                }
                else
                {
                    inputValid = _setting.RefCMD.CustomValue.ToString() != string.Empty;
                }
            }
            if (!inputValid)
            {
                AppendBuildMessage("0x00430017", "", InfoType.Error);
            }
            // Both checks run and post their own build message before the results are combined, so
            // both errors can be reported in one validation.
            bool imageValid = _setting.ValidateRefItem(_setting.RefImage);

            if (!imageValid)
            {
                AppendBuildMessage("0x00430018", "", InfoType.Error);
            }

            // base.Validate() is evaluated first, so it always runs, even when the command or
            // image check has failed.
            return base.Validate() && inputValid && imageValid;
        }


        protected override AtomStatus DoRun()
        {
            try
            {
                // Throws on a failed inner setting status; the catch below reports it as
                // 0x00430012 with the message key as text.
                CheckInnerAtomState();
                AtomSettingFeatureGrabbing setting = this.Setting as AtomSettingFeatureGrabbing;
                if (AtomStartRun != null)
                {
                    AtomStartRun(this, true);
                }

                // The command is parsed before any image work, so a short or non-numeric command
                // fails the run without calibrating. On success it has already written the robot
                // X, Y, R and command outputs, and these stay set if a later step fails, since
                // failure paths clear only the result and record outputs.
                var trainingResult = InitGuideData();
                var calibImage = this.DoCalib();
                // DoCalib has already set its own error code when it returns null.
                if (calibImage == null)
                {
                    WriteResult(null);
                    OutputItems.SetValueByName(OUTPUT_RECORD, null);
                    return AtomStatus.Error;
                }
                // The feature package is run only on CogImage8Grey; any other image type,
                // calibrated or not, gives 0x00430013.
                if(!(calibImage is CogImage8Grey))
                {
                    SetErrorInfo("0x00430013", "", null);
                    WriteResult(null);
                    OutputItems.SetValueByName(OUTPUT_RECORD, null);
                    return AtomStatus.Error;
                }
                if (calibImage != null)
                {
                    // RunPackge works after DoCalib has registered the image; false gives
                    // 0x00430016 and clears the result and record outputs.
                    if (!setting.FeatureGrabbingPackge.RunPackge()) { SetErrorInfo("0x00430016", "", null); WriteResult(null); OutputItems.SetValueByName(OUTPUT_RECORD, null); return AtomStatus.Error; }
                    // Reads the located point and angle into trainingResult and the pixel outputs,
                    // and already writes the result output once.
                    GenGuideData(trainingResult);
                    WriteResult(trainingResult);//这里会写入图像和机械坐标
                    // For TrainData this blocks the run until the user answers the save dialog on
                    // the main thread.
                    SaveTrainDataFile(trainingResult, calibImage); //如果使用原来的数据，这句不需要
                    //可以取Record保存为文件并且显示Record
                    object record = setting.FeatureGrabbingPackge.InvokeFunc(PackgeCmdFunckInvoke.CmdGetRecord);
                    // A null record leaves the record output holding its previous value.
                    if (record != null)
                    {
                        OutputItems.SetValueByName(OUTPUT_RECORD, record);
                    }
                }
                else
                {
                    SetErrorInfo("0x00430011", TranslateHelper.Translate("0x00430011"), null);
                    WriteResult(null);
                    OutputItems.SetValueByName(OUTPUT_RECORD, null);
                    return AtomStatus.Error;
                }

            }
            catch (Exception ex)
            {
                // ex.Message goes in as the text; for the exceptions thrown by this class it is a
                // translation key such as Atom.FeatureGrabbing.WorkPieceDataFailed.
                SetErrorInfo("0x00430012", ex.Message, ex.ToString(), null);
                WriteResult(null);
                OutputItems.SetValueByName(OUTPUT_RECORD, null);
                return AtomStatus.Error;
            }
            Console.WriteLine("FeatureGrabbing" + DateTime.Now.ToString());
            // The atom's final status comes from base.DoRun once every step above has succeeded.
            return base.DoRun();
        }

        /// <summary>
        /// Does nothing unless the target type is TrainData. The whole body runs through
        /// ServiceManager.MainDispatcher.Invoke, which waits for it to finish, so the dialogs are
        /// built and shown on the main thread.
        /// </summary>
        private void SaveTrainDataFile(GuideData data, ICogImage img)
        {
            if (_targetResultType == typeof(TrainData))
            {
                Action action = new Action(
                    () =>
                    {
                        string shotFilePath = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\" + CALIB_PATH;
                        bool? dlgResult = false;
                        // Whether the text file exists only picks which dialog wording is shown;
                        // in both cases only an OK answer leads to writing.
                        if (System.IO.File.Exists(shotFilePath + DisplayName + ".txt"))
                        {
                            // 弹框是否覆盖                        
                            FeatureTrainMessageBox dlg = new FeatureTrainMessageBox(
                                TranslateHelper.Translate("FeatureTrainMessageBox.Title"),
                                string.Format(TranslateHelper.Translate("FeatureTrainMessageBox.FileExistsContent"), this.DisplayName + ".txt", this.DisplayName + ".bmp"),
                                TranslateHelper.Translate("FeatureTrainMessageBox.FileExistsOk"),
                                TranslateHelper.Translate("FeatureTrainMessageBox.FileExistsCancel"));
                            var viewmodel = (MessageBoxViewModel)dlg.DataContext;
                            dlg.ShowDialogExtension();
                            dlgResult = viewmodel.MessageBoxResult == MessageBoxResultExtend.OK;
                            viewmodel.Clean();
                        }
                        else
                        {
                            // 跳框是否存储生成                    
                            FeatureTrainMessageBox dlg = new FeatureTrainMessageBox(
                                TranslateHelper.Translate("FeatureTrainMessageBox.Title"),
                                string.Format(TranslateHelper.Translate("FeatureTrainMessageBox.FileNotExistsContent"), this.DisplayName + ".txt",this.DisplayName + ".bmp"),
                                TranslateHelper.Translate("FeatureTrainMessageBox.FileNotExistsOk"),
                                TranslateHelper.Translate("FeatureTrainMessageBox.FileNotExistsCancel"));

                            var viewmodel = (MessageBoxViewModel)dlg.DataContext;
                            dlg.ShowDialogExtension();
                            dlgResult = viewmodel.MessageBoxResult == MessageBoxResultExtend.OK;
                            viewmodel.Clean();
                        }
                        if (dlgResult == true)
                        {
                            using (System.IO.StreamWriter file = new System.IO.StreamWriter(shotFilePath + DisplayName + ".txt"))
                            {
                                file.WriteLine("RobotX,RobotY,RobotR,ImageX,ImageY,ImageR");
                                file.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", data.RobotX, data.RobotY, data.RobotR, data.ImageX, data.ImageY, data.ImageR));
                            }
                            if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(VPModule.Atom, this.GetType().Name, this.Owner, $"{TranslateHelper.Translate("Atom.FeatureGrabbing.FeatureResultSaved")} : {shotFilePath + DisplayName + ".txt"}");
                            }

                            #region 生成缩略图存储

                            IBitmap bm = null;
                            // With a null image bm stays null, SaveBitmap returns an empty path,
                            // and that empty path is what gets logged.
                            if (img != null)
                            {
                                var cogImage = img;
                                var icogContainer = new ICogImageContainer(cogImage);
                                bm = icogContainer.ToBitmap();
                            }
                            string errorMessage = null;
                            var outputFileName = SaveBitmap(bm, out errorMessage);
                            if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(VPModule.Atom, this.GetType().Name, this.Owner, $"{TranslateHelper.Translate("Atom.FeatureGrabbing.FeatureImageSaved")} : {outputFileName}");

                            }
                            #endregion
                        }
                        else
                        {
                            if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                            {
                                RunningLog.WriteInfo(VPModule.Atom, this.GetType().Name, this.Owner, $"{TranslateHelper.Translate("Atom.FeatureGrabbing.DoNotSave")} : {shotFilePath + DisplayName + ".txt"}");
                            }
                        }
                    });
                ServiceManager.MainDispatcher.Invoke(action);
            }
        }
        /// <summary>
        /// Writes DisplayName.bmp into IMAGE_PATH under the ZALNOVIO folder and creates the folder if
        /// needed. Returns the full path, or an empty string when there is no bitmap or the folder
        /// is blank.
        /// </summary>
        private string SaveBitmap(IBitmap bm, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (bm == null)
            {
                errorMessage = this.Translate(SegImageFormatIncorrect) ?? "";
                return string.Empty;
            }
            else
            {
                string folder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder + @"\" + IMAGE_PATH;
                string fileName = this.DisplayName + ".bmp";
                if (!string.IsNullOrWhiteSpace(folder))
                {
                    if (!System.IO.Directory.Exists(folder))
                    {
                        System.IO.Directory.CreateDirectory(folder);
                    }
                    string fullName = folder + "\\" + fileName;
                    ServiceManager.Instance.GetService<IImageStorageService>().Save(new ImageInfo
                    {
                        FilePath = fullName,
                        ImageFormat = ImageFormat.Bmp,
                        Bitmap = bm
                    }, true, false);
                    return fullName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion
        /// <summary>
        /// All three status updates run before any is checked, so each part's status is refreshed
        /// even when an earlier one fails; the first failure in input, calibration, feature order
        /// picks the message.
        /// </summary>
        private void CheckInnerAtomState()
        {
            var setting = this.Setting as AtomSettingFeatureGrabbing;
            bool b1 = setting.UpdateInputSettingStatus();
            bool b2 = setting.UpdataCalibSettingStatus();
            bool b3 = setting.UpdateFeatureSettingStatus();
            if (!b1)
            {
                throw new Exception(@"Atom.FeatureGrabbing.InputSettingStatusFailed");
            }
            if (!b2)
            {
                throw new Exception(@"Atom.FeatureGrabbing.CalibSettingStatusFailed");
            }
            if (!b3)
            {
                throw new Exception(@"Atom.FeatureGrabbing.FeatureSettingStatusFailed");
            }
        }
        private void GenGuideData(GuideData trainingResult)
        {
            var setting = this.Setting as AtomSettingFeatureGrabbing;
            // InvokeFunc returns object and these are unboxing casts, so a result of another type
            // throws InvalidCastException and a null throws NullReferenceException, both ending in
            // DoRun's catch.
            var Pt = (System.Windows.Point)(setting.FeatureGrabbingPackge.InvokeFunc(PackgeCmdFunckInvoke.CmdGetPoint));
            double angle = (double)(setting.FeatureGrabbingPackge.InvokeFunc(PackgeCmdFunckInvoke.CmdGetAngle));
            trainingResult.ImageX = Pt.X;
            trainingResult.ImageY = Pt.Y;
            trainingResult.ImageR = angle;
            // 输出如下
            OutputItems.SetValueByName(OUTPUT_PIXEL_X, trainingResult.ImageX);
            OutputItems.SetValueByName(OUTPUT_PIXEL_Y, trainingResult.ImageY);
            OutputItems.SetValueByName(OUTPUT_PIXEL_R, trainingResult.ImageR);
            WriteResult(trainingResult);
        }
        private GuideData InitGuideData()
        {
            AtomSettingFeatureGrabbing setting = this.Setting as AtomSettingFeatureGrabbing;

            // A RefCMD value that is not a string becomes null here, which GetInputXYR returns as
            // null and GetGuideData turns into an exception.
            string inputCMD = setting.GetReferencedData(setting.RefCMD) as string;
            var inputXYR = this.GetInputXYR(inputCMD);
            GuideData trainingResult = GetGuideData(inputXYR);
            OutputItems.SetValueByName(OUTPUT_REAL_X, trainingResult.RobotX);
            OutputItems.SetValueByName(OUTPUT_REAL_Y, trainingResult.RobotY);
            OutputItems.SetValueByName(OUTPUT_REAL_R, trainingResult.RobotR);

            // Adds the command output again if it is missing, so the assignment below has an item
            // to set.
            if (OutputItems.GetItemByName(OUTPUT_CMD) == null) { AddOutputItem(OUTPUT_CMD, true, typeof(string)); }
            OutputItems.SetValueByName(OUTPUT_CMD, inputCMD);

            return trainingResult;
        }

        private GuideData GetGuideData(List<double> inputXYR)
        {
            GuideData data = new GuideData();
            // Needs at least INPUTCMD_MINIMUM_LENGTH minus INPUT_POSITION_INDEX, that is 3,
            // values; values after the third are ignored. A null list, from a null or too-short
            // command, throws the WorkPieceDataFailed key.
            if (inputXYR != null && inputXYR.Count >= INPUTCMD_MINIMUM_LENGTH - INPUT_POSITION_INDEX)
            {
                data.RobotX = inputXYR[0];
                data.RobotY = inputXYR[1];
                data.RobotR = inputXYR[2];
            }
            else
            {
                throw new Exception(@"Atom.FeatureGrabbing.WorkPieceDataFailed");
            }
            return data;
        }

        /// <param name="inputCMD">收到的输入命令</param>
        private List<double> GetInputXYR(string inputCMD)
        {
            if (inputCMD == null) { return null; }

            string[] inputCMDs = inputCMD.Split(',');
            // Example: "a,b,c,d,e,100.5,20,0" has 8 fields, so fields 5 to 7 give [100.5, 20, 0];
            // a command with 7 or fewer fields returns null. Fields before index 5 are never
            // parsed, so they may hold any text.
            if (INPUTCMD_MINIMUM_LENGTH <= inputCMDs.Length)
            {
                List<double> xyr = new List<double>();
                for (int i = INPUT_POSITION_INDEX; i < inputCMDs.Length; i++)
                {
                    // double.Parse uses the invariant culture and throws on a non-numeric field.
                    // That exception reaches the catch in DoRun, which reports it as 0x00430012.
                    xyr.Add(double.Parse(inputCMDs[i], System.Globalization.CultureInfo.InvariantCulture));
                }
                return xyr;
            }
            else
            {
                return null;
            }
        }

        public void Dispose()
        {
            // Ends the calibration inner atom's watching; OnDeleted makes the same call, so both
            // deletion and disposal stop it.
            _setting.CalibForRunModeInnerAtom.StopWatching();
        }
    }
}
