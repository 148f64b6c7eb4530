using System;
using System.Collections.Generic;
using DALMELIO.Core.Log;

namespace DALMELIO.Serilogger
{
    /// <summary>
    /// A log the user creates; atoms write to it with a level of their choosing. Files go under
    /// UserLog/day/DisplayName.log.
    /// </summary>
    public class UserLog : ZalnovioLogBase, IUserLog
    {
        public UserLog(SeriloggerConfig logConfig) : base(logConfig, "UserLog")
        {
        }

        /// <summary>
        /// Like WriteLog(message, title1, title2), with the level leading the file line and set on
        /// the displayed entry.
        /// </summary>
        public void WriteLog(string logLevel, string message, string title1, string title2)
        {
            var time = DateTime.Now;
            var folderName = time.ToString("yyyyMMdd");
            if (folderName != FolderName)
            {
                FolderName = folderName;
                UpdateFolder();
            }
            var logTime = time.ToString("yyyy-MM-dd HH:mm:ss.fff");
            Log.ForContext("TimeStamp", logTime).Information($"{logLevel}  {title1}  {title2}  {message}");

            var logTabItem = new LogTabItem() { LogLevel = logLevel, TimeStamp = logTime, Title1 = title1, Title2 = title2, Message = message };
            var items = (IList<ILogTabItem>)LogTabItems;
            if (LogConfig.DisplayCount > 0)
            {
                if (items.Count >= LogConfig.DisplayCount)
                {
                    items.RemoveAt(0);
                }
                items.Add(logTabItem);
            }

            WriteLogEventInvoke(logTabItem);
        }
    }
}
