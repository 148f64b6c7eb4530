using System;
using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;

namespace DALMELIO.Core.Log
{
    /// <summary>
    /// Raised with each entry written to a log.
    /// </summary>
    public delegate void WriteLogEventHandler(ILogTabItem logTabItem);

    /// <summary>
    /// One entry of a log as shown in the log view.
    /// </summary>
    public interface ILogTabItem
    {
        string LogLevel { get; set; }

        string TimeStamp { get; set; }

        string Title1 { get; set; }

        string Title2 { get; set; }

        string Message { get; set; }
    }

    /// <summary>
    /// A log kept in a file under the project's log folder, with its recent entries in memory for
    /// display.
    /// </summary>
    public interface IZalnovioLog : IDisposable
    {
        string ID { get; set; }

        string DisplayName { get; set; }

        string FolderName { get; set; }

        IReadableList<ILogTabItem> LogTabItems { get; }

        event WriteLogEventHandler WriteLogEvent;

        bool Initialize();

        void WriteLog(string message, string title1 = null, string title2 = null);

        /// <summary>
        /// Reopens the log file after the folder or name changed.
        /// </summary>
        void UpdateFolder();

        /// <summary>
        /// Drops the entries kept for display.
        /// </summary>
        void ClearCache();

        XElement Serialize();

        void Deserialize(XElement ele);
    }

    /// <summary>
    /// A log that the user creates and that atoms write to.
    /// </summary>
    public interface IUserLog : IZalnovioLog
    {
        /// <summary>
        /// Writes an entry under the level the atom chose (shown as the entry's LogLevel).
        /// </summary>
        void WriteLog(string logLevel, string message, string title1, string title2);
    }

    /// <summary>
    /// The log of what users changed and did.
    /// </summary>
    public interface IOperationLog : IZalnovioLog
    {
        /// <summary>
        /// Records a change of a value, with the old and new values when either is given.
        /// </summary>
        void WriteLog(string moduleName, string operationName, string operationInfo, object oldValue, object newValue);

        void WriteOperationLog(string moduleName, string operationName, string operationInfo);
    }

    /// <summary>
    /// Settings shared by the logs.
    /// </summary>
    public interface ILogConfig
    {
        /// <summary>
        /// How many entries a log view shows at most.
        /// </summary>
        int DisplayCount { get; set; }

        /// <summary>
        /// The folder the log files are written under.
        /// </summary>
        string FolderPath { get; }

        /// <summary>
        /// How many days log files are kept.
        /// </summary>
        int RetainedFileTimeLimit { get; set; }

        /// <summary>
        /// The lowest level that is written.
        /// </summary>
        LogLevel Level { get; set; }
    }
}
