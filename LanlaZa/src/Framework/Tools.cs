/*
 * Static helpers for parsing a string into a given type, rounding to significant digits, scaling
 * millimetre values, and writing a level-filtered log file. DebugPrint, InfoPrint and ErrorPrint
 * all go through AppendLog. Under a lock, AppendLog opens the log lazily under
 * Documents\LanlaZa\Log, either appending to an existing file that matches the prefix or creating
 * a timestamped one. It then writes the line and calls SaveLog to roll over to a new file once the
 * stream passes 10 MB. ExitLog sets a stop flag and closes the writer and stream. It needs
 * AppendLog to have run first, because both fields stay null until then.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using LanlaZa.Framework;

namespace LanlaZa.Framework
{
    public static class Tools
    {
        /// <summary>
        /// 输入默认级别，记录输出的日志
        /// </summary>
        static LogLevelType mPrintLogLevel = LogLevelType.Info;
        /// <summary>
        /// 日志名称
        /// </summary>
        static string mLogPreName = "log-";
        /// <summary>
        /// 是否退出日志记录
        /// true:是
        /// false:否
        /// </summary>
        static bool mIsLogExit = false;
        /// <summary>
        /// 日志文件大小上限
        /// 10M
        /// </summary>
        static Int32 mLogFileSizeMaximum = 10485760;
        /// <summary>
        /// Null until the first AppendLog call. Its Position is what the size limit is checked
        /// against.
        /// </summary>
        static System.IO.FileStream mLogStream;
        /// <summary>
        /// 日志文件输出目录
        /// </summary>
        static string mLogOutputDir = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\LanlaZa\\Log";
        /// <summary>
        /// 日志文件流
        /// </summary>
        static StreamWriter MLogStreamWriter;

        /// <summary>
        /// Picks a parser by exact type match, with enums tested first, so ("42", typeof(int))
        /// returns a boxed 42. Each Parse throws on malformed input.
        /// </summary>
        public static Object ParseStringByType(string str, Type type)
        {
            Object res;

            if (type.IsEnum)
            {
                res = Enum.Parse(type, str);
                return res;
            }

            if (type == typeof(DateTime))
            {
                res = DateTime.Parse(str);
                return res;
            }

            if (type == typeof(string))
            {
                res = str;
                return res;
            }

            if (type == typeof(bool))
            {
                res = bool.Parse(str);
                return res;
            }

            if (type == typeof(byte))
            {
                res = byte.Parse(str);
                return res;
            }

            if (type == typeof(sbyte))
            {
                res = sbyte.Parse(str);
                return res;
            }

            if (type == typeof(short))
            {
                res = short.Parse(str);
                return res;
            }

            if (type == typeof(ushort))
            {
                res = ushort.Parse(str);
                return res;
            }

            if (type == typeof(int))
            {
                res = int.Parse(str);
                return res;
            }

            if (type == typeof(uint))
            {
                res = uint.Parse(str);
                return res;
            }

            if (type == typeof(long))
            {
                res = long.Parse(str);
                return res;
            }

            if (type == typeof(ulong))
            {
                res = ulong.Parse(str);
                return res;
            }

            if (type == typeof(float))
            {
                res = float.Parse(str);
                return res;
            }

            if (type == typeof(double))
            {
                res = double.Parse(str);
                return res;
            }

            // Any other type gives null, including nullable types: typeof(int?) matches none of
            // the tests above.
            return null;

        }

        /// <summary>
        /// Example: v = 1234.5 and digit = 3 gives Log10 ≈ 3.09, floored to 3, so i = 1000. Then
        /// 1.2345 rounds to 1.23, giving 1230. Abs lets negatives work: -0.04567 with 2 digits
        /// gives i = 0.01, so -4.6 and then -0.046.
        /// </summary>
        public static double SignificantDigit(double v,int digit)
        {
            // Zero must be skipped because Log10(0) is negative infinity. A digit count below 1
            // has no meaning, so both cases return v unchanged.
            if (v == 0 || digit<1)
            {
                return v;
            }
            double i=Math.Pow(10, (Math.Floor(Math.Log10(Math.Abs(v)))));
            double res = Math.Round(v / i, digit - 1) * i;
            return (res);

        }
        /// <summary>
        /// 转换单位
        /// </summary>
        /// <param name="v">默认单位为mm，包括点，距离，面积</param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static double CovertUnitFromMm(double v, UnitEnum unit)
        {
            // Ratio stays 1 for mm and for any unit not tested below. Example: 2.5 mm to um is 2.5
            // × 1000 = 2500.
            double ratio = 1;
            if (unit == UnitEnum.m)
            {
                ratio = 0.001;
            }
            else if (unit == UnitEnum.um)
            {
                ratio = 1000;
            }
            else if (unit == UnitEnum.nm)
            {
                ratio = 1000000;
            }
            return v*ratio;
        }

        public static void DebugPrint(string msg)
        {
            AppendLog(msg, LogLevelType.Debug);

        }

        public static void InfoPrint(string msg)
        {
            AppendLog(msg, LogLevelType.Info);

        }
        public static void ErrorPrint(string msg)
        {
            AppendLog(msg, LogLevelType.Error);

        }
        /// <summary>
        /// 直接结束程序，和日志主动保存流关闭，产生冲突，闪退
        /// 例如：对话框文件保存和文本保存
        /// 如果使用了bool标志用于保证日志不输出的判断后调用日志系统保存，可以保证
        /// </summary>
        public static void ExitLog()
        {
            // The flag is set before closing so that later AppendLog calls skip writing to the
            // closed writer. The stream is not null, so they do not reopen it either.
            mIsLogExit = true;
            MLogStreamWriter.Close();
            mLogStream.Close();

        }

        /// <summary>
        /// Only called from AppendLog while the lock is held. It closes the full file and starts a
        /// new one named by the prefix plus the current time to the second. The directory is
        /// recreated if it has gone.
        /// </summary>
        private static void SaveLog()
        {
            MLogStreamWriter.Close();
            mLogStream.Close();
            if (!Directory.Exists(mLogOutputDir))
            {
                Directory.CreateDirectory(mLogOutputDir);
            }
            mLogStream = new
               System.IO.FileStream(mLogOutputDir+"\\" + mLogPreName + DateTime.Now.ToString(
               "yyyy-MM-dd-HH-mm-ss"), System.IO.FileMode.Create
               );
            MLogStreamWriter = new System.IO.StreamWriter(mLogStream, System.Text.Encoding.Default);

        }

        private static void AppendLog(string log, LogLevelType level)
        {
            // Every log call serializes on this string, so only one thread at a time opens, writes
            // or rolls over the file.
            lock (mLogPreName)
            {
                // Re-read on each call so that a changed level in MSystem applies at once, even to
                // messages that are then filtered out.
                mPrintLogLevel = MSystem.GetInstance().LogLevel;
                if (mLogStream == null)
                {
                    if (!Directory.Exists(mLogOutputDir))
                    {
                        Directory.CreateDirectory(mLogOutputDir);
                    }

                    // The pattern becomes "*log-*". The last entry GetFiles returns is the one
                    // reopened for appending.
                    string[] files = Directory.GetFiles(mLogOutputDir, "*" + mLogPreName + "*");

                    //获取存在同时间段的log文件时，取其最后一个文件，写入，否则，新生成时间命名的文件
                    try
                    {
                        if (files != null && files.Length != 0)
                        {
                            mLogStream = new
                                System.IO.FileStream(files[files.Length-1], System.IO.FileMode.Append);
                        }
                        else
                        {
                            mLogStream = new
                                System.IO.FileStream(mLogOutputDir+"\\" + mLogPreName + DateTime.Now.ToString(
                                "yyyy-MM-dd-HH-mm-ss"), System.IO.FileMode.Create
                                );
                        }
                    }
                    catch(Exception ex)
                    {
                        mLogStream = new
                               System.IO.FileStream(mLogOutputDir + "\\" + mLogPreName + DateTime.Now.ToString(
                               "yyyy-MM-dd-HH-mm-ss"), System.IO.FileMode.Create
                               );
                    }


                    MLogStreamWriter = new System.IO.StreamWriter(mLogStream, System.Text.Encoding.Default);
                }

                // Depends on LogLevelType ordering: with the level at Info, Debug lines are
                // dropped. Nothing is written after ExitLog.
                if (level >= mPrintLogLevel && mIsLogExit == false)
                {
                    MLogStreamWriter.WriteLine("[" + level.ToString() + "]" + DateTime.Now.ToString() + ":" + DateTime.Now.Millisecond.ToString() + " -> " + log);

                    // Only errors are flushed at once. Other lines stay in the StreamWriter buffer
                    // until a later flush or close.
                    if (level == LogLevelType.Error)
                    {
                        MLogStreamWriter.Flush();
                    }

                    //log文件大于某个大小时，将进行保存
                    if (mLogStream.Position > mLogFileSizeMaximum)
                    {
                        SaveLog();
                    }

                }
            }
        }
    }
}
