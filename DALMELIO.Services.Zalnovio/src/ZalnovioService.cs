/*
 * Opens, saves, runs and closes a single project file. PreLoad decrypts the file, or unpacks it,
 * into an XML tree and checks its license marks. Load then hands each child element to the service
 * that owns it. Save gathers every service's element back under one root and writes it
 * AES-encrypted. Start, Stop and Close drive the running state and reset the services. PreLoad
 * must succeed before Load, because Load reads the tree and device service that PreLoad stores.
 * Saving writes through a .bak/.tmp pair that PreLoad also uses to recover a damaged file, and an
 * optional timer reruns Save while the project is stopped.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Timers;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Serialization;
using DALMELIO.Core.UtilityService;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.DBManager;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.GlobalSignal;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Response;
using DALMELIO.Services.SystemServices;
using DALMELIO.Services.Zalnovio.Device;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Services.Zalnovio {
    public class ZalnovioService : IZalnovioService {
        /// <summary>
        /// Element, attribute and folder names shared by Save, PreLoad, Load, BackUp, Encrypt and
        /// CleanOldZALNOVIOFolderFiles. Renaming one stops files written under the old name from
        /// being read or cleaned.
        /// </summary>
        private const string SegZalnovioService = "ZalnovioService";
        private const string SegVersion = "Version";
        private const string SegDevice = "Device";
        private const string SegHmi = "HMIWindows";
        private const string SegFlowPage = "FlowPage";
        private const string SegMonitor = "Monitor";
        private const string SegRecipe = "Recipe";
        private const string SegVariable = "Variable";
        private const string SegZalnovioLog = "ZalnovioLog";
        private const string SegDbManager = "DBManager";
        private const string SegResponse = "Response";
        private const string SegConfigs = "Configs";
        private const string SegConfig = "Config";
        private const string SegBuildNumber = "BuildNumber";
        private const string SegCognexVersion = "CognexVersion";
        private const string SegCognexLicense = "CognexLicense";
        private const string SegDAMark = "DAMark";
        private const string SegZalnovioID = "ZalnovioID";
        private const string SegProjectNumber = "ProjectNumber";
        private const string SegCanEditTimer = "CanEditTimer";
        private const string SegMPA = "MPA";
        private const string SegZALNOVIOVersion = "ZALNOVIOVersion";
        /// <summary>
        /// Every saved root gets this number as its Version attribute. Load compares the stored
        /// value with it and, for an older file, copies legacy folders into their current places.
        /// PreLoad only quotes it in log text.
        /// </summary>
        private const int CurrentZalnovioFileVersion = 130;
        /// <summary>
        /// PreLoad refuses the project when the license service reports a CurrentVersion below this
        /// value. At 0, only a negative version fails.
        /// </summary>
        private const int MinLicenseVersion = 0;
        #region Variable


        /// <summary>
        /// The status starts here. Start acts only from this state and Stop only from
        /// START_COMPLETED. The auto-save handler skips saving unless the status is back at this
        /// value.
        /// </summary>
        private RunningStatus _status = RunningStatus.NOT_START_RUN;
        private string _zalnovioFolder;
        private string _zalnovioFilePath;
        /// <summary>
        /// Root XML of the opened project, taken either from the decrypted file or from the
        /// unpacked work copy. PreLoad sets it and Load consumes it; it stays null until PreLoad
        /// finds a readable file.
        /// </summary>
        private XElement _zalnovioElement;
        /// <summary>
        /// Stored by PreLoad after the device service has loaded, so that Load can call AutoConnect
        /// on it. Load needs PreLoad to have set it first.
        /// </summary>
        private IDeviceService _deviceService;
        /// <summary>
        /// Starts from the FactoryDebug/IsNeedEncrypt setting, which counts as on when absent.
        /// PreLoad clears it whenever the file decrypts in the current AES format. BackUp and
        /// Encrypt branch on it.
        /// </summary>
        private bool _isNeedEncrypt;
        private bool _isLoaded;
        /// <summary>
        /// Volatile because Save sets it and clears it around work that runs on a task thread,
        /// while IsSaving may be read from any thread.
        /// </summary>
        private volatile bool _isSaving;
        private bool _dAMarkValid;
        private int _projectNumber;
        /// <summary>
        /// Win32 flag that lets CreateFile return a handle to a directory instead of a file.
        /// EncryptSaveXML uses it to open the project folder and flush its metadata.
        /// </summary>
        private const uint FILE_FLAG_BACKUP_SEMANTICS = 0x02000000;
        private string _zalnovioID = string.Empty;
        private int _zalnovioVersion;
        /// <summary>
        /// PreLoad clears this when a DA-marked project's edit deadline has passed under a license
        /// that is not DA_EDIT. While it is false, Save only shows a dongle-timeout message and
        /// returns.
        /// </summary>
        private bool _saveValid = true;
        /// <summary>
        /// Edit deadline stored in the CanEditTimer attribute; DateTime.MaxValue means there is no
        /// deadline. PreLoad compares it with the license service's current time to set _saveValid.
        /// </summary>
        private DateTime _canEditTimer = DateTime.MaxValue;
        /// <summary>
        /// True when PreLoad had to fall back to Decrypt because the file did not decrypt as AES
        /// XML. After such a project is saved, Save removes its old per-feature folders.
        /// </summary>
        private bool _isZalnovioZipped;
        /// <summary>
        /// Set by Decrypt when the project file is not plain XML and had to be unpacked from a zip.
        /// It decides whether BackUp copies only the file and which branch Encrypt takes.
        /// </summary>
        private bool _isEncryptProj;
        private IPerformanceService _performanceService;
        /// <summary>
        /// Six bytes placed in front of the XML of DA-marked projects before encryption.
        /// DecryptFile strips them when the first six plaintext bytes match, so writer and reader
        /// must keep the same bytes and the same length.
        /// </summary>
        private byte[] DAProjectAppendBytes = new byte[] { 6, 5, 4, 3, 2, 1 };
        /// <summary>
        /// InitAutoSave creates it only when auto save is enabled with an interval of at least one
        /// minute. CloseAutoSave stops it, disposes it and sets it to null.
        /// </summary>
        private System.Timers.Timer _autoSaveTimer;
        private float _atomSaveTimeIntervalMinute;
        /// <summary>
        /// The XML file that is actually read. For plain or AES projects this is the project file
        /// itself; for zipped projects it is the .vpsx found in the temporary unpack folder.
        /// </summary>
        private string _workZalnovioFilePath = string.Empty;
        private bool _autoSaveEnabled;
        public event EventHandler StatusChanged;
        public event EventHandler ZalnovioFolderChanged;
        /// <summary>
        /// ZalnovioSaving fires before any service writes. ZalnovioSaved is raised in Save's
        /// finally block whether or not the write succeeded, so ZalnovioSaveSuccessed and
        /// ZalnovioSaveFiled are what tell the two outcomes apart.
        /// </summary>
        public event EventHandler ZalnovioSaved;
        public event EventHandler ZalnovioSaving;
        public event EventHandler ZalnovioSaveFiled;
        public event EventHandler ZalnovioSaveSuccessed;
        /// <summary>
        /// The IsLoaded setter raises this on every assignment, including the false assignments at
        /// the start of Load and in ShowMessage.
        /// </summary>
        public event EventHandler ZalnovioLoaded;
        #endregion

        #region Properties

        public RunningStatus Status {
            get { return _status; }
            // Only a real change is logged and applied. StatusChanged is raised through the main
            // dispatcher, so handlers run on that thread even when callbacks from Start or Stop
            // set the status from a task.
            private set {
                if (_status != value) {
                    Logger.ForceWriteLine($"Zalnovio status is changed from {_status} to {value}");
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, "RunningStatus", $"Zalnovio status is changed from {_status} to {value}");
                    _status = value;
                    ServiceManager.MainDispatcher.Invoke(() => {
                        StatusChanged?.Invoke(this, EventArgs.Empty);
                    });
                }
            }
        }

        /// <summary>
        /// InitAutoSave copies this from the QuestionSaveBeforRun system parameter; this class only
        /// stores it.
        /// </summary>
        public bool QuestionSaveBeforRun { get; private set; }
        /// <summary>
        /// Folder the services load from. It is the project folder for plain or AES files and a
        /// temporary unpack folder for zipped ones. Close resets it to empty, and Load returns at
        /// once while it is empty.
        /// </summary>
        public string WorkFolder { get; set; }

        /// <summary>
        /// the path of saving files and find files that are about to be loaded from
        /// </summary>
        public string ZalnovioFolder {
            get { return _zalnovioFolder; }
            // Every assignment, including the same value or null, goes through OnDirectoryChanged,
            // which refreshes system variables and raises ZalnovioFolderChanged.
            private set {
                _zalnovioFolder = value;
                OnDirectoryChanged();
            }
        }

        public bool DAMarkValid {
            get => _dAMarkValid;
            // The DAMarkValid, ZalnovioID, ProjectNumber and ZALNOVIOVersion setters all call
            // OnDirectoryChanged too. So their assignments in PreLoad, Save and LoadBlank also
            // raise ZalnovioFolderChanged.
            private set {
                _dAMarkValid = value;
                OnDirectoryChanged();
            }
        }

        public string ZalnovioID {
            get => _zalnovioID;
            private set {
                _zalnovioID = value;
                OnDirectoryChanged();
            }
        }

        public int ProjectNumber {
            get => _projectNumber;
            private set {
                _projectNumber = value;
                OnDirectoryChanged();
            }
        }

        public int ZALNOVIOVersion {
            get => _zalnovioVersion;
            private set {
                _zalnovioVersion = value;
                OnDirectoryChanged();
            }
        }

        /// <summary>
        /// Save writes this as its own child element at the end of the root, and Load deserializes
        /// it from the ZalnovioExternConfig element. LoadBlank replaces it with a fresh instance.
        /// </summary>
        public IZalnovioExternConfig ExternConfig { get; set; } = new ZalnovioExternConfig();

        /// <summary>
        /// Close clears this only when the project is closed without closing the main window.
        /// </summary>
        public List<string> OpenningZalnovio { get; set; } = new List<string>();

        /// <summary>
        /// Save considers a backup only when this is true, the target folder already exists, and
        /// the QuestionBackupBeforSave setting is on.
        /// </summary>
        public bool BackUpEnabled { get; set; } = true;

        /// <summary>
        /// the file name of saving files and files that are about to loaded
        /// </summary>
        private string FileName { get; set; }

        public string ZalnovioFilePath {
            get { return _zalnovioFilePath; }
            // Splits the path into ZalnovioFolder and FileName, and a null or empty path clears
            // both. For example, X\a.vpsx gives folder X and FileName a.vpsx. The folder
            // assignment already raises ZalnovioFolderChanged, and system variables are refreshed
            // once more afterwards.
            private set {
                _zalnovioFilePath = value;
                if (string.IsNullOrEmpty(_zalnovioFilePath)) {
                    ZalnovioFolder = string.Empty;
                    FileName = string.Empty;
                } else {
                    ZalnovioFolder = Path.GetDirectoryName(_zalnovioFilePath);
                    FileName = Path.GetFileName(_zalnovioFilePath);
                }
                // Force update SystemVariable
                ServiceManager.Instance?.GetService<ISystemVariableService>()?.ManualUpdate();
            }
        }

        public bool IsLoaded {
            get { return _isLoaded; }
            private set {
                _isLoaded = value;
                ZalnovioLoaded?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Reports the flag that Save(string) sets for its whole run and clears at its end. Load
        /// and LoadBlank also clear it when they finish.
        /// </summary>
        public bool IsSaving {
            get {
                return _isSaving;
            }
        }

        /// <summary>
        /// Cleared when each save task starts. After the wizard call returns, any entries present
        /// are joined into one error message and cleared again.
        /// </summary>
        public Dictionary<string, string> SaveFileCheckErrorMessages {
            get; private set;
        } = new Dictionary<string, string>();
        #endregion

        #region Construction
        public ZalnovioService() {
            // Encryption stays on unless the FactoryDebug/IsNeedEncrypt resource holds a value
            // other than 1. PreLoad can turn it off again for a file in the current format.
            _isNeedEncrypt = ResourceManager.GetValue<int>("FactoryDebug", "IsNeedEncrypt", 1) == 1;
            _performanceService = ServiceManager.Instance.GetService<IPerformanceService>();
        }
        #endregion

        #region Method

        #region 保存
        /// <summary>
        /// save all functions with ui
        /// </summary>
        /// <param name="zalnovioFilePath"></param>
        public void Save(string zalnovioFilePath) {
            // Marks saving for the whole call. The outer finally clears it even when the license
            // check or an open wizard ends the save early.
            _isSaving = true;
            try {

                // A DA project whose edit deadline had passed at PreLoad cannot be saved. The user
                // only sees the dongle-timeout message.
                if (!_saveValid) {
                    ServiceManager.Instance.GetService<IMessageBoxService>()
                        .ShowMessageBox(
                            TranslateHelper.Translate("Error"),
                            TranslateHelper.Translate("License.DongleTimeout"),
                            MessageBoxButtonEnum.OK);

                    return;
                }

                var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();

                // Returns without saving while another wizard is open, so an auto-save tick that
                // arrives during a load or start is dropped without notice.
                if (wizardManager.IsOpen)
                    return;

                // The save body runs as a task started from the wizard's callback. The task's own
                // finally closes the wizard and raises ZalnovioSaved, whatever the outcome.
                wizardManager.Startup(TranslateHelper.Translate("ZalnovioService.Saving"), TranslateHelper.Translate("ZalnovioService.Saving") ?? "", () => {
                    ServiceManager.Instance.GetService<ITaskManager>()
                    .StartNewTaskProxy("Save", () => {
                        try {
                            SaveFileCheckErrorMessages.Clear();//存文件有问题时对应的工具的集合。
                            IPerformanceService bm = ServiceManager.Instance.GetService<IPerformanceService>();
                            bm.Submit("SaveZalnovio", StartEndType.Start);

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, @$"Save zalnovio ""{zalnovioFilePath}"" - start");

                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.Start") ?? "", wizardManager.State.ProgressValue);

                            var flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
                            var hmiService = ServiceManager.Instance.GetService<IHMIService>();

                            // The path is set first, which updates ZalnovioFolder and FileName.
                            // Every later step therefore writes to the target folder, including a
                            // save-as into a new folder, and WorkFolder follows it there.
                            ZalnovioFilePath = zalnovioFilePath;
                            var folder = ZalnovioFolder;
                            WorkFolder = ZalnovioFolder;

                            #region 备份
                            // A folder that does not exist yet is created and has nothing to back
                            // up. An existing folder is backed up only when backups are enabled
                            // both here and in system settings.
                            if (!Directory.Exists(folder)) {
                                Directory.CreateDirectory(ZalnovioFolder);
                            } else {
                                if (BackUpEnabled) {
                                    var setManager = ServiceManager.Instance.GetService<ISystemSettingManager>();

                                    if (setManager.Parameters.GetItem<BoolParameter>("QuestionBackupBeforSave").Value) {
                                        RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save backup - start");
                                        // How the backup root is chosen: an empty value gives
                                        // <project folder>\Backup, a relative value such as bk
                                        // gives <project folder>\bk, and a rooted path is used as
                                        // it is.
                                        string backupPath = setManager.Parameters.GetItem<StringParameter>("BackUpSavePath").Value;

                                        if (string.IsNullOrEmpty(backupPath)) {
                                            backupPath = Path.Combine(ZalnovioFolder, "Backup");
                                        } else if (!Path.IsPathRooted(backupPath)) {
                                            // 不包含根目录（绝对路径），转整合到VpsFolder下
                                            backupPath = Path.Combine(ZalnovioFolder, backupPath);
                                        }
                                        if (!Directory.Exists(backupPath)) {
                                            VPDirectory.CreateDirectory(backupPath);
                                        }
                                        // The backup runs before the new data is written, so it
                                        // holds the version of the project file that this save is
                                        // about to replace.
                                        BackUp(backupPath);
                                        RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save backup - end");
                                    }
                                }
                            }
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save zalnovio screenshot - start");
                            // Subscribers can write their own files here, before any service
                            // saves. The log labels this step as the screenshot save.
                            ZalnovioSaving?.Invoke(this, new EventArgs());
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save zalnovio screenshot - end");
                            #endregion

                            #region 控件设置

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save zalnovio flowpage - start");
                            // Each service writes its own files under the folder and returns an
                            // XML element for the root. The flow page element is produced first
                            // but added only after the root attributes are set.
                            XElement flowPageElement = flowPageService.FlowPageSet.Save(folder);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save zalnovio flowpage - end");
                            // The Version attribute on this root lets Load detect files older than
                            // CurrentZalnovioFileVersion and migrate their folders.
                            XElement zalnovioElement = new XElement(SegZalnovioService);
                            zalnovioElement.SetAttributeValue(SegVersion, CurrentZalnovioFileVersion);

                            // The Cognex version and license are stored only when that service is
                            // registered. Load hands the stored values back to the same service.
                            var cognex = ServiceManager.Instance.GetService<ICognexInfoService>();
                            if (cognex != null) {
                                zalnovioElement.SetAttributeValue(SegCognexVersion, cognex.CogVersion);
                                zalnovioElement.SetAttributeValue(SegCognexLicense, cognex.CogLicense);
                            }

                            zalnovioElement.SetAttributeValue(SegBuildNumber, ResourceManager.AppSettings(SegBuildNumber, "NotDefined"));
                            var licenseService = ServiceManager.Instance.GetService<ILicenseService>();
                            // The DA metadata written below depends on the license role. With an
                            // unknown role the user is asked, and a Yes answer clears the project
                            // number, mark, deadline and version. A DA_EDIT license writes its own
                            // project number, offline deadline and version. Any other role keeps
                            // the values read at PreLoad.
                            if (licenseService.CurrentLicenseRole == LicenseRole.UnKnownable) {
                                var message = ServiceManager.Instance.GetService<IMessageBoxService>();
                                //MessageBoxResultExtend.Yes 是 MessageBoxResultExtend.HaveCard,第一次解密弹窗
                                if (MessageBoxResultExtend.Yes == message.ShowMessageBox(TranslateHelper.Translate("Decryption"), TranslateHelper.Translate("Message.Connect.Decryption"), MessageBoxButtonEnum.YesNo)) {
                                    ProjectNumber = 0;
                                    DAMarkValid = false;
                                    _canEditTimer = DateTime.MaxValue;
                                    ZALNOVIOVersion = 0;

                                }

                            } else if (licenseService.CurrentLicenseRole == LicenseRole.DA_EDIT) {
                                ProjectNumber = licenseService.ProjectNumber;
                                DAMarkValid = true;
                                _canEditTimer = licenseService.DongleOfflineTime;
                                ZALNOVIOVersion = licenseService.ZALNOVIOVersion;
                            }
                            // PreLoad checks these attributes on the next open. DAMark decides
                            // whether a build without DA may open the file, ProjectNumber and
                            // ZALNOVIOVersion are compared with the license, and CanEditTimer sets
                            // the save deadline.
                            zalnovioElement.SetAttributeValue(SegCanEditTimer, _canEditTimer);
                            zalnovioElement.SetAttributeValue(SegProjectNumber, ProjectNumber);
                            zalnovioElement.SetAttributeValue(SegZALNOVIOVersion, ZALNOVIOVersion);
                            zalnovioElement.SetAttributeValue(SegDAMark, DAMarkValid);
                            zalnovioElement.SetAttributeValue(SegZalnovioID, ZalnovioID);

                            // Children appear in the file in the order of these Add calls. Load
                            // looks each child up by element name, so the order only matters to
                            // someone reading the raw file.
                            zalnovioElement.Add(flowPageElement);
                            #endregion

                            #region HMI

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save HMIWindowSet - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartHMI") ?? "", wizardManager.State.ProgressValue);
                            zalnovioElement.Add(hmiService.HMIWindowSet.Save(folder));
                            // After each service, progress moves by a fixed step of 1 or 3 on top
                            // of the wizard's current value.
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndHMI") ?? "", wizardManager.State.ProgressValue + 3);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save HMIWindowSet - end");
                            #endregion

                            #region 监控

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save MonitorService - start");
                            var monitorService = ServiceManager.Instance.GetService<IMonitorService>();
                            zalnovioElement.Add(monitorService.Save(folder));
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save MonitorService - end");
                            #endregion

                            #region 变量

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save VariableService - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartVariableService") ?? "", wizardManager.State.ProgressValue);
                            var variableService = ServiceManager.Instance.GetService<IVariableService>();
                            zalnovioElement.Add(variableService.Save(folder));
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndVariableService") ?? "", wizardManager.State.ProgressValue + 1);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save VariableService - end");

                            #endregion

                            #region 配方

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save RecipeService - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartRecipeService") ?? "", wizardManager.State.ProgressValue);
                            var recipeService = ServiceManager.Instance.GetService<IRecipeService>();
                            zalnovioElement.Add(recipeService.Save(folder));
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndRecipeService") ?? "", wizardManager.State.ProgressValue + 1);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save RecipeService - end");

                            #endregion

                            #region MPA

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save MPAService - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartMPAService") ?? "", wizardManager.State.ProgressValue);
                            var mpaService = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.MPA.IMPAService>();
                            zalnovioElement.Add(mpaService.Save(folder));
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndMPAService") ?? "", wizardManager.State.ProgressValue + 3);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save MPAService - end");

                            #endregion

                            #region 设备
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save DeviceService - start");
                            var deviceSvc = ServiceManager.Instance.GetService<IDeviceService>();
                            // The device service saves here after MPA, while during loading it is
                            // restored early, in PreLoad.
                            zalnovioElement.Add(deviceSvc.Save(folder));
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save DeviceService - end");
                            #endregion

                            #region 日志

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save LoggerService - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartLogService") ?? "", wizardManager.State.ProgressValue);
                            var logService = ServiceManager.Instance.GetService<ILoggerService>();
                            zalnovioElement.Add(logService.Save(folder));
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndLogService") ?? "", wizardManager.State.ProgressValue + 1);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save LoggerService - end");

                            #endregion

                            #region Response
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save ResponseService - start");
                            var responseService = ServiceManager.Instance.GetService<IResponseService>();
                            zalnovioElement.Add(responseService.Save(folder));
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save ResponseService - end");
                            #endregion

                            #region DBManager
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save DBManagerService - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartDBManager") ?? "", wizardManager.State.ProgressValue);
                            var dbManagerSvc = ServiceManager.Instance.GetService<IDBManagerService>();
                            // Here the DB manager is saved through SaveZalnovio, while the
                            // single-feature Save(FeatureType) calls SaveDB instead.
                            zalnovioElement.Add(dbManagerSvc.SaveZalnovio(folder));
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndDBManager") ?? "", wizardManager.State.ProgressValue + 3);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save DBManagerService - end");
                            #endregion
                            #region 外部配置文件

                            // ExternConfig is cast to ISerialize, so any object assigned to it
                            // must implement that interface, or this cast throws and the task's
                            // catch reports a failed save.
                            zalnovioElement.Add(((ISerialize)ExternConfig).Serialize());

                            #endregion

                            // Only the file name of the requested path is kept; it is combined
                            // with the folder taken from that same path.
                            string fileName1 = Path.GetFileName(zalnovioFilePath);
                            string destFilePath = Path.Combine(folder, fileName1);

                            // The encrypted write goes through a .bak/.tmp swap. If it throws, the
                            // catch below reports the failure and raises ZalnovioSaveFiled, and
                            // none of the later steps run.
                            EncryptSaveXML(zalnovioElement, destFilePath);

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Zalnovio file save - end");

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save SolutionManagerService - start");

                            // The path is added to the solution history only after the file write
                            // has succeeded.
                            ServiceManager.Instance.GetService<ISolutionManagerService>().SolutionHistory.Add(zalnovioFilePath);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save SolutionManagerService - end");

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save AccountAuthorityService - start");
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.StartAccountAuthorityService") ?? "", wizardManager.State.ProgressValue);
                            // Account authority data is saved next to the project file, in
                            // ZalnovioFolder, not in WorkFolder.
                            ServiceManager.Instance.GetService<IAccountAuthorityService>().SaveAs(ZalnovioFolder);
                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.EndAccountAuthorityService") ?? "", wizardManager.State.ProgressValue + 1);

                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Save AccountAuthorityService - end");
                            RunningLog.WriteDebug(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, "Encrypt - start");

                            // For projects opened through the legacy Decrypt path, the old
                            // per-feature folders and pre-migration folders are removed once the
                            // new single-file save has finished.
                            if (_isZalnovioZipped) {
                                CleanOldZALNOVIOFolderFiles(ZalnovioFolder);
                            }


                            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioSave.End") ?? "", wizardManager.State.ProgressValue);
                            ZalnovioSaveSuccessed?.Invoke(this, new EventArgs());
                            bm.Submit("SaveZalnovio", StartEndType.End);

                        } catch (Exception e) {

                            ServiceManager.MainDispatcher.Invoke(() => {
                                IMessageBoxService message = ServiceManager.Instance.GetService<IMessageBoxService>();
                                // One specific HResult is reported under its own error code, with
                                // no retry box. Any other exception shows a RetryCancel box with
                                // the exception message.
                                if (e.HResult == -2147024784) {
                                    RunningLog.ShowError("0x00000010");
                                    return;
                                }
                                message.ShowMessageBox("Tips", $"Save '{zalnovioFilePath}' Failed:{e.Message}", MessageBoxButtonEnum.RetryCancel);
                            });
                            // This event is raised on the task thread after the failure box has
                            // been queued on the dispatcher.
                            ZalnovioSaveFiled?.Invoke(this, new EventArgs());
                            Logger.WriteLineError($"Save ex:{e}");
                            RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000002", e.ToString());
                        } finally {
                            // Runs on the task thread after success or failure, so closing the
                            // wizard and raising ZalnovioSaved always follow the attempt.
                            wizardManager.Close();
                            ZalnovioSaved?.Invoke(this, new EventArgs());
                            Logger.ForceWriteLine($"Save ZALNOVIO {ZalnovioFilePath}");
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, @$"Save zalnovio ""{zalnovioFilePath}"" - end");
                        }
                    });
                }, 0, WizardButtonEnum.Cancel, false);

                // Entries are shown as one block, each as "key , value" on its own line. For
                // example, two entries give a leading newline followed by two lines.
                if (SaveFileCheckErrorMessages.Count > 0) {//保存后提示文件错误信息
                    string errorMessage = "\n";
                    foreach (var item in SaveFileCheckErrorMessages) {
                        errorMessage += (item.Key + " , " + item.Value + " \n");
                    }

                    RunningLog.ShowError("0x00000011", null, errorMessage);
                    SaveFileCheckErrorMessages.Clear();
                }

            } catch (Exception e) {
                // Exceptions thrown here, from the message box, the wizard setup or the error
                // listing, are only logged. Failures inside the save task are handled in the task
                // itself.
                RunningLog.WriteError(VPModule.ZALNOVIO, "ZALNOVIOSave", "0x00000011", $"Save Zalnovio {zalnovioFilePath} exception: {e.Message}.");
            } finally {
                _isSaving = false;
            }
        }

        /// <summary>
        /// Creates a timestamp-named sub-folder of the backup root and copies the current project
        /// file into it. Plain projects also copy their Config folder, because their data lives
        /// outside the file.
        /// </summary>
        private void BackUp(string folder) {
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Save, $"BackUp zalnovio copy {folder}.");
            string time = DateTime.Now.ToString("yyyyMMddhhmmss");
            string backUpFolder = Path.Combine(folder, time + "");
            if (!VPDirectory.Exists(backUpFolder)) {
                VPDirectory.CreateDirectory(backUpFolder);
            }

            // Encrypted and zipped projects keep their data inside the single file, so copying
            // that file is enough.
            if (_isNeedEncrypt || _isEncryptProj) {
                if (VPFile.Exists(ZalnovioFilePath)) {
                    VPIO.CopyFile(ZalnovioFilePath, Path.Combine(backUpFolder, FileName));
                }
            } else {
                if (VPFile.Exists(ZalnovioFilePath)) {
                    VPIO.CopyFile(ZalnovioFilePath, Path.Combine(backUpFolder, FileName));
                }
                CopyFolder(Path.Combine(ZalnovioFolder, SegConfig), Path.Combine(backUpFolder, SegConfig));
            }
        }



        /// <summary>
        /// Copies the folder only when it exists. Any exception is logged under its own code and
        /// swallowed, so a failed copy does not abort the backup or move that called it.
        /// </summary>
        private static void CopyFolder(string srcfolder, string dstFolder) {
            try {
                if (Directory.Exists(srcfolder)) {
                    VPIO.CopyFolder(srcfolder, dstFolder);
                }
            } catch (Exception e) {
                Logger.WriteLineError(
                    string.Format("CopyFolder src:{0} dst:{1} ex:{2}", srcfolder, dstFolder, e));
                RunningLog.WriteError(VPModule.ZALNOVIO, "ZALNOVIO", "CopyFolder", "0x00000001",
                                      string.Format(
                                          "Zalnovio folder copy failed, src={0}, dst={1}. Exception:{2}.",
                                          srcfolder, dstFolder, e));
            }
        }

        /// <summary>
        /// Deletes each per-feature folder under the project folder, if present and recursively:
        /// account authority, DB manager, device, monitor, response, log, HMI, recipe, variable and
        /// MPA. It also deletes the legacy Evrinex, prc, calibration and guide folders. Exceptions
        /// are not caught here, so a failure lands in Save's catch.
        /// </summary>
        private void CleanOldZALNOVIOFolderFiles(string zalnovioFolder) {
            string accountFolderPath = Path.Combine(zalnovioFolder, "AccountAuthority");
            if (VPDirectory.Exists(accountFolderPath)) {
                VPDirectory.Delete(accountFolderPath, true);
            }
            string dbFolderPath = Path.Combine(zalnovioFolder, SegDbManager);
            if (VPDirectory.Exists(dbFolderPath)) {
                VPDirectory.Delete(dbFolderPath, true);
            }
            string deviceFolderPath = Path.Combine(zalnovioFolder, SegDevice);
            if (VPDirectory.Exists(deviceFolderPath)) {
                VPDirectory.Delete(deviceFolderPath, true);
            }
            string monitorFolderPath = Path.Combine(zalnovioFolder, SegMonitor);
            if (VPDirectory.Exists(monitorFolderPath)) {
                VPDirectory.Delete(monitorFolderPath, true);
            }
            string responseFolderPath = Path.Combine(zalnovioFolder, SegResponse);
            if (VPDirectory.Exists(responseFolderPath)) {
                VPDirectory.Delete(responseFolderPath, true);
            }
            string zalnovioLogFolderPath = Path.Combine(zalnovioFolder, SegZalnovioLog);
            if (VPDirectory.Exists(zalnovioLogFolderPath)) {
                VPDirectory.Delete(zalnovioLogFolderPath, true);
            }
            string HMIWindowFolderPath = Path.Combine(zalnovioFolder, SegHmi);
            if (VPDirectory.Exists(HMIWindowFolderPath)) {
                VPDirectory.Delete(HMIWindowFolderPath, true);
            }
            string recipeFolderPath = Path.Combine(zalnovioFolder, SegRecipe);
            if (VPDirectory.Exists(recipeFolderPath)) {
                VPDirectory.Delete(recipeFolderPath, true);
            }
            string variableFolderPath = Path.Combine(zalnovioFolder, SegVariable);
            if (VPDirectory.Exists(variableFolderPath)) {
                VPDirectory.Delete(variableFolderPath, true);
            }
            string mpaFolderPath = Path.Combine(zalnovioFolder, SegMPA);
            if (VPDirectory.Exists(mpaFolderPath)) {
                VPDirectory.Delete(mpaFolderPath, true);
            }


            string oldEvrinexFolderPath = Path.Combine(zalnovioFolder, "Evrinex");
            if (VPDirectory.Exists(oldEvrinexFolderPath)) { VPDirectory.Delete(oldEvrinexFolderPath, true); }
            //prc
            string oldPrcFolderPath = Path.Combine(zalnovioFolder, "prc");
            if (VPDirectory.Exists(oldPrcFolderPath)) { VPDirectory.Delete(oldPrcFolderPath, true); }
            // These calibration and guide paths are old locations that Load copies from when it
            // opens a file older than CurrentZalnovioFileVersion.
            string oldCalibrationFolderPath1 = Path.Combine(zalnovioFolder, @"VPAlgorithm\Calibration");
            if (VPDirectory.Exists(oldCalibrationFolderPath1)) { VPDirectory.Delete(oldCalibrationFolderPath1, true); }
            string oldCalibrationFolderPath2 = Path.Combine(zalnovioFolder, @"Config\Calibration");
            if (VPDirectory.Exists(oldCalibrationFolderPath2)) { VPDirectory.Delete(oldCalibrationFolderPath2, true); }
            string oldGuideFolderPath = Path.Combine(zalnovioFolder, @"Config\Guide");
            if (VPDirectory.Exists(oldGuideFolderPath)) { VPDirectory.Delete(oldGuideFolderPath, true); }
        }

        /// <summary>
        /// Saves the files of just one feature into the project folder, without rebuilding or
        /// rewriting the project file itself. It does nothing when no folder is set or the folder
        /// does not exist, and feature types not listed are ignored.
        /// </summary>
        public void Save(FeatureType featureType) {
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, $"Save {featureType}.");
            if (string.IsNullOrEmpty(_zalnovioFolder) || !Directory.Exists(_zalnovioFolder)) {
                return;
            }


            switch (featureType) {
                case FeatureType.FlowPage:
                    ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.Save(_zalnovioFolder);

                    break;
                case FeatureType.HMI:
                    ServiceManager.Instance.GetService<IHMIService>().HMIWindowSet.Save(_zalnovioFolder);

                    break;
                case FeatureType.Device:
                    ServiceManager.Instance.GetService<IDeviceService>().Save(_zalnovioFolder);

                    break;
                case FeatureType.Variable:

                    ServiceManager.Instance.GetService<IVariableService>().Save(_zalnovioFolder);

                    break;
                case FeatureType.Recipe:

                    ServiceManager.Instance.GetService<IRecipeService>().Save(_zalnovioFolder);
                    break;
                case FeatureType.ZalnovioLog:

                    ServiceManager.Instance.GetService<ILoggerService>().Save(_zalnovioFolder);
                    break;
                case FeatureType.DBManager:
                    ServiceManager.Instance.GetService<IDBManagerService>().SaveDB(_zalnovioFolder);
                    break;
                default:
                    break;
            }


        }
        #endregion

        #region 加载
        /// <summary>
        /// First half of opening a project: it fills _zalnovioElement, checks the license and the
        /// DA mark, assigns an ID, and loads the log and device services. It returns false when the
        /// license is too old, the DA mark or project number does not match, or the stored version
        /// is above the license's. ShowMessage then shows the reason and clears ZalnovioFolder and
        /// IsLoaded.
        /// </summary>
        public bool PreLoad(string zalnovioFilePath) {
            _performanceService.Submit("LoadZalnovio", StartEndType.Start);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Load, "PreLoad zalnovio " + zalnovioFilePath + " start.");
            IWizardManager wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.Start") ?? "", wizardManager.State.ProgressValue);
            // IDs are reset before anything is created, so objects of the new project are numbered
            // from the start. Close resets them as well.
            IDGenerator.Instance.Reset();
            ZalnovioFilePath = zalnovioFilePath;
            // Cleared so that a failed decrypt below cannot leave the previous project's tree in
            // place.
            _zalnovioElement = null;
            #region 解密
            bool exist = File.Exists(zalnovioFilePath);

            if (exist) {
                // DecryptFile returns null instead of throwing when a file is unreadable, not AES
                // or corrupt. That null is what steers the recovery and legacy paths below.
                _zalnovioElement = DecryptFile(zalnovioFilePath);
            }

            if (_zalnovioElement == null) {
                // Recovery uses the files EncryptSaveXML leaves behind. The unreadable file is
                // moved aside to .temp.bak, the .bak takes its place and is tried. If that fails
                // and a .tmp exists, the .tmp replaces it. If both fail, the attempt is deleted
                // and the set-aside file is restored.
                string bakfile = zalnovioFilePath + ".bak";
                if (File.Exists(bakfile)) {
                    string bakTemp = zalnovioFilePath + ".temp.bak";
                    if (exist) {
                        File.Move(zalnovioFilePath, bakTemp);
                    }
                    File.Move(bakfile, zalnovioFilePath);
                    _zalnovioElement = DecryptFile(zalnovioFilePath);
                    if (_zalnovioElement == null) {
                        string tmpFile = zalnovioFilePath + ".tmp";
                        if (File.Exists(tmpFile)) {
                            File.Delete(zalnovioFilePath);
                            File.Move(tmpFile, zalnovioFilePath);
                            _zalnovioElement = DecryptFile(zalnovioFilePath);
                        }

                        if (_zalnovioElement == null) {
                            File.Delete(zalnovioFilePath);
                            if (File.Exists(bakTemp)) {
                                File.Move(bakTemp, zalnovioFilePath);
                            }
                        }
                    }


                    // Whatever is still in .temp.bak is deleted here, so a successful recovery
                    // from .bak or .tmp discards the unreadable file.
                    if (File.Exists(bakTemp)) {
                        File.Delete(bakTemp);
                    }
                }
            }

            // Still nothing readable, so the file is treated as an older format, either plain XML
            // or a password zip. Decrypt sets WorkFolder and _workZalnovioFilePath, and the tree
            // is loaded from that work file.
            if (_zalnovioElement == null) {
                _isZalnovioZipped = true;
                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, $"PreLoad zalnovio {zalnovioFilePath} decrypt with version before {CurrentZalnovioFileVersion}.");
                Decrypt();
                _zalnovioElement = XElement.Load(_workZalnovioFilePath);
            } else {
                // A file in the current format needs no unpacking. The project folder becomes the
                // work folder, the file itself is the XML source, and both encryption flags are
                // turned off.
                _isZalnovioZipped = false;
                _isEncryptProj = false;
                _isNeedEncrypt = false;
                WorkFolder = ZalnovioFolder;
                _workZalnovioFilePath = ZalnovioFilePath;
                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, $"PreLoad zalnovio {zalnovioFilePath} decrypt with version {CurrentZalnovioFileVersion}.");
            }
            #endregion
            ((IResetService)ServiceManager.Instance.GetService<IReferencedDataService>()).Reset();
            ((IResetService)ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.Algorithm.IAlgoCntrFlowService>()).Reset();
            // Referenced data and algorithm flow are reset before the license is refreshed and
            // checked, so they are already empty if the project is then refused.
            ILicenseService licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            licenseService.UpdateLicense();
            Logger.ForceWriteLine($"License Version: {licenseService.CurrentVersion} , V+ Version: {MinLicenseVersion} ");
            if (licenseService.CurrentVersion < MinLicenseVersion) {
                ShowMessage("License.BuildNumberError");
                return false;
            }


            // When the attributes are absent, the defaults are no deadline (MaxValue) and no DA
            // mark, so such files open as unmarked projects.
            _canEditTimer = _zalnovioElement.GetAttributeValue(SegCanEditTimer, DateTime.MaxValue);
            var isDAProject = licenseService.IsDAProject;
            DAMarkValid = _zalnovioElement.GetAttributeValue(SegDAMark, false);
            //情况1:软件为RA,Vps对应DAProject || 情况二：软件为无界面 false
            if (!isDAProject) {
                // A build whose license is not a DA project refuses any file that carries the DA
                // mark.
                if (DAMarkValid) {
                    Logger.ForceWriteLine("Load ZALNOVIO failed due to DAMark.");
                    RunningLog.WriteWarning(VPModule.ZALNOVIO, LogKeyWords.Load, "Load ZALNOVIO failed due to DAMark.");
                    ShowMessage("License.OpenZalnovioError");
                    return false;
                }
            } else {
                // A DA build opening an unmarked file under a valid DA-edit license adopts the
                // file. It sets the mark and takes over the license's project number and offline
                // deadline, and the next Save writes them.
                if (!DAMarkValid && licenseService.DAEditValid) {
                    DAMarkValid = true;
                    ProjectNumber = licenseService.ProjectNumber;
                    _canEditTimer = licenseService.DongleOfflineTime;
                } else if (DAMarkValid) {
                    ProjectNumber = _zalnovioElement.GetAttributeValue(SegProjectNumber, 0);
                    // For marked files, unknown and trial roles skip the project-number, version
                    // and deadline checks.
                    if (licenseService.CurrentLicenseRole != LicenseRole.UnKnownable && licenseService.CurrentLicenseRole != LicenseRole.Trial) {

                        // The stored project number must equal the license's, except that a stored
                        // value of 4 is accepted under any license.
                        if (ProjectNumber != licenseService.ProjectNumber && ProjectNumber != 4) {
                            string message = $"Load ZALNOVIO failed due to ProjectNumber invalid. License ProjectNumber: {licenseService.ProjectNumber}, ZALNOVIO ProjectNumber:{ProjectNumber}";
                            RunningLog.WriteWarning(VPModule.ZALNOVIO, LogKeyWords.Load, message);
                            ShowMessage("License.ProjectNumberError");
                            return false;

                        }
                        ZALNOVIOVersion = _zalnovioElement.GetAttributeValue(SegZALNOVIOVersion, 0);
                        // A file marked with a higher version than the license's is refused, while
                        // an equal or lower one passes. For example, file 3 under license 5 opens.
                        if (ZALNOVIOVersion > licenseService.ZALNOVIOVersion) {
                            string message = $"Load ZALNOVIO failed due to ProjectNumber invalid. License Version: {licenseService.ZALNOVIOVersion}, ZALNOVIO Version:{ZALNOVIOVersion}";
                            RunningLog.WriteWarning(VPModule.ZALNOVIO, LogKeyWords.Load, message);
                            ShowMessage("License.ZALNOVIOVersionError");
                            return false;
                        }


                        // Only roles other than DA_EDIT are bound by the deadline. A past
                        // CanEditTimer blocks saving and a future one allows it again, while
                        // DA_EDIT leaves _saveValid as it was.
                        if (licenseService.CurrentLicenseRole != LicenseRole.DA_EDIT) {
                            if (_canEditTimer < licenseService.DangCurrentTime) {
                                _saveValid = false;
                            } else {
                                _saveValid = true;
                            }
                        }
                    }
                }

            }

            // A file without an ID gets a new one, kept in memory and written on the next Save.
            ZalnovioID = _zalnovioElement.GetAttributeValue(SegZalnovioID, string.Empty);
            if (string.IsNullOrEmpty(ZalnovioID)) {
                ZalnovioID = GenerateZalnovioID();
            }

            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartLogService") ?? "", wizardManager.State.ProgressValue);
            ILoggerService loggerService = ServiceManager.Instance.GetService<ILoggerService>();
            var xele = _zalnovioElement.Element("LogService");
            // The log and device services load from WorkFolder here, before everything else. Their
            // child elements may be null and are passed through as they are.
            loggerService.Load(WorkFolder, xele);

            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndLogService") ?? "", wizardManager.State.ProgressValue + 1);

            #region 连接的设备
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartDeviceService") ?? "", wizardManager.State.ProgressValue);
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
            XElement deviceEle = _zalnovioElement.Element("DeviceService");
            _deviceService.Load(WorkFolder, deviceEle);
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndDeviceService") ?? "", wizardManager.State.ProgressValue);
            #endregion


            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "PreLoad zalnovio " + zalnovioFilePath + " done.");
            return true;
        }

        /// <summary>
        /// load all functions with ui
        /// </summary>
        public void Load() {
            // Second half of opening a project. It needs PreLoad to have returned true, because it
            // reads _zalnovioElement and _deviceService. It returns without raising anything while
            // there is no work folder, for example after Close.
            if (string.IsNullOrEmpty(WorkFolder)) {
                return;
            }
            IWizardManager wizardManager = ServiceManager.Instance.GetService<IWizardManager>();


            // Setting IsLoaded to false raises ZalnovioLoaded, so listeners see the project as not
            // loaded until the final true assignment.
            IsLoaded = false;

            var folder = WorkFolder;
            XElement zalnovioElement = _zalnovioElement;


            RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Load, $@"Load zalnovio ""{ZalnovioFilePath}"" - start");
            // Devices are connected before any other service is restored from the tree.
            _deviceService.AutoConnect();



            #region 读版本和cognex信息

            IFlowPageService flowPageService = ServiceManager.Instance.GetService<IFlowPageService>();
            IHMIService HMIservice = ServiceManager.Instance.GetService<IHMIService>();

            var cognex = ServiceManager.Instance.GetService<ICognexInfoService>();
            {
                // 重新读入 cognex version and license
                if (cognex != null) {
                    // Failed atom records are cleared, then the Cognex version and license stored
                    // by Save are handed back. Missing attributes are passed as null.
                    cognex.ClearFailedCogAtom();
                    string zalnovioCogVersion = zalnovioElement.GetAttributeValue(SegCognexVersion, (string)null);
                    string zalnovioCogLicense = zalnovioElement.GetAttributeValue(SegCognexLicense, (string)null);
                    cognex.SetZalnovioCogInfo(zalnovioCogVersion, zalnovioCogLicense);
                }
            }

            string buildNum = zalnovioElement.GetAttributeValue(SegBuildNumber, (string)null);
            if (!string.IsNullOrEmpty(buildNum)) {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Load, $"Load ZALNOVIO buildNum: {buildNum}");
                Logger.ForceWriteLine($"Load ZALNOVIO buildNum: {buildNum}");
            }

            // A missing Version reads as 0, so a file without it counts as older than
            // CurrentZalnovioFileVersion and goes through the folder migration.
            FileVersions.Instance.ZalnovioFileVersion = zalnovioElement.GetAttributeValue(SegVersion, 0);

            //旧版VPS内的一些文件保存位置与新版保存位置不一致，这里更改一下
            if (FileVersions.Instance.ZalnovioFileVersion < CurrentZalnovioFileVersion) {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Load, $"Try Move Old ZALNOVIO Config File");
                TryMoveOldZALNOVIOConfigFile();
            }

            #endregion

            #region 外部配置文件

            // A missing element is passed to Deserialize as null.
            XElement externElement = zalnovioElement.Element("ZalnovioExternConfig");
            ((ISerialize)ExternConfig).Deserialize(externElement);

            #endregion

            #region 账户权限管理

            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load AccountAuthorityService - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartAccountAuthorityService") ?? "", wizardManager.State.ProgressValue);
            IAccountAuthorityService accountSvc = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            // Account data is loaded and the last user logged in again before the feature services
            // load. The authority check itself runs only after IsLoaded becomes true.
            accountSvc.Load();

            accountSvc.LoginByHistory();
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndAccountAuthorityService") ?? "", wizardManager.State.ProgressValue + 1);

            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load AccountAuthorityService - end");

            #endregion


            #region 变量

            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load VariableService - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartVariableService") ?? "", wizardManager.State.ProgressValue);
            IVariableService variableService = ServiceManager.Instance.GetService<IVariableService>();
            // Each feature service gets the work folder and its own child element, looked up by
            // name. A missing element arrives as null, and that service decides how to handle it.
            XElement variableEle = zalnovioElement.Element("VariableService");
            variableService.Load(folder, variableEle);
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndVariableService") ?? "", wizardManager.State.ProgressValue + 1);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load VariableService - end");
            #endregion

            #region GlobalSignal
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load IGlobalSignalService - start");
            var svc = ServiceManager.Instance.GetService<IGlobalSignalService>();
            svc.Load();
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load IGlobalSignalService - end");
            #endregion

            #region 配方
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load RecipeService - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartRecipeService") ?? "", wizardManager.State.ProgressValue);
            IRecipeService recipeService = ServiceManager.Instance.GetService<IRecipeService>();
            XElement recipeEle = zalnovioElement.Element("RecipeService");
            recipeService.Load(folder, recipeEle);
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndRecipeService") ?? "", wizardManager.State.ProgressValue + 1);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load RecipeService - end");
            #endregion

            #region SystemVar
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load SystemVariableService - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartSystemVariableService") ?? "", wizardManager.State.ProgressValue);
            ServiceManager.Instance.GetService<ISystemVariableService>().Load();
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndSystemVariableService") ?? "", wizardManager.State.ProgressValue + 1);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load SystemVariableService - end");
            #endregion
            #region MPA
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load mpaService - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartMPAeService") ?? "", wizardManager.State.ProgressValue);
            var mpaService = ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.MPA.IMPAService>();
            mpaService.Load(folder, zalnovioElement.Element("MPAService"));
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndMPAService") ?? "", wizardManager.State.ProgressValue + 3);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load mpaService - end");
            #endregion
            #region cognex info
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load CognexInfoService - start");
            var infoSvc = ServiceManager.Instance.GetService<ICognexInfoService>();
            // StartLoadAtom and LoadAtomCompleted are called back to back, and only when the
            // Cognex service is registered.
            infoSvc?.StartLoadAtom();
            if (infoSvc != null) {
                infoSvc.LoadAtomCompleted();
            }
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load CognexInfoService - end");
            #endregion
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load zalnovio flowpage - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartFlowPage") ?? "", wizardManager.State.ProgressValue);
            XElement flowPageEle = zalnovioElement.Element("FlowPageSet");
            // Flow pages load after variables, signals, recipes, system variables, MPA and Cognex
            // atoms, and before HMI, monitor, response and DB manager.
            flowPageService.FlowPageSet.Load(folder, flowPageEle);
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndFlowPage") ?? "", wizardManager.State.ProgressValue);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load zalnovio flowpage - end");

            #region HMIWindowSet
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load HMIWindowSet - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartHMI") ?? "", wizardManager.State.ProgressValue);
            XElement hmiEle = zalnovioElement.Element("HMIWindowSet");
            HMIservice.HMIWindowSet.Load(folder, hmiEle);
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndHMI") ?? "", wizardManager.State.ProgressValue + 3);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load HMIWindowSet - end");
            #endregion

            #region MonitorService
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load MonitorService - start");
            var monitorService = ServiceManager.Instance.GetService<IMonitorService>();
            XElement monitorEle = zalnovioElement.Element("MonitorService");
            monitorService.Load(folder, monitorEle);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load MonitorService - end");
            #endregion

            #region ResponseService
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load ResponseService - start");
            var responseService = ServiceManager.Instance.GetService<IResponseService>();
            XElement responseEle = zalnovioElement.Element("ResponseService");
            responseService.Load(folder, responseEle);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load ResponseService - end");
            #endregion

            #region DBManagerService
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load DBManagerService - start");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.StartDBManagerService") ?? "", wizardManager.State.ProgressValue);
            var dbManagerSvc = ServiceManager.Instance.GetService<IDBManagerService>();
            XElement dbMgrEle = zalnovioElement.Element("DBManagerService");

            dbManagerSvc.Load(folder, dbMgrEle);
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.EndDBManagerService") ?? "", wizardManager.State.ProgressValue + 3);
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Load DBManagerService - end");
            #endregion

            // Each load creates a new timer from the current settings. Close calls CloseAutoSave
            // to stop the previous one.
            InitAutoSave();
            // IsLoaded becomes true only after every service has loaded, and ZalnovioLoaded fires
            // again here.
            IsLoaded = true;
            Logger.ForceWriteLine($"Zalnovio {ZalnovioFilePath} is Loaded");
            wizardManager.UpdateProgress(TranslateHelper.Translate("ZalnovioLoad.End") ?? "", wizardManager.State.ProgressValue);
            accountSvc.CheckAuthotityManagment();//账户权限设置
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, @$"Load zalnovio ""{ZalnovioFilePath}"" - end");

            IGlobalSignalService globalSignal = ServiceManager.Instance.GetService<IGlobalSignalService>();
            // Signal online status is refreshed last, after devices have connected and all
            // services have loaded.
            globalSignal.UpdateSignalOnLineStatus();

            _performanceService.Submit("LoadZalnovio", StartEndType.End);
            // The saving flag is cleared here too, so IsSaving reads false after every completed
            // load.
            _isSaving = false;

        }
        #region 加载旧版本VPS，把老位置的档移动到新位置

        /// <summary>
        /// 加载旧版本VPS，把老位置的档移动到新位置
        /// </summary>
        private void TryMoveOldZALNOVIOConfigFile() {
            // Each call copies a pre-migration folder into its current place under
            // Config\FlowAndTool without overwriting files already there, and skips missing
            // sources. The old folders stay until CleanOldZALNOVIOFolderFiles removes them after a
            // later save of a legacy project.
            CopyOldFolderToNewFolder(@"Config\Evrinex\FeatureGrabbing", @"Config\FlowAndTool\ModuleTool\GuideTool");
            CopyOldFolderToNewFolder(@"Evrinex", @"Config\FlowAndTool\AlgorithmTool\ToolBlock");
            CopyOldFolderToNewFolder(@"Config\Connector", @"Config\FlowAndTool\ModuleTool\ConnectorTool");
            CopyOldFolderToNewFolder(@"Config\Glue", @"Config\FlowAndTool\ModuleTool\GlueTool");
            CopyOldFolderToNewFolder(@"Config\Guide", @"Config\FlowAndTool\ModuleTool\GuideTool");
            CopyOldFolderToNewFolder(@"prc", @"Config\FlowAndTool\AlgorithmTool\VM");
            CopyOldFolderToNewFolder(@"Config\Calibration", @"Config\FlowAndTool\Calibration");

            CopyOldFolderToNewFolder(@"Config\Calibration", @"Config\FlowAndTool\Calibration");
        }

        /// <summary>
        /// Paths are resolved against the folder reported by the registered IZalnovioService, not
        /// this instance's field. Any exception is logged under its own code and swallowed, so one
        /// failed copy does not stop the others.
        /// </summary>
        private void CopyOldFolderToNewFolder(string oldRelativeFolder, string newRelativeFolder) {
            try {
                var zalnovioFolder = ServiceManager.Instance.GetService<IZalnovioService>().ZalnovioFolder;
                var oldFolder = Path.Combine(zalnovioFolder, oldRelativeFolder);
                if (!Directory.Exists(oldFolder)) {
                    return;
                }

                var newFolder = Path.Combine(zalnovioFolder, newRelativeFolder);
                CopyDirectory(oldFolder, newFolder, false);
            } catch (Exception ex) {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, "0x0000000F", $"Copy folder Error : {ex.ToString()}");
            }
        }

        /// <summary>
        /// Recursive copy. It creates the target, copies each file, then recurses into each
        /// sub-folder with the same overwrite flag. Errors on single files are ignored, and with
        /// overwrite false, files already at the target are kept.
        /// </summary>
        private static void CopyDirectory(string sourceDir, string targetDir, bool overwrite = true) {
            DirectoryInfo dirInfo = new DirectoryInfo(sourceDir);

            // 确保目标目录存在
            if (!Directory.Exists(targetDir)) {
                Directory.CreateDirectory(targetDir);
            }

            // 复制文件
            foreach (FileInfo file in dirInfo.GetFiles()) {
                string destFilePath = Path.Combine(targetDir, file.Name);
                try {
                    //如果目标文件不存在才复制，不重写
                    file.CopyTo(destFilePath, overwrite: overwrite);
                } catch { }
            }

            // 递归复制子目录
            foreach (DirectoryInfo subDir in dirInfo.GetDirectories()) {
                string destSubDirPath = Path.Combine(targetDir, subDir.Name);
                CopyDirectory(subDir.FullName, destSubDirPath, overwrite);
            }
        }
        #endregion
        #endregion

        #region 开始运行
        /// <summary>
        /// Acts only from NOT_START_RUN. Inside a modal wizard task, ProcessSetService.Start gets
        /// two callbacks: the first sets RUNING, and the second sets START_COMPLETED and starts
        /// image storage. Its out parameter reports whether starting was valid.
        /// </summary>
        public void Start() {
            if (Status == RunningStatus.NOT_START_RUN) {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name
                    , LogKeyWords.StartRun, @$"ZalnovioStart.1-Starting zalnovio ""{ZalnovioFilePath}"" run.");
                bool isValid = true;
                var modalService = ServiceManager.Instance.GetService<IModalActionService>();
                modalService.DoModalAction(() => {
                    var wizardManager = ServiceManager.Instance.GetService<IWizardManager>();
                    wizardManager.Startup("Starting", TranslateHelper.Translate("ZalnovioService.Starting"), () => {
                        ServiceManager.Instance.GetService<ITaskManager>()
                        .StartNewTaskProxy("Starting", () => {
                            try {
                                ProcessSetService.Instance.Start(() => {
                                    Status = RunningStatus.RUNING;
                                }, () => {
                                    Status = RunningStatus.START_COMPLETED;
                                    ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IO.IImageStorageService>().Start();
                                }, out isValid);
                            } finally {
                                // The wizard closes even when Start throws; the exception itself
                                // is not caught here.
                                wizardManager.Close();
                            }
                        });
                    }, double.NaN, WizardButtonEnum.Cancel, true);
                });
                // A separate task reads the captured isValid flag and shows the start error box
                // when it is false.
                ServiceManager.Instance.GetService<ITaskManager>().StartNewTaskProxy("Starting", () => {
                    if (!isValid) {
                        ServiceManager.Instance.GetService<IMessageBoxService>()
                            .ShowMessageBox("StartRun.ErrorTitle", "StartRun.ErrorMessage",
                                MessageBoxButtonEnum.OKCancel);
                    }
                });
                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name
                    , LogKeyWords.StartRun, @$"ZalnovioStart.15-Start zalnovio ""{ZalnovioFilePath}"" run.");
                WriteUserOperationLog(TranslateHelper.Translate("StartZALNOVIO"), "");
            }
        }
        #endregion

        #region 结束运行
        /// <summary>
        /// Acts only from START_COMPLETED, so a project that is still starting or already stopping
        /// is ignored. The status becomes STOPING at once and returns to NOT_START_RUN inside the
        /// stop callback, after image storage stops and a 300 ms pause.
        /// </summary>
        public void Stop() {
            if (Status == RunningStatus.START_COMPLETED) {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.EndRun, $"Stoping zalnovio \"{ZalnovioFilePath}\" run.");
                Status = RunningStatus.STOPING;
                ProcessSetService.Instance.Stop(() => {
                    ServiceManager.Instance.GetService<DALMELIO.Models.Base.Specific.IO.IImageStorageService>().Stop();
                    Thread.Sleep(300);
                    Status = RunningStatus.NOT_START_RUN;
                });
                // since image use count will reset,so IImageInUseService must clear.
                ServiceManager.Instance.GetService<IImageInUseService>().Clear();

                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.EndRun, $"Stop zalnovio \"{ZalnovioFilePath}\" run.");
                WriteUserOperationLog(TranslateHelper.Translate("StopZALNOVIO"), "");
            }
        }
        #endregion

        #region 关闭vps
        /// <summary>
        /// Tears the project down: stops auto save and the run, resets IDs, logs the user out, then
        /// resets services. At the end the project path, WorkFolder and work file path are always
        /// cleared, even when a step threw.
        /// </summary>
        public void Close(bool closeMainWindow) {
            string resetServiceName = string.Empty;
            try {
                Logger.ForceWriteLine($"Zalnovio {ZalnovioFilePath} is Closed");
                RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Close, $"Zalnovio \"{ZalnovioFilePath}\" solution is closing.");
                CloseAutoSave();
                Stop();
                IDGenerator.Instance.Reset();
                ServiceManager.Instance.GetService<IAccountAuthorityService>()?.LogOutOnZalnovioClose();

                // A snapshot of every registered service that implements IResetService, taken once
                // so both branches work on the same set.
                var allServices = ServiceManager.Instance.GetServices().OfType<IResetService>().ToArray();

                if (closeMainWindow)//重启软件并关闭vps
                {
                    // When the main window is closing, only the device, account and HMI services
                    // are reset.
                    allServices.FirstOrDefault(x => x is DeviceService).Reset();
                    (ServiceManager.Instance.GetService<IAccountAuthorityService>() as IResetService).Reset();
                    ServiceManager.Instance.GetService<IHMIService>().Reset();
                } else {//关闭vps

                    try {
                        foreach (var item in allServices) {
                            if (item is IDiagramDesignerService) {
                                continue;
                            }

                            // Holds the name of the service being reset, so a reset exception is
                            // logged against that service. The loop stops at the first exception.
                            resetServiceName = item.ToString();
                            item.Reset();

                        }
                    } catch (Exception vspClose) {
                        Logger.ForceWriteLine($"Zalnovio services are closed with {resetServiceName} exception {vspClose.Message}");
                        RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Close, "0x00000000",
                                              $"Zalnovio services are closed with {resetServiceName} exception {vspClose.Message}.");
                    } finally {
                        // The diagram designer is skipped in the loop and reset here, last and in
                        // finally, so it is reset even when another reset threw.
                        allServices.FirstOrDefault(x => x is IDiagramDesignerService).Reset();
                        OpenningZalnovio.Clear();
                    }
                }


                Logger.ForceWriteLine("Zalnovio services are closed");
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Close, $"Zalnovio service is closed.");
                try {
                    var previewService = ServiceManager.Instance.GetService<IPreviewService>();
                    previewService?.NotifyZalnovioClosed();
                } catch { }
                // Collects garbage and waits for finalizers so objects of the closed project can
                // release their file handles.
                GC.Collect();//尽量清除引用,否则有时会锁文件
                GC.WaitForPendingFinalizers();
            } catch (Exception ex) {
                Logger.ForceWriteLine("ZalnovioService Close ex: {0}", ex);
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Close, "0x00000000",
                                      $"Zalnovio service is closed. Exception:{ex}");
            } finally {
                // Clearing the path also clears ZalnovioFolder and FileName and raises
                // ZalnovioFolderChanged. Load then returns early until the next PreLoad.
                ZalnovioFilePath = string.Empty;

                WorkFolder = string.Empty;
                _workZalnovioFilePath = string.Empty;
            }
        }
        #endregion

        #region 创建空白vps
        /// <summary>
        /// create a blank zalnovio
        /// </summary>
        /// <param name="folder">the folder that store ZALNOVIO</param>
        public void LoadBlank(string folder) {
            // Makes the given folder an empty project: every file and sub-folder in it is deleted,
            // with errors ignored, and a new ID and extern config are set. Services that need a
            // base state are initialised without an XML element, then auto save is armed and
            // IsLoaded set, as in Load. ZalnovioFilePath is left unchanged; auto save saves a
            // blank project only when that path is empty rather than null.
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Creating blank zalnovio.");

            // clear datas
            try {
                if (Directory.Exists(folder)) {
                    DirectoryInfo dic = new DirectoryInfo(folder);
                    foreach (var item in dic.GetFiles()) {
                        item.Delete();
                    }

                    foreach (var subDirectory in dic.GetDirectories()) {
                        subDirectory.Delete(true);
                    }

                }
            } catch { }

            ZalnovioFolder = folder;
            WorkFolder = ZalnovioFolder;
            _isEncryptProj = false;
            ExternConfig = new ZalnovioExternConfig();
            ZalnovioID = GenerateZalnovioID();

            // initialize services data 
            ILoggerService loggerService = ServiceManager.Instance.GetService<ILoggerService>();
            // The logger service gets a null element, just as Load passes null for a missing
            // child.
            loggerService.Load(folder, null);

            var licenseService = ServiceManager.Instance.GetService<ILicenseService>();
            // The license is refreshed before the account service loads, in the same order as
            // PreLoad followed by Load.
            licenseService.UpdateLicense();
            IAccountAuthorityService accountSvc = ServiceManager.Instance.GetService<IAccountAuthorityService>();
            accountSvc.Load();
            accountSvc.LoginByHistory();


            ServiceManager.Instance.GetService<ISystemVariableService>().Load();
            ServiceManager.Instance.GetService<IGlobalSignalService>().Load();

            ServiceManager.Instance.GetService<IDBManagerService>().Load();
            // Flow pages are not read from XML here; only their virtual atoms are initialised.
            ServiceManager.Instance.GetService<IFlowPageService>().FlowPageSet.InitVirtualAtom();

            InitAutoSave();
            IsLoaded = true;

            _isSaving = false;

            Logger.ForceWriteLine("Zalnovio Blank is created");
            RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, LogKeyWords.Load, "Blank zalnovio is created.");
        }
        #endregion

        /// <summary>
        /// Mirrors _saveValid, which is false while a DA project's edit deadline has passed.
        /// </summary>
        public bool SaveValid {
            get {
                return _saveValid;
            }
        }


        /// <summary>
        /// Refreshes system variables when that service is registered, then raises
        /// ZalnovioFolderChanged. It is virtual, so a subclass can extend the notification.
        /// </summary>
        protected virtual void OnDirectoryChanged() {
            // Force update SystemVariable
            ServiceManager.Instance?.GetService<ISystemVariableService>()?.ManualUpdate();

            ZalnovioFolderChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the translated error key on the main dispatcher, then marks no project as open by
        /// clearing ZalnovioFolder and IsLoaded. PreLoad calls it just before returning false.
        /// </summary>
        private void ShowMessage(string message) {
            ServiceManager.MainDispatcher.Invoke(() => {
                var mService = ServiceManager.Instance.GetService<IMessageBoxService>();
                mService.ShowMessageBox(TranslateHelper.Translate("Error"),
                    TranslateHelper.Translate(message),
                    MessageBoxButtonEnum.OK);
            });

            ZalnovioFolder = null;
            IsLoaded = false;
        }


        /// <summary>
        /// Moves a folder by copying it with CopyFolder and then deleting the source recursively.
        /// Exceptions from the delete are logged under their own code and swallowed.
        /// </summary>
        private void MoveFolder(string src, string dest) {
            try {
                CopyFolder(src, dest);
                VPDirectory.Delete(src, true);
            } catch (Exception e) {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000003", string.Format("Move Zalnovio folder error, src={0}, dst={1}. Exception:{2}", src, dest, e));
                Logger.WriteLineError(string.Format("MoveFolder ex:{0}", e));
            }
        }

        /// <summary>
        /// Moves a file by copying it with overwrite and then deleting the source. Any error is
        /// logged and swallowed.
        /// </summary>
        private void MoveFile(string src, string dest) {
            try {
                VPFile.Copy(src, dest, true);
                VPFile.Delete(src);
            } catch (Exception e) {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000004", string.Format("Move Zalnovio file error, src={0}, dst={1}. Exception:{2}", src, dest, e));
                Logger.WriteLineError(string.Format("MoveFile ex:{0}", e));
            }
        }

        /// <summary>
        /// Packs the project into a password zip written to ZalnovioFilePath. On the first pass the
        /// feature folders, Configs and project file move from srcFolder into a new temporary
        /// WorkFolder, which is then compressed; later calls re-compress WorkFolder directly.
        /// Either way, the work file path ends up at the project file inside WorkFolder.
        /// </summary>
        private void Encrypt(string srcFolder) {
            Action<string> runLog = (x) => {
                RunningLog.WriteDebug(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, x);
            };
            // This folder is left out of the zip. It is computed from WorkFolder as it is on
            // entry, before the first-pass branch replaces WorkFolder.
            string[] tempFilter = { Path.Combine(WorkFolder, "Temp") };

            // The zip password goes through MD5Encrypt16, the same derivation Decrypt uses, so
            // both sides must stay in step.
            string pass = MD5Encrypt16("<zip-password>");

            if (!_isEncryptProj) {
                if (_isNeedEncrypt) {
                    string ProcedureFolder = Path.Combine(srcFolder, SegDevice);
                    string FlowPageFolder = Path.Combine(srcFolder, SegFlowPage);
                    string HMIWindowsFolder = Path.Combine(srcFolder, SegHmi);
                    string MonitorFolder = Path.Combine(srcFolder, SegMonitor);
                    string RecipeFolder = Path.Combine(srcFolder, SegRecipe);
                    string ResponseFolder = Path.Combine(srcFolder, SegResponse);
                    string VariableFolder = Path.Combine(srcFolder, SegVariable);
                    string LogFolder = Path.Combine(srcFolder, SegZalnovioLog);
                    string ConfigFolder = Path.Combine(srcFolder, SegConfigs);
                    string ZalnovioPath = Path.Combine(srcFolder, FileName);
                    string MpaFolder = Path.Combine(srcFolder, SegMPA);

                    //if folder exist and isnot existed , create folders 
                    WorkFolder = Path.Combine(Path.GetTempPath(), "DALMELIO", DateTime.Now.ToString("yyyyMMdd"),
                                              Guid.NewGuid().ToString());

                    // The temporary work folder is a unique GUID folder under the system temp
                    // path, grouped by day.
                    if (!VPDirectory.Exists(WorkFolder)) {
                        VPDirectory.CreateDirectory(WorkFolder);
                    }
                    //folders exist
                    if (VPDirectory.Exists(ProcedureFolder)) {
                        MoveFolder(ProcedureFolder, Path.Combine(WorkFolder, SegDevice));
                    }
                    if (VPDirectory.Exists(HMIWindowsFolder)) {
                        MoveFolder(HMIWindowsFolder, Path.Combine(WorkFolder, SegHmi));
                    }
                    if (VPDirectory.Exists(FlowPageFolder)) {
                        MoveFolder(FlowPageFolder, Path.Combine(WorkFolder, SegFlowPage));
                    }
                    if (VPDirectory.Exists(RecipeFolder)) {
                        MoveFolder(RecipeFolder, Path.Combine(WorkFolder, SegRecipe));
                    }
                    if (VPDirectory.Exists(ResponseFolder)) {
                        MoveFolder(ResponseFolder, Path.Combine(WorkFolder, SegResponse));
                    }
                    if (VPDirectory.Exists(VariableFolder)) {
                        MoveFolder(VariableFolder, Path.Combine(WorkFolder, SegVariable));
                    }
                    if (VPDirectory.Exists(MonitorFolder)) {
                        MoveFolder(MonitorFolder, Path.Combine(WorkFolder, SegMonitor));
                    }
                    if (VPDirectory.Exists(LogFolder)) {
                        MoveFolder(LogFolder, Path.Combine(WorkFolder, SegZalnovioLog));
                    }
                    if (VPDirectory.Exists(ConfigFolder)) {
                        MoveFolder(ConfigFolder, Path.Combine(WorkFolder, SegConfigs));
                    }
                    if (VPFile.Exists(ZalnovioPath)) {
                        MoveFile(ZalnovioPath, Path.Combine(WorkFolder, FileName));
                    }

                    if (VPDirectory.Exists(MpaFolder)) {
                        MoveFolder(MpaFolder, Path.Combine(WorkFolder, SegMPA));
                    }
                    // The whole work folder is compressed into the original project path, so
                    // afterwards the project file on disk is a zip and no longer XML.
                    ZipHelper.CompressFolder(WorkFolder, ZalnovioFilePath, pass, tempFilter, runLog);

                    _workZalnovioFilePath = Path.Combine(WorkFolder, FileName);
                    // Set after the first pass, so later calls take the re-compress branch instead
                    // of moving folders again.
                    _isEncryptProj = true;
                    Logger.ForceWriteLine(srcFolder + " is Encrypted");
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, this.GetType().Name, srcFolder + " is Encrypted");
                }
            } else {
                ZipHelper.CompressFolder(WorkFolder, ZalnovioFilePath, pass, tempFilter, runLog);
                _workZalnovioFilePath = Path.Combine(WorkFolder, FileName);
            }

            runLog = null;
        }

        /// <summary>
        /// Returns 16 uppercase hex characters. It hashes the string's bytes in the system default
        /// encoding with MD5, keeps hash bytes 4 to 11 (8 of the 16), and removes the dashes from
        /// BitConverter output such as AB-CD-...
        /// </summary>
        public static string MD5Encrypt16(string password) {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] result = Encoding.Default.GetBytes(password);
            byte[] output = md5.ComputeHash(result);
            return BitConverter.ToString(output, 4, 8).Replace("-", ""); // 去掉"-"
        }


        /// <summary>
        /// Opens a project file in an older format. If it parses as plain XML, the project folder
        /// is the work folder. Otherwise it is unpacked with the derived password into a unique
        /// temporary folder, and a .vpsx file found there becomes the work file. If unpacking
        /// fails, WorkFolder and the work file path are cleared after logging.
        /// </summary>
        private void Decrypt() {
            try {
                // The parsed element is thrown away. This load only tests whether the file is
                // plain XML, and PreLoad loads the work file again afterwards.
                var element = XElement.Load(ZalnovioFilePath);
                _isEncryptProj = false;
                WorkFolder = ZalnovioFolder;
                _workZalnovioFilePath = ZalnovioFilePath;
            } catch (Exception) {
                _isEncryptProj = true;
                Logger.ForceWriteLine(ZalnovioFilePath + " is encrypt project");
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name,
                    ZalnovioFilePath + " is encrypted project");
            }

            if (_isEncryptProj) {
                try {
                    string filename = Path.GetFileNameWithoutExtension(ZalnovioFilePath);
                    WorkFolder = Path.Combine(Path.GetTempPath(), "DALMELIO\\" + filename, DateTime.Now.ToString("yyyyMMdd"),
                        Guid.NewGuid().ToString());
                    string pass = MD5Encrypt16("<zip-password>");
                    ZipHelper.DecompressFolder(ZalnovioFilePath, WorkFolder, pass);
                    var files = VPDirectory.GetFiles(WorkFolder, "*", SearchOption.TopDirectoryOnly);
                    // Only the top level of the unpack folder is searched. The first path ending
                    // in .vpsx wins, and <work folder>\FileName remains when none is found.
                    _workZalnovioFilePath = Path.Combine(WorkFolder, FileName);
                    foreach (var item in files) {
                        if (item.EndsWith(".vpsx")) {
                            _workZalnovioFilePath = item;
                            break;
                        }
                    }
                } catch (Exception ex) {
                    WorkFolder = string.Empty;
                    _workZalnovioFilePath = string.Empty;
                    Logger.WriteLineError(string.Format("Decrypt ex: {0}", ex));
                    RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000005",
                        string.Format("Decrypt error, Exception:{0}", ex));

                }
            }
        }

        /// <summary>
        /// Writes the element as AES-encrypted UTF-8 so that a complete version exists on disk at
        /// every step. The old file becomes .bak, the new data goes to .tmp with write-through and
        /// is moved into place, then the folder entry is flushed. Success deletes the .bak; failure
        /// restores the .bak or removes the .tmp and rethrows to Save.
        /// </summary>
        private void EncryptSaveXML(XElement ele, string saveZalnovioFilePath) {
            // A null element or an empty path only logs a warning. Nothing is written and no
            // exception reaches Save.
            if (ele == null || string.IsNullOrEmpty(saveZalnovioFilePath)) {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"XElement is null or file path is empty.");
                return;
            }

            string backupFile = saveZalnovioFilePath + ".bak";
            string tempFile = saveZalnovioFilePath + ".tmp";
            bool success = false;
            bool originalFileExisted = File.Exists(saveZalnovioFilePath);
            bool backupCreated = false;
            bool tempFileCreated = false;


            try {
                // 前置：清理可能存在的旧临时文件
                if (File.Exists(tempFile)) {
                    // A .tmp left by an interrupted save is removed first, because the temp file
                    // is opened with CreateNew, which fails if the file exists.
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Cleaning up old temp file: {tempFile}");
                    File.Delete(tempFile);
                }

                //原目标文件存在 映射备份文件也存在 已存在的备份文件删除 原目标文件转备份
                if (originalFileExisted) {
                    // An older .bak gives way to the current file, so only the last good version
                    // is kept as the backup; File.Move would fail if the .bak were still there.
                    if (File.Exists(backupFile)) {
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Cleaning up old backup file: {backupFile}");
                        File.Delete(backupFile);
                    }

                    File.Move(saveZalnovioFilePath, backupFile);
                    backupCreated = true;
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Moved original to backup {backupFile} success.");
                }



                // 将 XML 转换为 byte 数组
                string originalContent = ele.ToString();


                // For DA-marked projects under a licensed role, one that is neither unknown nor
                // trial, the six-byte prefix goes in front of the XML bytes. For example, 1000
                // bytes become 1006 before encryption.
                byte[] rawData = Encoding.UTF8.GetBytes(originalContent);
                var licenseService = ServiceManager.Instance.GetService<ILicenseService>();
                if (licenseService != null && licenseService.IsDAProject && DAMarkValid &&
                    licenseService.CurrentLicenseRole != LicenseRole.UnKnownable && licenseService.CurrentLicenseRole != LicenseRole.Trial) {
                    var rMark = DAProjectAppendBytes.Length;
                    var bytes = new byte[rawData.Length + rMark];
                    Array.Copy(DAProjectAppendBytes, bytes, rMark);
                    System.Buffer.BlockCopy(rawData, 0, bytes, rMark, rawData.Length);
                    rawData = bytes;
                }

                // 读取文件、加密和写入操作（仅当前进程可写）
                using (Aes aes = Aes.Create()) {
                    // Fixed key and IV from FileConstant, shared with EncryptFile and DecryptFile.
                    // With the Aes defaults of CBC and PKCS7 padding, the ciphertext is padded up
                    // to a multiple of 16 bytes, so 1006 bytes become 1008.
                    aes.Key = FileConstant.Key;
                    aes.IV = FileConstant.IV;
                    byte[] encryptedData;
                    using (var memoryStream = new MemoryStream()) {
                        using (var cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(aes.Key, aes.IV), CryptoStreamMode.Write)) {
                            cryptoStream.Write(rawData, 0, rawData.Length);
                            cryptoStream.FlushFinalBlock();
                            // The memory stream is read after FlushFinalBlock, so the final padded
                            // block is included.
                            encryptedData = memoryStream.ToArray();
                        }
                    }

                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Encrypted data success.");



                    // 4. 保存到临时文件（使用 WriteThrough 确保立即写入磁盘）
                    using (var fs = new FileStream(tempFile,
                        FileMode.CreateNew,
                        FileAccess.Write,
                        FileShare.None,
                        4096,
                        FileOptions.WriteThrough)) //WriteThrough (Win32 PInvoke) 和 FileStream.Flush(true) 并不是一回事
                    {
                        // WriteThrough asks the OS not to hold the data in its write cache, and
                        // Flush(true) also flushes the file buffers to disk before the handle
                        // closes.
                        fs.Write(encryptedData, 0, encryptedData.Length);
                        fs.Flush(true);
                    }
                    tempFileCreated = true;
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Temp file {tempFile} saved done.");

                    // 5. 原子替换（Move 操作，在 NTFS 上是原子性的）
                    File.Move(tempFile, saveZalnovioFilePath);
                    // After the rename, the parent directory is opened and its buffers flushed so
                    // the renamed entry is persisted. FileMode.Open maps to OPEN_EXISTING, and the
                    // FileShare values match the Win32 share flags. A failure here only logs a
                    // warning and does not fail the save.
                    using (SafeFileHandle hFolder = CreateFile(
                        ZalnovioFolder,
                        FileAccess.Write,  // 只需访问权限（写属性）
                        FileShare.Read | FileShare.Write|FileShare.Delete,
                        IntPtr.Zero,
                        FileMode.Open,
                        (FileAttributes)FILE_FLAG_BACKUP_SEMANTICS,  // 关键：启用备份语义，FILE_FLAG_BACKUP_SEMANTICS 只有在打开文件夹句柄（目录句柄）时才生效，并不会作用在文件上。
                        IntPtr.Zero)) {
                        if (hFolder.IsInvalid) {
                            int error = Marshal.GetLastWin32Error();
                            RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Refresh file to open {saveZalnovioFilePath} handle failed due to {error}.");
                        } else {


                            // 2. 强制文件夹元数据落盘(强制将VpsFolder写入磁盘)
                            if (!FlushFileBuffers(hFolder)) {
                                int error = Marshal.GetLastWin32Error();
                                RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Refresh {saveZalnovioFilePath} failed due to {error}.");

                            }

                        }
                    }



                    // Success is set only after the move. The finally block then deletes the .bak.
                    success = true;
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"Temp file {tempFile} move to {saveZalnovioFilePath} done.");

                }
            } catch (Exception ex) {
                // Rollback depends on how far the write got. If the original was moved to .bak,
                // any new file is deleted and the .bak moved back. If there was no original and
                // the .tmp was written, the .tmp is deleted; if the .tmp was never completed but
                // exists, it is deleted too. The exception is then rethrown.
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, "0x00000009", $"EncryptSaveZalnovio save failed: {ex}.");

                // 回滚突发（保留用户意图）
                if (backupCreated && File.Exists(backupFile)) {
                    try {
                        if (File.Exists(saveZalnovioFilePath)) File.Delete(saveZalnovioFilePath);
                        File.Move(backupFile, saveZalnovioFilePath);
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML", $"File {saveZalnovioFilePath} rolled back to backup.");
                    } catch (Exception recoveryEx) {
                        RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000009", $"EncryptSaveXML Roolback failed,Failed to restore backup: {recoveryEx}");
                    }
                } else if (!originalFileExisted && tempFileCreated && File.Exists(tempFile)) {
                    try {
                        File.Delete(tempFile);
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML", $"Clea up temp file {tempFile} after failed creation {saveZalnovioFilePath} done.");
                    } catch (Exception cleanupEx) {
                        RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML", $"Clea up temp file {tempFile} after failed creation {saveZalnovioFilePath} failed.Ex:{cleanupEx.Message}.");
                    }
                } else if (!tempFileCreated && File.Exists(tempFile)) {
                    // 情况4：仅存在临时尝试 位于3-4区间
                    try {
                        File.Delete(tempFile);
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML",
                            $"Cleaned up pre-existing temp file: {tempFile}.");
                    } catch (Exception cleanupEx) {
                        RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML",
                            $"Failed to clean up pre-existing temp file {tempFile}: {cleanupEx.Message}");
                    }
                }
                throw;
            } finally {
                // 成功成功才清理备份
                if (success) {
                    if (File.Exists(backupFile)) {
                        try {
                            File.Delete(backupFile);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"File {saveZalnovioFilePath} saved successfully, clean backup file.");
                        } catch (Exception cleanupEx) {
                            RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML", $"Backup cleanup failed:{cleanupEx.Message}");
                        }
                    }
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"File {saveZalnovioFilePath} saved successfully-done.");
                } else // 失败时：清理残留的临时文件（存在则清理）
               {
                    // On failure, any .tmp still present is removed as a last cleanup, after the
                    // catch block's own handling.
                    if (File.Exists(tempFile)) {
                        try {
                            File.Delete(tempFile);
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"File {saveZalnovioFilePath} saved failed,clean temp file.");
                        } catch (Exception cleanup) {
                            RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveXML", $"Temp file cleanup failed{cleanup.Message}.");
                        }
                    }
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "EncryptSaveZalnovio", $"File {saveZalnovioFilePath} saved failed-done.");
                }
            }
        }
        /// <summary>
        /// Encrypts an existing plain-text file in place. It renames the file to .bak, reads the
        /// text from there, applies the same DA prefix rule and AES key as EncryptSaveXML, and
        /// writes the ciphertext under the original name. The .bak is deleted only on success. On
        /// failure the .bak is copied back over the original and kept, and the exception is logged,
        /// not rethrown.
        /// </summary>
        private void EncryptFile(string inputFile) {

            string backupFile = inputFile + ".bak";     // 备份文件
            bool success = false;
            try {
                // 步骤1：创建备份文件（异常时恢复用）
                if (File.Exists(backupFile)) {
                    File.Delete(backupFile);                      // 清理旧备份
                }
                File.Move(inputFile, backupFile);              // 原子操作

                // 读取文件内容
                string fileContent = File.ReadAllText(backupFile);
                byte[] rawData = Encoding.UTF8.GetBytes(fileContent);
                var licenseService = ServiceManager.Instance.GetService<ILicenseService>();

                if (licenseService.IsDAProject && DAMarkValid &&
                    licenseService.CurrentLicenseRole != LicenseRole.UnKnownable && licenseService.CurrentLicenseRole != LicenseRole.Trial) {
                    var rMark = DAProjectAppendBytes.Length;
                    var bytes = new byte[rawData.Length + rMark];
                    Array.Copy(DAProjectAppendBytes, bytes, rMark);
                    System.Buffer.BlockCopy(rawData, 0, bytes, rMark, rawData.Length);
                    rawData = bytes;
                }
                // 加密并覆盖写入
                using (Aes aes = Aes.Create()) {
                    aes.Key = FileConstant.Key;
                    aes.IV = FileConstant.IV;

                    using (MemoryStream ms = new MemoryStream()) {
                        using (CryptoStream cryptoStream = new CryptoStream(
                            ms, aes.CreateEncryptor(aes.Key, aes.IV), CryptoStreamMode.Write)) {
                            cryptoStream.Write(rawData, 0, rawData.Length);
                            cryptoStream.FlushFinalBlock();

                            // 原文件覆盖写入密文
                            File.WriteAllBytes(inputFile, ms.ToArray());
                        }
                    }
                }

                success = true; // 无异常则标记成功

            } catch (Exception e) {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000009", string.Format("Encrypt error, Exception:{0}", e));
                if (File.Exists(backupFile)) {
                    try {
                        if (File.Exists(inputFile)) File.Delete(inputFile);
                        File.Copy(backupFile, inputFile);
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "File rolled back to backup due to error");
                    } catch (Exception recoveryEx) {
                        RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, "Rollback failed",
                            string.Format("Failed to restore backup: {0}", recoveryEx));
                    }
                }
            } finally {
                // 成功时清理备份
                if (success && File.Exists(backupFile)) {
                    try {
                        File.Delete(backupFile);
                    } catch (Exception cleanupEx) {
                        RunningLog.WriteWarning(VPModule.ZALNOVIO, GetType().Name, "Backup cleanup failed",
                            string.Format("Failed to delete backup: {0}", cleanupEx));
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of EncryptSaveXML. It decrypts with the shared key and IV, strips the
        /// six-byte prefix when it is present, and parses the rest as UTF-8 XML. Any failure,
        /// including bad padding from a file that is not AES or invalid XML, is logged and returns
        /// null; PreLoad then tries the backup and legacy paths.
        /// </summary>
        private XElement DecryptFile(string inputFile) {
            try {
                byte[] encryptedData = File.ReadAllBytes(inputFile);
                using (Aes aes = Aes.Create()) {
                    aes.Key = FileConstant.Key;
                    aes.IV = FileConstant.IV;
                    ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                    using (MemoryStream ms = new MemoryStream()) {
                        using (CryptoStream cryptoStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Write)) {
                            cryptoStream.Write(encryptedData, 0, encryptedData.Length);
                            cryptoStream.FlushFinalBlock();
                            byte[] result = ms.ToArray(); // 转储完成后调用 ToArray()
                            int rMark = DAProjectAppendBytes.Length;
                            // The prefix is detected only by comparing the first six bytes, and
                            // only when the plaintext is longer than six bytes; nothing else
                            // records whether the file is DA-marked.
                            if (result.Length > rMark
                                && result[0] == DAProjectAppendBytes[0]
                                && result[1] == DAProjectAppendBytes[1]
                                && result[2] == DAProjectAppendBytes[2]
                                && result[3] == DAProjectAppendBytes[3]
                                && result[4] == DAProjectAppendBytes[4]
                                && result[5] == DAProjectAppendBytes[5]) {
                                var newbyte = new byte[result.Length - rMark];
                                System.Buffer.BlockCopy(result, rMark, newbyte, 0, newbyte.Length);
                                result = newbyte;
                            }

                            return XElement.Parse(Encoding.UTF8.GetString(result)); // 返回解密后的 XElement
                        }
                    }
                }
            } catch (Exception e) {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, LogKeyWords.Save, "0x00000005", string.Format("Decrypt error, Exception:{0}", e));
                return null;
            }
        }


        /// <summary>
        /// Reads AutoSaveEnabled, AtomSaveTimeInterval and QuestionSaveBeforRun from system
        /// settings and stops scanning once all three are found; values not found keep what they
        /// held before. The timer is created only when auto save is enabled and the interval is at
        /// least one minute, so 0.5 starts no timer.
        /// </summary>
        private void InitAutoSave() {
            var sysMgr = ServiceManager.Instance.GetService<ISystemSettingManager>();
            bool hasAutoEnable = false;
            bool hasSaveTimeInterval = false;
            bool hasQuestionSaveEnabled = false;
            foreach (var item in sysMgr.Parameters) {
                if (item.Name == "AutoSaveEnabled" && item is BoolParameter brm) {
                    _autoSaveEnabled = brm.Value;
                    hasAutoEnable = true;
                } else if (item.Name == "AtomSaveTimeInterval" && item is FloatParameter frm) {
                    _atomSaveTimeIntervalMinute = frm.Value;
                    hasSaveTimeInterval = true;
                } else if (item.Name == "QuestionSaveBeforRun" && item is BoolParameter qbr) {
                    QuestionSaveBeforRun = qbr.Value;
                    hasQuestionSaveEnabled = true;
                }

                if (hasSaveTimeInterval && hasAutoEnable && hasQuestionSaveEnabled)
                    break;
            }

            if (_autoSaveEnabled && _atomSaveTimeIntervalMinute >= 1.0) {
                _autoSaveTimer = new System.Timers.Timer();
                _autoSaveTimer.Elapsed += _autoSaveTimer_Elapsed;
                // Minutes are converted to milliseconds and truncated to int. For example, 2.5
                // minutes gives 150000 ms and 1.25 gives 75000 ms.
                _autoSaveTimer.Interval = (int)(_atomSaveTimeIntervalMinute * 60 * 1000);
                _autoSaveTimer.Enabled = true;
                _autoSaveTimer.AutoReset = true;
                _autoSaveTimer.Start();
                Logger.ForceWriteLine(string.Format("Auto save started, next save will be tried after {0} minutes.", _atomSaveTimeIntervalMinute));
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, string.Format("Auto save started, next save will be tried after {0} minutes.", _atomSaveTimeIntervalMinute));
            }
        }

        /// <summary>
        /// The timer stops on entry and restarts in finally, so a long save never overlaps the next
        /// tick and each interval counts from the end of the previous attempt. Saving is skipped
        /// while the project is starting, running or stopping, and the save itself runs on the main
        /// dispatcher.
        /// </summary>
        private void _autoSaveTimer_Elapsed(object sender, ElapsedEventArgs e) {
            _autoSaveTimer.Stop();

            try {
                if (Status != RunningStatus.NOT_START_RUN) {
                    Logger.ForceWriteLine("Skip auto save due to zalnovio is running status.");
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "Skip auto save due to zalnovio is running status.");
                    return;
                }

                ServiceManager.MainDispatcher.Invoke(() => {
                    Logger.ForceWriteLine("Auto save is running...");
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, "Auto save is running...");

                    // A null path, where nothing has been opened yet, skips the save. An empty
                    // path with a known folder is a blank project: a placeholder file is created
                    // in the folder if missing and saved, then the field is reset to empty so the
                    // project stays blank. ZalnovioFolder and FileName keep the values that Save
                    // assigned.
                    if (_zalnovioFilePath != null) {
                        //这里就是解决没有vps创建第一个vps的逻辑和保存空白vps的逻辑
                        if (_zalnovioFilePath == string.Empty && ZalnovioFolder != string.Empty) {
                            string newProgramZalnovioPath = ZalnovioFolder + @"\空白.vpsx";
                            if (!File.Exists(newProgramZalnovioPath)) {
                                using (StreamWriter sw = new StreamWriter(newProgramZalnovioPath)) {
                                    sw.WriteLine("");
                                }
                            }

                            Save(newProgramZalnovioPath);
                            _zalnovioFilePath = string.Empty;
                        } else {
                            Save(ZalnovioFilePath);
                        }

                        Logger.ForceWriteLine(string.Format("Auto save is done, next save will be tried after {0} minutes.", _atomSaveTimeIntervalMinute));
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name,
                            string.Format("Auto save is done, next save will be tried after {0} minutes.", _atomSaveTimeIntervalMinute));
                    } else {
                        Logger.ForceWriteLine(string.Format("ZALNOVIO file path is empty, skip auto save, next save will be tried after {0} minutes.", _atomSaveTimeIntervalMinute));
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name,
                            string.Format("ZALNOVIO file path is empty, skip auto save, next save will be tried after {0} minutes.", _atomSaveTimeIntervalMinute));
                    }
                });
            } catch (Exception ex) {
                Logger.WriteLineError("Auto Save Failed.Exception:" + ex.Message);
                RunningLog.WriteError(VPModule.ZALNOVIO, "ZALNOVIO", GetType().Name, "0x00000002", "Auto Save Failed. Exception:" + ex.Message);
            } finally {
                // Restarted even after an exception or a skipped save, so auto save keeps trying
                // on every interval.
                _autoSaveTimer.Start();
            }

        }

        /// <summary>
        /// Stops, detaches, disposes and nulls the timer. A second call, or a call before any
        /// InitAutoSave, does nothing.
        /// </summary>
        private void CloseAutoSave() {
            if (_autoSaveTimer != null) {
                _autoSaveTimer.Stop();
                _autoSaveTimer.Elapsed -= _autoSaveTimer_Elapsed;
                _autoSaveTimer.Enabled = false;
                _autoSaveTimer.Dispose();
                _autoSaveTimer = null;
            }
        }

        /// <summary>
        /// Records the start and stop of the project in the logger service's operation log under
        /// the Zalnovio category.
        /// </summary>
        private static void WriteUserOperationLog(string mode, string operationInfo) {
            // 用户操作日志-开关vps
            ServiceManager.Instance.GetService<ILoggerService>().OperationLog.WriteOperationLog("Zalnovio", mode, operationInfo);
        }

        /// <summary>
        /// Reason: 1) Distinguish between different instances
        ///         2) Strong ordering support: Ensure the correct time and order of zalnovio instances
        ///         3) Tracking and correlation analysis: Quickly verify the correlation between log time and camera image time
        /// </summary>
        /// <returns></returns>
        private static string GenerateZalnovioID() {
            // The ID joins three parts with dashes: the CPU id, the UTC time to the millisecond as
            // 17 digits, and a 32-character GUID without dashes. When no CPU id is available, the
            // first part is empty and the ID begins with a dash.
            var cpuSerial = GetCpuSerialNumber();
            var guidPart = Guid.NewGuid().ToString("N"); // 去除短横线
            var datetimePart = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
            return $"{cpuSerial}-{datetimePart}-{guidPart}";
        }

        /// <summary>
        /// Queries WMI for ProcessorId and returns the first trimmed value that is not empty and
        /// passes IsInvalidSerial. It returns null when nothing qualifies or the query throws, and
        /// it disposes the searcher and the collection in every case.
        /// </summary>
        public static string GetCpuSerialNumber() {
            ManagementObjectCollection collection = null;
            ManagementObjectSearcher searcher = null;

            try {
                searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor");
                collection = searcher.Get();

                foreach (var obj in collection)
                {
                    string serial = obj["ProcessorId"]?.ToString()?.Trim(); // 处理空格和空值
                    if (!string.IsNullOrEmpty(serial) && !IsInvalidSerial(serial)) {
                        return serial; // 直接返回非空值
                    }
                }

                return null; // 所有记录均无效时返回null
            } catch (ManagementException ex) {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "ZALNOVIO", "GetCpuSerialNumber", $"WMI query Exception：{ex.Message}，ErrorCode：{ex.ErrorCode}");
                return null;
            } catch (UnauthorizedAccessException ex) {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "ZALNOVIO", "GetCpuSerialNumber", $"Right is limit：{ex.Message}");
                return null;
            } catch (Exception ex) {
                RunningLog.WriteWarning(VPModule.ZALNOVIO, "ZALNOVIO", "GetCpuSerialNumber", $"Get CPU serial number failed：{ex.Message}");
                return null;
            } finally {
                if (collection != null) {
                    collection.Dispose();
                }

                if (searcher != null) {
                    searcher.Dispose();
                }
            }
        }

        /// <summary>
        /// Rejects the all-zero 16-digit id, compared without regard to case, and anything shorter
        /// than four characters, such as AB1.
        /// </summary>
        private static bool IsInvalidSerial(string serial) =>
            serial.Equals("0000000000000000", StringComparison.OrdinalIgnoreCase) ||
            serial.Length < 4;
        /// <summary>
        /// 强制将目录项的元数据（如新文件或重命名）写入磁盘。：解决Move到已有文件可见的问题
        /// </summary>
        /// <param name="hFile"></param>
        /// <returns></returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FlushFileBuffers(SafeHandle hFile);
        /// <summary>
        /// 打开文件或目录句柄
        /// </summary>
        /// <param name="lpFileName">文件路径</param>
        /// <param name="dwDesiredAccess">访问权限</param>
        /// <param name="dwShareMode">共享模式</param>
        /// <param name="lpSecurityAttributes">安全描述符（通常 IntPtr.Zero）</param>
        /// <param name="dwCreationDisposition">创建方式（如 OPEN_EXISTING）</param>
        /// <param name="dwFlagsAndAttributes">文件属性（可加 FILE_FLAG_BACKUP_SEMANTICS）</param>
        /// <param name="hTemplateFile">模板文件句柄（通常 IntPtr.Zero）</param>
        /// <returns></returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(
            string lpFileName,
            FileAccess dwDesiredAccess,
            FileShare dwShareMode,
            IntPtr lpSecurityAttributes,
            FileMode dwCreationDisposition,
            FileAttributes dwFlagsAndAttributes,
            IntPtr hTemplateFile
        );
        #endregion
    }
}
