/*
 * Runs a background loop that waits for commands from another process over a shared cross-process
 * channel, acts on each one by its data type and, for query commands, writes a reply back on the
 * same channel. The constructor resolves three services from the service manager and opens the
 * channel before it starts the loop thread, so the thread finds them ready. Window-handle queries
 * are answered through events, so whoever subscribes supplies the handle. Variable and login
 * commands carry comma-separated text. Dispose clears the running flag and disposes the channel.
 */
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core.Enums;
using DALMELIO.ProcessBridge;
using Log = DALMELIO.Models.Base.Specific.Log;
using System;
using System.Linq;
using System.Threading;

namespace DALMELIO.Services.Communication
{
    public class CommunicationService : ICommunicationService, IDisposable
    {
        /// <summary>
        /// Shared by the reader thread and Dispose.
        /// </summary>
        private CrossProcessCommunication _crossProcessCommunication;
        /// <summary>
        /// Starts true so the loop runs as soon as the thread starts. Only Dispose sets it to
        /// false.
        /// </summary>
        private bool _isRunning = true;

        private IZalnovioService _zalnovioService;


        private IVariableService _variableService;

        private IAccountAuthorityService _accountAuthorityService;

        /// <summary>
        /// Each handler returns a window handle. With no subscriber, the null-conditional Invoke
        /// yields null and no reply is written.
        /// </summary>
        public event HMIMainWindowEventHandler GetHMIMainWindowEvent;
        public event HMIWindowEventHandler GetHMIWindowEvent;
        public event DesignerWindowEventHandler GetDesignerWindowEvent;

        public CommunicationService()
        {
            _zalnovioService = DALMELIO.Core.ServiceManager.Instance.GetService<IZalnovioService>();
            _variableService = DALMELIO.Core.ServiceManager.Instance.GetService<IVariableService>();
            _accountAuthorityService = DALMELIO.Core.ServiceManager.Instance.GetService<IAccountAuthorityService>();

            _crossProcessCommunication = new CrossProcessCommunication();

            // Must run before the thread starts, because ReadMemory uses the channel at once.
            _crossProcessCommunication.CreateOrOpen();



            _readMemoryThread = new Thread(ReadMemory);
            // A background thread does not keep the process alive at exit.
            _readMemoryThread.IsBackground = true;
            _readMemoryThread.Name = "CommunicationService_ReadMemoryThread";
            _readMemoryThread.Start();
        }

        private Thread _readMemoryThread;

        private void ReadMemory()
        {
            while (_isRunning)
            {
                try
                {
                    // Blocks until the client signals a command. The data is then read separately.
                    _crossProcessCommunication.WaitForClientCommandEvent();
                    var readData = _crossProcessCommunication.ReadClient();
                    // A null read goes straight back to the wait and skips the 10 ms sleep at the
                    // end of the loop.
                    if (readData == null) continue;

                    switch (readData.DataType)
                    {
                        case CommunicationDataType.VPOStart:
                            _zalnovioService.Start();
                            break;

                        case CommunicationDataType.VPOCancel:
                            _zalnovioService.Stop();
                            break;

                        case CommunicationDataType.GetDesignWindow:
                            {
                                var itemId = GetDesignerWindowEvent?.Invoke();
                                // itemId is a nullable IntPtr. A null or zero handle means the
                                // client gets no reply.
                                if (itemId != null && itemId != IntPtr.Zero)
                                {
                                    // The handle is narrowed to Int32 for transport.
                                    _crossProcessCommunication.VPWriteToClient(new CommunicationData(CommunicationDataType.GetDesignWindow, itemId.Value.ToInt32()));
                                }
                            }
                            break;

                        case CommunicationDataType.GetHMIShowWindow:
                            {
                                var itemId = GetHMIMainWindowEvent?.Invoke();
                                if (itemId != null && itemId != IntPtr.Zero)
                                {
                                    _crossProcessCommunication.VPWriteToClient(new CommunicationData(CommunicationDataType.GetHMIShowWindow, itemId.Value.ToInt32()));
                                }
                            }
                            break;

                        case CommunicationDataType.GetHMIMinAndParentWindow:
                            {
                                // Data holds the window title. The reply is "handle,title", so
                                // handle 1234 for title "Main" is sent as "1234,Main".
                                var windowTitle = readData.Data.ToString();
                                var itemId = GetHMIWindowEvent?.Invoke(windowTitle);
                                if (itemId != null && itemId != IntPtr.Zero)
                                {
                                    _crossProcessCommunication.VPWriteToClient(new CommunicationData(CommunicationDataType.GetHMIMinAndParentWindow, itemId.Value.ToInt32().ToString() + "," + windowTitle));
                                }
                            }
                            break;

                        case CommunicationDataType.VariableWrite:
                            {
                                if (readData.Data is string result)
                                {
                                    // Expects "name,value". For "Speed,42" the first variable
                                    // named Speed is found and "42" is converted to its Type.
                                    // Fields after the second are ignored, and text with no comma
                                    // does nothing. A failed conversion throws and is logged by
                                    // the catch below.
                                    var results = result.Split(',');
                                    if (results.Length > 1)
                                    {
                                        var item = _variableService.Items?.FirstOrDefault(p => p.Name == results[0]);
                                        if (item != null)
                                        {
                                            _variableService.SetValue(item.Id, Convert.ChangeType(results[1], item.Type), false);
                                        }
                                    }
                                }
                            }
                            break;

                        case CommunicationDataType.VariableRead:
                            {
                                var variableName = readData.Data;
                                if (variableName is string variableData)
                                {
                                    // Uses the first variable whose name matches. When nothing
                                    // matches, no reply is sent.
                                    var item = _variableService.Items?.FirstOrDefault(p => p.Name == variableData);
                                    if (item != null)
                                    {
                                        var value = _variableService.GetValue(item.Id);
                                        // The value is sent back as GetValue returns it.
                                        _crossProcessCommunication.VPWriteToClient(new CommunicationData(CommunicationDataType.VariableRead, value));
                                    }
                                }
                            }
                            break;

                        case CommunicationDataType.LogIn:
                            if (readData.Data is string result1)
                            {
                                // Expects "name,password", which must match both fields of one
                                // account. Without a match, nothing happens and no reply is sent.
                                var results = result1.Split(',');
                                if (results.Length > 1)
                                {
                                    var item = _accountAuthorityService.VPAccounts?.FirstOrDefault(p => p.Name == results[0] && p.Password == results[1]);
                                    if (item != null)
                                    {
                                        _accountAuthorityService.LogIn(item);
                                    }
                                }
                            }
                            break;

                        case CommunicationDataType.LogOut:
                            // Ignores any payload.
                            _accountAuthorityService.LogOut();
                            break;
                    }


                }
                catch(Exception ex)
                {
                    // Logs the error and keeps the loop alive, so one bad command does not stop
                    // later ones.
                    Log.RunningLog.WriteError(VPModule.Core, "CommunicationService", "0x00000100", ex.ToString());
                }

                // Short pause between commands that have been handled.
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            // The flag is only checked at the top of the loop, so the current iteration finishes
            // first.
            _isRunning = false;
            _crossProcessCommunication.Dispose();
        }
    }
}
