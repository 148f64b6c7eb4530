/*
 * Runs one step of a hand-eye calibration on each execution. It builds a calibration command,
 * either from a referenced command string or from a step index plus referenced X, Y and R offsets,
 * and has the CalibManager held in the setting execute it. It then publishes the step's returned
 * command, pass flags, image and record on named output items. Centre, tool, rotation-mode,
 * result-folder and RMS outputs carry values only after an EC step and are otherwise reset to NaN
 * or empty. The vision library mode given to the constructor decides which service supplies the
 * image and record output types, and whether the outputs are converted to Cognex objects.
 * Validation checks the references that the command source, image source and target modes need,
 * and a manual-reset event lets one thread wait for a run signal that another thread sets.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
     /// <summary>
     /// Besides running steps, the atom owns its CalibManager, which it disposes, and an attached
     /// file under SegRelativeFolder that is moved to or restored from a temp-removed area as the
     /// atom is deleted or added.
     /// </summary>
     [EditByHMI]
     public class AtomHandEye : AtomRunningBase, IAtomHeavy, IAtomImportExport, IAttachFileAtom, IDisposable
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="visionLibMode">视觉算法库模式：VP算法库或Cognex算法库。
        /// VP算法库模式，输出和TaskRun兼容；
        /// Cognex算法库模式，输出和VisionPro兼容。</param>
        public AtomHandEye(VisionLibMode visionLibMode)
        {
            // CreateSetting reads this mode, and CalibrationService falls back to it while no
            // setting exists yet.
            _visionLibMode = visionLibMode;
            _analysisService = ServiceManager.Instance.GetService<ICTAnalysisService>(); //ICT性能分析开关
            // The event is created signalled, so the first WaitRunOpenSignal returns without any
            // earlier SetRunOpenSignal.
            _runOpenEvent = new ManualResetEvent(true); //50ms节拍放行开关
        }

        #endregion

        #region 设定

        /// <summary>
        /// Typed copy of the setting; the same object is also assigned to the base Setting
        /// property, which most methods read back through a cast.
        /// </summary>
        private AtomHandEyeSetting _setting;
        /// <summary>
        /// 50ms节拍放行开关
        /// </summary>
        private ManualResetEvent _runOpenEvent;
        /// <summary>
        /// ICT性能分析开关
        /// </summary>
        private ICTAnalysisService _analysisService;
        /// <summary>
        /// 视觉算法库模式：VP算法库或Cognex算法库。
        /// VP算法库模式，输出和TaskRun兼容；
        /// Cognex算法库模式，输出和VisionPro兼容。
        /// </summary>
        private VisionLibMode _visionLibMode;

        /// <summary>
        /// The manager is attached after the assignment to Setting, so any work done inside that
        /// assignment sees a setting with no CalibManager yet.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomHandEyeSetting(this, _visionLibMode);
            Setting = _setting;//包括了序列化
            _setting.CalibManager = CreateCalibManager(_visionLibMode);

        }

        /// <summary>
        /// Each call returns a new manager bound to this atom; it does not replace the one the
        /// setting already holds.
        /// </summary>
        public CalibManager CreateCalibManager(VisionLibMode visionLibMode)
        {
            return new CalibManager(this, visionLibMode);
        }

        #region Output
        /// <summary>
        /// Output item names; each has a display-name constant below, and DoRun and ResetOutput
        /// look items up by these names.
        /// </summary>
        private const string SegImage = "Image";
        private const string SegRecord = "Record";
        private const string SegCommand = "Command";
        private const string SegSingleStepResult = "SingleStepResult";
        private const string SegTotalResult = "TotalResult";
        private const string SegCenterX = "CenterX";
        private const string SegCenterY = "CenterY";
        private const string SegToolX = "ToolX";
        private const string SegToolY = "ToolY";
        public const string SegOldRelativeFolder = @"Config\Guide";
        /// <summary>
        /// OnDeleted and OnAdded join this folder with the setting's local file name to form the
        /// relative path of the attached file.
        /// </summary>
        public const string SegRelativeFolder = @"Config\FlowAndTool\ModuleTool\GuideTool";
        private const string SegImageDisplayName = "Image";
        private const string SegRecordDisplayName = "Record";
        private const string SegCommandDisplayName = "Command";
        private const string SegSingleStepResultDisplayName = "Single Step Result";
        private const string SegTotalResultDisplayName = "Total Result";
        private const string SegCenterXDisplayName = "Center X";
        private const string SegCenterYDisplayName = "Center Y";
        private const string SegToolXDisplayName = "Tool X";
        private const string SegToolYDisplayName = "Tool Y";

        private const string SegRotationMode = "RotationMode";
        private const string SegRotationModeDisplayName = "Rotation Mode";

        /// <summary>
        /// DoRun also adds the result folder and RMS items at run time if an output list lacks
        /// them.
        /// </summary>
        private const string SegResultDataFileFolder = "ResultDataFileFolder";
        private const string SegResultDataFileFolderDisplayName = "Result Data Folder";

        private const string SegRMS = "RMS";
        private const string SegRMSDisplayName = "RMS";

        /// <summary>
        /// 获取到的数据结果保存的绝对路径：DAT文件夹
        /// </summary>
        private static string _resultDataFileFolder = @"Config\FlowAndTool\Calibration\";

        /// <summary>
        /// Runs once, before the type is first used. For example, a resource value "Data\HandEye"
        /// with a ZALNOVIO folder of D:\App becomes D:\App\Data\HandEye, while "E:\Cal" is kept
        /// unchanged.
        /// </summary>
        static AtomHandEye()
        {
            // The folder comes from the FactoryDebug resource with a relative default. A value
            // without a drive colon is treated as relative and is placed under the ZALNOVIO folder.
            _resultDataFileFolder = ResourceManager.GetValue("FactoryDebug", "HandEyeResultDataFolder", @"Config\FlowAndTool\Calibration\");
            // If the service lookup or Path.Combine throws, the exception is swallowed and the
            // folder stays as read from the resource, so it may remain relative.
            try
            {
                IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                if (!_resultDataFileFolder.Contains(":"))
                {
                    _resultDataFileFolder = Path.Combine(zalnovioService.ZalnovioFolder, _resultDataFileFolder);
                }
            }
            catch { }
        }

        /// <summary>
        /// Registers the twelve outputs in a fixed order; the image and record types come from
        /// CalibrationService, so they follow the library mode.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            AddOutputItem(SegImage, true, OutputImageType, SegImageDisplayName);
            AddOutputItem(SegRecord, true, OutputRecordType, SegRecordDisplayName);
            AddOutputItem(SegCommand, true, typeof(string), SegCommandDisplayName);
            AddOutputItem(SegSingleStepResult, true, typeof(bool), SegSingleStepResultDisplayName);
            AddOutputItem(SegTotalResult, true, typeof(bool), SegTotalResultDisplayName);
            AddOutputItem(SegCenterX, true, typeof(double), SegCenterXDisplayName);
            AddOutputItem(SegCenterY, true, typeof(double), SegCenterYDisplayName);
            AddOutputItem(SegToolX, true, typeof(double), SegToolXDisplayName);
            AddOutputItem(SegToolY, true, typeof(double), SegToolYDisplayName);
            AddOutputItem(SegRotationMode, true, typeof(string), SegRotationModeDisplayName);
            AddOutputItem(SegResultDataFileFolder, true, typeof(string), SegResultDataFileFolderDisplayName);
            AddOutputItem(SegRMS, true, typeof(double), SegRMSDisplayName);
        }

        #endregion
        #endregion

        #region 公开类型、属性

        public override FeatureCodeType FeatureCode => FeatureCodeType.BaseMark;

        /// <summary>
        /// The service is looked up again on every read, so the type follows the current library
        /// mode.
        /// </summary>
        public Type OutputImageType => CalibrationService.GetImageType();

        public Type OutputRecordType => CalibrationService.GetRecordType();

        /// <summary>
        /// Once a setting exists, its CalibManager's mode takes precedence over the constructor
        /// mode, and that manager must then be set. VpAlgorithmLib maps to IVPAlgorithmService and
        /// every other mode maps to ICogService.
        /// </summary>
        public IHandEyeCalibrationService CalibrationService
        {
            get
            {
                if (_setting != null)
                {
                    if (_setting.CalibManager.VisionLibMode == VisionLibMode.VpAlgorithmLib)
                    {
                        return ServiceManager.Instance.GetService<IVPAlgorithmService>();
                    }
                    else
                    {
                        return ServiceManager.Instance.GetService<ICogService>();
                    }
                }
                else
                {
                    if (_visionLibMode == VisionLibMode.VpAlgorithmLib)
                    {
                        return ServiceManager.Instance.GetService<IVPAlgorithmService>();
                    }
                    else
                    {
                        return ServiceManager.Instance.GetService<ICogService>();
                    }
                }
            }
        }

        /// <summary>
        /// true：如果某个工具不手动设置文件名时，执行时会自动生成文件名
        /// </summary>
        private bool _needSaveAttachFile = true;

        public bool NeedSaveAttachFile
        {
            // Settings that come from the old folder always report true, so the setter can turn
            // the flag off only for other settings.
            get => _needSaveAttachFile || (Setting as AtomHandEyeSetting).IsFromOldFolder;
            set => _needSaveAttachFile = value;
        }
        #endregion

        #region 算法

        /// <summary>
        /// 重新设置图像输出端口
        /// </summary>
        private void ResetOutput()
        {
            // Only the derived centre, tool, RMS, folder and rotation outputs are cleared;
            // Command, Image, Record and both result flags keep whatever was last written. The two
            // string items are checked first because they may be missing from the output list
            // until DoRun adds them.
            OutputItems.SetValueByName(SegCenterX, double.NaN);
            OutputItems.SetValueByName(SegCenterY, double.NaN);
            OutputItems.SetValueByName(SegToolX, double.NaN);
            OutputItems.SetValueByName(SegToolY, double.NaN);
            OutputItems.SetValueByName(SegRMS, double.NaN);
            if (OutputItems.ContainsByName(SegResultDataFileFolder))
            {
                OutputItems.SetValueByName(SegResultDataFileFolder, string.Empty);
            }
            if (OutputItems.ContainsByName(SegRotationMode))
            {
                OutputItems.SetValueByName(SegRotationMode, string.Empty);
            }
        }

        /// <summary>
        /// Every failure path sets an error code, resets the derived outputs and returns Failed;
        /// Passed is returned only when the executed step's own status is good.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            base.DoRun();
            var setting = Setting as AtomHandEyeSetting;

            try
            {
                #region 获取指令

                // In CommandInput mode the command is read straight from the referenced item;
                // otherwise it is built from a step's command format.
                var command = string.Empty;
                if (setting.CalibManager.CommandSourceMode == CommandSourceMode.CommandInput)
                {
                    command = setting.GetReferencedData<string>(setting.Command);
                }
                else
                {
                    // Index is one-based. With three steps, index 3 takes CalibSteps[2]'s command
                    // format and fills its X, Y and R with the referenced offsets; an index above
                    // the count leaves the command empty, which fails just below.
                    var index = Convert.ToInt32(setting.GetReferencedData(setting.Index));
                    var offsetX = Convert.ToDouble(setting.GetReferencedData(setting.X));
                    var offsetY = Convert.ToDouble(setting.GetReferencedData(setting.Y));
                    var offsetR = Convert.ToDouble(setting.GetReferencedData(setting.R));
                    if (setting.CalibManager.CalibSteps.Count > index - 1)
                    {
                        command = new CalibCommand(setting.CalibManager.CalibSteps[index - 1].CommandFormat.Command)
                        {
                            X = offsetX.ToString(),
                            Y = offsetY.ToString(),
                            R = offsetR.ToString(),
                        }.Command;
                    }
                }

                // Blank or whitespace-only commands fail before any parsing or step lookup.
                if (string.IsNullOrWhiteSpace(command))
                {
                    SetErrorInfo("0x00410306", command);
                    ResetOutput();
                    return AtomStatus.Failed;
                }
                var calibCommand = new CalibCommand(command);

                // In manual mode no step runs; the parsed command's return form is still written
                // to Command, and the run reports failure.
                if (setting.CalibManager.IsManual)
                {
                    SetErrorInfo("0x00410307", command);
                    OutputItems.SetValueByName(SegCommand, calibCommand.ToReturnCommand());
                    ResetOutput();
                    return AtomStatus.Failed;
                }

                #endregion

                #region 获取步骤

                // A command that matches no configured step fails with the same code as an empty
                // command. The step's statuses are read only after Execute has run it.
                var calibSetp = setting.CalibManager.GetStep(calibCommand);
                if (calibSetp == null)
                {
                    SetErrorInfo("0x00410306", command);
                    ResetOutput();
                    return AtomStatus.Failed;
                }
                setting.CalibManager.Execute(calibCommand);
                var singleStepStatus = true;
                // HNME and EC steps need both snap and calculation to succeed; any other control
                // needs only snap success.
                if (calibSetp.CommandFormat.Control == "HNME" || calibSetp.CommandFormat.Control == "EC")
                {
                    singleStepStatus = calibSetp.SnapStatus == CommandStatus.Success && calibSetp.CalculateStatus == CommandStatus.Success;
                }
                else
                {
                    singleStepStatus = calibSetp.SnapStatus == CommandStatus.Success;
                }

                OutputItems.SetValueByName(SegCommand, calibSetp.ReturnCommand);
                OutputItems.SetValueByName(SegSingleStepResult, singleStepStatus);
                // TotalResult is true only when every configured step has calculated successfully,
                // so it stays false until each step has run; with an empty step list, All returns
                // true.
                OutputItems.SetValueByName(SegTotalResult, setting.CalibManager.CalibSteps.All(x => x.CalculateStatus == CommandStatus.Success));
                // In VP mode the step's image and record are output directly. Otherwise they are
                // converted; if a conversion throws, that output and any not yet converted become
                // null without failing the run.
                if (setting.CalibManager.VisionLibMode == VisionLibMode.VpAlgorithmLib)
                {
                    OutputItems.SetValueByName(SegImage, calibSetp.Image);
                    OutputItems.SetValueByName(SegRecord, calibSetp.Record);
                }
                else
                {
                    var cogService = ServiceManager.Instance.GetService<ICogService>();
                    IICogImage cogImage = null;
                    IICogRecord cogRecord = null;
                    try
                    {
                        cogImage = cogService.VPImageToICogImage(calibSetp.Image);
                        cogRecord = cogService.CreateCogRecord(calibSetp.Record);
                    }
                    catch { }

                    OutputItems.SetValueByName(SegImage, cogImage?.Control);
                    OutputItems.SetValueByName(SegRecord, cogRecord?.Control);
                }
                // Only an EC step publishes the main camera stand's centre, tool and rotation
                // results; any other step resets these outputs.
                if (calibSetp.CommandFormat.Control == "EC")
                {
                    OutputItems.SetValueByName(SegCenterX, setting.CalibManager.MainCameraStand.CenterX);
                    OutputItems.SetValueByName(SegCenterY, setting.CalibManager.MainCameraStand.CenterY);
                    OutputItems.SetValueByName(SegToolX, setting.CalibManager.MainCameraStand.ToolX);
                    OutputItems.SetValueByName(SegToolY, setting.CalibManager.MainCameraStand.ToolY);
                    if (OutputItems.ContainsByName(SegRotationMode))
                    {
                        OutputItems.SetValueByName(SegRotationMode, setting.CalibManager.MainCameraStand.RotationMode.ToString());
                    }
                    #region 创建数据
                    // Adding a missing item may throw, but the finally block still writes the
                    // folder whenever the item exists.
                    try
                    {
                        if (!OutputItems.ContainsByName(SegResultDataFileFolder))
                        {
                            AddOutputItem(SegResultDataFileFolder, true, typeof(string), SegResultDataFileFolderDisplayName);
                        }
                        if (!OutputItems.ContainsByName(SegRMS))
                        {
                            AddOutputItem(SegRMS, true, typeof(double), SegRMSDisplayName);
                        }
                    }
                    catch { }
                    finally
                    {
                        if (OutputItems.ContainsByName(SegResultDataFileFolder))
                        {
                            OutputItems.SetValueByName(SegResultDataFileFolder, _resultDataFileFolder);
                        }
                    }

                    try
                    {
                        if (OutputItems.ContainsByName(SegRMS))
                        {
                            // RMS is rounded to three decimals, so 0.12345 becomes 0.123. Any
                            // failure while reading it leaves the previous RMS value, because this
                            // path did not reset the outputs first.
                            OutputItems.SetValueByName(SegRMS, Math.Round(_setting.CalibManager.MainCameraStand.CalibrationData.NPoint.RMS, 3));
                        }
                        
                    }catch { }
                    #endregion
                }
                else
                {
                    ResetOutput();
                }
                // A failed step keeps Command, the flags, Image and Record, but clears the derived
                // values written just above.
                if (!singleStepStatus)
                {
                    SetErrorInfo("0x00410308", calibSetp.ErrorMessage);
                    ResetOutput();
                    return AtomStatus.Failed;
                }

                #endregion
            }
            catch (Exception e)
            {
                // Any exception above, including a failed conversion of the index or the offsets,
                // is reported with the exception's message.
                SetErrorInfo("0x00410309", e.Message);
                ResetOutput();
                return AtomStatus.Failed;
            }

            return AtomStatus.Passed;
        }

        /// <summary>
        /// The attached file is moved aside only when the local file exists. OnAdded reverts the
        /// same relative path, so a delete followed by an add restores the file.
        /// </summary>
        public override void OnDeleted()
        {
            base.OnDeleted();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            if (File.Exists(_setting.LocalFilePath))
            {
                TempFileHelper.MoveToTempRemoved(zalnovioService.ZalnovioFolder, $@"{AtomHandEye.SegRelativeFolder}\{_setting.LocalFileName}");
            }
        }


        /// <summary>
        /// Reverts without checking for a file, relying on the temp-removed helper to handle a path
        /// that was never moved.
        /// </summary>
        public override void OnAdded()
        {
            base.OnAdded();
            IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();

            TempFileHelper.RevertFromTempRemoved(zalnovioService.ZalnovioFolder, $@"{AtomHandEye.SegRelativeFolder}\{_setting.LocalFileName}");
        }
        #endregion

        #region Release资源

        /// <summary>
        /// Releases the calibration manager and the image-saving task; GC.SuppressFinalize only
        /// skips finalization for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the CalibManager and closes the task manager keyed "SaveImage_" plus the atom
        /// Id; any exception from either step is swallowed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                (Setting as AtomHandEyeSetting)?.CalibManager?.Dispose();
                //释放图像的任务
                ITaskManagerFactory taskManagerFactory = ServiceManager.Instance.GetService<ITaskManagerFactory>();
                taskManagerFactory.GetTaskManager($"SaveImage_{Id}", ThreadPriority.Normal, 0).Close();
            }
            catch { }
        }
        #endregion

        #region 配置校验

        public override bool Validate()
        {
            // The non-short-circuit & runs ValidateGeneralConfig even when base validation fails,
            // so every build message is collected in one pass.
            return base.Validate() & ValidateGeneralConfig();
        }

        private bool ValidateGeneralConfig()
        {
            var validate = true;
            var setting = Setting as AtomHandEyeSetting;
            // Command references are checked only outside manual mode, because manual mode never
            // builds a command in DoRun.
            if (!setting.CalibManager.IsManual)
            {
                
                if (setting.CalibManager.CommandSourceMode == CommandSourceMode.CommandInput)
                {
                    // A command that is not a reference must still have a non-blank literal value,
                    // or the same message is appended.
                    if (!setting.ValidateRefItem(setting.Command))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410300", null, InfoType.Error);
                        validate = false;
                    }
                    else if (!setting.ContainsReference(setting.Command) && string.IsNullOrWhiteSpace(setting.Command.CustomValue))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410300", null, InfoType.Error);
                        validate = false;
                    }
                }
                else
                {
                    // In index mode, Index, X, Y and R must each be a valid reference rather than
                    // a literal; each failure appends the same code, so up to four messages can
                    // result.
                    if (!setting.ValidateRefItem(setting.Index))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }
                    else if (!setting.ContainsReference(setting.Index))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }

                    if (!setting.ValidateRefItem(setting.X))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }
                    else if (!setting.ContainsReference(setting.X))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }

                    if (!setting.ValidateRefItem(setting.Y))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }
                    else if (!setting.ContainsReference(setting.Y))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }

                    if (!setting.ValidateRefItem(setting.R))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }
                    else if (!setting.ContainsReference(setting.R))
                    {
                        Translate("CommandNotSet");
                        AppendBuildMessage("0x00410301", null, InfoType.Error);
                        validate = false;
                    }
                }

                
            }

            // In camera mode, every stand needs a non-blank camera id that the device service
            // resolves to an ICamera.
            if (setting.CalibManager.ImageSourceMode == CalibImageSourceMode.Camera)
            {
                var cameraService = ServiceManager.Instance.GetService<IDeviceService>();
                foreach (var standItems in setting.CalibManager.CameraStands)
                {
                    var camera = cameraService[standItems.CameraId] as ICamera;
                    if (string.IsNullOrWhiteSpace(standItems.CameraId))
                    {
                        Translate("CameraNotConfig");
                        AppendBuildMessage("0x00410302", null, InfoType.Error);
                        validate = false;
                    }
                    else if (camera == null)
                    {
                        var errcontent = Translate("CameraNotFound") + ":" + standItems.CameraId;
                        AppendBuildMessage("0x00410303", null, InfoType.Error);
                        validate = false;
                    }
                }
            }

            // In image-source mode, every stand's image source must be a valid reference.
            if (setting.CalibManager.ImageSourceMode == CalibImageSourceMode.ImageSource)
            {
                foreach (var standItems in setting.CalibManager.CameraStands)
                {
                    if (!setting.ValidateRefItem(standItems.ImageSource as RefItemBase))
                    {
                        Translate("ImageSourceNotConfig");
                        AppendBuildMessage("0x00410304", null, InfoType.Error);
                        validate = false;
                    }
                }
            }
            else if (setting.CalibManager.ImageSourceMode == CalibImageSourceMode.Zip)
            {
                IZalnovioService zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
                // The existence check uses the resolved path; for example "Zip\a.zip" becomes the
                // ZALNOVIO folder plus "\Zip\a.zip". A null custom value makes File.Exists return
                // false, which reports the file as not found.
                string path = setting.CalibManager.ZipFilePath.CustomValue;
                // A path without a drive colon is resolved against the ZALNOVIO folder, the same way as
                // the result folder.
                if (path != null && !path.Contains(":"))//不包含绝对路径
                {
                    path = zalnovioService.ZalnovioFolder + "\\" + path;
                }

                if (!setting.ValidateRefItem(setting.CalibManager.ZipFilePath))
                {
                    Translate("ZipFileNotConfig");
                    AppendBuildMessage("0x00410310", null, InfoType.Error);
                    validate = false;
                }
                else if (!File.Exists(path))
                {
                    Translate("ZipFileNotFound");
                    AppendBuildMessage("0x00410311", null, InfoType.Error);
                    validate = false;
                }

            }

            // In CustomXY target mode, the main stand's X, Y and record references are checked
            // whatever the image source mode.
            if (setting.CalibManager.MainCameraStand.CalibTargetMode == CalibTargetMode.CustomXY)
            {
                if (!setting.ValidateRefItem(setting.CalibManager.MainCameraStand.CustomX as RefItemBase))
                {
                    AppendBuildMessage("0x00410312", null, InfoType.Error);
                    validate = false;
                }

                if (!setting.ValidateRefItem(setting.CalibManager.MainCameraStand.CustomY as RefItemBase))
                {
                    AppendBuildMessage("0x00410313", null, InfoType.Error);
                    validate = false;
                }
                if (!setting.ValidateRefItem(setting.CalibManager.MainCameraStand.CustomRecord as RefItemBase))
                {
                    AppendBuildMessage("0x00410314", null, InfoType.Error);
                    validate = false;
                }
            }

            return validate;
        }

        #endregion

        #region 节拍时间
        /// <summary>
        /// 等待拍照信号
        /// </summary>
        public void WaitRunOpenSignal()
        {
            // Waits in one-second slices with no overall timeout, so the call blocks until
            // SetRunOpenSignal is called. The explicit Reset is needed because a manual-reset
            // event stays signalled after WaitOne, and each signal is meant to release only one
            // wait.
            do
            {
            } while (!_runOpenEvent.WaitOne(1000));//必须在定时时间内获取到，才进行下一步动作

            _runOpenEvent.Reset();
        }
        /// <summary>
        /// 发送拍照信号
        /// </summary>
        public void SetRunOpenSignal()
        {
            // The event stays signalled until the next WaitRunOpenSignal consumes it, so calling
            // Set twice before a wait still releases only one wait.
            _runOpenEvent.Set();
        }

        #endregion

        public void SubmitTimeUsed(string name, double timeUsed)
        {
            // Records the time under the given name with the performance-analysis service obtained
            // in the constructor.
            _analysisService.Add(name, timeUsed);
        }

        protected override void UpdateCommonResultStatus(bool runResult, DateTime startTime, DateTime endTime)
        {
            base.UpdateCommonResultStatus(runResult, startTime, endTime);

            // Time used is submitted under DisplayName only when analysis is active and the common
            // result holds a boxed double; any other type is skipped.
            if (_analysisService.Valid)
            {
                object segTimeUsed = CommonResultItems.GetValueByName(SegTimeUsed);
                if (segTimeUsed is double)
                {
                    SubmitTimeUsed(DisplayName, (double)segTimeUsed);
                }
            }
        }

        public override IAtom Clone()
        {
            // The clone takes the mode from the current setting rather than the constructor
            // argument; DoClone copies the remaining state.
            var atom = new AtomHandEye(_setting.VisionLibMode);
            DoClone(atom);
            return atom;
        }

        protected override string Translate(string content)
        {
            // Keys get a fixed prefix, so "CommandNotSet" is looked up as
            // "Atom.Calibration.CommandNotSet".
            return TranslateHelper.Translate("Atom.Calibration." + content, true, false);
        }
    }
}
