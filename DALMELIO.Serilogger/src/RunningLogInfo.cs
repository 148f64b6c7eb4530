/*
 * One queued log record. Its time is stamped as formatted text when the record is created in
 * Enqueue, so the lines show the time of enqueueing rather than the later write time.
 */
using System;
using DALMELIO.Core.Enums;

namespace DALMELIO.Serilogger
{
    public class RunningLogInfo
    {
        public RunningLogInfo()
        {
            Time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        public int ThreadID { get; set; }

        public string Time { get; }

        public LogLevel Level { get; set; }
        public VPModule Module { get; set; }
        public string TypeName { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
    }
}
