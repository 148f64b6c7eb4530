/*
 * Owns every log of the application: a list of user logs, one operation log, and the queued
 * running and algorithm logs. All of them are built on one shared SeriloggerConfig read from
 * etc\Serilog\SerilogConfig.xml, two levels above the root path. Load is the main entry point: it
 * disposes the current logs, rebuilds the user and operation logs from a saved project file or
 * creates a default operation log, then creates the running and algorithm logs. Save and Serialize
 * write the same structure back. After a Load, changes of the Zalnovio folder make each log reopen
 * its file, and changes to the user list are forwarded through ZalnovioLogChanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;



namespace DALMELIO.Serilogger
{
    /// <summary>
    /// 日志管理类
    /// </summary>
    public class LoggerService : ILoggerService, IResetService
    {
        /// <summary>
        /// Element and attribute names of the saved layout: LogService holds UserLogSetting,
        /// OperationLogSetting and Config, and the settings file sits in Config\ZalnovioLog as
        /// ZalnovioLog.zalnovioLog.
        /// </summary>
        private const string SegLogService = "LogService";
        private const string SegZalnovioLogFolder = @"Config\ZalnovioLog";
        private const string SegZalnovioLog = "ZalnovioLog";
        private const string SegZalnovioLogExtension = ".zalnovioLog";
        private const string SegUserLogSetting = "UserLogSetting";
        private const string SegOperationLogSetting = "OperationLogSetting";
        private const string SegConfig = "Config";
        private const string SegSubFolder = "SubFolder";
        const string LogConfigFilePath = @"etc\Serilog\SerilogConfig.xml";

        private SeriloggerConfig _serilogConfig;
        private NotificationList<IUserLog> _userLogs;
        private IOperationLog _operationLog;
        private IZalnovioService _zalnovioService;
        /// <summary>
        /// Zalnovio folder captured by Load and cleared by Clear; while it is empty, folder change
        /// notices are ignored.
        /// </summary>
        private string _oldZalnovioFolder;
        private IRunningLog _runningLog;
        private AlgorithmLog _algorithmLog;
        private IMessageBoxService _messageBox;

        /// <summary>
        /// 日志列表改变事件
        /// </summary>
        public event CollectionChangedEventHandler<IUserLog> ZalnovioLogChanged;
        /// <summary>
        /// 重命名用户日志时的事件
        /// </summary>
        public event RenameLogEventHandler RenameLogEvent;

        /// <summary>
        /// 用户日志对象列表
        /// </summary>
        public IReadableList<IUserLog> UserLogs => _userLogs;

        /// <summary>
        /// 操作日志
        /// </summary>
        public IOperationLog OperationLog => _operationLog;

        /// <summary>
        /// 日志配置
        /// </summary>
        public ILogConfig LogConfig => _serilogConfig;

        /// <summary>
        /// 构造函数
        /// </summary>
        public LoggerService()
        {
            // Example: a root path of C:\App\Bin\Debug gives C:\App\etc\Serilog\SerilogConfig.xml.
            string configPath = System.IO.Path.Combine(Directory.GetParent(ServiceManager.RootPath).Parent.FullName, LogConfigFilePath);
            _serilogConfig = new SeriloggerConfig(configPath);
            // The list is built with OnUserLogChanged as its change handler, and that handler
            // raises ZalnovioLogChanged.
            _userLogs = new NotificationList<IUserLog>(OnUserLogChanged);
            _zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            _zalnovioService.ZalnovioFolderChanged += ZalnovioService_ZalnovioFolderChanged;
            _messageBox = ServiceManager.Instance.GetService<IMessageBoxService>();
        }

        private void ZalnovioService_ZalnovioFolderChanged(object sender, EventArgs e)
        {
            // Skips notices that arrive before any Load and notices that name the same folder.
            // _oldZalnovioFolder is not updated here, so later notices are still compared with the
            // folder seen at Load.
            if (string.IsNullOrEmpty(_oldZalnovioFolder) || _oldZalnovioFolder == _zalnovioService.ZalnovioFolder)
            {
                return;
            }

            UpdateLogFolder(_zalnovioService.ZalnovioFolder);
        }

        /// <summary>
        /// Creates only a default operation log; Load calls this when no saved element is given.
        /// </summary>
        public void Initialize()
        {
            CreateOperationLog();
        }

        #region public

        /// <summary>
        /// Detaches from folder changes and disposes the operation and user logs; the running and
        /// algorithm logs are disposed only by Clear.
        /// </summary>
        public void Dispose()
        {
            _zalnovioService.ZalnovioFolderChanged -= ZalnovioService_ZalnovioFolderChanged;
            ClearLogs();
        }

        /// <summary>
        /// 新建一个普通用户日志
        /// </summary>
        public IUserLog CreateUserLog(XElement element = null)
        {
            // DisplayName is set before Initialize, while the log has no logger yet, so the setter
            // only stores the name.
            UserLog log = new UserLog(_serilogConfig);
            if (element == null)
            {
                log.ID = GetLogID();
                // The default name is the translated "Log.UserLog" text followed by an id from the
                // generator.
                log.DisplayName = TranslateHelper.Translate("Log.UserLog") + IDGenerator.Instance.GetId(IdType.Log);
            }
            else
            {
                log.Deserialize(element);
                // If the saved item has no ID, a new one is generated so that GetUserLog can still
                // find the log.
                if (string.IsNullOrEmpty(log.ID))
                    log.ID = IDGenerator.Instance.Generator(IdType.Log);
            }
            // Opens the log's Serilog file before the log is added to the list and announced.
            log.Initialize();
            _userLogs.Add(log);
            return log;
        }

        public void RemoveUserLog(IUserLog log)
        {
            _userLogs?.Remove(log);
        }

        public IZalnovioLog GetUserLog(string id)
        {
            IZalnovioLog result = null;
            if (!string.IsNullOrEmpty(id))
            {
                // The operation log's ID is checked first, and any other id is looked up among the
                // user logs. The result is null when nothing matches or when id is null or empty.
                if (id.Equals(_operationLog?.ID))
                {
                    result = _operationLog;
                }
                else if (!string.IsNullOrEmpty(id))
                {
                    result = _userLogs.FirstOrDefault(p => p.ID == id);
                }
            }
            return result;
        }

        public XElement Serialize()
        {
            XElement logService = new XElement(SegLogService);
            XElement userLogSetting = new XElement(SegUserLogSetting);
            logService.Add(userLogSetting);

            // Each user log becomes one LogItem element with DisplayName, FolderName and ID
            // attributes.
            foreach (var item in _userLogs)
            {
                userLogSetting.Add(item.Serialize());
            }

            XElement operationLogSetting = new XElement(SegOperationLogSetting);
            // Expects an operation log to exist; Load and Initialize create one.
            operationLogSetting.Add(_operationLog.Serialize());
            logService.Add(operationLogSetting);

            XElement config = new XElement(SegConfig);
            config.Add(_serilogConfig.Serialize());
            logService.Add(config);

            return logService;
        }

        public XElement Save(string folder)
        {
            // Settings go to Config\ZalnovioLog\ZalnovioLog.zalnovioLog under the project folder; the returned
            // element holds only the relative subfolder, which Load reads back.
            string newFolder = System.IO.Path.Combine(folder, SegZalnovioLogFolder);
            if (!Directory.Exists(newFolder))
            {
                Directory.CreateDirectory(newFolder);
            }
            XElement saveResult = new XElement(SegLogService);
            saveResult.SetAttributeValue(SegSubFolder, SegZalnovioLogFolder);
            string path = System.IO.Path.Combine(newFolder, SegZalnovioLog + SegZalnovioLogExtension);
            XmlHelper.SaveToDiskDirectly(Serialize(), path);
            return saveResult;
        }

        /// <summary>
        /// 对一个日志重命名
        /// </summary>
        public bool RenameLog(IZalnovioLog log, string newName, string oldName)
        {
            bool firstExisted = true;

            // Only user logs can be renamed; the operation log is not in this list, so for it the
            // method returns false and the name stays. For a found log, setting DisplayName also
            // reopens its file under the new name unless the name is empty or unchanged, but
            // RenameLogEvent is raised in every case.
            if (_userLogs.FirstOrDefault(p => p.ID == log.ID) != null)
            {
                log.DisplayName = newName;
                RenameLogEvent?.Invoke(log, newName, oldName);
            }
            else
            {
                firstExisted = false;
            }
            return firstExisted;
        }

        public void Load(string folder, XElement ele)
        {
            // Disposes all current logs first, including the running and algorithm logs, which are
            // created again at the end.
            Clear();

            // Recording the folder here makes ZalnovioService_ZalnovioFolderChanged act on later
            // moves.
            _oldZalnovioFolder = _zalnovioService.ZalnovioFolder;

            if (ele != null)
            {
                // The relative subfolder stored by Save is joined with folder and the fixed file
                // name to find the settings file.
                var subFolder = ele.Attribute(SegSubFolder).Value;
                XElement logservice = XElement.Load(System.IO.Path.Combine(System.IO.Path.Combine(folder, subFolder), SegZalnovioLog + SegZalnovioLogExtension));
                Deserialize(logservice);
            }
            else
            {
                Initialize();
            }

            // Created after the config is final, so both queued logs share the same config object
            // as the other logs.
            CreateRunningLog();
            CreateAlgorithmLog();
    
        }

        public void Deserialize(XElement ele)
        {
            // A new config is built from the default file and then overlaid with the saved Config
            // element. It replaces the old config before any log is created from it.
            string configPath = System.IO.Path.Combine(Directory.GetParent(ServiceManager.RootPath).Parent.FullName, LogConfigFilePath);
            _serilogConfig = new SeriloggerConfig(configPath);
            _serilogConfig.Deserialize(ele.Element(SegConfig));

            // Each saved LogItem goes through CreateUserLog, so it is initialized and added to the
            // list, which raises ZalnovioLogChanged once per item.
            foreach (var item in ele.Element(SegUserLogSetting).Elements())
            {
                CreateUserLog(item);
            }

            CreateOperationLog(ele.Element(SegOperationLogSetting));
        }

        public void UpdateLogFolder(string newFolder)
        {
            // Each log disposes and reopens its file. The queued logs read the Zalnovio folder
            // again through FullPath, so their new files are created under the new folder.
            _operationLog?.UpdateFolder();

            if (_userLogs != null)
            {
                foreach (var item in _userLogs)
                {
                    item.UpdateFolder();
                }
            }

            // Called without null checks, so this expects Load to have created both queued logs.
            _runningLog.UpdateFolder();
            _algorithmLog.UpdateFolder();

        }

        public void Reset()
        {
            // After Reset the running and algorithm logs are null, so WriteRunningLog and
            // WriteAlgorithmLog drop messages until the next Load.
            Clear();
        }

        public void WriteRunningLog(LogLevel level, VPModule module, string name, string errorCode, string customMessage)
        {
            // Passes a null type name, so the running log line shows an empty type column.
            _runningLog?.Enqueue(level, module, null, name, errorCode, customMessage);
        }

        public void WriteRunningLog(LogLevel level, VPModule module, string typeName, string name, string errorCode, string customMessage)
        {
            _runningLog?.Enqueue(level, module, typeName, name, errorCode, customMessage);
        }


        public void WriteAlgorithmLog(LogLevel level, VPModule module, string name, string errorCode, string customMessage)
        {
            _algorithmLog?.Enqueue(level, module, null, name, errorCode, customMessage);
        }


        public void ShowError(string errorCode, string name = null, string customMessage = null)
        {
            WriteRunningLog(LogLevel.Error, VPModule.Service, name, errorCode, customMessage);
            // Example: errorCode "E1" translated as "Failed" with no customMessage shows
            // "E1:Failed"; a null custom message adds nothing.
            _messageBox.ShowMessageBox("Error", errorCode + ":" + TranslateHelper.Translate(errorCode) + customMessage);
        }

        public void ShowAlgorithmError(string errorCode, string name = null, string customMessage = null)
        {
            WriteAlgorithmLog(LogLevel.Error, VPModule.Service, name, errorCode, customMessage);
            _messageBox.ShowMessageBox("Error", errorCode + ":" + TranslateHelper.Translate(errorCode) + customMessage);
        }

        #endregion public

        #region private

        /// <summary>
        /// 清空
        /// </summary>
        private void Clear()
        {
            // Resets the shared config and disposes every log. The user logs are also removed from
            // the list, and the queued logs are set to null.
            _oldZalnovioFolder = null;
            _serilogConfig?.Clean();
            if (_userLogs != null)
            {
                foreach (var log in _userLogs)
                {
                    log.Dispose();
                }
            }
            _userLogs?.Clear();
            _operationLog?.Dispose();

            _runningLog?.Dispose();
            _runningLog = null;

            _algorithmLog?.Dispose();
            _algorithmLog = null;

        }

        private void CreateOperationLog(XElement element = null)
        {
            OperationLog log = new OperationLog(_serilogConfig);
            // Deserialize with null keeps the defaults. The ID is set to OperationLog afterwards,
            // so a saved value cannot change it.
            log.Deserialize(element);
            log.ID = "OperationLog";
            log.Initialize();
            _operationLog = log;
        }

        private string GetLogID()
        {
            // Draws ids until one is not used by any user log, calling itself again whenever an id
            // is already taken.
            var id = IDGenerator.Instance.Generator(IdType.Log);
            bool isUnique = true;
            foreach (var item in _userLogs)
            {
                if (item.ID == id)
                {
                    isUnique = false;
                    break;
                }
            }
            if (!isUnique)
            {
                id = GetLogID();
            }
            return id;
        }

        private void CreateRunningLog()
        {
            // Writes start and end markers through the core logger around the creation.
            Logger.WriteLineError("CreateRunningLog Start");
            _runningLog = new RunningLog(_serilogConfig);
            _runningLog.Initialize();
            Logger.WriteLineError("CreateRunningLog End");
        }

        private void CreateAlgorithmLog()
        {
            Logger.WriteLineError("CreateAlgorithmLog Start");
            _algorithmLog = new AlgorithmLog(_serilogConfig);
            _algorithmLog.Initialize();
            Logger.WriteLineError("CreateAlgorithmLog End");
        }

        private void ClearLogs()
        {
            _operationLog?.Dispose();
            if (_userLogs != null)
            {
                foreach (var log in _userLogs)
                {
                    log.Dispose();
                }
            }
        }

        /// <summary>
        /// 当日志列表有变化，触发日志列表变动事件
        /// </summary>
        private void OnUserLogChanged(object sender, CollectionChangedArgs<IUserLog> e)
        {
            try
            {
                // An exception from a subscriber is caught and logged, so it does not reach the
                // list operation that raised the change.
                ZalnovioLogChanged?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                DALMELIO.Core.Logger.WriteLineError("OnUserLogChanged Error", ex.ToString());
            }
        }

        #endregion private
    }
}
