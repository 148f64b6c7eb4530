/*
 * Adapts HslCommunication's ILogNet interface to the application's own logging, so messages from
 * the library end up in the running log. Every Write method passes into RecordMessage with a
 * degree and a keyword. RecordMessage drops the message unless the static PLC/HslLoggerEnable
 * setting or the matching InstanceLogBase level switch is on. It then builds one prefixed line and
 * routes it by degree to RunningLog, and errors and fatals are also copied to Logger when the
 * setting is on. Keyword filtering and Dispose are no-ops.
 */
using HslCommunication.LogNet;
using System;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    /// <summary>
    /// 适用于Hsl的日志
    /// </summary>
    internal class HslLogger : ILogNet, IDisposable
    {
        private const string MODULE_NAME = "HslLog";

        /// <summary>
        /// Read once per process by the static constructor, with false passed as the fallback. When
        /// true, it bypasses the level switches for every degree and also turns on the Logger copy
        /// of errors.
        /// </summary>
        private static readonly bool _isLogEnable;

        static HslLogger()
        {
            _isLogEnable = ResourceManager.GetValue<bool>("PLC", "HslLoggerEnable", false);
        }

        /// <summary>
        /// 名称
        /// </summary>
        private readonly string _name;


        /// <summary>
        /// Fixed at SingleFile with no setter. This class stores the other ILogNet properties below
        /// but never reads them.
        /// </summary>
        public LogSaveMode LogSaveMode { get => LogSaveMode.SingleFile; }

        public LogStatistics LogNetStatistics { get; set; }

        public bool ConsoleOutput { get; set; }

        public bool LogThreadID { get; set; }

        public bool LogStxAsciiCode { get; set; }

        public int HourDeviation { get; set; }

        /// <summary>
        /// 记录消息的等级
        /// </summary>
        private HslMessageDegree _degree = HslMessageDegree.DEBUG;

        /// <summary>
        /// 实例化
        /// </summary>
        public HslLogger()
        {
            _name = "HslLogger";
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="name"></param>
        public HslLogger(string name)
        {
            _name = name;
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="type"></param>
        public HslLogger(Type type) : this(type.FullName)
        {
        }

        #region ILogNet Members

        public event EventHandler<HslEventArgs> BeforeSaveToFile;

        public void Dispose()
        {
        }

        public void FiltrateKeyword(string keyword)
        {
        }

        public void OnBeforeSaveToFile()
        {
            BeforeSaveToFile?.Invoke(this, new HslEventArgs());
        }

        /// <summary>
        /// Reports the shared Logger's file name as the only log file.
        /// </summary>
        public string[] GetExistLogFileNames()
        {
            return new string[] { Logger.FileName };
        }

        /// <summary>
        /// Every degree is filtered by the same rule: the message passes if the global setting or
        /// the matching level flag is on. For example, an INFO message with the setting off and
        /// IsInfoEnable false returns here without writing anything.
        /// </summary>
        public void RecordMessage(HslMessageDegree degree, string keyWord, string text)
        {
            switch (degree)
            {
                case HslMessageDegree.None:
                    if (!_isLogEnable && !InstanceLogBase.IsVerboseEnable) return;
                    break;
                case HslMessageDegree.FATAL:
                case HslMessageDegree.ERROR:
                    if (!_isLogEnable && !InstanceLogBase.IsErrorEnable) return;
                    break;
                case HslMessageDegree.WARN:
                    if (!_isLogEnable && !InstanceLogBase.IsWarningEnable) return;
                    break;
                case HslMessageDegree.INFO:
                    if (!_isLogEnable && !InstanceLogBase.IsInfoEnable) return;
                    break;
                case HslMessageDegree.DEBUG:
                    if (!_isLogEnable && !InstanceLogBase.IsDebugEnable) return;
                    break;
            }
            // WriteError("Read", "timeout") on a default instance produces
            // "[Hsl][HslLogger][ERROR][Read].timeout".
            var message = $"[Hsl][{_name}][{degree.ToString()}][{keyWord}].{text}";
            switch (degree)
            {
                case HslMessageDegree.FATAL:
                case HslMessageDegree.ERROR:
                    if (_isLogEnable)
                    {
                        // This extra copy for errors and fatals is made only when the global
                        // setting is on; the RunningLog entry below is written either way.
                        Logger.WriteLineError(message);
                    }
                    RunningLog.WriteError(VPModule.ZALNOVIO, MODULE_NAME, "0x00700036", message);
                    break;
                case HslMessageDegree.WARN:
                    RunningLog.WriteError(VPModule.ZALNOVIO, MODULE_NAME, "0x00700036", message);
                    break;
                case HslMessageDegree.INFO:
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, MODULE_NAME, message);
                    break;
                case HslMessageDegree.DEBUG:
                    RunningLog.WriteDebug(VPModule.ZALNOVIO, MODULE_NAME, message);
                    break;
                case HslMessageDegree.None:
                    RunningLog.WriteVerbose(VPModule.ZALNOVIO, MODULE_NAME, message);
                    break;
            }
        }

        public void RemoveFiltrate(string keyword)
        {
        }

        public void SetMessageDegree(HslMessageDegree degree)
        {
            _degree = degree;
        }

        public void WriteAnyString(string text)
        {
            // Free text goes out at degree None, so it is logged as verbose and filtered by
            // IsVerboseEnable.
            RecordMessage(HslMessageDegree.None, "Text", text);
        }

        public void WriteDebug(string text)
        {
            RecordMessage(HslMessageDegree.DEBUG, string.Empty, text);
        }

        public void WriteDebug(string keyWord, string text)
        {
            RecordMessage(HslMessageDegree.DEBUG, keyWord, text);
        }

        public void WriteDescrition(string description)
        {
            RecordMessage(HslMessageDegree.None, "Description", description);
        }

        public void WriteError(string text)
        {
            RecordMessage(HslMessageDegree.ERROR, string.Empty, text);
        }

        public void WriteError(string keyWord, string text)
        {
            RecordMessage(HslMessageDegree.ERROR, keyWord, text);
        }

        public void WriteException(string keyWord, Exception ex)
        {
            // The exception is formatted through its ToString, so its type, message and stack
            // trace all go into the text.
            RecordMessage(HslMessageDegree.ERROR, keyWord, $"Ex:{ex}");
        }

        public void WriteException(string keyWord, string text, Exception ex)
        {
            RecordMessage(HslMessageDegree.ERROR, keyWord, $"Message:{text}.Ex:{ex}");
        }

        public void WriteFatal(string text)
        {
            RecordMessage(HslMessageDegree.FATAL, string.Empty, text);
        }

        public void WriteFatal(string keyWord, string text)
        {
            RecordMessage(HslMessageDegree.FATAL, keyWord, text);
        }

        public void WriteInfo(string text)
        {
            RecordMessage(HslMessageDegree.INFO, string.Empty, text);
        }

        public void WriteInfo(string keyWord, string text)
        {
            RecordMessage(HslMessageDegree.INFO, keyWord, text);
        }

        public void WriteNewLine()
        {
            // Logs a record whose text is only a line break, so it still carries the full prefix.
            RecordMessage(HslMessageDegree.None, string.Empty, Environment.NewLine);
        }

        public void WriteWarn(string text)
        {
            RecordMessage(HslMessageDegree.WARN, string.Empty, text);
        }

        public void WriteWarn(string keyWord, string text)
        {
            RecordMessage(HslMessageDegree.WARN, keyWord, text);
        }
        #endregion
    }
}
