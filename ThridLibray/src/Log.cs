/*
 * Collects log messages from any thread into a process-wide queue and drains it on one background
 * thread, either handing each message to the LogMessage event or appending it to a dated file. All
 * queue, file and flag state is static, so every LogHelper shares it, and the constructor starts
 * the worker only while the queue does not yet exist. Writers and the worker take turns on the
 * queue through the interlocked flag _MessageQueueFlag. The file name and its rollover moment come
 * from LogType, and Enable and Dispose steer the worker through interlocked flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace ThridLibray {
    /// <summary>
    /// Event payload carrying one message to LogMessage subscribers.
    /// </summary>
    public class LogEventArg : EventArgs {
        internal LogEventArg(Message msg) {
            _Msg = msg;
        }

        public Message Log {
            get {
                return _Msg;
            }
        }

        private Message _Msg;
    }

    public class Message {
        public Message() : this("", MessageType.UnKnown) {

        }

        /// <summary>
        /// Stamped with the current local time when no time is given.
        /// </summary>
        public Message(String str, MessageType type) : this(DateTime.Now, str, type) {

        }

        public Message(DateTime dt, String str, MessageType type) {
            _DataTime = dt;
            _Message = str;
            _Type = type;
        }

        public DateTime DateTime {
            get {
                return _DataTime;
            }
        }

        public String Text {
            get {
                return _Message;
            }
        }

        public MessageType Type {
            get {
                return _Type;
            }
        }

        public String ToString() {
            return _DataTime.ToString() + "\t" + Text + "\n";
        }

        private DateTime _DataTime;
        private String _Message;
        private MessageType _Type;
    }

    public class LogHelper : IDisposable {
        internal LogHelper() : this(System.Environment.CurrentDirectory + "\\Log\\", LogType.Daily) {

        }

        internal LogHelper(String path, LogType type) {
            // Only the first construction sets up the shared state and starts the worker; later
            // ones leave it as it is.
            if (_Messages == null) {
                _Enable = 1;
                _bLooping = 1;
                _MessageQueueFlag = 0;
                _Path = path;
                _Type = type;
                _Messages = new Queue<Message>();
                Thread thread = new Thread(new ThreadStart(Work));
                // Background thread, so it does not keep the process alive at exit.
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Created on first use with a Log folder under the current directory and daily files.
        /// </summary>
        public static LogHelper Instance {
            get {
                if (_Instance == null) {
                    _Instance = new LogHelper();
                }
                return _Instance;
            }
        }

        private void Work() {
            // Polls: takes at most one message per pass and sleeps 1 ms between passes.
            while (Interlocked.Read(ref _bLooping) != 0) {
                if (_Messages.Count > 0) {
                    Message message = null;
                    // Takes the queue only if no writer holds it; otherwise this pass skips and
                    // the message waits for a later pass.
                    if (Interlocked.CompareExchange(ref _MessageQueueFlag, 1, 0) == 0) {
                        message = _Messages.Dequeue();
                        Interlocked.CompareExchange(ref _MessageQueueFlag, 0, 1);
                    }
                    if (message != null) {
                        // Messages dequeued while logging is disabled are dropped, not kept for
                        // later.
                        if (Interlocked.Read(ref _Enable) == 1) {
                            // A LogMessage subscriber takes over output completely; the file is
                            // written only when nobody subscribes.
                            if (LogMessage != null) {
                                LogMessage(this, new LogEventArg(message));
                            } else {
                                FileWrite(message);
                            }
                        }
                    }
                }
                // Once Dispose sets this flag, a pass closes the file instead of sleeping.
                if (Interlocked.Read(ref _bDisposing) != 0) {
                    FileClose();
                }
                else {
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// Also sets _TimeSign, the moment the next file must start. Example: with Daily, any time
        /// during a day gives a name for that day and a sign at the midnight after it; Weekly names
        /// the file by the day of first write and rolls over seven days later.
        /// </summary>
        private String GetFileName(DateTime now) {
            String format = String.Empty;
            switch (_Type) {
                case LogType.Daily:
                    _TimeSign = new DateTime(now.Year, now.Month, now.Day);
                    _TimeSign = _TimeSign.AddDays(1);
                    format = "yyyy-MM-dd'.log'";
                    break;

                case LogType.Weekly:
                    _TimeSign = new DateTime(now.Year, now.Month, now.Day);
                    _TimeSign = _TimeSign.AddDays(7);
                    format = "yyyy-MM-dd'.log'";
                    break;

                case LogType.Monthly:
                    _TimeSign = new DateTime(now.Year, now.Month, 1);
                    _TimeSign = _TimeSign.AddMonths(1);
                    format = "yyyy-MM'.log'";
                    break;

                case LogType.Annually:
                    _TimeSign = new DateTime(now.Year, 1, 1);
                    _TimeSign = _TimeSign.AddYears(1);
                    format = "yyyy'.log'";
                    break;
            }
            return (now.ToString(format));
        }

        private void FileWrite(Message message) {
            try {
                DateTime dt = DateTime.Now;
                if (_Writer == null) {
                    FileOpen(dt);
                }
                // Closes and reopens once the time reaches the rollover moment, so the next period
                // gets a new file.
                if (dt >= _TimeSign) {
                    FileClose();
                    FileOpen(dt);
                }
                _Writer.Write("[" + message.DateTime + "] [" + message.Type + "] :" + message.Text + "\n");
                // Flushed after every message so each line reaches the file at once.
                _Writer.Flush();
            }
            catch (Exception) {

            }
        }

        private void FileOpen(DateTime dt) {
            if (!Directory.Exists(_Path)) {
                Directory.CreateDirectory(_Path);
            }
            // Appends to an existing file of the same name, in UTF-8.
            _Writer = new StreamWriter(_Path + GetFileName(dt), true, Encoding.UTF8);
        }

        private void FileClose() {
            if (_Writer != null) {
                _Writer.Flush();
                _Writer.Close();
                _Writer.Dispose();
                _Writer = null;
            }
        }

        private void Write(Message message) {
            if (message != null) {
                while (true) {
                    // Spins with 1 ms sleeps until the queue flag is free, so a caller can block
                    // briefly while the worker dequeues.
                    if (Interlocked.CompareExchange(ref _MessageQueueFlag, 1, 0) == 0) {
                        _Messages.Enqueue(message);
                        Interlocked.CompareExchange(ref _MessageQueueFlag, 0, 1);
                        break;
                    } else {
                        Thread.Sleep(1);
                    }
                }
            }
        }

        public void Write(String str, MessageType type) {
            Write(new Message(str, type));
        }

        public void Write(DateTime dt, String str, MessageType type) {
            Write(new Message(dt, str, type));
        }

        public void Write(Exception e, MessageType type) {
            // Only the exception's message is logged.
            Write(new Message(e.Message, type));
        }

        public bool Enable {
            set {
                // Takes effect on the next message the worker dequeues.
                Interlocked.Exchange(ref _Enable, (value ? 1 : 0));
            }
        }

        public void Dispose() {
            // Clears the loop flag and sets the disposing flag; the worker reads both on its next
            // pass.
            Interlocked.CompareExchange(ref _bLooping, 0, 1);
            Interlocked.CompareExchange(ref _bDisposing, 1, 0);
        }

        static private LogHelper _Instance = null;

        static public EventHandler<LogEventArg> LogMessage;

        static private Queue<Message> _Messages;
        static private Int64 _MessageQueueFlag;
        static private String _Path;
        static private Int64 _Enable;
        static private Int64 _bDisposing;
        static private Int64 _bLooping;

        static private LogType _Type;
        static private DateTime _TimeSign;
        static private StreamWriter _Writer;
    }
}
