using Cognex.VisionPro.Comm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.CognexExt.Models.Devices.Communication
{
    /// <summary>
    /// NDM事件
    /// 1.ClearError 请求机器视觉软件清除系统所有报警
    /// 2.JobChangeRequested 请求视觉系统切换Job
    /// 3.NewUserData 当客户控制器写入当前用户数据时触发
    /// 4.OfflineRequested 请求视觉系统转为离线状态
    /// 5.ProtocolStatusChanged 视觉系统和客户控制器的协议连接状态发生变化时触发
    /// 6.TriggerAcquisition 请求视觉系统采集图像
    /// 7.TriggerAcquisitionDisabledError 尝试采集时引发的拍照禁止触发器触发事件
    /// 8.TriggerAcquisitionNotReadyError 尝试采集时引发的拍照未就绪触发器触发事件
    /// 9.TriggerAcquisitionStop 由客户控制器提供信号中断采集
    /// 10.TriggerSoftEvent 软事件触发
    /// 11.TriggerSoftEventOff 异步软事件设置为关闭状态时引发
    /// </summary>
    public class CC24Device
    {

        private CogCommCards _cards;
        private CogCommCard _card;

        private CogNdm _ndm;

        private CogEthernetPort _ethernetPort;
        private CogEthernetPortSettings _ethernetPortSettings;

        private CogPrio _prio;

        /// <summary>
        /// 请求机器视觉软件清除系统所有报警事件
        /// </summary>
        public event EventHandler<NdmClearErrorEventArgs> ClearError;

        /// <summary>
        /// 请求视觉系统更换Job。
        /// 幂等：如果收到匹配当前运行的Job的JobID，则忽略该请求。
        /// </summary>
        public event EventHandler<NdmJobChangeRequestedEventArgs> JobChangeRequested;


        /// <summary>
        /// 当客户控制器写入当前用户数据时触发
        /// </summary>
        public event EventHandler<NdmNewUserDataEventArgs> NewUserData;

        /// <summary>
        /// 请求视觉系统转为离线状态。
        /// </summary>
        public event EventHandler<NdmOfflineRequestedEventArgs> OfflineRequested;

        /// <summary>
        /// 视觉系统和客户控制器的协议连接状态发生变化时触发
        /// </summary>
        public event EventHandler<NdmProtocolStatusChangedEventArgs> ProtocolStatusChanged;

        /// <summary>
        /// 请求视觉系统采集图像
        /// </summary>
        public event EventHandler<NdmTriggerAcquisitionEventArgs> TriggerAcquisition;

        /// <summary>
        /// 尝试采集时引发的拍照禁止触发器触发事件
        /// </summary>
        public event EventHandler<NdmTriggerAcquisitionDisabledErrorEventArgs> TriggerAcquisitionDisabledError;

        /// <summary>
        /// 尝试采集时引发的拍照未就绪触发器触发事件
        /// </summary>
        public event EventHandler<NdmTriggerAcquisitionNotReadyErrorEventArgs> TriggerAcquisitionNotReadyError;

        /// <summary>
        /// 由客户控制器提供信号中断采集
        /// </summary>
        public event EventHandler<NdmTriggerAcquisitionStopEventArgs> TriggerAcquisitionStop;

        /// <summary>
        /// System is asking the NDM module the execute a soft event. 
        /// In some situations disabling an Input can also lead to a TriggerSoftEvent event.
        /// </summary>
        public event EventHandler<NdmTriggerSoftEventEventArgs> TriggerSoftEvent;

        /// <summary>
        /// Disabling an asynchronous soft event via controller can cause this event. 
        /// If the user does not respond to this event, then setting the ControllerControlled property 
        /// back to true will not relinquish controller control.
        /// </summary>
        public event EventHandler<NdmTriggerSoftEventOffEventArgs> TriggerSoftEventOff;

        /// <summary>
        /// 触发PRIO内输入IO电平变化
        /// </summary>
        public event EventHandler<PrioStateChangedEventArgs> InputStateChanged;

        /// <summary>
        /// 触发PRIO内输出IO电平变化
        /// </summary>
        public event EventHandler<PrioStateChangedEventArgs> OutputStateChanged;

        public string IPAddress { get; private set; }
        public string Subnet { get; private set; }
        public string HostName { get; private set; }
        public bool DHCPEnable { get; private set; }

        public int InputNumLines { get; private set; }
        public int OutputNumLines { get; private set; }
        public int DSOutputNumLines { get; private set; }

        /// <summary>
        /// 网口通讯初始化
        /// </summary>
        /// <param name="cardNo">通讯卡序号</param>
        public (bool State, string Message) InitCommCardForProfinetOrEntherNet(int cardNo = 0)
        {
            //获取板卡数量
            _cards = new CogCommCards();
            if (_cards.Count == 0)
            {
                return (false, "Don't have a Comm Card 24A or Comm Card 24C.");
            }

            if (cardNo < 0 || cardNo >= _cards.Count)
            {
                // The range in the message is printed as [0..Count], but Count itself is rejected
                // by the check above. With two cards, for example, only 0 and 1 pass.
                return (false, $"CardNo={cardNo} is outofrange.[0..{_cards.Count}]");
            }

            CogCommCard card = _cards[cardNo];

            // Make sure this is a Comm Card with FFP support
            if (card.FfpAccess == null)
            {
                return (false, "Don't have a Comm Card with FFP support.");
            }

            _card = card;

            CogEthernetPort ethernetPort = card.EthernetPortAccess.GetActiveEthernetPort(0);
            if (ethernetPort == null)
            {
                ethernetPort = card.EthernetPortAccess.CreateEthernetPort(0);
            }

            //ethernetPort.ReadSettings()是读取网口默认设置
            //ethernetPort.ReadActiveSettings()是读取机器网络设置（机器使用）
            _ethernetPort = ethernetPort;
            // These are the stored default settings, not the ones the port is using now.
            // UpdateSettings edits this same object, so this method must run before UpdateSettings
            // or that call fails on a null reference.
            _ethernetPortSettings = _ethernetPort.ReadSettings();

            IPAddress = _ethernetPortSettings.IPAddress.ToString();
            Subnet = _ethernetPortSettings.SubnetMask.ToString();
            HostName = _ethernetPortSettings.HostName;
            DHCPEnable = _ethernetPortSettings.DHCPEnable;//接收UpdateNetwork是是否勾选动态IP

            return (true, $"Init CommCard OK");
        }



        /// <summary>
        /// 更新CC24网口设置
        /// </summary>
        /// <param name="ipadress">IP address of this machine vision system application.</param> 
        /// <param name="subnet">Subnet mask.</param>
        /// <param name="hostname">Host name.</param>
        /// <param name="dhcpenable">true to enable DHCP.</param>
        public (bool State, string Message) UpdateSettings(string ipadress, string subnet, string hostname, bool dhcpenable)
        {
            //给网口设置
            IPAddress ipAddress;
            IPAddress subnetMask;

            if (!System.Net.IPAddress.TryParse(ipadress, out ipAddress))
            {
                return (false, "IP address not valid");
            }

            if (!System.Net.IPAddress.TryParse(subnet, out subnetMask))
            {
                return (false, "Subnet mask not valid");
            }


            try
            {
                // The fields are set on the cached settings object before the port is touched. If
                // a later step fails, this object differs from what the card holds until the next
                // read.
                _ethernetPortSettings.IPAddress = ipAddress;
                _ethernetPortSettings.SubnetMask = subnetMask;
                _ethernetPortSettings.HostName = hostname;
                _ethernetPortSettings.DHCPEnable = dhcpenable;

                // The interface is taken down before the write and brought up after it. The new
                // address then takes effect when the port comes back.
                if (_ethernetPort.IsInterfaceUp)
                {
                    var childTask = _ethernetPort.BringInterfaceDownAsync();

                    // The wait is capped at 5 s. On timeout the method returns before writing, so
                    // the port may still be going down and nothing has been changed.
                    if (!childTask.Wait(5000))
                    {
                        return (false, "Bringing the interface down timed out.");
                    }
                }

                _ethernetPort.WriteSettings(_ethernetPortSettings);

                if (!_ethernetPort.IsInterfaceUp)
                {
                    var childTask = _ethernetPort.BringInterfaceUpAsync();

                    // Bringing the port up is allowed 15 s, longer than going down. If this times
                    // out, the settings are already written but the port may not be up.
                    if (!childTask.Wait(15000))
                    {
                        return (false, "Bringing the interface up timed out.");
                    }
                }

                return (true, "Setting OK");
            }
            catch (Exception ex)
            {
                RunningLog.WriteError(Core.Enums.VPModule.Hardware, "CogCC24", ipadress ?? "", "0x0070003D",
                    $".Ex:{ex}");
                return (false, $"Setting Failed. Ex:" + ex.Message);
            }
        }


        /// <summary>
        /// 初始化FFP（使用Profinet或者EtherNetIP）
        /// </summary>
        /// <param name="protocol"></param>
        /// <exception cref="ArgumentException"></exception>
        public void InitFFP(CognexCC24ProtocolEnum protocol)
        {
            if (protocol == CognexCC24ProtocolEnum.Profinet
                || protocol == CognexCC24ProtocolEnum.EthernetIp)
            {
                // An active Ethernet/IP or PROFINET model is reused even when it is the other
                // protocol from the one requested. The protocol argument only picks the type when
                // a new model has to be created.
                CogNdm ndm = _card.FfpAccess.GetActiveNetworkDataModel();

                // If the active NDM is an Ethernet/IP or PROFINET NDM, then the current NDM is used.
                // If there is no PROFINET or Ethernet/IP NDM, then a new one is created.
                if (ndm is CogNdmProfinet || ndm is CogNdmEip)
                {
                    _ndm = ndm;
                }
                else
                {
                    if (protocol == CognexCC24ProtocolEnum.EthernetIp)
                    {
                        ndm = _card.FfpAccess.CreateNetworkDataModel(CogFfpProtocolConstants.EthernetIp);
                    }
                    else
                    {
                        ndm = _card.FfpAccess.CreateNetworkDataModel(CogFfpProtocolConstants.Profinet);
                    }
                }

                // This assignment repeats the one in the reuse branch, so _ndm is set on every
                // supported path before the handlers are attached.
                _ndm = ndm;
            }
            else
            {
                throw new ArgumentException($"Not Support Init CogCc24 FFP Protocol={protocol},only support {nameof(CognexCC24ProtocolEnum.Profinet)} and {nameof(CognexCC24ProtocolEnum.EthernetIp)}");
            }

            // Calling this again attaches a second set of handlers to the model without removing
            // the first. Every event would then be raised twice.
            AddEventHandlers();
        }

        private void AddEventHandlers()
        {
            // Add event handlers
            CogNdm ndm = _ndm;

            // If no model has been set up, this quietly does nothing.
            if (ndm == null)
            {
                return;
            }

            ndm.ClearError += _ndm_ClearError;
            ndm.JobChangeRequested += _ndm_JobChangeRequested;
            ndm.NewUserData += _ndm_NewUserData;
            ndm.OfflineRequested += _ndm_OfflineRequested;
            ndm.ProtocolStatusChanged += _ndm_ProtocolStatusChanged;
            ndm.TriggerAcquisition += _ndm_TriggerAcquisition;
            ndm.TriggerAcquisitionDisabledError += _ndm_TriggerAcquisitionDisabledError;
            ndm.TriggerAcquisitionNotReadyError += _ndm_TriggerAcquisitionNotReadyError;
            ndm.TriggerAcquisitionStop += _ndm_TriggerAcquisitionStop;
            ndm.TriggerSoftEvent += _ndm_TriggerSoftEvent;
            ndm.TriggerSoftEventOff += _ndm_TriggerSoftEventOff;
        }

        private void _ndm_TriggerSoftEventOff(object sender, CogNdmTriggerSoftEventOffEventArgs e)
        {
            // Nothing is sent back to the card here. Whether the controller's control is handed
            // back rests on what subscribers do with this event.
            TriggerSoftEventOff?.Invoke(this, new NdmTriggerSoftEventOffEventArgs(e.SoftEventID, e.MessageID));
        }

        private void _ndm_TriggerSoftEvent(object sender, CogNdmTriggerSoftEventEventArgs e)
        {
            TriggerSoftEvent?.Invoke(this, new NdmTriggerSoftEventEventArgs(e.SoftEventID, e.ResponseCode, e.MessageID));
            // The forwarded args copy the response code before it is overwritten here, so
            // subscribers see the incoming value, and any value they set has no effect. The card
            // is always told the soft event finished without error, whatever the handler did.
            e.ResponseCode = CogNdmSoftEventResponseCodeConstants.NoError;
            // Completion is sent only after every TriggerSoftEvent subscriber has returned. A
            // handler that blocks delays the reply to the controller by the same amount.
            _ndm.NotifyAsyncSoftEventComplete(e.MessageID, e.SoftEventID);
        }

        private void _ndm_TriggerAcquisitionStop(object sender, CogNdmTriggerAcquisitionStopEventArgs e)
        {
            TriggerAcquisitionStop?.Invoke(this, new NdmTriggerAcquisitionStopEventArgs(e.CameraIndex, e.MessageID));
        }

        private void _ndm_TriggerAcquisitionNotReadyError(object sender, CogNdmTriggerAcquisitionNotReadyErrorEventArgs e)
        {
            TriggerAcquisitionNotReadyError?.Invoke(this, new NdmTriggerAcquisitionNotReadyErrorEventArgs(e.CameraIndex, e.MessageID));
        }

        private void _ndm_TriggerAcquisitionDisabledError(object sender, CogNdmTriggerAcquisitionDisabledErrorEventArgs e)
        {
            TriggerAcquisitionDisabledError?.Invoke(this, new NdmTriggerAcquisitionDisabledErrorEventArgs(e.CameraIndex, e.MessageID));
        }

        private void _ndm_TriggerAcquisition(object sender, CogNdmTriggerAcquisitionEventArgs e)
        {
            // The response code is passed on as read-only, and this handler sends nothing back to
            // the card. Subscribers have to report the acquisition through the Notify methods
            // below.
            TriggerAcquisition?.Invoke(this, new NdmTriggerAcquisitionEventArgs(e.CameraIndex, e.ResponseCode, e.MessageID));
        }

        private void _ndm_ProtocolStatusChanged(object sender, CogNdmProtocolStatusChangedEventArgs e)
        {
            ProtocolStatusChanged?.Invoke(this, new NdmProtocolStatusChangedEventArgs(e.RemoteAddress, e.ProtocolStatus, e.MessageID));
        }

        private void _ndm_OfflineRequested(object sender, CogNdmOfflineRequestedEventArgs e)
        {
            OfflineRequested?.Invoke(this, new NdmOfflineRequestedEventArgs(e.ReturnToPreviousState, e.MessageID));
        }

        private void _ndm_NewUserData(object sender, CogNdmNewUserDataEventArgs e)
        {
            NewUserData?.Invoke(this, new NdmNewUserDataEventArgs(e.ChannelIndex, e.MessageID));
        }

        private void _ndm_JobChangeRequested(object sender, CogNdmJobChangeRequestedEventArgs e)
        {
            JobChangeRequested?.Invoke(this, new NdmJobChangeRequestedEventArgs(e.JobSlot, e.JobID, e.MessageID));
        }

        private void _ndm_ClearError(object sender, CogNdmClearErrorEventArgs e)
        {
            ClearError?.Invoke(this, new NdmClearErrorEventArgs(e.MessageID));
        }

        private void RemoveEventHandlers()
        {
            CogNdm ndm = _ndm;

            if (ndm == null)
            {
                return;
            }

            ndm.ClearError -= _ndm_ClearError;
            ndm.JobChangeRequested -= _ndm_JobChangeRequested;
            ndm.NewUserData -= _ndm_NewUserData;
            ndm.OfflineRequested -= _ndm_OfflineRequested;
            ndm.ProtocolStatusChanged -= _ndm_ProtocolStatusChanged;
            ndm.TriggerAcquisition -= _ndm_TriggerAcquisition;
            ndm.TriggerAcquisitionDisabledError -= _ndm_TriggerAcquisitionDisabledError;
            ndm.TriggerAcquisitionNotReadyError -= _ndm_TriggerAcquisitionNotReadyError;
            ndm.TriggerAcquisitionStop -= _ndm_TriggerAcquisitionStop;
            ndm.TriggerSoftEvent -= _ndm_TriggerSoftEvent;
            ndm.TriggerSoftEventOff -= _ndm_TriggerSoftEventOff;
        }

        /// <summary>
        /// This only detaches handlers and stops the model. The card, port and I/O objects are left
        /// as they are, and a second call would call Stop again.
        /// </summary>
        public void Dispose()
        {
            if (_ndm != null)
            {
                RemoveEventHandlers();
                _ndm.Stop();
            }
        }

        /// <summary>
        /// Notify the Primary Controller that all jobs specified by jobID are in the loaded and
        /// inspecting JobState.
        /// </summary>
        /// <param name="jobIDs">ID of the Job or Jobs</param> 
        public virtual void NotifyJobState(params int[] jobIDs)
        {
            // Every notify method below quietly does nothing if InitFFP has not run, so the
            // controller gets no report.
            _ndm?.NotifyJobState(jobIDs);
        }

        /// <summary>
        /// Notify the primary PLC of an error in the host, and transitions the NDM to the
        /// JobState.Error state.
        /// </summary>
        /// <param name="errorCode">Error code. The platform reserves values from 0  to 999.
        /// Values from 1000 to 2147483647 are reserved for custom use.</param> 
        public virtual void NotifyError(int errorCode)
        {
            _ndm?.NotifyError(errorCode);
        }

        /// <summary>
        /// The application calls this function when it has completed its local preparations for
        /// an acquisition specified by acquisitionID to begin, and all inputs for the
        /// acquisition have been enabled. This notification may only be used when using the
        /// camera handshaking protocol. This function follows a call to
        /// TriggerAcquisitionHandler.
        /// </summary>
        /// <param name="cameraIndex">Index of the camera.</param>
        public virtual void NotifyAcquisitionReady(int cameraIndex)
        {
            _ndm?.NotifyAcquisitionReady(cameraIndex);
        }

        /// <summary>
        /// The application calls this function before it has completed its local preparations
        /// for acquisition to begin. Calling this function ensures that low-latency inputs do not
        /// trigger an image acquisition before the machine vision application registers the
        /// inputs into the acquisition using CogImageAcquisitionCollection.Add. This notification
        /// may only be used when using the camera handshaking protocol. This function is called
        /// by the application and must either follow a call to
        /// TriggerAcquisitionHandler or be combined in a call to
        /// TriggerAcquisitionDisabledErrorHandler.
        /// </summary>
        /// <param name="cameraIndex">Index of the camera.</param>
        public virtual void NotifyAcquisitionDisabled(int cameraIndex)
        {
            _ndm?.NotifyAcquisitionDisabled(cameraIndex);
        }

        /// <summary>
        /// Identify the acquisition specified by acquisitionID as started to the PLC.
        /// </summary>
        /// <param name="cameraIndex">Index of the camera.</param>
        /// <param name="acquisitionID">ID of the acquisition.</param> 
        public virtual void NotifyAcquisitionStarted(int cameraIndex, int acquisitionID)
        {
            _ndm?.NotifyAcquisitionStarted(cameraIndex, acquisitionID);
        }

        /// <summary>
        /// Call either this method or NotifyAcquisitionComplete for each acquisition requested
        /// by the PLC. You must call this method for all asynchronous acquisitions, including
        /// acquisitions that may result in an error. This method is not supported when using the
        /// camera handshaking protocol.
        /// </summary>
        /// <param name="cameraIndex">Index of the camera.</param>
        /// <param name="acquisitionID">ID of the acquisition.</param> 
        public virtual void NotifyAcquisitionMovePart(int cameraIndex, int acquisitionID)
        {
            _ndm?.NotifyAcquisitionMovePart(cameraIndex, acquisitionID);
        }

        /// <summary>
        /// The Machine vision system calls this function to notify the PLC of an acquisition
        /// error.
        /// </summary>
        /// <param name="cameraIndex">Index of the camera.</param>
        public virtual void NotifyAcquisitionError(int cameraIndex)
        {
            _ndm?.NotifyAcquisitionError(cameraIndex);
        }

        /// <summary>
        /// Call either this method or method NotifyAcquisitionMovePart for each acquisition
        /// requested by the PLC. You must call this method for all asynchronous acquisitions
        /// except those that result in an error. When not using camera handshaking, this method
        /// is required only when using TriggerAcquisitionHandler to acquire more than one image
        /// and/or waveform in a single acquisition, since in all other cases the blocking nature
        /// of TriggerAcquisitionHandler and CogImageAcquistionFacet means the data is ready by
        /// the time TriggerAcquisitionHandler returns. When camera handshaking is used, the host
        /// must call CogNdm.NotifyAcquisitionMovePart when the trigger is complete. At this point
        /// the host is ready to acquire a new image and another trigger event can occur. However,
        /// when images are acquired using CogAcquisitionFolder or any class derived from
        /// CogAcquisitionCollection, the Acquisition NumImagesToCollect property is explicitly
        /// set or GrabMultipleFacet.SetClockSignalCount is called with the argument > 1,
        /// CogNdm.NotifyAcquisitionMovePart should not be called (only
        /// CogNdm.NotifyAcquisitionComplete) when using the camera handshaking protocol.
        /// </summary>
        /// <param name="cameraIndex">Index of the camera.</param>
        /// <param name="acquisitionID">ID of the acquisition.</param>
        public virtual void NotifyAcquisitionComplete(int cameraIndex, int acquisitionID)
        {
            _ndm?.NotifyAcquisitionComplete(cameraIndex, acquisitionID);
        }

        /// <summary>
        /// This function notifies the PLC that an inspection has been completed and includes
        /// any applicable results data.
        /// </summary>
        /// <param name="inspectionIndex">Index of the result that matches this inspection result with
        /// the inspection that triggered it via the trigger.</param>
        /// <param name="usedAcquisitionIDs">List of any acquisition IDs and camera numbers that were
        /// not used in the inspection.</param> 
        /// <param name="inspectionPassed">true if the inspection passed; otherwise, false.</param> 
        /// <param name="resultCode">Result or error code. Negative values indicate an error.</param> 
        /// <param name="resultData">Any result data. Pass null if resultDataLength is 0.</param>
        /// <param name="resultDataOffset">Offset in the registers on the Sample Inspection
        /// controller where the results should be written.</param> 
        public virtual void NotifyInspectionComplete(int inspectionIndex,
            CogNdmUsedAcquisitionIDCollection usedAcquisitionIDs,
            [MarshalAs(UnmanagedType.U1)] bool inspectionPassed,
            int resultCode,
            byte[] resultData,
            int resultDataOffset)
        {
            var inspReult = new CogNdmInspectionResult
                (inspectionIndex,
                usedAcquisitionIDs,
                inspectionPassed,
                resultCode,
                resultData,
                resultDataOffset);

            // Both multi-argument overloads end up here, so the null check on _ndm applies to them
            // too.
            NotifyInspectionComplete(inspReult);
        }

        /// <summary>
        /// This function notifies the PLC that an inspection has been completed and includes
        /// any applicable results data.
        /// </summary>
        /// <param name="result">Inspection Result.</param>
        public virtual void NotifyInspectionComplete(CogNdmInspectionResult result)
        {
            _ndm?.NotifyInspectionComplete(result);
        }

        /// <summary>
        /// The parameter order differs from the virtual overload: resultCode is last here. The
        /// camera index is also used as the inspection index, so each camera maps to one result
        /// slot.
        /// </summary>
        public void NotifyInspectionComplete(int camIndex, int acqID, bool inspectionPassed, byte[] resultData, int resultDataOffset, int resultCode)
        {
            // Exactly one used acquisition is reported, built from this acquisition ID and camera.
            var id = new CogNdmUsedAcquisitionIDCollection()
            {
                new CogNdmUsedAcquisitionID(acqID,camIndex)
            };

            this.NotifyInspectionComplete(camIndex, id, inspectionPassed, resultCode, resultData, resultDataOffset);
        }

        /// <summary>
        /// This method notifies the PLC of the state of this application using the SystemStatus
        /// DINT.
        /// </summary>
        /// <param name="systemReady">False if one or more sub-applications are not ready;
        /// otherwise true.</param> 
        /// <param name="systemBusy">True if one or more subapplications are busy; otherwise, false.</param> 
        public virtual void NotifySystemStatus([MarshalAs(UnmanagedType.U1)] bool systemReady, [MarshalAs(UnmanagedType.U1)] bool systemBusy)
        {
            _ndm?.NotifySystemStatus(systemReady, systemBusy);
        }

        /// <summary>
        /// The machine vision application uses this function to notify the PLC that the
        /// application is running.
        /// </summary>
        public virtual void NotifyRunning()
        {
            _ndm?.NotifyRunning();
        }

        /// <summary>
        /// The machine vision application uses this function to notify the PLC that the
        /// application is no longer running.
        /// </summary>
        public virtual void NotifyStopped()
        {
            // The stop code is always NoError. Callers cannot report a stop with any other code.
            _ndm?.NotifyStopped(CogNdmStoppedCodeConstants.NoError);
        }

        /// <summary>
        /// Use this function to notify the host when an asynchronous soft event faults.
        /// </summary>
        /// <param name="messageID">ID of the message this notification corresponds to.</param>
        /// <param name="softEventNumber">Soft Event associated with this response.</param>
        public virtual void NotifyAsyncSoftEventComplete(long messageID, int softEventNumber)
        {
            _ndm?.NotifyAsyncSoftEventComplete(messageID, softEventNumber);
        }

        public void Start()
        {
            _ndm?.Start();
        }

        public void Stop()
        {
            _ndm?.Stop();
        }
        public byte[] ReadUserData(int offset, int size)
        {
            // Returns null when the model has not been set up. Callers must handle null as well as
            // an empty array.
            return _ndm?.ReadUserData(offset, size);
        }



        /// <summary>
        /// Keys are line numbers. The same dictionary objects are handed to every state-changed
        /// event, so subscribers see later updates rather than a snapshot.
        /// </summary>
        ConcurrentDictionary<int, bool> _inputStates = new ConcurrentDictionary<int, bool>();
        ConcurrentDictionary<int, bool> _outputStates = new ConcurrentDictionary<int, bool>();

        /// <summary>
        /// 初始化通讯卡离散IO
        /// </summary>
        /// <param name="pulseTime"></param>
        /// <param name="cardNo"></param>
        /// <returns></returns>
        public (bool State, string Message) InitCommCardForDiscreteIO(double pulseTime, int cardNo = 0)
        {
            // This replaces _card and _cards. If one instance runs both init methods with
            // different card numbers, it ends up pointing at the last card chosen.
            _cards = new CogCommCards();
            if (_cards.Count == 0)
            {
                return (false, "Don't have a Comm Card 24A or Comm Card 24C.");
            }

            if (cardNo < 0 || cardNo >= _cards.Count)
            {
                // Same bound as in the network setup: valid indexes run from 0 to Count - 1, even
                // though the message shows Count.
                return (false, $"CardNo={cardNo} is outofrange.[0..{_cards.Count}]");
            }
            CogCommCard card = _cards[cardNo];
            if (card.DiscreteIOAccess == null)
            {
                return (false, "Sample requires a Comm Card with Discrete I/O support.");
            }
            _card = card;
            // Create a CogPrio object for use in generating/responding to discrete I/O events/responses.
            CogPrio prio = _card.DiscreteIOAccess.CreatePrecisionIO();
            _prio = prio;
            // Grab the number of lines in each I/O bank.
            InputNumLines = prio.GetNumLines(CogPrioBankConstants.HardInput);
            OutputNumLines = prio.GetNumLines(CogPrioBankConstants.HardOutput);
            DSOutputNumLines = prio.GetNumLines(CogPrioBankConstants.DSOutput);
            // Events are turned off while the collection is rebuilt and turned back on only after
            // the new collection is in place.
            prio.DisableEvents();

            // Create one input event for each input, and one output event for each output
            CogPrioEventCollection prioEvents = new CogPrioEventCollection();
            // Each input line gets an event that fires on both rising and falling edges, so every
            // change reaches RefreshState.
            for (int i = 0; i < prio.GetNumLines(CogPrioBankConstants.HardInput); i++)
            {
                CogPrioEvent inputEvent = new CogPrioEvent()
                {
                    Name = $"InputChanged_{i}",
                    CausesLine = new CogPrioEventCauseLineCollection()
                {
                    new CogPrioEventCauseLine
                    {
                        LineBank = CogPrioBankConstants.HardInput,
                        LineNumber = i,
                        LineTransition = CogPrioLineTransitionConstants.HighOrLow
                    }
                }
                };

                inputEvent.HostNotification += InputChanged_HostNotification;

                prioEvents.Add(inputEvent);
            }

            for (int i = 0; i < prio.GetNumLines(CogPrioBankConstants.HardOutput); i++)
            {
                // Output events are named PulseOutput_i. PulseOutput looks them up by that exact
                // name, so renaming here breaks pulsing.
                CogPrioEvent outputEvent = new CogPrioEvent()
                {
                    Name = $"PulseOutput_{i}",
                    ResponsesLine = new CogPrioEventResponseLineCollection()
                {
                    new CogPrioEventResponseLine
                    {
                        OutputLineBank = CogPrioBankConstants.HardOutput,
                        OutputLineNumber = i,
                        OutputLineValue = CogPrioOutputLineValueConstants.High,
                        PulseDuration = pulseTime,
                        DelayType = CogPrioDelayTypeConstants.None,
                        DelayValue = 0,
                    }
                }
                };
                prioEvents.Add(outputEvent);
            }

            prio.Events.Clear();

            // Set the PrioEvent collection
            prio.Events = prioEvents;
            prio.EnableEvents();
            // Validity is checked only after the events are enabled, so an invalid setup may
            // already be active when this returns false.
            if (!prio.Valid)
            {
                return (false, String.Join(";", prio.ValidationErrorMsg));
            }

            // On success the message is empty, unlike the network init, which returns text.
            return (true, string.Empty);
        }

        /// <summary>
        /// 读取所有输入状态
        /// </summary>
        /// <returns></returns>
        public void ReadState()
        {
            // Requires the discrete I/O init to have run first, or _prio is null.
            CogPrioState state = _prio.ReadState();
            RefreshState(state);
        }

        /// <summary>
        /// 读取某个输入IO状态
        /// </summary>
        /// <param name="inputLineNum"></param>
        /// <returns></returns>
        public bool ReadState(int inputLineNum)
        {
            CogPrioState state = _prio.ReadState();
            // The line number is not range-checked here. A value outside 0 to InputNumLines - 1
            // goes straight to the card.
            return state[CogPrioBankConstants.HardInput, inputLineNum];
        }

        /// <summary>
        /// 设置输出IO状态
        /// </summary>
        /// <param name="sethigh"></param>
        /// <param name="containDS"></param>
        /// <param name="outputLineNum"></param>
        public void SetOutput(bool sethigh, bool containDS, int outputLineNum)
        {
            CogPrioOutputLineValueConstants value = sethigh ? CogPrioOutputLineValueConstants.High : CogPrioOutputLineValueConstants.Low;
            // containDS picks the DS output bank instead of the hard output bank. The line number
            // must then fit DSOutputNumLines.
            CogPrioBankConstants bankType = containDS ? CogPrioBankConstants.DSOutput : CogPrioBankConstants.HardOutput;
            _prio.SetOutput(bankType, outputLineNum, value);
        }

        /// <summary>
        /// 用输出IO脉冲触发
        /// </summary>
        /// <param name="outputLineNum"></param>
        public void PulseOutput(int outputLineNum)
        {
            // Only hard output lines have pulse events. A DS line number, or one outside the
            // range, finds no event by that name.
            _prio.Events[$"PulseOutput_{outputLineNum}"].Schedule();
        }

        /// <summary>
        /// Prio输入IO电平变化触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputChanged_HostNotification(object sender, CogPrioEventArgs e)
        {
            RefreshState(e.State);
        }

        /// <summary>
        /// 刷新IO状态
        /// </summary>
        /// <param name="state"></param>
        private void RefreshState(CogPrioState state)
        {
            CogPrio prio = _prio;
            // The line counts are read again from the card on each refresh rather than taken from
            // InputNumLines and OutputNumLines.
            for (int i = 0; i < prio.GetNumLines(CogPrioBankConstants.HardInput); i++)
            {
                _inputStates[i] = state[CogPrioBankConstants.HardInput, i];
            }

            for (int i = 0; i < prio.GetNumLines(CogPrioBankConstants.HardOutput); i++)
            {
                _outputStates[i] = state[CogPrioBankConstants.HardOutput, i];
            }

            // Both events are raised on every input change, even though only an input line
            // changed. They are raised on whatever thread the card's notification uses.
            InputStateChanged?.Invoke(this, new PrioStateChangedEventArgs(_inputStates));
            OutputStateChanged?.Invoke(this, new PrioStateChangedEventArgs(_outputStates));
        }
    }

    /// <summary>
    /// These argument types are structs with get-only properties. The values are copied from the
    /// Cognex args, so they cannot carry a response back to the card.
    /// </summary>
    public struct NdmClearErrorEventArgs
    {
        public long MessageID { get; }

        public NdmClearErrorEventArgs(long messageID)
        {
            MessageID = messageID;
        }
    }

    public struct NdmJobChangeRequestedEventArgs
    {
        public int JobSlot { get; }

        public int JobID { get; }

        public long MessageID { get; }

        public NdmJobChangeRequestedEventArgs(int jobslot, int jobID, long messageID)
        {
            JobSlot = jobslot;
            JobID = jobID;
            MessageID = messageID;
        }
    }

    public struct NdmNewUserDataEventArgs
    {
        public int ChannelIndex { get; }

        public long MessageID { get; }

        public NdmNewUserDataEventArgs(int channelIndex, long messageID)
        {
            ChannelIndex = channelIndex;
            MessageID = messageID;
        }
    }

    public struct NdmOfflineRequestedEventArgs
    {
        public CogNdmOfflineRequestedConstants ReturnToPreviousState { get; }

        public long MessageID { get; }

        public NdmOfflineRequestedEventArgs(CogNdmOfflineRequestedConstants returnToPreviousState, long messageID)
        {
            ReturnToPreviousState = returnToPreviousState;
            MessageID = messageID;
        }
    }

    public struct NdmProtocolStatusChangedEventArgs
    {
        public string RemoteAddress { get; }

        public CogFfpProtocolStatusConstants ProtocolStatus { get; }

        public long MessageID { get; }

        public NdmProtocolStatusChangedEventArgs(string remoteAddress, CogFfpProtocolStatusConstants protocolStatus, long messageID)
        {
            RemoteAddress = remoteAddress;
            ProtocolStatus = protocolStatus;
            MessageID = messageID;
        }
    }

    public struct NdmTriggerAcquisitionEventArgs
    {
        public int CameraIndex { get; }

        public CogNdmTriggerAcquisitionResponseCodeConstants ResponseCode { get; }

        public long MessageID { get; }

        public NdmTriggerAcquisitionEventArgs(int cameraIndex, CogNdmTriggerAcquisitionResponseCodeConstants responseCode, long messageID)
        {
            CameraIndex = cameraIndex;
            ResponseCode = responseCode;
            MessageID = messageID;
        }
    }

    public struct NdmTriggerAcquisitionDisabledErrorEventArgs
    {
        public int CameraIndex { get; }

        public long MessageID { get; }

        public NdmTriggerAcquisitionDisabledErrorEventArgs(int cameraIndex, long messageID)
        {
            CameraIndex = cameraIndex;
            MessageID = messageID;
        }
    }

    public struct NdmTriggerAcquisitionNotReadyErrorEventArgs
    {
        public int CameraIndex { get; }

        public long MessageID { get; }

        public NdmTriggerAcquisitionNotReadyErrorEventArgs(int cameraIndex, long messageID)
        {
            CameraIndex = cameraIndex;
            MessageID = messageID;
        }
    }

    public struct NdmTriggerAcquisitionStopEventArgs
    {
        public int CameraIndex { get; }

        public long MessageID { get; }

        public NdmTriggerAcquisitionStopEventArgs(int cameraIndex, long messageID)
        {
            CameraIndex = cameraIndex;
            MessageID = messageID;
        }
    }

    public struct NdmTriggerSoftEventEventArgs
    {
        public int SoftEventID { get; }

        public CogNdmSoftEventResponseCodeConstants ResponseCode { get; }

        public long MessageID { get; }

        public NdmTriggerSoftEventEventArgs(int softEventID, CogNdmSoftEventResponseCodeConstants responseCode, long messageID)
        {
            SoftEventID = softEventID;
            ResponseCode = responseCode;
            MessageID = messageID;
        }
    }

    public struct NdmTriggerSoftEventOffEventArgs
    {
        public int SoftEventID { get; }

        public long MessageID { get; }

        public NdmTriggerSoftEventOffEventArgs(int softEventID, long messageID)
        {
            SoftEventID = softEventID;
            MessageID = messageID;
        }
    }

    public struct PrioStateChangedEventArgs
    {
        /// <summary>
        /// This holds a reference to the shared live dictionary, not a copy of it.
        /// </summary>
        public ConcurrentDictionary<int, bool> IOState { get; private set; }

        public PrioStateChangedEventArgs(ConcurrentDictionary<int, bool> iostate)
        {
            IOState = iostate;
        }
    }
}
