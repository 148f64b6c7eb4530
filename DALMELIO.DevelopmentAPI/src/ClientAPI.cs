/*
 * Launches the VP application as a separate process and drives it over one cross-process channel
 * that every ClientAPI instance in the process shares. Public methods send requests through
 * ClientWriteToVP and do not wait for them, except GetVariable. A background thread started by the
 * constructor waits for VP events, reads each reply and dispatches it by type. Window-handle
 * replies are reparented into the UserControls that the Get*Window methods created, and variable
 * replies are handed to a waiting GetVariable caller through an AutoResetEvent. Call the
 * Get*Window method before its reply can arrive, because the reply embeds into whatever control
 * the field holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DALMELIO.ProcessBridge;

namespace DALMELIO.DevelopmentAPI
{
    /// <summary>
    /// VP-S客户端接口
    /// </summary>
    public class ClientAPI
    {
        #region Win32 API
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", SetLastError = true)]
        static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern uint GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Index passed to Get/SetWindowLong to read or write the window style bits; the WS_ values
        /// below are style flags combined into it.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_CAPTION = 0x00C00000;
        private const int WS_THICKFRAME = 0x00040000;
        private const int WS_CHILD = 0x40000000;
        private const int SW_SHOWNORMAL = 1;

        private delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
        #endregion

        /// <summary>
        /// Controls the ReadMemory loop; only Dispose sets it to false.
        /// </summary>
        private bool _isRunning = true;
        private Process _currentProcess;

        /// <summary>
        /// Static, so all instances share one channel; it is created by the Communication property
        /// and released by Dispose.
        /// </summary>
        private static CrossProcessCommunication _communication;
        /// <summary>
        /// Appended after the quoted plan path as the last command-line argument.
        /// </summary>
        private const string ZalnovioParameter = "-Embedding";

        private Thread _readMemoryThread;
        private UserControl _designerUserControl;
        private UserControl _hmiMainWindowUserControl;
        /// <summary>
        /// Keyed by window name; asking for the same name again replaces the earlier control.
        /// </summary>
        private Dictionary<string, UserControl> _hmiUserControlDic = new Dictionary<string, UserControl>();
        /// <summary>
        /// Written by the reader thread when a GetVariable reply arrives and returned by
        /// GetVariable after its wait.
        /// </summary>
        private Object _variableData = null;   //用于存储读取变量的数据

        /// <summary>
        /// Starts unsignaled; the reader thread sets it when a GetVariable reply arrives.
        /// </summary>
        private AutoResetEvent _readEvent = new AutoResetEvent(false);

        public ClientAPI()
        {
            // The reader starts at once and its first pass creates the shared channel through the
            // Communication property; being a background thread, it does not keep the process
            // alive.
            _readMemoryThread = new Thread(ReadMemory);
            _readMemoryThread.IsBackground = true;
            _readMemoryThread.Name = "ClientAPI_ReadMemoryThread";
            _readMemoryThread.Start();
        }

        public void Load(string zalnovioPath)
        {
            // When this environment variable is set, the installed executable is launched.
            // Otherwise zalnovioPath itself is started as the program.
            string acePath = Environment.GetEnvironmentVariable("BrasaVikPlus");
            string processPath = "";

            if(!string.IsNullOrEmpty(acePath))
            {
                // For example, if the variable is "Tools", this gives "Tools\bin\VP.App.exe".
                processPath = Path.Combine(acePath, "bin\\VP.App.exe");
            }
            else
            {
                // In either case the plan path is still passed to the started program as its
                // first, quoted argument.
                processPath = zalnovioPath;
            }

            //方案文件路径,参数
            _currentProcess = Process.Start(processPath, "\"" + zalnovioPath + "\" " + ZalnovioParameter);
        }

        /// <summary>
        /// 关闭方案
        /// </summary>
        public void Close()
        {
            // Skipped when Load was never called or the process has already ended; otherwise
            // WaitForExit blocks with no timeout until VP exits.
            if (_currentProcess != null && !_currentProcess.HasExited)
            {
                _currentProcess.CloseMainWindow();
                _currentProcess.WaitForExit();
            }
        }

        /// <summary>
        /// 获取方案设计器界面
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public UserControl GetDesignerWindow(int width, int height)
        {
            // Each call replaces the previous designer control, and a reply embeds into the
            // control held at the time it is read.
            _designerUserControl = new UserControl();
            _designerUserControl.Width = width;
            _designerUserControl.Height = height;

            // The handle comes back asynchronously and is embedded by ReadMemory through
            // SetUserControl.
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.DesignerWindowHandle, "DesignerWindowHandle"));

            return _designerUserControl;
        }

        /// <summary>
        /// 获取HMI界面
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public UserControl GetHMIMainWindow(int width, int height)
        {
            // Same pattern as the designer window: the field is replaced first so the later reply
            // finds this control.
            _hmiMainWindowUserControl = new UserControl();
            _hmiMainWindowUserControl.Width = width;
            _hmiMainWindowUserControl.Height = height;

            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.HMIMainWindowHandle, "HMIMainWindowHandle"));

            return _hmiMainWindowUserControl;
        }

        /// <summary>
        /// 获取指定HMI界面
        /// </summary>
        /// <param name="windowName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public UserControl GetHMIWindow(string windowName, int width, int height)
        {
            UserControl hmiUserControl = new UserControl();
            hmiUserControl.Width = width;
            hmiUserControl.Height = height;

            // Stored before the request is sent so the reply, which carries "handle,name", can
            // look the control up by name.
            _hmiUserControlDic[windowName] = hmiUserControl;

            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.HMIWindowHandle, windowName));

            return _hmiUserControlDic[windowName];
        }

        /// <summary>
        /// 开启流程
        /// </summary>
        public void TurnOn()
        {
            // Sent without waiting; no reply is handled for TurnOn or TurnOff.
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.TurnOn, "TurnOn"));
        }

        /// <summary>
        /// 结束流程
        /// </summary>
        public void TurnOff()
        {
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.TurnOff, "TurnOff"));
        }

        /// <summary>
        /// 设置变量
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void SetVariable(string name, object value)
        {
            // Payload is "name,value" built from value's string form; a null value gives "name,".
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.SetVariable, name + "," + value));
        }

        /// <summary>
        /// 获取变量
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public object GetVariable(string name)
        {
            // Clearing the result and resetting the event first keeps a late reply to an earlier
            // request from ending this wait early.
            _variableData = null;
            _readEvent.Reset();
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.GetVariable, name));

            // The wait is limited to 5000 ms. The platform sends no reply for a variable it does
            // not hold, so the answer is then null.
            _readEvent.WaitOne(5000);

            return _variableData;
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="name"></param>
        /// <param name="password"></param>
        public void Login(string name, string password)
        {
            // Payload is "name,password" in one string; no reply is handled.
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.Login, name + "," + password));
        }

        /// <summary>
        /// 用户登出
        /// </summary>
        public void Logout()
        {
            Communication.ClientWriteToVP(new CommunicationData(CommunicationDataType.Logout, "Logout"));
        }

        public void Dispose()
        {
            // The loop stops only after its current pass, which may be blocked in
            // WaitForVPCommandEvent.
            _isRunning = false;

            if (_readMemoryThread != null && _readMemoryThread.IsAlive)
            {
                // Waits at most 1000 ms, so Dispose carries on even if the reader is still
                // blocked.
                _readMemoryThread.Join(1000);
            }

            if (_communication != null)
            {
                // Because the channel is static, this also releases it for every other instance.
                _communication.Dispose();
                _communication = null;
            }
        }

        /// <summary>
        /// 提供给VP的通讯类
        /// </summary>
        private CrossProcessCommunication Communication
        {
            get
            {
                // The first access from any thread creates the channel and calls CreateOrOpen;
                // later accesses reuse it.
                if (_communication == null)
                {
                    _communication = new CrossProcessCommunication();
                    _communication.CreateOrOpen();
                }

                return _communication;
            }
        }

        /// <summary>
        /// 读取通信数据
        /// </summary>
        private void ReadMemory()
        {
            while (_isRunning)
            {
                try
                {
                    // Blocks until VP signals, then reads one message per signal.
                    Communication.WaitForVPCommandEvent();
                    CommunicationData communicationInfo = Communication.ReadVP();
                    if (communicationInfo == null)
                    {
                        // A null read is skipped and the loop goes back to waiting.
                        continue;
                    }

                    switch (communicationInfo.DataType)
                    {
                        case CommunicationDataType.DesignerWindowHandle:
                            SetUserControl(communicationInfo, _designerUserControl);
                            break;

                        case CommunicationDataType.HMIMainWindowHandle:
                            SetUserControl(communicationInfo, _hmiMainWindowUserControl);
                            break;

                        case CommunicationDataType.HMIWindowHandle:
                            //获取嵌入窗口句柄和窗口名称
                            string windowData = communicationInfo.Data as string;
                            if (windowData != null)
                            {
                                string[] dataArray = windowData.Split(new char[] { ',' });
                                // Replies without a name, or naming a window that was never
                                // requested, are ignored.
                                if (dataArray.Length > 1 && _hmiUserControlDic.ContainsKey(dataArray[1]))
                                {
                                    // A handle that is not a number throws here; the catch below
                                    // drops the message and the loop goes on.
                                    communicationInfo.Data = int.Parse(dataArray[0]);
                                    SetUserControl(communicationInfo, _hmiUserControlDic[dataArray[1]]);
                                }
                            }
                            break;

                        case CommunicationDataType.GetVariable:
                            // The value is stored before Set so the woken caller reads it.
                            _variableData = communicationInfo.Data;
                            _readEvent.Set();
                            break;

                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                }

                // Yields the rest of the time slice before waiting again.
                Thread.Sleep(0);
            }
        }

        /// <summary>
        /// Accepts the handle as long or int; any other Data type leaves it zero, and then nothing
        /// is embedded.
        /// </summary>
        private void SetUserControl(CommunicationData communicationInfo, UserControl control)
        {
            //获取嵌入窗口句柄
            if (communicationInfo.Data != null)
            {
                IntPtr vpWindowHandle = IntPtr.Zero;
                if (communicationInfo.Data is long)
                {
                    vpWindowHandle = new IntPtr((long)communicationInfo.Data);
                }
                else if (communicationInfo.Data is int)
                {
                    vpWindowHandle = new IntPtr((int)communicationInfo.Data);
                }

                if (vpWindowHandle != IntPtr.Zero)
                {
                    //设置窗口样式
                    Action embed = () =>
                    {
                        // Makes the VP window a child of the control; the style edits below remove
                        // its caption and sizing border and mark it as a child window.
                        SetParent(vpWindowHandle, control.Handle);

                        //窗口样式
                        int style = GetWindowLong(vpWindowHandle, GWL_STYLE);
                        style &= ~WS_CAPTION;      //无标题栏
                        style &= ~WS_THICKFRAME;   //禁用改变边框尺寸
                        style |= WS_CHILD;
                        SetWindowLong(vpWindowHandle, GWL_STYLE, style);

                        // Fills the control at the size it has now; later resizes of the control
                        // are not passed on.
                        MoveWindow(vpWindowHandle, 0, 0, control.Width, control.Height, true);
                    };

                    if (control.IsHandleCreated)
                    {
                        // Invoke runs the embedding on the control's UI thread, since this method
                        // runs on the reader thread, and blocks the reader until it finishes.
                        control.Invoke(embed);
                    }
                    else
                    {
                        // The control may not have a handle yet, so embedding waits until it is created.
                        int done = 0;
                        EventHandler onCreated = null;
                        onCreated = (s, e) =>
                        {
                            // The handler removes itself so it runs for the first handle creation
                            // only.
                            control.HandleCreated -= onCreated;
                            if (Interlocked.Exchange(ref done, 1) == 0)
                            {
                                embed();
                            }
                        };
                        control.HandleCreated += onCreated;
                        // Covers a handle created between the first check and the subscription,
                        // which would otherwise never raise the event for this handler.
                        if (control.IsHandleCreated)
                        {
                            control.Invoke(new Action(() => onCreated(control, EventArgs.Empty)));
                        }
                    }
                }
            }
        }
    }
}
