/*
 * Synchronous named file log shared by user and operation logs. Each instance writes through its
 * own Serilog logger to <FolderPath>\<type>\<yyyyMMdd>\<DisplayName>.log, keeps the newest entries
 * in a bounded list for display, and raises WriteLogEvent for each write. Initialize must run
 * before WriteLog. A change of the display name or of the day disposes the logger and opens a new
 * one at the new path. Serialize and Deserialize store the display name, the day folder and the ID
 * as attributes of a LogItem element.
 */
using Serilog;
using Serilog.Core;
using System;
using System.IO;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Log;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Serilogger
{
    public class ZalnovioLogBase : IZalnovioLog
    {
        private const string SegLogItem = "LogItem";
        private Serilog.Core.Logger _logger;
        private string _displayName;
        private string _iconPath;
        private string _folderName;
        private SeriloggerConfig _logConfig;
        private NotificationList<ILogTabItem> _logTabItems;
        private string _typeName;

        public ZalnovioLogBase(SeriloggerConfig logConfig, string typeName)
        {
            _logConfig = logConfig;
            _logTabItems = new NotificationList<ILogTabItem>();
            _typeName = typeName;
            // Starts at today's day folder; WriteLog moves it on when the date changes.
            FolderName = DateTime.Now.ToString("yyyyMMdd");
        }

        public IReadableList<ILogTabItem> LogTabItems => _logTabItems;

        protected Serilog.Core.Logger Log => _logger;

        public string ID { get; set; }

        public string DisplayName
        {
            get => _displayName;

            set
            {
                // Empty or unchanged names are ignored. A real change reopens the file under the
                // new name once a logger exists.
                if (_displayName != value && !string.IsNullOrEmpty(value))
                {
                    _displayName = value;
                    if (_logger != null)
                    {
                        UpdateFolder();
                    }
                }
            }
        }

        /// <summary>
        /// Day folder in yyyyMMdd form, used in FullPath: for example,
        /// D:\Logs\OperationLog\&lt;day&gt;\Ops.log for FolderPath D:\Logs, type OperationLog and
        /// name Ops.
        /// </summary>
        public string FolderName { get => _folderName; set => _folderName = value; }

        protected SeriloggerConfig LogConfig => _logConfig;

        public virtual string IconPath { get => _iconPath; set => _iconPath = value; }

        /// <summary>
        /// 完整路径
        /// </summary>
        public virtual string FullPath => $"{_logConfig.FolderPath}\\{_typeName}\\{_folderName}\\{_displayName}.log";

        /// <summary>
        /// 刷新界面日志，消息前两个参数不能太长
        /// </summary>
        public event WriteLogEventHandler WriteLogEvent;

        #region 方法

        /// <summary>
        /// Lets subclasses raise WriteLogEvent with an item they build themselves.
        /// </summary>
        protected void WriteLogEventInvoke(LogTabItem logTabItem)
        {
            WriteLogEvent?.Invoke(logTabItem);
        }

        /// <summary>
        /// 检验并创建文件
        /// </summary>
        public bool Initialize()
        {
            // Prunes expired day folders under <FolderPath>\<type> with the configured retention
            // before the file is opened.
            AsyncLogBase.DeleteExpiredDayFolders(Path.Combine(_logConfig.FolderPath, _typeName), _logConfig.RetainedFileTimeLimit, _typeName);
            // ThreadIdEnricher tags each event with the id of the calling thread, since writes
            // here happen on the caller's thread.
            _logger = new LoggerConfiguration().Enrich.With<ThreadIdEnricher>()
                .WriteTo.File(path: FullPath,
                        restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                        outputTemplate: _logConfig.OutputTemplate,
                        fileSizeLimitBytes: _logConfig.FileSizeLimitBytes,
                        retainedFileTimeLimit: TimeSpan.FromDays(_logConfig.RetainedFileTimeLimit),
                        rollOnFileSizeLimit: true,
                        retainedFileCountLimit: null,
                        encoding: System.Text.Encoding.UTF8)
                .CreateLogger();
                return true;
        }

        /// <summary>
        /// 写日志
        /// </summary>
        public virtual void WriteLog(string message, string title1 = null, string title2 = null)
        {
            var time = DateTime.Now;
            var folderName = time.ToString("yyyyMMdd");
            // On a day change the folder is switched and the logger reopened before writing, so
            // the first entry of a new day lands in the new folder.
            if (folderName != FolderName)
            {
                FolderName = folderName;
                UpdateFolder();
            }
            var logTime = time.ToString("yyyy-MM-dd HH:mm:ss.fff");
            var logMessage = $"{title1}  {title2}  {message}";
            // The formatted time is passed as a TimeStamp property for the configured template;
            // the message is "title1  title2  message", with two spaces between the parts.
            _logger.ForContext("TimeStamp", logTime).Information(logMessage);

            var logTabItem = new LogTabItem() { TimeStamp = logTime, Title1 = title1, Title2 = title2, Message = message };
            // With DisplayCount 3 and three items held, the oldest item is removed before the new
            // one is added. A DisplayCount of zero or less keeps no items, but the event is still
            // raised.
            if (_logConfig.DisplayCount > 0)
            {
                if (_logTabItems.Count >= _logConfig.DisplayCount)
                {
                    _logTabItems.RemoveAt(0);
                }
                _logTabItems.Add(logTabItem);
            }

            WriteLogEvent?.Invoke(logTabItem);
        }

        public void Deserialize(XElement ele)
        {
            if (ele != null)
            {
                // An empty or missing name leaves the current name unchanged, as the DisplayName
                // setter ignores it.
                DisplayName = ele.GetAttributeValue<string>("DisplayName");
                var folder = ele.GetAttributeValue<string>("FolderName");
                var currentFolder = DateTime.Now.ToString("yyyyMMdd");
                // A stored day other than today is replaced by today, so a loaded log always
                // writes to the current day folder.
                if (currentFolder != folder)
                {
                    FolderName = currentFolder;
                }
                // The ID may come back null; CreateUserLog in LoggerService then generates one.
                ID = ele.GetAttributeValue<string>("ID");
            }
        }

        public XElement Serialize()
        {
            XElement ele = new XElement(SegLogItem);
            ele.SetAttributeValue("DisplayName", _displayName);
            ele.SetAttributeValue("FolderName", _folderName);
            ele.SetAttributeValue("ID", ID);

            return ele;
        }

        /// <summary>
        /// 关闭流
        /// </summary>
        public void Dispose()
        {
            // Disposing the Serilog logger flushes and closes the file.
            _logger.Dispose();
        }


        public void UpdateFolder()
        {
            // Closes the current file and opens a new one at the current FullPath.
            Dispose();
            Initialize();
        }

        public void ClearCache()
        {
            // Clears only the displayed items; the files are not touched.
            _logTabItems.Clear();
        }

        #endregion 方法
    }
}
