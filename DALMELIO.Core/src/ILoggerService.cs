using System.Xml.Linq;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Log;

namespace DALMELIO.Core
{
    /// <summary>
    /// Argument order is the log, then the new name, then the old name, matching RenameLog.
    /// </summary>
    public delegate void RenameLogEventHandler(IZalnovioLog log, string newName, string oldName);

    /// <summary>
    /// Central logging contract covering user logs, the operation log and log configuration; it
    /// takes part in reset through IResetService.
    /// </summary>
    public interface ILoggerService : IResetService
    {
        /// <summary>
        /// Occurs when a collection changes (Log has been added or deleted, or the log folder has been changed).
        /// </summary>
        event CollectionChangedEventHandler<IUserLog> ZalnovioLogChanged;

        /// <summary>
        /// Occurs when some log were renamed
        /// </summary>
        event RenameLogEventHandler RenameLogEvent;

        /// <summary>
        /// Gets the list of user logs.
        /// </summary>
        IReadableList<IUserLog> UserLogs { get; }

        /// <summary>
        /// A single operation log is exposed alongside the list of user logs.
        /// </summary>
        IOperationLog OperationLog { get; }

        ILogConfig LogConfig { get; }

        /// <summary>
        /// Create a log.
        /// </summary>
        /// <param name="element">save file element. This element contains what name, folder, etc.</param>
        /// <returns>New log.</returns>
        IUserLog CreateUserLog(XElement element = null);

        /// <summary>
        /// Remove a log from loggerservice.
        /// </summary>
        /// <param name="log">Which log should be removed.</param>
        void RemoveUserLog(IUserLog log);

        /// <summary>
        /// Gets the log from loggerservice.
        /// </summary>
        /// <param name="id">Which ID wanted to be got.</param>
        IZalnovioLog GetUserLog(string id);

        /// <summary>
        /// Save the log service and log config and log user log.
        /// </summary>
        /// <param name="folder">Where the serialized xml file should be put.</param>
        /// <returns>Return the xml format save file.</returns>
        XElement Save(string folder);

        /// <summary>
        /// Rename the log.
        /// </summary>
        /// <param name="log">Which log should be renamed.</param>
        /// <param name="newName">New name.</param>
        /// <param name="oldName">Old name.</param>
        /// <returns>If the rename is successful, return true; otherwise, return false.</returns>
        bool RenameLog(IZalnovioLog log, string newName, string oldName);

        /// <summary>
        /// Update the log folder after the file was moved.
        /// </summary>
        /// <param name="newFolder"></param>
        void UpdateLogFolder(string newFolder);

        /// <summary>
        /// The parser of the log file. This method is used by loading log file.
        /// </summary>
        /// <param name="folder">Which folder should be load.</param>
        /// <param name="ele">The save file.</param>
        void Load(string folder, XElement ele);

        /// <summary>
        /// Write ZALNOVIO running log.
        /// This method is used by writing system information events.
        /// </summary>
        /// <param name="level">Information level(Info，Warning，Error).</param>
        /// <param name="module">Which module is generated the log.</param>
        /// <param name="name">What name is used to as the object writing the log (method name, component name, class name)。</param>
        /// <param name="errorCode">Error code.</param>
        /// <param name="customMessage">Custom log message.</param>
        void WriteRunningLog(LogLevel level, VPModule module, string name, string errorCode, string customMessage);

        /// <summary>
        /// This overload adds a typeName ahead of name; all other arguments keep the same meaning
        /// as the shorter overload.
        /// </summary>
        void WriteRunningLog(LogLevel level, VPModule module, string typeName, string name, string errorCode, string customMessage);

        /// <summary>
        /// Write log and show the reminding window
        /// This method is used by showing system information events. After this method is called, a window on the builder will pop up.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="name"> What name is used to as the object writing the log (method name, component name, class name)。</param>
        /// <param name="customMessage">Custom log message.</param>
        void ShowError(string errorCode, string name = null, string customMessage = null);

        /// <summary>
        /// Write ZALNOVIO running log.
        /// This method is used by writing algorithm information errors.
        /// </summary>
        /// <param name="level">Information level(Info，Warning，Error).</param>
        /// <param name="module">Which module is generated the log.</param>
        /// <param name="name">What name is used to as the object writing the log (method name, component name, class name)。</param>
        /// <param name="errorCode">Error code.</param>
        /// <param name="customMessage">Custom log message.</param>
        void WriteAlgorithmLog(LogLevel level, VPModule module, string name, string errorCode, string customMessage);


        /// <summary>
        /// Write log and show the reminding window
        /// This method is used by showing algorithm information errors. After this method is called, a window on the builder will pop up.
        /// </summary>
        /// <param name="errorCode">Error code.</param>
        /// <param name="name"> What name is used to as the object writing the log (method name, component name, class name)。</param>
        /// <param name="customMessage">Custom log message.</param>
        void ShowAlgorithmError(string errorCode, string name = null, string customMessage = null);

        /// <summary>
        /// Declared directly here, because ILoggerService does not extend IDisposable.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Serialize and Deserialize take no folder, unlike Save and Load, which resolve log files
        /// against a folder.
        /// </summary>
        XElement Serialize();

        void Deserialize(XElement ele);
    }
}
