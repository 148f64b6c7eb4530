/*
 * Plain data holder for one row of a displayed log; every text field starts as an empty string.
 */
using DALMELIO.Core.Log;

namespace DALMELIO.Serilogger
{
    public class LogTabItem : ILogTabItem
    {
        private string _timeStamp = string.Empty;
        private string _title1 = string.Empty;
        private string _title2 = string.Empty;
        private string _message = string.Empty;
        /// <summary>
        /// ZalnovioLogBase.WriteLog never sets LogLevel, so the rows it creates keep this "Info"
        /// default.
        /// </summary>
        private string _logLevel = "Info";

        public string LogLevel { get => _logLevel; set => _logLevel = value; }

        public string TimeStamp { get => _timeStamp; set => _timeStamp = value; }
        public string Title1 { get => _title1; set => _title1 = value; }
        public string Title2 { get => _title2; set => _title2 = value; }

        public string Message { get => _message; set => _message = value; }
    }
}
