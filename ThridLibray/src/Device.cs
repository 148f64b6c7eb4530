/*
 * Wraps one native camera object as an IDevice, covering connection, event forwarding, streaming,
 * triggering and raw data exchange. Open connects with Control permission, subscribes three native
 * event channels, and builds the stream, parameter collection, trigger and user set that the
 * accessor properties return. Native connect, stream and message-channel callbacks are turned into
 * the managed events, and open, close and lost changes also notify any native handler registered
 * through the Add*Handler methods. Close stops grabbing, disconnects and drops the subscriptions,
 * and Dispose releases every helper and then the camera.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    class Device : IDevice, IDisposable
    {
        /// <summary>
        /// Size in bytes of the unmanaged buffer for reading user private data, and the minimum
        /// size of the one allocated for writing it.
        /// </summary>
        private const int PreBufferCount = 32768;

        public event EventHandler<EventArgs> CameraClosed;
        public event EventHandler<EventArgs> CameraOpened;
        public event EventHandler<EventArgs> ConnectionLost;

        /// <summary>
        /// One slot per camera status, indexed by (int)CameraEvent.Open, Close and Lost. A slot
        /// stays null until its Add*Handler method runs, and Open, Close and onConnect skip null
        /// slots.
        /// </summary>
        private UnmanagedStatusHandle[] m_StatusProc = new UnmanagedStatusHandle[3];

        // 大华camera对象
        private Melnonex.LConv.CLC_Camera m_camera;

        // 大华event订阅对象
        private Melnonex.LConv.CLC_EventSubscribe m_event;

        // connectarg event handler
        private Melnonex.LConv.ConnectArgDelegate m_connect_handler;

        // streamarg event handler
        private Melnonex.LConv.StreamArgDelegate m_stream_handler;

        // msgchannelarg event handler
        private Melnonex.LConv.MsgChannelArgDelegate m_msgchannel_handler;

        /// <summary>
        /// m_stream, m_trigger and m_param_collection stay null until the first successful Open and
        /// are replaced on each later Open; the accessors below return null before that.
        /// </summary>
        private Stream m_stream;
        private Trigger m_trigger;

        private ParameterCollection m_param_collection;

        public event EventHandler<StreamEventArgs> StreamArgEvent;

        public event EventHandler<MsgChannelArgs> MsgChannelArgEvent;

        /// <summary>
        /// Built from both the camera and the current stream, so Open disposes and rebuilds it
        /// whenever the stream is rebuilt.
        /// </summary>
        private IUserSet m_userSet;

        /// <summary>
        /// Only stores the camera; no connection is made until Open.
        /// </summary>
        public Device(Melnonex.LConv.CLC_Camera camera)
        {
            m_camera = camera;
        }

        public virtual string DeviceKey
        {
            get
            {
                return m_camera.getKey();
            }
        }

        public virtual IDeviceInfo DeviceInfo
        {
            get
            {
                // Looked up again through the static Enumerator on each read, using this camera's
                // key.
                return Enumerator.getDeviceInfoByKey(this.m_camera.getKey());
            }
        }

        public virtual byte[] UserPrivateData
        {
            get
            {
                // The open check only applies in exception mode; otherwise the read goes ahead on
                // a closed camera.
                if ((Catcher.bThrowExcption) && (!IsOpen))
                {
                    throw new MyException(ErrString.DeviceNotOpen);
                }


                byte[] bydata = null;
                IntPtr pData = Marshal.AllocHGlobal(Device.PreBufferCount);
                if (pData != IntPtr.Zero)
                {
                    // The native call returns the number of bytes read. Only a positive count is
                    // copied, so a return of 100 gives a 100-byte array, and zero or a negative
                    // value leaves the result null.
                    int iRet = m_camera.readUserPrivateData(pData, Device.PreBufferCount);
                    if (iRet > 0)
                    {
                        bydata = new byte[iRet];
                        Marshal.Copy(pData, bydata, 0, iRet);
                    }
                    Marshal.FreeHGlobal(pData);
                }

                return bydata;

            }
        }

        public virtual int WriteUserPrivateData(byte[] data)
        {
            if ((Catcher.bThrowExcption) && (!IsOpen))
            {
                throw new MyException(ErrString.DeviceNotOpen);
            }

            int iRet = 0;
            // The buffer is never smaller than PreBufferCount, but only data.Length is passed on.
            // A 10-byte array gets a 32768-byte buffer; a 40000-byte array gets 40000 bytes.
            IntPtr pData = Marshal.AllocHGlobal(Math.Max(Device.PreBufferCount, data.Length));
            if (pData != IntPtr.Zero)
            {
                Marshal.Copy(data, 0, pData, data.Length);
                // The native result is returned unchanged; 0 means the allocation branch was
                // skipped.
                iRet = m_camera.writeUserPrivateData(pData, data.Length);
                Marshal.FreeHGlobal(pData);
            }
            return iRet;
        }

        /// <summary>
        /// nLength sets both the unmanaged buffer size and the most the native read may return.
        /// data is replaced only when bytes arrive, so on a zero or negative result the caller's
        /// array is left untouched.
        /// </summary>
        public virtual int ReadUARTData(ref byte[] data,int nLength)
        {
            if ((Catcher.bThrowExcption) && (!IsOpen))
            {
                throw new MyException(ErrString.DeviceNotOpen);
            }

            int iRet = 0;
            IntPtr pData = Marshal.AllocHGlobal(nLength);
            if (pData != IntPtr.Zero)
            {
                iRet = m_camera.readUARTData(pData, nLength);
                if (iRet > 0)
                {	
					data = new byte[iRet];
					Marshal.Copy(pData, data, 0, iRet);
				}
                Marshal.FreeHGlobal(pData);
            }
            return iRet;
        }

        public virtual int WriteUARTData(byte[] data)
        {
            if ((Catcher.bThrowExcption) && (!IsOpen))
            {
                throw new MyException(ErrString.DeviceNotOpen);
            }

            int iRet = 0;
            // Unlike WriteUserPrivateData, the buffer here is exactly data.Length bytes.
            IntPtr pData = Marshal.AllocHGlobal(data.Length);
			if (pData != IntPtr.Zero)
			{
				Marshal.Copy(data, 0, pData, data.Length);
				iRet = m_camera.writeUARTData(pData, data.Length);
				Marshal.FreeHGlobal(pData);
			}
			return iRet;
        }

        public virtual int SaveDeviceCfg(string strFullFileName)
        {
            if ((Catcher.bThrowExcption) && (!IsOpen))
            {
                throw new MyException(ErrString.DeviceNotOpen);
            }
			return m_camera.saveDeviceCfg(strFullFileName);
		}

        public virtual int LoadDeviceCfg(string strFullFileName, ref List<string> oErrPropertyList)
        {
            if ((Catcher.bThrowExcption) && (!IsOpen))
            {
                throw new MyException(ErrString.DeviceNotOpen);
            }
			// The native loader fills oErrPropertyList through the ref parameter with the
			// properties it reports as failed.
			return m_camera.loadDeviceCfg(strFullFileName,ref oErrPropertyList);
		}

        /// <summary>
        /// Gives other classes in the library direct access to the native camera.
        /// </summary>
        internal Melnonex.LConv.CLC_Camera Camera
        {
            get
            {
                return this.m_camera;
            }
        }

        /// <summary>
        /// Returns false, or throws in exception mode, for a null camera, an already-open camera or
        /// a failed connect. Exceptions inside the try block go to Catcher.Show, which rethrows
        /// them, so Open never reports success after one.
        /// </summary>
        public virtual bool Open()
        {
            if (m_camera == null)
            {
                if (Catcher.bThrowExcption)
                {
                    throw new MyException("Camera is invalid!");
                }
                return false;
            }

            if (IsOpen)
            {
                if (Catcher.bThrowExcption)
                {
                    throw new MyException("Device is already opended!");
                }
                return false;
            }

            try
            {
                // Connects with Control access rather than exclusive access.
                if (!m_camera.connect(Melnonex.LConv.CameraAccessPermission.Control))
                {
                    if (Catcher.bThrowExcption)
                    {
                        throw new MyException(string.Format("connect device {0} failed!", m_camera.getKey()));
                    }
                    return false;
                }

                // 创建event订阅对象
                m_event = new Melnonex.LConv.CLC_EventSubscribe(m_camera);
                // 订阅ConnectArg
                m_connect_handler = onConnect;
                // The three handlers are kept in fields so onConnect and Close can unsubscribe the
                // same delegate instances that were subscribed here.
                m_event.subscribeConnectArgs(m_connect_handler);

                // 订阅StreamArg
                m_stream_handler = onStreamArgProc;
                m_event.subscribeStreamArg(m_stream_handler);
                

                // 订阅MsgChannelArg
                m_msgchannel_handler = onMsgChannelArgProc;
                m_event.subscribeMsgChannelArg(m_msgchannel_handler);
                // A stream left over from an earlier Open is disposed before a new one is built
                // for this connection.
                if (m_stream != null)
                {
                    m_stream.Dispose();
                    m_stream = null;
                }
                m_stream = new Stream(m_camera);
                m_param_collection = new ParameterCollection(m_camera);
                // The trigger works through the parameter collection, so it has to be created
                // after it.
                m_trigger = new Trigger(m_param_collection);

                if (m_userSet != null)
                {
                    m_userSet.Dispose();
                    m_userSet = null;
                }
                m_userSet = new UserSet(m_camera, m_stream);

                // 触发CameraOpened事件
                if (this.CameraOpened != null)
                {
                    // Raised only after every helper object exists, so handlers can already use
                    // StreamGrabber, TriggerSet and the other accessors.
                    this.CameraOpened(this, EventArgs.Empty);
                }
                if (m_StatusProc[(int)CameraEvent.Open] != null)
                {
                    m_StatusProc[(int)CameraEvent.Open].Notify();
                }
                return true;
            }
            catch (Exception e)
            {
                Catcher.Show(e);
            }

            return false;
        }

        /// <summary>
        /// Only the Lost event is acted on. The subscriptions are removed but m_event is kept; a
        /// later Close unsubscribes again and then disposes it.
        /// </summary>
        void onConnect(Melnonex.LConv.SConnectArg arg)
        {
            if (arg.m_event == Melnonex.LConv.EVType.Lost)		// connection lost
            {
                // 断开连接时，需要事件反订阅
                if (m_event != null)
                {
                    m_event.unsubscribeConnectArgs(m_connect_handler);
                    m_event.unsubscribeStreamArg(m_stream_handler);
                    m_event.unsubscribeMsgChannelArg(m_msgchannel_handler);
                }

                // 触发ConnectionLost事件
                if (this.ConnectionLost != null)
                {
                    this.ConnectionLost(this, EventArgs.Empty);
                }
                if (m_StatusProc[(int)CameraEvent.Lost] != null)
                {
                    m_StatusProc[(int)CameraEvent.Lost].Notify();
                }
            }
        }

        /// <summary>
        /// Copies the native stream argument into StreamEventArgs; nothing is built when there is
        /// no subscriber.
        /// </summary>
        void onStreamArgProc(Melnonex.LConv.SStreamArg arg)
        {
            if (StreamArgEvent != null)
            {
                StreamArgEvent(this, new StreamEventArgs(arg.blockID, 
                                                         arg.channel,
                                                         arg.timestamp,
                                                         arg.eStreamEventStatus));
            }
        }

        /// <summary>
        /// Same pattern as onStreamArgProc, for message-channel events.
        /// </summary>
        private void onMsgChannelArgProc(Melnonex.LConv.SMsgChannelArg arg)
        {
            if (MsgChannelArgEvent != null)
            {
                MsgChannelArgEvent(this, new MsgChannelArgs(
                                                            arg.eventID,
                                                            arg.channelID,
                                                            arg.blockID,
                                                            arg.timeStamp,                                                            
                                                            arg.paramNames));
            }
        }

        /// <summary>
        /// Grabbing is stopped before disconnecting. If the disconnect fails, the subscriptions
        /// stay in place and false is returned or an exception is thrown. The stream and user set
        /// are not disposed here; they stay until the next Open or Dispose.
        /// </summary>
        public virtual bool Close()
        {
            if ((m_stream != null) && m_stream.IsStart)
            {
                m_stream.Stop();
            }
            if (!m_camera.disconnect())
            {
                if (Catcher.bThrowExcption)
                {
                    throw new MyException(string.Format("disconnect device {0} failed!", m_camera.getKey()));
                }
                return false;
            }

            // 断开连接时，需要事件反订阅
            if (m_event != null)
            {
                m_event.unsubscribeConnectArgs(m_connect_handler);
                m_event.unsubscribeStreamArg(m_stream_handler);
                m_event.unsubscribeMsgChannelArg(m_msgchannel_handler);

                // m_event is set to null so the next Open creates a new subscription object.
                m_event.Dispose();
                m_event = null;
            }

            // 触发CameraClosed事件
            if (this.CameraClosed != null)
            {
                this.CameraClosed(this, EventArgs.Empty);
            }
            if (m_StatusProc[(int)CameraEvent.Close] != null)
            {
                m_StatusProc[(int)CameraEvent.Close].Notify();
            }
            return true;
        }

        /// <summary>
        /// Asks the native camera each time instead of caching a flag, so it turns false as soon as
        /// the connection drops, and also once Dispose has cleared m_camera.
        /// </summary>
        public virtual bool IsOpen
        {
            get
            {
                return IsConnected();
            }
        }

        private bool IsConnected()
        {
            bool bRet = false;
            if (m_camera != null)
            {
                bRet = m_camera.isConnected();
            }
            return bRet;
        }

        /// <summary>
        /// Converts a native function pointer into a CameraStatusDelegate. The slot object is
        /// created once; later calls overwrite its Handle and Param, so only the last registered
        /// handler per status is kept. A zero pointer makes GetDelegateForFunctionPointer throw
        /// ArgumentNullException, which goes to Catcher.Show.
        /// </summary>
        public virtual void AddOpenHandler(IntPtr pHandle, IntPtr pParam)
        {
            try
            {
                CameraStatusDelegate oFunc = (CameraStatusDelegate)Marshal.GetDelegateForFunctionPointer(pHandle,
                                                                                typeof(CameraStatusDelegate));
                if (oFunc != null)
                {
                    if (m_StatusProc[(int)CameraEvent.Open] == null)
                    {
                        m_StatusProc[(int)CameraEvent.Open] = new UnmanagedStatusHandle();
                    }
                    m_StatusProc[(int)CameraEvent.Open].Handle = oFunc.Invoke;
                    m_StatusProc[(int)CameraEvent.Open].Param = pParam;
                }
            }
            catch (Exception e)
            {
                Catcher.Show(e);
            }
        }

        /// <summary>
        /// Same as AddOpenHandler, for the Close slot notified by Close.
        /// </summary>
        public virtual void AddCloseHandler(IntPtr pHandle, IntPtr pParam)
        {
            try
            {
                CameraStatusDelegate oFunc = (CameraStatusDelegate)Marshal.GetDelegateForFunctionPointer(pHandle,
                                                                                                typeof(CameraStatusDelegate));
                if (oFunc != null)
                {
                    if (m_StatusProc[(int)CameraEvent.Close] == null)
                    {
                        m_StatusProc[(int)CameraEvent.Close] = new UnmanagedStatusHandle();
                    }
                    m_StatusProc[(int)CameraEvent.Close].Handle = oFunc.Invoke;
                    m_StatusProc[(int)CameraEvent.Close].Param = pParam;
                }
            }
            catch (Exception e)
            {
                Catcher.Show(e);
            }
        }

        /// <summary>
        /// Same as AddOpenHandler, for the Lost slot notified by onConnect.
        /// </summary>
        public virtual void AddLostHandler(IntPtr pHandle, IntPtr pParam)
        {
            try
            {
                CameraStatusDelegate oFunc = (CameraStatusDelegate)Marshal.GetDelegateForFunctionPointer(pHandle,
                                                                                                typeof(CameraStatusDelegate));
                if (oFunc != null)
                {
                    if (m_StatusProc[(int)CameraEvent.Lost] == null)
                    {
                        m_StatusProc[(int)CameraEvent.Lost] = new UnmanagedStatusHandle();
                    }
                    m_StatusProc[(int)CameraEvent.Lost].Handle = oFunc.Invoke;
                    m_StatusProc[(int)CameraEvent.Lost].Param = pParam;
                }
            }
            catch (Exception e)
            {
                Catcher.Show(e);
            }
        }

        public virtual IStream StreamGrabber
        {
            get
            {
                return this.m_stream;
            }
        }

        public virtual ITrigger TriggerSet
        {
            get
            {
                return this.m_trigger;
            }
        }

        public virtual IUserSet UserSet
        {
            get
            {
                return this.m_userSet;
            }
        }

        public virtual IParameterCollection ParameterCollection
        {
            get
            {
                return this.m_param_collection;
            }
        }

        public virtual bool IsGrabbing
        {
            get
            {
                if (m_stream == null)
                {
                    return false;
                }
                else
                {
                    return m_stream.IsStart;
                }
            }
        }

        public virtual bool IsTriggerOn
        {
            get
            {
                if (m_trigger == null)
                {
                    return false;
                }
                else
                {
                    return m_trigger.IsOpen;
                }
            }
        }

        /// <summary>
        /// Unlike most members, this checks the connection in both modes: it returns false when
        /// closed and throws only in exception mode. A call while already grabbing returns false
        /// and does not restart the stream.
        /// </summary>
        public virtual bool GrabUsingGrabLoopThread()
        {
            if (!IsOpen)
            {
                if (Catcher.bThrowExcption)
                {
                    throw new MyException(ErrString.DeviceNotOpen);
                }
                return false;
            }
            if (IsGrabbing)
            {
                return false;
            }
            // Starts the stream in the ProvidedByStreamGrabber grab-loop mode.
            return m_stream.Start(GrabLoop.ProvidedByStreamGrabber);
        }

        /// <summary>
        /// Returns the stream's Stop result; before the first Open there is no stream and the
        /// result is false.
        /// </summary>
        public virtual bool ShutdownGrab()
        {
            if (m_stream == null)
            {
                return false;
            }
            return m_stream.Stop();
        }

        /// <summary>
        /// Returns false before the first Open, because the trigger does not exist yet.
        /// </summary>
        public virtual bool ExecuteSoftwareTrigger()
        {
            if (m_trigger == null)
            {
                return false;
            }
            return m_trigger.ExecuteSoftwareTrigger();
        }

        /// <summary>
        /// The overload is chosen by the out type: IFrameRawData waits through WaitForOneFrame, and
        /// IGrabbedRawData through WaitForOneShot. data is set to null first so the out value is
        /// assigned even on the early return.
        /// </summary>
        public virtual bool WaitForFrameTriggerReady(out IFrameRawData data, int timeoutMs)
        {
            data = null;
            if (m_stream == null)
            {
                return false;
            }
            return m_stream.WaitForOneFrame(out data, timeoutMs);
        }

        public virtual bool WaitForFrameTriggerReady(out IGrabbedRawData data, int timeoutMs)
        {
            data = null;
            if (m_stream == null)
            {
                return false;
            }
            return m_stream.WaitForOneShot(out data, timeoutMs);
        }

        /// <summary>
        /// Close runs first, while the camera still exists. A failed disconnect can throw here in
        /// exception mode and skip the disposals that follow. After m_camera is null, calling
        /// Dispose again skips Close.
        /// </summary>
        public void Dispose()
        {
            if (m_camera != null)
            {
                Close();
            }

            // The stream is disposed before the camera it was built on. The user set is disposed
            // last, after the camera.
            if (m_stream != null)
            {
                m_stream.Dispose();
                m_stream = null;
            }

            if (m_camera != null)
            {
                m_camera.Dispose();
                m_camera = null;
            }

            if (m_userSet != null)
            {
                m_userSet.Dispose();
                m_userSet = null;
            }
        }
    }
}
