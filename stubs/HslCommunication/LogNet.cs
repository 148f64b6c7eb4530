// Stand-in for HslCommunication: the logger interface that the drivers write to and that DALMELIO.Services.Zalnovio's
// HslLogger implements, with the types its members name.
using System;

namespace HslCommunication.LogNet
{
    public enum HslMessageDegree
    {
        None,
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL,
    }

    public enum LogSaveMode
    {
        SingleFile,
    }

    /// <summary>Counts of logged messages; the stand-in drivers keep none.</summary>
    public class LogStatistics
    {
    }

    public class HslEventArgs : EventArgs
    {
    }

    /// <summary>Where a driver writes its messages.</summary>
    public interface ILogNet
    {
        void WriteDebug(string keyWord, string text);
        void WriteInfo(string keyWord, string text);
        void WriteWarn(string keyWord, string text);
        void WriteError(string keyWord, string text);
        void WriteException(string keyWord, Exception ex);
        void SetMessageDegree(HslMessageDegree degree);
    }
}
