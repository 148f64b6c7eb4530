/*
 * Runs a calibration object loaded from a file named by the setting's selected entry and writes
 * the corrected image and a transform into the output items. The file is looked up in the current
 * calibration folder first and then in the older one. Validate and DoRunCogTool both reload the
 * file when NeedReloadCalibFile is set or no tool is held. A load keeps either a checkerboard tool
 * in CalibTool or a tool block in CalibToolBlock, and leaves the other null. A FileSystemWatcher,
 * started when the setting is created, watches the current folder and either reloads at once or
 * sets the flag so the next run reloads. _calibToolLocker serializes reloads and runs between the
 * flow thread and the watcher callbacks.
 */
#pragma warning disable
using Cognex.VisionPro;
using Cognex.VisionPro.CalibFix;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.ToolBlock;
using System;
using System.IO;
using System.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// Runs a camera calibration loaded from a .evrinex file, either a bare checkerboard tool or a tool
    /// block, and outputs the corrected image and the calibrated-to-image transform.
    /// </summary>
    public class InnerAtom_CalibForRunMode : InnerAtomBase
    {

        #region Const Field

        /// <summary>
        /// Atom 類別名稱
        /// </summary>
        public const string CreatorName = "CalibForRunMode";

        /// <summary>
        /// Output item names, registered in SetDefaultOutputItems and filled by the three run
        /// paths.
        /// </summary>
        public const string OUTPUT_IMAGE = "OutputImage";
        public const string OUTPUT_TRANSFORM = "Transform";
        /// <summary>
        /// Terminal names the loaded tool block must expose: RunAllTool writes the image to this
        /// input and reads the corrected image from the output of the same name.
        /// </summary>
        private const string TOOLBLOCK_INPUT_IMAGE = "InputImage";
        private const string TOOLBLOCK_OUTPUT_IMAGE = "OutputImage";
        /// <summary>
        /// Optional bool input of the tool block; when it is missing or null, RunToolBlock treats
        /// it as true.
        /// </summary>
        private const string INPUT_NEED_DISTORTION_CORRECTION = "NeedDistortionCorrection";
        /// <summary>
        /// Name RunNPoint uses to look up the N-point tool inside the tool block.
        /// </summary>
        private const string TOOL_NPOINT_NAME = "NPOINT";

        /// <summary>
        /// CalibrationConfig Path
        /// </summary>
        private const string CALIB_PATH = @"Config\FlowAndTool\Calibration";

        /// <summary>
        /// Fallback folder, under the same service folder, that is tried when a file is missing
        /// from CALIB_PATH. StartWatching does not watch it.
        /// </summary>
        private const string OLD_CALIB_PATH = @"Config\Calibration";

        /// <summary>
        /// Reset to this text at the start of each DoRunCogTool, then replaced by whichever failure
        /// path is taken.
        /// </summary>
        private string errorText = "Unknow Error content!";

        public string ErrorText
        {
            get => errorText;
            private set => errorText = value;
        }

        // 是否重新讀 Calib File，若為 True，會重新讀 Calib File
        internal bool NeedReloadCalibFile { set; get; } = true;

        // 用於監控目錄數據，Flow Abort 後釋放監控。
        private FileSystemWatcher _watcher;

        /// <summary>
        /// Guards CalibTool and CalibToolBlock. Monitor locks are reentrant, so ReloadCalibTool can
        /// lock again while DoRunCogTool already holds the lock.
        /// </summary>
        private object _calibToolLocker = new object();

        private CogRecord _emptyRecord;

        /// <summary>
        /// Set by ReloadCalibTool to match the loaded object type; cleared when the load fails or
        /// the type is not recognized.
        /// </summary>
        public bool IsToolBlock { set; get; } = false;

        /// <summary>
        /// The checkerboard tool or CalibToolBlock is set after a successful load, never both;
        /// DoRunCogTool prefers the block if it is set.
        /// </summary>
        internal CogCalibCheckerboardTool CalibTool { get; set; } = null;

        /// <summary>
        /// 未來 ToolBlock 的工具類別 如果多個工具共同存在 需整合成整體的 Setting
        /// </summary>
        internal CogToolBlock CalibToolBlock { get; set; } = null;
        #region Setting
        /// <summary>
        /// 取得 InnerAtomSetting_CalibForRunMode
        /// </summary>
        public new InnerAtomSetting_CalibForRunMode Setting => base.Setting as InnerAtomSetting_CalibForRunMode;
        #endregion


        /// <summary>
        /// 取得 標定 File 路徑
        /// </summary>
        internal string CalibrationFileDirectory
        {
            get
            {
                // Combines the service's folder with the relative CALIB_PATH, e.g.
                // "<folder>\Config\FlowAndTool\Calibration".
                var str = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, CALIB_PATH);

                // Only the parent of the returned path is created here, e.g.
                // "<folder>\Config\FlowAndTool"; StartWatching creates the Calibration folder
                // itself.
                if (!Directory.Exists(Path.GetDirectoryName(str)))
                    Directory.CreateDirectory(Path.GetDirectoryName(str));

                return str;
            }
        }



        internal string OldCalibrationFileDirectory
        {
            get
            {
                // Same as CalibrationFileDirectory but for OLD_CALIB_PATH, so only
                // "<folder>\Config" is created here.
                var str = Path.Combine(ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder, OLD_CALIB_PATH);

                if (!Directory.Exists(Path.GetDirectoryName(str)))
                    Directory.CreateDirectory(Path.GetDirectoryName(str));

                return str;
            }
        }




        internal CogRecord EmptyRecord
        {
            get
            {
                // Built on first access and reused afterwards: an input-and-result record holding
                // a blank 8-bit grey image.
                if (_emptyRecord == null)
                {
                    _emptyRecord = new CogRecord("Empty", typeof(ICogImage), CogRecordUsageConstants.Input | CogRecordUsageConstants.Result, false, new CogImage8Grey(), "");
                }
                return _emptyRecord;
            }
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Clone 用於 Procedure Atom 複製 Atom
        /// 在 Clone Method 內，先使用基類 Clone，再處理本類欄位
        /// <para>修改 Clone 時要將所有 class type field 都要重新 new 一個</para>
        /// </summary>
        /// <returns></returns>
        public override IAtom Clone()
        {
            // DoClone copies the base-class state onto the new instance; the loaded tools and the
            // watcher are not part of this method.
            var newInstance = new InnerAtom_CalibForRunMode();

            DoClone(newInstance);

            return newInstance;
        }


        protected override void CreateSetting()
        {
            // The setting is created before watching starts, so the watcher handlers can read
            // Setting.SelectedCalibFile. StartWatching stops any earlier watcher first.
            base.Setting = new InnerAtomSetting_CalibForRunMode(this);
            StartWatching();
        }

        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();

            // Both outputs are registered up front; the run paths only set their values by these
            // names.
            AddOutputItem(OUTPUT_IMAGE, true, typeof(ICogImage));
            AddOutputItem(OUTPUT_TRANSFORM, true, typeof(ICogTransform2D));
        }


        /// <summary>
        /// The existence check can clear IsSelected on the chosen entry when its file is missing
        /// from both folders. That changes SelectedCalibFile before the tool runs.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            // 當 Load Inspect File 時 更新 File 存在與否
            UpdateCalibFileIsExists(Setting.SelectedCalibFile);

            // 執行 CogTool
            if (RunCogTool() == (int)AtomStatus.NG)
                return AtomStatus.NG;

            // Only an NG result from RunCogTool stops here; every other result goes on to the base
            // run.
            return base.DoRun();
        }

        /// <summary>
        /// Description  本 Atom Validate
        /// </summary>
        public override bool Validate()
        {
            // Same reload rule as DoRunCogTool: reload when the flag is set or when neither tool
            // is loaded. Here it runs outside _calibToolLocker, and ReloadCalibTool takes the lock
            // itself on its file-loading paths.
            if (NeedReloadCalibFile || (CalibTool == null && CalibToolBlock == null))
            {
                if (InstanceLogBase.IsDebugEnable)
                {
                    RunningLog.WriteDebug(VPModule.ProcedureAtom, GetType().Name, "InnerAtomCalibForRunMode", $"Reload CalibFile");
                }


                // 重 Load Instance File
                ReloadCalibTool();

                // 檢查是否有 Load 成功 If Fail -> return false
                if (CalibTool == null && CalibToolBlock == null)
                {
                    var errorContent = TranslateHelper.Translate("InnerAtom.CalibFroRunMode.Model.LoadError");
                    ErrorText = errorContent;

                    // A failed load makes validation fail with this error info.
                    // NeedReloadCalibFile stays set, so the next call tries to load again.
                    SetErrorInfo("0x004F0011", errorContent);
                    return false;
                }

                // 重 Load Success 要清除 Flag
                NeedReloadCalibFile = false;
            }

            // 執行 基本 Validate
            return base.Validate();
        }


        protected override int DoRunCogTool()
        {
            // Cleared on every run, so ErrorText never carries a message left over from an earlier
            // run.
            ErrorText = "Unknow Error content!";

            // Stays 0 unless the null-image branch or the catch sets NG. When a tool returns OK,
            // execution falls through and returns this value.
            var result = 0;

            try
            {
                // The reload, the tool choice and the tool run all happen under the lock, so a
                // watcher-triggered reload cannot replace the tool during a run. A return inside
                // the block still releases the lock.
                lock (_calibToolLocker)
                {
                    if (NeedReloadCalibFile || (CalibTool == null && CalibToolBlock == null))
                    {
                        if (InstanceLogBase.IsDebugEnable)
                        {
                            RunningLog.WriteDebug(VPModule.ProcedureAtom, GetType().Name, "InnerAtomCalibForRunMode", $"Reload CalibFile");
                        }


                        // 重 Load Instance File
                        ReloadCalibTool();

                        // 檢查是否有 Load 成功 If Fail -> return NG
                        if (CalibTool == null && CalibToolBlock == null)
                        {
                            var errorContent = TranslateHelper.Translate("InnerAtom.CalibFroRunMode.Model.LoadError");
                            ErrorText = errorContent;
                            
                            SetErrorInfo("0x004F0012", errorContent);

                            return (int)AtomStatus.NG;
                        }

                        // 重 Load Success 要清除 Flag
                        NeedReloadCalibFile = false;
                    }


                    // 取得 ImageFile & 1. 檢查 ImageFile 是否 為 Null -> True Return False
                    //                 2. 設定 CalibTool Run 所需的 ImageFile
                    var inputImage = Setting.InputImage;
                    if (inputImage == null)
                    {
                        var errorContent = TranslateHelper.Translate("InnerAtom.CalibFroRunMode.Model.ImageNull");
                        ErrorText = errorContent;
                        
                        SetErrorInfo("0x004F0013", errorContent);
                        // Unlike the other failures, this path does not return at once; it leaves
                        // the lock and returns result.
                        result = (int)AtomStatus.NG;
                    }
                    else
                    {
                        // The tool block is tried first. After ReloadCalibTool only one of the two
                        // references is non-null.
                        if (CalibToolBlock != null)
                        {
                            var temp = RunToolBlock(inputImage);
                            if (temp != (int)AtomStatus.OK)
                                return temp;
                        }
                        else if (CalibTool != null)
                        {
                            var temp = RunCalibTool(inputImage);
                            if (temp != (int)AtomStatus.OK)
                                return temp;
                        }
                        else
                        {
                            var errorContent = TranslateHelper.Translate("InnerAtom.CalibFroRunMode.Model.NoTool");
                            ErrorText = errorContent;
                            
                            SetErrorInfo("0x004F0014", errorContent);
                            return (int)AtomStatus.NG;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from reloading or running a tool, including a failed cast of the
                // block's NeedDistortionCorrection input, ends here as NG. The message contains
                // the atom name and the full exception text.
                var errorContent = string.Format(TranslateHelper.Translate("InnerAtom.CalibFroRunMode.Model.AtomRunError"), base.Name, ex.ToString());
                ErrorText = errorContent;

                SetErrorInfo("0x004F0015", errorContent);
                result = (int)AtomStatus.NG;
            }

            return result;
        }

        /// <summary>
        /// 單純 CalibTool
        /// </summary>
        /// <returns></returns>
        private int RunCalibTool(ICogImage inputImage)
        {
            //加減圖片與定義
            CalibTool.InputImage = inputImage;

            CalibTool.Run();

            // Inverts the tool's computed uncalibrated-from-calibrated transform. It is written
            // before the run status is checked, so a rejected run still updates OUTPUT_TRANSFORM.
            ICogTransform2D OutputImageTransform = CalibTool.Calibration.GetComputedUncalibratedFromCalibratedTransform().InvertBase();

            OutputItems.SetValueByName(OUTPUT_TRANSFORM, OutputImageTransform);

            // The corrected image is published only when the tool accepts the run. Any other
            // result leaves the previous OUTPUT_IMAGE value in place and returns NG.
            if (CalibTool.RunStatus.Result == CogToolResultConstants.Accept)
            {
                OutputItems.SetValueByName(OUTPUT_IMAGE, CalibTool.OutputImage);
            }
            else
            {
                var errorString = "InputImageIsNull";
                var errorMessage = "Input image is null.";

                OutputItems.SetValueByName("ErrorMessage", Translate(errorString));
                ErrorText = Translate(errorString);
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F0016", errorMessage);
                }

                return (int)AtomStatus.NG;
            }

            return (int)AtomStatus.OK;
        }


        private int RunToolBlock(ICogImage inputImage)
        {
            // Distortion correction is the default. For example, a block whose input holds false
            // runs only the N-point tool, and a block without that input runs the whole block.
            bool NeedDistortionCorrectionBool = true;
            if (CalibToolBlock.Inputs.Contains(INPUT_NEED_DISTORTION_CORRECTION) && CalibToolBlock.Inputs[INPUT_NEED_DISTORTION_CORRECTION].Value != null)
                NeedDistortionCorrectionBool = ((bool)CalibToolBlock.Inputs[INPUT_NEED_DISTORTION_CORRECTION].Value);

            if (NeedDistortionCorrectionBool)
            {
                var temp = RunAllTool(inputImage);

                if (temp != (int)AtomStatus.OK)
                    return temp;
            }
            else
            {
                var temp = RunNPoint(inputImage);

                if (temp != (int)AtomStatus.OK)
                    return temp;
            }

            return (int)AtomStatus.OK;
        }

        /// <summary>
        /// 不用 Checkerboard 的點 -> Checkerboard 會陣列 NPoint 的點，避免變型能先做陣列校正
        /// </summary>
        /// <param name="inputImage"></param>
        /// <returns></returns>
        private int RunNPoint(ICogImage inputImage)
        {
            // The `as` cast gives null when the tool under that name is not an N-point tool, and
            // that case is reported as an error.
            CogCalibNPointToNPointTool _calibNPointTool_ver2 = CalibToolBlock.Tools[TOOL_NPOINT_NAME] as CogCalibNPointToNPointTool;
            if (_calibNPointTool_ver2 == null)
            {
                var errorString = $"NPointToNPointToolIsNull";
                var errorMessage = $"NPointToNPointTool is null.";

                OutputItems.SetValueByName("ErrorMessage", Translate(errorString));

                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F0017", errorMessage);
                }

                ErrorText = Translate(errorString);

                return (int)AtomStatus.NG;
            }
            //加減圖片與定義
            _calibNPointTool_ver2.InputImage = inputImage;

            _calibNPointTool_ver2.Run();

            // Built the same way as in RunCalibTool: the inverse of the tool's
            // uncalibrated-from-calibrated transform, written before the status check.
            ICogTransform2D OutputImageTransform = _calibNPointTool_ver2.Calibration.GetComputedUncalibratedFromCalibratedTransform().InvertBase();

            OutputItems.SetValueByName(OUTPUT_TRANSFORM, OutputImageTransform);

            if (_calibNPointTool_ver2.RunStatus.Result == CogToolResultConstants.Accept)
            {
                OutputItems.SetValueByName(OUTPUT_IMAGE, _calibNPointTool_ver2.OutputImage);
            }
            else
            {
                var errorString = "CalibToolToolNPointToNPointToolRunFail";
                string errorMessage = Translate(errorString) + ":" + _calibNPointTool_ver2.RunStatus.Message;

                OutputItems.SetValueByName("ErrorMessage", errorMessage);
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F0018", errorMessage);
                }

                // ErrorText receives the untranslated key, while the output item and the log get
                // the translated text with the tool's status message.
                ErrorText = errorString;

                return (int)AtomStatus.NG;
            }

            return (int)AtomStatus.OK;
        }

        /// <summary>
        /// 把 Checkerboard + NPoint 都跑 得到全部的 Transform
        /// </summary>
        /// <param name="inputImage"></param>
        /// <returns></returns>
        private int RunAllTool(ICogImage inputImage)
        {
            // The whole block runs, so its own wiring decides the order of its tools.
            CalibToolBlock.Inputs[TOOLBLOCK_INPUT_IMAGE].Value = inputImage;

            CalibToolBlock.Run();

            // 取得 CheckerboardTool 跟 NPointTool
            CogCalibCheckerboardTool _calibTool = null;
            CogCalibNPointToNPointTool _calibNPointTool_ver2 = null;
            // Only the first checkerboard tool and the first N-point tool in the block's tool
            // order are kept; any later tools of the same types are ignored.
            foreach (var item in CalibToolBlock.Tools)
            {
                if (_calibTool == null && item is CogCalibCheckerboardTool)
                {
                    _calibTool = item as CogCalibCheckerboardTool;
                }
                else if (_calibNPointTool_ver2 == null && item is CogCalibNPointToNPointTool)
                {
                    _calibNPointTool_ver2 = item as CogCalibNPointToNPointTool;
                }
            }

            // The block status is checked before the tools are checked for presence. A block that
            // fails to run reports its run error even when a tool is missing.
            if (CalibToolBlock.RunStatus.Result == CogToolResultConstants.Accept)
            {
                // 直接把 OutputImage 設定為 Output
                OutputItems.SetValueByName(OUTPUT_IMAGE, CalibToolBlock.Outputs[TOOLBLOCK_OUTPUT_IMAGE].Value);
            }
            else
            {
                var errorString = "CalibToolRunFail";
                string errorMessage = Translate(errorString) + ":" + CalibToolBlock.RunStatus.Message;

                OutputItems.SetValueByName("ErrorMessage", errorMessage);
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F0019", errorMessage);
                }

                ErrorText = errorMessage;

                return (int)AtomStatus.NG;
            }

            // 工具不存在時 要 Return NG
            if (_calibTool == null)
            {
                var errorString = $"NotContainCheckboardTool";

                OutputItems.SetValueByName("ErrorMessage", Translate(errorString));

                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F001A", Translate(errorString));
                }

                ErrorText = errorString;

                return (int)AtomStatus.NG;
            }
            if (_calibNPointTool_ver2 == null)
            {
                var errorString = $"NotContainNPointToNPointTool";

                OutputItems.SetValueByName("ErrorMessage", Translate(errorString));

                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F001B", Translate(errorString));
                }

                ErrorText = errorString;

                return (int)AtomStatus.NG;
            }
            // The checkerboard's uncalibrated-from-calibrated transform is composed with the
            // N-point tool's, and the result is inverted. Only this path sets OUTPUT_TRANSFORM
            // from both tools.
            ICogTransform2D _ctUncalibratedToCalibrated = _calibTool.Calibration.GetComputedUncalibratedFromCalibratedTransform();
            _ctUncalibratedToCalibrated = _ctUncalibratedToCalibrated.ComposeBase(_calibNPointTool_ver2.Calibration.GetComputedUncalibratedFromCalibratedTransform()).InvertBase();
            OutputItems.SetValueByName(OUTPUT_TRANSFORM, _ctUncalibratedToCalibrated);
            return (int)AtomStatus.OK;
        }

        #endregion

        #region Method
        /// <summary>
        /// Rebuilds CalibTool or CalibToolBlock from the selected entry's file and disposes
        /// whatever was loaded before. With no selected entry, both references end up null and
        /// disposed.
        /// </summary>
        internal void ReloadCalibTool()
        {
            // 當 CalibFile  為 Null 時 會釋放 Tool 並把 Null Return 下去
            if (Setting.SelectedCalibFile == null)
            {
                if (CalibTool != null)
                {
                    CalibTool.Dispose();
                    CalibTool = null;
                }
                if (CalibToolBlock != null)
                {
                    CalibToolBlock.Dispose();
                    CalibToolBlock = null;
                }
                CalibTool = null;
                CalibToolBlock = null;
                return;
            }

            // The current folder is tried first; the old folder's path is used only when the file
            // is missing from the current one.
            var evrinexFile = GetFullCalibrationFilePath(Setting.SelectedCalibFile.CalibFileName);

            if (!File.Exists(evrinexFile))
            {
                evrinexFile = GetOldFullCalibrationFilePath(Setting.SelectedCalibFile.CalibFileName);
            }

            // When the file is missing from both folders, the else branch disposes any loaded
            // tool, so the next run fails with a load error.
            if (File.Exists(evrinexFile))
            {
                lock (_calibToolLocker)
                {
                    try
                    {
                        // LoadFile 時需要先將 Tool Dispose
                        if (CalibTool != null)
                        {
                            CalibTool.Dispose();
                            CalibTool = null;
                        }
                        if (CalibToolBlock != null)
                        {
                            CalibToolBlock.Dispose();
                            CalibToolBlock = null;
                        }
                        // The returned object can be any serialized type. Only a tool block or a
                        // checkerboard tool is kept.
                        var toolBlockOrTool = LoadEvrinex(evrinexFile);
                        if (toolBlockOrTool is CogToolBlock)
                        {
                            CalibTool = null;
                            CalibToolBlock = toolBlockOrTool as CogToolBlock;
                            IsToolBlock = true;
                            NeedReloadCalibFile = false;
                        }
                        else if (toolBlockOrTool is CogCalibCheckerboardTool)
                        {
                            CalibToolBlock = null;
                            CalibTool = toolBlockOrTool as CogCalibCheckerboardTool;
                            IsToolBlock = false;
                            NeedReloadCalibFile = false;
                        }
                        else
                        {
                            // For an unrecognized type, NeedReloadCalibFile stays as it was, so a
                            // set flag makes Validate and every run try again and report the load
                            // error.
                            CalibTool = null;
                            CalibToolBlock = null;
                            IsToolBlock = false;
                        }
                    }
                    catch
                    {
                        // 若 Load 有異常 某些機率會無法 Run 所以釋放 CalibTool
                        CalibTool = null;
                        // An exception from Dispose or from LoadEvrinex clears the references
                        // without disposing them again, and it leaves the reload flag unchanged.
                        CalibToolBlock = null;
                        IsToolBlock = false;
                    }
                }
            }
            else
            {
                // This lock covers the whole try/catch statement that follows.
                lock (_calibToolLocker)
                try
                {
                    // 檔案不存在時 將 Tool Dispose
                    if (CalibTool != null)
                    {
                        CalibTool.Dispose();
                        CalibTool = null;
                    }
                    if (CalibToolBlock != null)
                    {
                        CalibToolBlock.Dispose();
                        CalibToolBlock = null;
                    }
                }
                catch
                {
                    // 若 Dispose 有異常 仍釋放 CalibTool
                    CalibTool = null;
                    CalibToolBlock = null;
                    return;
                }
            }
        }


        internal string GetFullCalibrationFilePath(string calibrationFileName)
        {
            // Joins with a literal backslash, e.g. "A.evrinex" gives
            // "<folder>\Config\FlowAndTool\Calibration\A.evrinex".
            return $@"{CalibrationFileDirectory}\{calibrationFileName}";
        }

        internal string GetOldFullCalibrationFilePath(string calibrationFileName)
        {
            return $@"{OldCalibrationFileDirectory}\{calibrationFileName}";
        }

        /// <summary>
        /// Loads the tool from a file.
        /// </summary>
        /// <param name="evrinexFilename">The file containing the tool.</param>
        private object LoadEvrinex(string evrinexFilename)
        {
            try
            {

                if (File.Exists(evrinexFilename))
                {
                    object obj;
                    try
                    {
                        // Any deserialization failure becomes a null result. ReloadCalibTool then
                        // treats it as an unrecognized type and leaves both tools null.
                        obj = CogSerializerHelper.LoadObjectFromFile(evrinexFilename);
                    }
                    catch
                    {
                        obj = null;
                    }
                    return obj;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                if (InstanceLogBase.IsErrorEnable)
                {
                    RunningLog.WriteError(VPModule.ProcedureAtom, this.GetType().Name, this.Owner, "0x004F001C", ex.ToString());
                }

                // The error is logged first and then rethrown with a prefixed message.
                // ReloadCalibTool's catch handles it by clearing both tool references.
                throw new Exception("Settings::LoadTask:" + ex.Message);
            }
        }

        public void UpdateCalibFileIsExists(CalibrationItem item)
        {
            // A null item is ignored, so DoRun can pass SelectedCalibFile even when no entry is
            // selected.
            if (item == null)
                return;

            // Both the current folder and the old folder are checked here, matching the reload
            // fallback.
            var FileFullPath = GetFullCalibrationFilePath(item.CalibFileName);
            item.IsExists = File.Exists(FileFullPath) || File.Exists(GetOldFullCalibrationFilePath(item.CalibFileName));

            // Deselecting a missing file makes SelectedCalibFile move to the next flagged entry,
            // or to null. GetSettingValidState then returns false, and ReloadCalibTool disposes
            // the tools on its next call.
            if (!item.IsExists)
                item.IsSelected = false;
        }

        public void UpdateAllFileIsExists()
        {
            // Every entry is checked, so any entry whose file has disappeared is deselected, not
            // only the currently selected one.
            foreach (var item in Setting.CalibFileList)
            {
                UpdateCalibFileIsExists(item);
            }
        }

        /// <summary>
        /// Get Setting Validate State.
        /// 未選擇 Calib File 時為 false.
        /// </summary>
        /// <returns></returns>
        public override bool GetSettingValidState()
        {
            // True exactly when some entry has IsSelected set. The file may still be missing at
            // this point, because existence is checked separately.
            if (Setting.SelectedCalibFile == null)
                return false;

            return true;
        }

        /// <summary>
        /// 開始監控目錄 並建立監控 Thread
        /// </summary>
        public void StartWatching()
        {
            // Stopping first unhooks and disposes any earlier watcher, so calling this twice does
            // not double the event handlers.
            StopWatching();
            var watchPath = CalibrationFileDirectory;

            if (!Directory.Exists(watchPath))
                Directory.CreateDirectory(watchPath);

            _watcher = new FileSystemWatcher();
            _watcher.Path = watchPath;
            _watcher.NotifyFilter = NotifyFilters.LastWrite
                                     | NotifyFilters.FileName | NotifyFilters.DirectoryName;

            // Add event handlers.
            _watcher.Created += OnChanged;
            _watcher.Deleted += OnChanged;
            _watcher.Changed += OnChanged;
            _watcher.Renamed += OnRenamed;

            // Begin watching.
            _watcher.EnableRaisingEvents = true;
            // A larger buffer lowers the chance of losing events when many files change at once.
            _watcher.InternalBufferSize = 65536;

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ProcedureAtom, this.GetType().Name, "InnerAtomCalibForRunMode", $"Start to Monitor :  " + watchPath);
            }
        }

        /// <summary>
        /// Directory 變更觸發 Reload Calibration File
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnChanged(object source, FileSystemEventArgs e)
        {
            // Runs on a watcher thread, not the flow thread. ReloadCalibTool takes
            // _calibToolLocker on its file-loading paths, so it waits for any run in progress.
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.ProcedureAtom, this.GetType().Name, "InnerAtomCalibForRunMode", $"Event: {e.ChangeType}, FileName: {e.FullPath}");
            }
            // 若沒有選 Calib File 會 return
            if (Setting.SelectedCalibFile == null)
                return;

            // 發生異常 如檔案被鎖 會在重 Run 時再更新
            try
            {
                // 確認為 evrinex 檔再往下執行
                var fileExtension = Path.GetExtension(e.FullPath).ToLower();
                // Any extension containing "evrinex" passes this check, not only ".evrinex".
                if (!fileExtension.Contains("evrinex"))
                    return;

                // Only the current folder's path is compared, which matches the only folder being
                // watched.
                var evrinexFile = GetFullCalibrationFilePath(Setting.SelectedCalibFile.CalibFileName);

                // A change to the selected file reloads at once after a one-second pause. A
                // deletion of any matching file only sets the flag. Created events, and Changed
                // events for other files, do nothing beyond the log.
                if (e.ChangeType == WatcherChangeTypes.Changed && e.FullPath == evrinexFile)
                {
                    System.Threading.Thread.Sleep(1000);
                    ReloadCalibTool();
                }
                else if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    // The deleted file may not be the selected one; the flag just forces the next
                    // Validate or run to reload and recheck.
                    NeedReloadCalibFile = true;
                }
            }
            catch (Exception)
            {
                // 等重 Run 時再 Reload
                NeedReloadCalibFile = true;
            }
        }

        /// <summary>
        /// Directory Rename 觸發 Reload Calibration File
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnRenamed(object source, RenamedEventArgs e)
        {
            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ProcedureAtom, "InnerAtomCalibForRunMode", $"Event: {e.ChangeType}, old file name: {e.OldFullPath}, new file name: {e.FullPath}");
            }

            // Every rename sets the flag, whatever the file extension or name, so the next
            // Validate or run reloads from disk.
            NeedReloadCalibFile = true;
        }

        /// <summary>
        /// 釋放監控 目錄
        /// </summary>
        public void StopWatching()
        {
            // After this, _watcher still refers to the disposed instance; StartWatching replaces
            // it with a new watcher.
            if (_watcher != null)
            {
                _watcher.Created -= OnChanged;
                _watcher.Deleted -= OnChanged;
                _watcher.Changed -= OnChanged;
                _watcher.Renamed -= OnRenamed;
                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
            }
        }
        #endregion
    }


}
