/*
 * Gives each subclass a queued, batched text log that is written on a background thread. Enqueue
 * runs on the caller's thread: it filters by the shared config's level, prefixes the error code
 * and its translation, and adds a record to a blocking queue. OnUpdateLog drains up to 100 records
 * per pass, CreateLogContent turns them into one block of lines, and Write hands that block to a
 * Serilog file logger as a single message. Initialize must run before the first batch is written,
 * because Write uses the logger directly. The day folder is rechecked before each write, and the
 * logger is rebuilt when the date changes.
 */
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Threads;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Serilogger
{
    public class AsyncLogBase : IDisposable
    {
        /// <summary>
        /// Any caller thread fills this queue in Enqueue; only the writer thread empties it, in
        /// OnUpdateLog.
        /// </summary>
        private BlockingCollection<RunningLogInfo> _logInfoQueue = new BlockingCollection<RunningLogInfo>();
        private Serilog.Core.Logger _logger;
        /// <summary>
        /// Only the message is written, so the line layout comes entirely from CreateLogContent.
        /// </summary>
        private string _outputTemplate = "{Message}";
        /// <summary>
        /// Day folder name in yyyyMMdd form, used as part of FullPath; CheckFolderName changes it
        /// when the date moves on.
        /// </summary>
        private string _dateTimeFolder;
        private bool _isRunning;
        private Thread _writeTask;
        private SeriloggerConfig _config;
        /// <summary>
        /// Maximum number of records per batch; OnUpdateLog also uses it as the idle sleep in
        /// milliseconds.
        /// </summary>
        private const int WriteCountLimit = 100;

        /// <summary>
        /// Retention in days, a size limit of 10,485,760 bytes (10 MiB) per file before rolling to
        /// a new one, and the flush interval in seconds.
        /// </summary>
        private int _retainedFileTimeLimit = 30;
        private long _fileSizeLimitBytes = 10485760;
        private int _flushToDiskInterval = 5;

        public AsyncLogBase(SeriloggerConfig config)
        {

            _config = config;
            _isRunning = true;
            _dateTimeFolder = DateTime.Now.ToString("yyyyMMdd");

            if (_writeTask == null)
            {
                // Creates the writer thread, which runs OnUpdateLog until _isRunning turns false.
                _writeTask = ThreadManager.Create("RunningLog", OnUpdateLog, null, ApartmentState.MTA, true);
            }
        }

        public virtual void Dispose()
        {
            // Disposing the Serilog logger flushes what it holds; clearing _isRunning lets the
            // writer loop end after its current pass.
            _logger?.Dispose();
            _isRunning = false;
            _writeTask = null;
        }


        public bool Initialize()
        {
            // FullPath is <root>\Logs\<Name>\<day>\log.log, so two GetDirectoryName calls give
            // <root>\Logs\<Name>, the folder that holds the day folders to prune.
            DeleteExpiredDayFolders(Path.GetDirectoryName(Path.GetDirectoryName(FullPath)), _retainedFileTimeLimit, Name);
            // rollOnFileSizeLimit starts a new numbered file when one reaches the size limit;
            // retainedFileCountLimit null sets no cap on the file count, so only the age limit
            // removes files.
            _logger = new LoggerConfiguration()
               .WriteTo.File(path: FullPath,
                       restrictedToMinimumLevel: Serilog.Events.LogEventLevel.Verbose,
                       outputTemplate: _outputTemplate,
                       fileSizeLimitBytes: _fileSizeLimitBytes,
                       retainedFileTimeLimit: TimeSpan.FromDays(_retainedFileTimeLimit),
                       flushToDiskInterval: TimeSpan.FromSeconds(_flushToDiskInterval),
                       rollOnFileSizeLimit: true,
                       retainedFileCountLimit: null,
                       encoding: System.Text.Encoding.UTF8)
               .CreateLogger();

            return true;
        }

        /// <summary>
        /// Deletes the subfolders of root whose names parse as yyyyMMdd days earlier than today
        /// minus retainedDays; other folders are left alone. With retainedDays 30, a folder for 31
        /// days ago is removed, while one for exactly 30 days ago equals the cutoff and stays.
        /// Errors are reported under name, and each folder is handled on its own, so one folder
        /// that cannot be deleted does not stop the rest.
        /// </summary>
        internal static void DeleteExpiredDayFolders(string root, int retainedDays, string name)
        {
            try
            {
                if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                    return;
                var cutoff = DateTime.Today.AddDays(-retainedDays);
                foreach (var dir in Directory.GetDirectories(root))
                {
                    if (DateTime.TryParseExact(Path.GetFileName(dir), "yyyyMMdd", CultureInfo.InvariantCulture,
                            DateTimeStyles.None, out var day) && day < cutoff)
                    {
                        try
                        {
                            Directory.Delete(dir, true);
                        }
                        catch (Exception ex)
                        {
                            DALMELIO.Core.Logger.WriteLineError(name, $"Delete folder error: {ex.Message}\n{ex.StackTrace}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DALMELIO.Core.Logger.WriteLineError(name, $"Delete folder error: {ex.Message}\n{ex.StackTrace}");
            }
        }

        /// <summary>
        /// Read from the shared config on every call, so a level change applies to the next
        /// Enqueue.
        /// </summary>
        public LogLevel Level => _config.Level;

        protected virtual string Name => "AsyncLogBase";

        protected virtual string FullPath
        {
            get
            {
                // Resolved on every read, so after the Zalnovio folder changes, a rebuilt logger
                // writes under the new folder.
                var zalnovioService = ServiceManager.Instance.GetService<Models.Base.Specific.IZalnovioService>();
                return Path.Combine(
                     zalnovioService.ZalnovioFolder,
             "Logs",
             Name,
             _dateTimeFolder,
             "log.log");
            }
        }

        public virtual void Enqueue(LogLevel level, VPModule module, string typeName, string name, string errorCode, string message)
        {
            // Records whose level compares lower than the configured level are dropped before any
            // other work is done.
            if (Level > level)
                return;

            // Example: errorCode "E1" translated as "Bad input" with message "x" gives "E1 Bad
            // inputx"; nothing is placed between the translation and the message.
            message = $"{errorCode} {TranslateHelper.Translate(errorCode)}{message}";
            // 批量写入队列
            _logInfoQueue.Add(new RunningLogInfo()
            {
                ThreadID = Environment.CurrentManagedThreadId,
                Level = level,
                Module = module,
                TypeName = typeName,
                Name = name,
                Message = message,
            });
        }


        protected string DateTimeFolder => _dateTimeFolder;

        /// <summary>
        /// Rebuilds the logger at the current FullPath; used for the day rollover and when the
        /// Zalnovio folder moves.
        /// </summary>
        public void UpdateFolder()
        {
            _logger?.Dispose();
            _logger = null;
            Initialize();
        }

        /// <summary>
        /// Default line layout: time, thread id, level, module.name, type name, two spaces, then
        /// the message. Subclasses override it.
        /// </summary>
        protected virtual StringBuilder CreateLogContent(List<RunningLogInfo> logInfoList)
        {
            StringBuilder itemResult = new StringBuilder();
            foreach (var info in logInfoList)
            {
                string moduleName = info.Module.ToString();
                string name = info.Name;
                itemResult.AppendLine(string.Format("{0} {1} {2} {3}.{4} {5}  {6}",
                   info.Time, info.ThreadID, info.Level, moduleName, name, info.TypeName, info.Message));
            }
            return itemResult;
        }

        private uint OnUpdateLog(object arg)
        {
            while (_isRunning)
            {
                // Any exception in a pass is swallowed, so the writer thread keeps running.
                try
                {
                    // A new list is made for each pass, and records are taken only while fewer
                    // than 100 are gathered, so a backlog is written in chunks of 100.
                    var writeList = new List<RunningLogInfo>();
                    while (writeList.Count < WriteCountLimit && _logInfoQueue.TryTake(out RunningLogInfo data))
                    {
                        writeList.Add(data);
                    }

                    if (writeList.Count > 0)
                    {
                        // Write receives a copy of the list and clears it after formatting.
                        Write(writeList.ToList());
                        // Yields the thread and loops again at once while records keep arriving.
                        Thread.Sleep(0);
                    }
                    else
                    {
                        // Waits 100 ms when the queue was empty.
                        Thread.Sleep(WriteCountLimit);
                    }
                }
                catch
                {
                }
            }

            return 0;
        }

        private void Write(List<RunningLogInfo> logInfoList)
        {
            var logContent = CreateLogContent(logInfoList);
            logInfoList.Clear();
            logInfoList = null;

            // The check uses the time of writing, not the time of each record, so a batch written
            // after midnight goes to the new day folder.
            CheckFolderName(DateTime.Now);
            try
            {
                // The whole batch goes out as one Information event.
                _logger.Information(logContent.ToString());
            }
            catch (Exception ex)
            {
                DALMELIO.Core.Logger.WriteLineError(Name, $"Write log error: {ex.Message}\n{ex.StackTrace}");
            }
        }

        private void CheckFolderName(DateTime dateTime)
        {
            var folderName = dateTime.ToString("yyyyMMdd");
            if (folderName != _dateTimeFolder)
            {
                var oldDateTime = _dateTimeFolder;
                _dateTimeFolder = folderName;
                try
                {
                    UpdateFolder();
                }
                catch (Exception ex)
                {
                    // Restoring the old name makes the next write see the mismatch again and retry
                    // the switch.
                    _dateTimeFolder = oldDateTime;
                    DALMELIO.Core.Logger.WriteLineError(Name, $"Update folder error: {ex.Message}\n{ex.StackTrace}");
                }
            }
        }
    }
}
