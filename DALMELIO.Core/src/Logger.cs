using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DALMELIO.Core
{
    /// <summary>
    /// The process-wide debug log: lines go to Trace and to a dated file under the program's Log
    /// folder. A message given without arguments is written as is, so braces in it are kept.
    /// </summary>
    public static class Logger
    {
        private static readonly object _sync = new object();
        private static StreamWriter _writer;

        public static string FileName { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log",
            "DALMELIO_" + DateTime.Now.ToString("yyyyMMdd") + "_" + Process.GetCurrentProcess().Id + ".log");

        public static void WriteLineError(string format, params object[] args)
        {
            Write("ERROR", format, args);
        }

        public static void ForceWriteLine(string format, params object[] args)
        {
            Write("INFO", format, args);
        }

        public static void ForceWriteLineIf(bool condition, string format, params object[] args)
        {
            if (condition)
            {
                Write("INFO", format, args);
            }
        }

        public static void Flush()
        {
            lock (_sync)
            {
                _writer?.Flush();
            }
        }

        private static void Write(string level, string format, object[] args)
        {
            string message = args == null || args.Length == 0 ? format : string.Format(format, args);
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            Trace.WriteLine(line);
            lock (_sync)
            {
                try
                {
                    if (_writer == null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(FileName));
                        _writer = new StreamWriter(FileName, true, Encoding.UTF8);
                    }
                    _writer.WriteLine(line);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not break its caller; Trace still has the line.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
