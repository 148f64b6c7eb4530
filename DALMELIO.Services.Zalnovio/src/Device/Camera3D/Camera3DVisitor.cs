/*
 * Wraps a 3D camera device behind the generic device-visitor parameter interface. Parameter get
 * and set calls go through a switch that either reads cached connection settings or forwards to
 * the live IVPCamera3DDevice, and setting Camera3DStart opens or closes that device. Derived
 * classes supply device creation and camera discovery. Discovered cameras are cached by IP in a
 * dictionary, and Open looks the configured IP up there. When the device raises ConnectionLost,
 * the status is marked closed and a named background thread re-initializes the parent Camera3DBase
 * until it reports Opened or the retry budget runs out. Bubble messages and state changes are
 * reported at the start and end of that process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.VisualBasic;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Core.Threads;
using DALMELIO.Core.Times;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Log;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D
{
    /// <summary>
    /// 3D相机服务接口类
    /// </summary>
    public abstract class Camera3DVisitor : DeviceVistorBase, ICamera3DVisitor
    {
        #region Variables
        protected int _port = 0;
        protected int _deviceId = 0;
        protected string _ip = string.Empty;
        /// <summary>
        /// _reConnectInterval is used as the Thread.Sleep delay in milliseconds between attempts.
        /// Both retry values are copied once when a reconnect thread starts, so changes made
        /// mid-retry only apply to the next loss.
        /// </summary>
        protected int _reConnectTimes = 5;
        protected int _reConnectInterval = 5000;
        /// <summary>
        /// 最后一次错误信息。
        /// </summary>
        protected string _lastErrorMessage = string.Empty;
        /// <summary>
        /// Holds the live device, or null when closed. Close nulls it before tearing down, and Open
        /// creates one only when it is null, so its presence is what Camera3DStart results are
        /// judged on.
        /// </summary>
        protected IVPCamera3DDevice _device;

        /// <summary>
        /// Discovered cameras keyed by IP. Parameter reads and refreshes lock the dictionary
        /// itself, and Open's lookup of _ip here decides whether a connection is attempted.
        /// </summary>
        Dictionary<string, IVPCamera3DInfo> _camera3DInfos;
        /// <summary>
        /// 相机是否处于重连状态
        /// </summary>
        private bool _isCameraReConnecting = false;
        /// <summary>
        /// 指示相机是否处于掉线状态。
        /// </summary>
        protected volatile bool _isLostConnect = false;

        /// <summary>
        /// Info of the camera last accepted by Open, used only in log and bubble text. It is null
        /// when an ISettingIPCameraVistor opened without a discovered entry.
        /// </summary>
        private IVPCamera3DInfo _info;

        #endregion

        #region Properties

        /// <summary>
        /// 创建设备。
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        protected abstract IVPCamera3DDevice CreateCamera3DDevice(IVPCamera3DInfo info);

        /// <summary>
        /// 获取可用的相机列表。
        /// </summary>
        /// <returns></returns>
        protected abstract IList<IVPCamera3DInfo> GetCamera3DInfos();
        /// <summary>
        /// Every device-backed parameter checks this first and returns VISITOR_CONNECTED_ERROR when
        /// it is false.
        /// </summary>
        protected bool IsConnected => _device != null && _device.IsConnected;

        protected string Name => this.Camera3DBase.DisplayName;

        protected Camera3DSettingBase Camera3DSetting => this.Camera3DBase.Setting as Camera3DSettingBase;

        /// <summary>
        /// 获取相机设备父对象。
        /// </summary>
        public Camera3DBase Camera3DBase { get; }

        #endregion

        #region Constructor

        protected Camera3DVisitor(Camera3DBase camera3DBase)
        {
            this.Camera3DBase = camera3DBase;

            _camera3DInfos = new Dictionary<string, IVPCamera3DInfo>(4);           

            // This runs the virtual HasDriver and the abstract GetCamera3DInfos from the base
            // constructor. Their overrides therefore execute before the derived constructor body
            // and must not depend on fields it sets.
            UpdateCameraInfos();

            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE_3DCAMERA, nameof(Camera3DVisitor), "Camera3DVisitor create done.");
            }
        }
        #endregion

        #region Override Methods

        /// <summary>
        /// No parameter range is published: every name reports FAIL_UNKNOW with a null range.
        /// </summary>
        protected override ParamResultEnum OnGetParamRange(DeviceParameterEnum paramName, out ParameterRange parameterRange)
        {
            parameterRange = null;
            return ParamResultEnum.FAIL_UNKNOW;
        }

        /// <summary>
        /// 获取参数值
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="param">参数</param>
        /// <param name="paramValue">返回的参数值</param>
        /// <returns></returns>
        protected override ParamResultEnum OnGetParamValue(DeviceParameterEnum paramName, object param, out object paramValue)
        {
            ParamResultEnum ret = ParamResultEnum.SUCCESS;
            paramValue = null;
            // Cached settings are answered whether or not the device is open. Device-backed values
            // need IsConnected. Names not listed, including Camera3DDeviceId, give
            // PARAM_NOT_SUPPORT.
            switch (paramName)
            {
                case DeviceParameterEnum.ReConnecTimes:
                    paramValue = _reConnectTimes;
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    paramValue = _reConnectInterval;
                    break;
                case DeviceParameterEnum.Camera3DIP:
                    paramValue = _ip;
                    break;
                case DeviceParameterEnum.Camera3DPort:
                    paramValue = _port;
                    break;
                case DeviceParameterEnum.Camera3DStart:
                    paramValue = _device != null && _device.IsConnected;
                    break;
                case DeviceParameterEnum.Camera3D_Cameras:
                    {
                        lock (_camera3DInfos)
                        {
                            // The keys are copied under the lock, so the caller gets an IP
                            // snapshot that a concurrent refresh cannot change.
                            paramValue = _camera3DInfos.Keys.ToArray();
                        }
                        break;
                    }
                case DeviceParameterEnum.Camera3DBatchPoint:
                    if (IsConnected)
                    {
                        paramValue = _device.BatchPoint;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DSamplingCycle:
                    if (IsConnected)
                    {
                        paramValue = _device.SamplingCycle;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure:
                    if (IsConnected)
                    {
                        paramValue = _device.Exposure;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DTriggerMode:
                    if (IsConnected)
                    {
                        paramValue = _device.TriggerMode;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                default:
                    ret = ParamResultEnum.PARAM_NOT_SUPPORT;
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE_3DCAMERA, nameof(Camera3DBase), $"Get parameter {paramName.ToString()}, r={ret.ToString()}");
            }
            return ret;
        }

        /// <summary>
        /// 设置参数值
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="param">参数</param>
        /// <param name="paramValue">参数值</param>
        /// <returns></returns>
        protected override ParamResultEnum OnSetParamValue(DeviceParameterEnum paramName, Object param, object paramValue)
        {
            ParamResultEnum ret = ParamResultEnum.SUCCESS;
            // Plain settings use direct casts, so the value must be a boxed value of exactly that
            // type or an InvalidCastException is thrown. Device-backed values go through Convert
            // and accept any convertible value. Names not listed are ignored and the result stays
            // SUCCESS.
            switch (paramName)
            {
                case DeviceParameterEnum.ReConnecTimes:
                    _reConnectTimes = (int)paramValue;
                    break;
                case DeviceParameterEnum.ReConnectInterval:
                    _reConnectInterval = (int)paramValue;
                    break;
                case DeviceParameterEnum.Camera3DIP:
                    _ip = (string)paramValue;
                    break;
                case DeviceParameterEnum.Camera3DPort:
                    _port = (int)paramValue;
                    break;
                case DeviceParameterEnum.Camera3DDeviceId:
                    _deviceId = (int)paramValue;
                    break;
                case DeviceParameterEnum.Camera3DStart:
                    // Success is judged from the device state after the call rather than from Open
                    // or Close, since both swallow their own failures. For example, an empty _ip
                    // makes Open return early with no device, giving FAIL_UNKNOW.
                    if ((bool)paramValue)
                    {
                        Open();
                        ret = (_device != null && _device.IsConnected) ? ParamResultEnum.SUCCESS : ParamResultEnum.FAIL_UNKNOW;
                    }
                    else
                    {
                        Close();
                        ret = (_device == null) ? ParamResultEnum.SUCCESS : ParamResultEnum.FAIL_UNKNOW;
                    }
                    break;
                case DeviceParameterEnum.Camera3DTriggerMode:
                    if (IsConnected)
                    {
                        _device.TriggerMode = Convert.ToInt32(paramValue);
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DExposure:
                    if (IsConnected)
                    {
                        _device.Exposure = Convert.ToDouble(paramValue);
                        // The value is read back from the device, so the saved setting holds what
                        // the device reports rather than the raw request.
                        Camera3DSetting.Exposure = _device.Exposure;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DSamplingCycle:
                    if (IsConnected)
                    {
                        _device.SamplingCycle = Convert.ToDouble(paramValue);
                        Camera3DSetting.SamplingCycle = _device.SamplingCycle;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                case DeviceParameterEnum.Camera3DBatchPoint:
                    if (IsConnected)
                    {
                        _device.BatchPoint = Convert.ToInt32(paramValue);
                        Camera3DSetting.BatchPoint = _device.BatchPoint;
                    }
                    else
                    {
                        ret = ParamResultEnum.VISITOR_CONNECTED_ERROR;
                    }
                    break;
                default:
                    break;
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE_3DCAMERA, nameof(Camera3DBase), $"Set parameter {paramName.ToString()}, r={ret.ToString()}");
            }
            return ret;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// 关闭设备。
        /// </summary>
        private void Close()
        {
            // Taking a local copy and clearing the field first means a second sequential Close
            // sees null and returns at once.
            var device = _device;
            if (device == null)
            {
                return;
            }
            _device = null;

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, $"Camera3D Info={_info} Starting Close");
            }

            try
            {
                // Handlers are detached before disconnecting, so any ConnectionLost raised during
                // the disconnect no longer reaches the reconnect logic.
                device.ConnectionLost -= OnCamera3DConnectionLost;
                device.LaserStatusChanged -= OnCamera3DLaserStatusChanged;
                device.DataArrived -= OnCamera3DDataArrived;

                device?.DisConnect();
                device?.Destroy();
            }
            catch (Exception e)
            {
                RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name, "0x00700015",
                    $" Info='{_info}',Ex:{e}");
            }

            // OnDisConnected still runs when disconnect or destroy threw, because the exception is
            // only logged.
            OnDisConnected();

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, $"Camera3D Info={_info} Enc Close");
            }
        }

        /// <summary>
        /// 打开设备。
        /// </summary>
        private void Open()
        {
            try
            {
                // With no IP there is nothing to open; Camera3DStart then reports FAIL_UNKNOW
                // because no device exists.
                if (string.IsNullOrEmpty(_ip))
                {
                    return;
                }

                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, "Starting Open Camera IP=" + _ip);
                }

                IVPCamera3DInfo camera3DInfo = null;
                // When discovery found cameras, the configured IP must be among them. When the
                // list is empty the lookup is skipped and camera3DInfo stays null, so the visitor
                // reaches the next check with no info.
                if (_camera3DInfos.Count > 0 && !_camera3DInfos.TryGetValue(_ip, out camera3DInfo))
                {
                    RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name,
                        "0x00700016", $" IP='{_ip}'");
                    return;
                }
                // A null info is accepted only for ISettingIPCameraVistor implementations, which
                // are then handed null in CreateCamera3DDevice.
                if (camera3DInfo == null && !(this is ISettingIPCameraVistor))
                {
                    RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name,
                        "0x00700016", $" IP='{_ip}', info={camera3DInfo}");
                    return;
                }
                _info = camera3DInfo;

                // An existing device is reused, so a repeated Open only reconnects it if needed
                // and rebinds the handlers.
                if (_device == null)
                {
                    _device = CreateCamera3DDevice(camera3DInfo);
                }

                if (_device != null)
                {
                    if (!_device.IsConnected)
                    {
                        _device.Connect();
                    }

                    // Removing before adding leaves one subscription per event even when Open is
                    // called repeatedly on the same device.
                    _device.ConnectionLost -= OnCamera3DConnectionLost;
                    _device.LaserStatusChanged -= OnCamera3DLaserStatusChanged;

                    _device.ConnectionLost += OnCamera3DConnectionLost;
                    _device.LaserStatusChanged += OnCamera3DLaserStatusChanged;
                }
                else
                {
                    RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name,
                        "0x00700004", $" IP='{_ip}'");
                }
            }
            catch (Exception e)
            {
                // Any failure tears down the partly opened device, so _device is null afterwards
                // and Camera3DStart reports FAIL_UNKNOW.
                Close();
                RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, $"Camera3D Info='{_info}' Open Error.Ex:{e}");
            }

            // The connected hook runs whenever the device ends up connected, including when it was
            // already connected before this call.
            if ((_device != null) && _device.IsConnected)
            {
                OnDeviceConnected();
            }

            if (InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, $"Camera3D Info={_info} Connected={IsConnected}");
            }
        }


        private void OnCamera3DDataArrived(object sender, ICamera3DDataArrivedEventArgs e)
        {
            // The device's event args are passed on unchanged inside a Camera3D data-received
            // event tagged "Finish".
            this.Camera3DBase.RaiseDataReceivedEvent(new DataReceivedEventArgs("Finish", e, DataDirectionEnum.Send, ReceiveDataTypeEnum.Camera3D));
        }

        private void OnCamera3DLaserStatusChanged(object sender, Camera3DLaserStatusChangedEventArgs e)
        {
            // Only Ready and Finish are forwarded; other laser statuses are dropped.
            switch (e.Status)
            {
                case Camera3DLaserStatusEnum.Ready:
                    this.Camera3DBase.RaiseDataReceivedEvent(new DataReceivedEventArgs("Ready", "Ready", DataDirectionEnum.Send, ReceiveDataTypeEnum.Camera3D));
                    break;
                case Camera3DLaserStatusEnum.Finish:
                    this.Camera3DBase.RaiseDataReceivedEvent(new DataReceivedEventArgs("Finish", "Finish", DataDirectionEnum.Send, ReceiveDataTypeEnum.Camera3D));
                    break;
            }
        }

        private void OnCamera3DConnectionLost(object sender, EventArgs e)
        {
            OnCamera3DConnectionLost();
        }


        /// <summary>
        /// Hooks for derived classes. OnDeviceConnected runs after an Open that leaves the device
        /// connected. OnDisConnected runs at the end of every Close that found a device.
        /// </summary>
        protected virtual void OnDeviceConnected()
        {

        }
        protected virtual void OnDisConnected()
        {

        }

        public virtual IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000)
        {
            var sw = CpuClock.Current;
            // With no device the call yields null, which is logged as an error and returned to the
            // caller.
            var result = this._device?.ReadZMap(height, timeout);
            // The requested height is stored as BatchPoint even when the read failed.
            Camera3DSetting.BatchPoint = height;
            if (result == null || !result.IsSuccess)
            {
                RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name,
                    "0x00700017", $" IP='{_ip}', height= {height}");
            }
            if (InstanceLogBase.IsDebugEnable)
            {
                RunningLog.WriteDebug(VPModule.DEVICE_3DCAMERA, Name,
                    $"Camera3D Info='{_info?.IP}' ReadZMap TimeUsed={(CpuClock.Current - sw) * 1000}ms. Result={result?.Result} Msg={result?.Message}");
            }
            return result;
        }

        /// <summary>
        /// Defaults to no driver. That makes UpdateCameraInfos a no-op and leaves the camera list
        /// empty, so Open accepts a camera only if the visitor is an ISettingIPCameraVistor.
        /// </summary>
        protected virtual bool HasDriver()
        {
            return false;
        }

        protected void UpdateCameraInfos()
        {
            if (!HasDriver())
            {
                return;
            }

            lock (_camera3DInfos)
            {
                // The cache is cleared before querying, so if GetCamera3DInfos throws the list
                // stays empty. When IPs are duplicated, the last entry wins.
                _camera3DInfos.Clear();
                var ret = GetCamera3DInfos();
                foreach (var v in ret)
                {
                    _camera3DInfos[v.IP] = v;
                }
                var infos = string.Join("***", ret.Select(x => x.ToString()).ToArray());
                if (InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, this.Camera3DBase.GetType().Name,
                        $"GetCameras Num={ret.Count},Details='{infos}'");
                }
            }
        }

        public void UpdateCameras()
        {
            // The nested lock in UpdateCameraInfos is re-entered on the same thread, so this does
            // not deadlock; it only extends the lock over the HasDriver check.
            lock (_camera3DInfos)
            {
                UpdateCameraInfos();
            }
        }

        /// <summary>
        /// Messages are posted through the messenger service under the translated "3D" title.
        /// </summary>
        protected void PopBubbleMsg(string errorMsg, MessageType msgType)
        {
            ServiceManager.Instance.GetService<IMessengerService>().AddMessage(TranslateHelper.Translate("3D"), errorMsg, msgType);
        }


        /// <summary>
        /// 相机掉线处理。
        /// </summary>
        protected void OnCamera3DConnectionLost()
        {
            // The loss is marked and Error is reported before deciding on a reconnect, so every
            // loss is surfaced even while a reconnect loop is already running.
            _isLostConnect = true;
            this.Camera3DBase.UpdateStatus(DeviceStatus.Closed);
            var lastMsg = "0x00700030" + TranslateHelper.Translate("Camera.LostConnect");
            _lastErrorMessage = lastMsg;
            OnStateChanged(lastMsg, DeviceStateEnum.Error);
            RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, $"Camera3D Info='{_info}' ConnectionLost");
            // Only one reconnect thread runs at a time; the flag is cleared when its loop ends or
            // by ResetLostConnet. When _reConnectTimes is zero or less, no thread starts and the
            // camera stays in Error.
            if (this._isCameraReConnecting)
            {
                return;
            }
            if (_reConnectTimes > 0)
            {
                _isCameraReConnecting = true;
                PopBubbleMsg(TranslateHelper.Translate("3D")
                     + " " + this._info?.IP + "  " + TranslateHelper.Translate("Device.LostConnect") + "  " + TranslateHelper.Translate("Device.StartReConnect") + " ", MessageType.WARNING);
                var thread = ThreadManager.Create($"ReConnect Camera3D:{Name}", StartReConnectCamera, null);
                RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, $"Camera3D ReConnect ThreadId={thread.ManagedThreadId} Created");
            }
        }

        /// <summary>
        /// 相机重新连接Action.
        /// </summary>
        private uint StartReConnectCamera(object o)
        {
            // Example with the defaults 5 and 5000: up to five attempts, with a 5 s sleep after
            // each of the first four failures, so about 20 s of waiting before giving up.
            int maxReConnetCameraTimes = _reConnectTimes;
            int intervel = _reConnectInterval;
            int curReConnetCameraTimes = 0;

            var taskFormat = TranslateHelper.Translate("Device.ReConnecting");
            // If the parent is already Opened when the thread starts, no attempt is made and the
            // success branch runs.
            while (this.Camera3DBase.Status != DeviceStatus.Opened)
            {
                // ResetLostConnet clears this flag, which ends the loop at its next pass.
                if (!this._isCameraReConnecting)
                {
                    break;
                }
                // Cameras are rediscovered on each pass, and an attempt is made only when the
                // configured IP is visible again. Otherwise the pass counts as a failure without
                // touching the device.
                var info = GetCamera3DInfos().FirstOrDefault(x => x.IP == this._ip);

                bool ok = false;
                if (info != null)
                {
                    // Dropping the stale device first means any later Open creates a fresh device
                    // instead of reusing the dead one.
                    Close();
                    this.Camera3DBase.Initialize();
                    ok = (this.Camera3DBase.Status == DeviceStatus.Opened);
                }
                if (ok)
                {
                    break;
                }
                curReConnetCameraTimes++;
                // The attempt count fills the translated text, for example 3 on the third failed
                // pass.
                var errMsg = string.Format(taskFormat, curReConnetCameraTimes);

                RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name, "0x00700014", $" IP='{_ip}', msg={errMsg}");
                OnStateChanged(errMsg, DeviceStateEnum.Connecting);
                // Stopping once the budget is used means no sleep follows the final failure.
                if (curReConnetCameraTimes >= maxReConnetCameraTimes)
                {
                    break;
                }
                Thread.Sleep(intervel);
            }

            //测试重连多次失败后，退出循环并弹出Message。
            this._isCameraReConnecting = false;
            // The outcome is judged from the parent's status, not from why the loop ended. A stop
            // through ResetLostConnet while still closed therefore also reports reconnect failure.
            if (this.Camera3DBase.Status != DeviceStatus.Opened)
            {
                string lastErrorMsg = TranslateHelper.Translate("Device.ReconnetcFailed");
                lastErrorMsg = "0x00700014" + string.Format(lastErrorMsg, curReConnetCameraTimes);
                RunningLog.WriteError(VPModule.DEVICE_3DCAMERA, nameof(Camera3D), Name, "0x00700014", $" IP='{_ip}', msg={lastErrorMsg}");

                PopBubbleMsg(TranslateHelper.Translate("3D")
                     + " " + this._info?.IP + " " + lastErrorMsg + ".", MessageType.ERROR);
                _lastErrorMessage = lastErrorMsg;

                OnStateChanged(lastErrorMsg, DeviceStateEnum.Error);
            }
            else
            {
                string lastErrorMsg = TranslateHelper.Translate("Device.ReconnetcSuccess");

                RunningLog.WriteInfo(VPModule.DEVICE_3DCAMERA, Name, "Camera3D Reconnet Success." + lastErrorMsg);

                PopBubbleMsg(TranslateHelper.Translate("3D")
                     + " " + this._info?.IP + " " + lastErrorMsg + ".", MessageType.INFO);
                _lastErrorMessage = string.Empty;

                OnStateChanged(lastErrorMsg, DeviceStateEnum.Normal);
                // Apart from ResetLostConnet, this is the only place the lost-connection flag is
                // cleared.
                _isLostConnect = false;
            }

            return 0;
        }

        protected void ResetLostConnet()
        {
            // Clearing the reconnecting flag also makes a running reconnect loop exit at its next
            // check, and lets the next connection loss start a new thread.
            this._isCameraReConnecting = false;//由主动初始化则该值为false。
            this._isLostConnect = false;
        }
        #endregion
    }
}
