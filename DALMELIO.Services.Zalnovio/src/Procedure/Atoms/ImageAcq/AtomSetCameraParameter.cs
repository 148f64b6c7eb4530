/*
 * Applies camera parameters from an atom's setting to a 2D or a 3D camera found through the device
 * service, then publishes each value it applied as a named output. For a 2D camera the values come
 * either from the setting's own references or from the camera settings of a selected MPA,
 * depending on the work mode. For a 3D camera the setting chooses which of program number,
 * exposure or exposure level, sampling cycle, exposure count and the second and third exposures to
 * write. All writes for one run happen while holding a monitor lock on the camera object. The run
 * stops at the first failed write, reports an error code and returns Error.
 */
using System;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using MD=DALMELIO.Models.Base.Specific.Device;
using DeviceService = DALMELIO.Models.Base.Specific.IDeviceService;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// An atom that writes exposure and related parameters to one camera per run. On success it
    /// records each applied value under one of the output names declared below.
    /// </summary>
    public class AtomSetCameraParameter : AtomBase
    {
        public AtomSetCameraParameter()
        {
        }

        /// <summary>
        /// Inclusive bounds for the 3D program number, so 1 and 64 pass and 0 or 65 fail.
        /// </summary>
        private int programNoMin = 1;
        private int programNoMax = 64;

        /// <summary>
        /// 输出定义 曝光
        /// </summary>
        private const string SegOutputExposure = "Exposure";
        /// <summary>
        /// gain
        /// </summary>
        private const string SegOutputGain = "Gain";
        /// <summary>
        /// gamma
        /// </summary>
        private const string SegOutputGamma = "Gamma";
        /// <summary>
        /// 亮度
        /// </summary>
        private const string SegOutputBrightness = "Brightness";
        /// <summary>
        /// 3D相机曝光
        /// </summary>
        private const string SegOutputExposure3D = "Exposure3D";
        /// <summary>
        /// 3D相机曝光档位
        /// </summary>
        private const string SegOutputExposureEnum3D = "ExposureEnum3D";

        /// <summary>
        /// 曝光次数
        /// </summary>
        private const string SegOutputExposureNumber = "ExposureNumber3D";

        /// <summary>
        /// 曝光时间2，第二曝光时间
        /// </summary>
        private const string SegOutputExposure2 = "Exposure2";

        /// <summary>
        /// 曝光时间3，第三曝光时间
        /// </summary>
        private const string SegOutputExposure3 = "Exposure3";

        /// <summary>
        /// 周期时间，相机采样的周期间隔
        /// </summary>
        private const string SegOutputSamplingCycle = "SamplingCycle";

        /// <summary>
        /// 配方号，用于切换不同的配方及其设置的相应参数
        /// </summary>
        private const string SegOutputProgramNo = "ProgramNo";

        /// <summary>
        /// Typed view of the base Setting, used by DoRun to read camera type, work mode, ids and
        /// the per-parameter values and flags.
        /// </summary>
        private AtomSetCameraParameterSetting _setting;

        /// <summary>
        /// Creates the typed setting and assigns the same object to the base Setting property, so
        /// both references point at one instance and changes through either are seen by DoRun.
        /// </summary>
        protected override void CreateSetting()
        {
            _setting = new AtomSetCameraParameterSetting();
            Setting = _setting;
        }

        /// <summary>
        /// Picks the branch by camera type, resolves the camera, then writes parameters in a fixed
        /// order under a lock. A camera type that is neither 2D nor 3D skips both branches and
        /// returns Done with no outputs set.
        /// </summary>
        protected override AtomStatus DoRun()
        {
            // The base result is not used; this method's own status decides the outcome.
            base.DoRun();
            DeviceService deviceManager = ServiceManager.Instance.GetService<DeviceService>();
            if (_setting.CameraType == CameraType.AtomCameraType_2D)
            {
                // Resolves the MPA reference on every 2D run, before the work mode is checked, so
                // SelectedMpa is refreshed even in direct mode where it is not read.
                _setting.SelectedMpa = _setting.GetReferencedData((RefItemBase)_setting.MpaDisplayName) as IMPAAdjustImageData;
                ICamera camera = null;
                if (_setting.CameraWorkMode == CameraWorkMode.AtomCameraMode_DirectlySetup)
                {
                    // In direct mode the camera comes straight from the configured CameraId;
                    // anything that is not an ICamera counts as not found.
                    camera = deviceManager[_setting.CameraId] as ICamera;
                    if (camera == null)
                    {
                        SetErrorInfo("0x00430601", $"{Translate("CameraNotFound")}: {_setting.CameraId}");
                        return AtomStatus.Error;
                    }
                }
                else if (CameraWorkMode.AtomCameraMode_UseMpa == _setting.CameraWorkMode)
                {
                    // MPA mode needs a resolved MPA that has camera settings. Each missing piece
                    // returns its own error before the device lookup is attempted.
                    if (_setting.SelectedMpa == null)
                    {
                        SetErrorInfo("0x00430602", $"{Translate("MpaNotSet") ?? ""}");
                        return AtomStatus.Error;
                    }

                    if (_setting.SelectedMpa.CameraSettings == null)
                    {
                        SetErrorInfo("0x00430603", $"{Translate("CameraNotConfig") ?? ""}");
                        return AtomStatus.Error;
                    }

                    // The id stored in the MPA's camera settings must name a device that is an
                    // ICamera.
                    if (deviceManager[_setting.SelectedMpa.CameraSettings.Id] is ICamera == false)
                    {
                        SetErrorInfo("0x00430601", $"{Translate("CameraNotFound")}:{_setting.SelectedMpa.CameraSettings.Id}");
                        return AtomStatus.Error;
                    }

                    camera = deviceManager[_setting.SelectedMpa.CameraSettings.Id] as ICamera;
                    if (camera == null)
                    {
                        SetErrorInfo("0x00430601", $"{Translate("CameraNotFound")}: {_setting.CameraId}");
                        return AtomStatus.Error;
                    }
                }

                // Parameter writes and feature support checks go through the camera's visitor,
                // cast to the 2D camera visitor interface.
                var visitor = camera.Visitor as MD.Visitors.ICameraVisitor;
                var resultEnum = ParamResultEnum.Ok;

                #region 提升相机Visitor调用的实时性

                // Locking the camera instance holds off any other code that locks the same
                // instance until all parameters for this run are written. Monitor.Enter with
                // lockTaken, paired with the finally block, releases the lock on every exit path,
                // including the early Error returns.
                var tmp = camera;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(tmp, ref lockTaken);
                    if (_setting.CameraWorkMode == CameraWorkMode.AtomCameraMode_DirectlySetup)
                    {
                        // Each parameter is written only if its flag is set and the camera reports
                        // the feature as supported. An unsupported feature is skipped silently and
                        // gets no output.
                        if (_setting.NeedSetExposure && visitor.CameraFeatures.Exposure.IsSupported)
                        {
                            var exposure = 0.0;
                            // Exposure on an IHasBrightnessCamera is passed through unclamped, so
                            // a negative value reaches the camera as is. Other cameras get it
                            // clamped at 0, for example -5 becomes 0 and 12.5 stays 12.5.
                            if (camera is IHasBrightnessCamera)
                            {
                                exposure = Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure));
                            }
                            else
                            {
                                exposure = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure)));
                            }

                            // A failure here returns at once, so parameters written earlier in
                            // this run stay applied to the camera and their outputs stay set,
                            // while later ones are not written.
                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Exposure, exposure);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                SetErrorInfo("0x00430604", $"{Translate("SetExposureFailed")}:{resultEnum}");
                                return AtomStatus.Error;
                            }

                            // The output holds the value actually sent after clamping, not the raw
                            // referenced value.
                            OutputItems.SetValueByName(SegOutputExposure, exposure);
                        }

                        if (_setting.NeedSetGain && visitor.CameraFeatures.Gain.IsSupported)
                        {
                            // Gain is clamped at 0 before writing, so -3 is sent and output as 0.
                            var gain = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Gain)));
                            // A Cognex camera takes gain as its contrast. For that reason, a
                            // failure on an ICognexCamera is reported as a contrast failure, and
                            // on any other camera as a gain failure.
                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Gain, gain);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                if (camera is ICognexCamera)
                                {
                                    SetErrorInfo("0x00430606", $"{Translate("SetContrastFailed")}:{resultEnum}");
                                }
                                else
                                {
                                    SetErrorInfo("0x00430605", $"{Translate("SetGainFailed")}:{resultEnum}");
                                }

                                return AtomStatus.Error;
                            }

                            OutputItems.SetValueByName(SegOutputGain, gain);
                        }

                        // As with gain, a gamma failure on an ICognexCamera is reported with the
                        // brightness failure message and its code, and on any other camera as a
                        // gamma failure.
                        if (_setting.NeedSetGamma && visitor.CameraFeatures.Gamma.IsSupported)
                        {
                            // Gamma is clamped at 0 in the same way as gain.
                            var gamma = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Gamma)));
                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Gamma, gamma);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                if (camera is ICognexCamera)
                                {
                                    SetErrorInfo("0x00430608", $"{Translate("SetBrightnessFailed")}:{resultEnum}");
                                }
                                else
                                {
                                    SetErrorInfo("0x00430607", $"{Translate("SetGammaFailed")}:{resultEnum}");
                                }

                                return AtomStatus.Error;
                            }

                            OutputItems.SetValueByName(SegOutputGamma, gamma);
                        }

                        // Brightness is written only for cameras that implement
                        // IHasBrightnessCamera. The referenced value is converted to an int and
                        // clamped at 0.
                        if (camera is IHasBrightnessCamera &&
                            _setting.NeedSetBrightness &&
                            visitor.CameraFeatures.Brightness.IsSupported)
                        {
                            var brightness = Math.Max(0, Convert.ToInt32(_setting.GetReferencedData(_setting.Brightness)));
                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Brightness, brightness);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                SetErrorInfo("0x00430608", $"{Translate("SetBrightnessFailed")}:{resultEnum}");
                                return AtomStatus.Error;
                            }

                            OutputItems.SetValueByName(SegOutputBrightness, brightness);
                        }
                    }
                    else if (CameraWorkMode.AtomCameraMode_UseMpa == _setting.CameraWorkMode)
                    {
                        // MPA mode ignores the NeedSet flags and applies exposure, gain and gamma
                        // straight from the MPA's camera settings without clamping, each only if
                        // the camera supports it. Brightness is not written in this mode.
                        if (visitor.CameraFeatures.Exposure.IsSupported)
                        {
                            var exposure = 0.0;
                            {
                                exposure = _setting.SelectedMpa.CameraSettings.Exposure;
                            }

                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Exposure, exposure);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                SetErrorInfo("0x00430604", $"{Translate("SetExposureFailed")}:{resultEnum}");
                                return AtomStatus.Error;
                            }

                            OutputItems.SetValueByName(SegOutputExposure, exposure);
                        }

                        // The error codes match direct mode, including the contrast message for an
                        // ICognexCamera.
                        if (visitor.CameraFeatures.Gain.IsSupported)
                        {
                            var gain = _setting.SelectedMpa.CameraSettings.Gain;
                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Gain, gain);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                if (camera is ICognexCamera)
                                {
                                    SetErrorInfo("0x00430606", $"{Translate("SetContrastFailed")}:{resultEnum}");
                                }
                                else
                                {
                                    SetErrorInfo("0x00430605", $"{Translate("SetGainFailed")}:{resultEnum}");
                                }

                                return AtomStatus.Error;
                            }

                            OutputItems.SetValueByName(SegOutputGain, gain);
                        }

                        if (visitor.CameraFeatures.Gamma.IsSupported)
                        {
                            var gamma = _setting.SelectedMpa.CameraSettings.Gamma;
                            resultEnum = visitor.SetParamValue(DeviceParameterEnum.Gamma, gamma);
                            if (resultEnum != ParamResultEnum.Ok)
                            {
                                if (camera is ICognexCamera)
                                {
                                    SetErrorInfo("0x00430608", $"{Translate("SetBrightnessFailed")}:{resultEnum}");
                                }
                                else
                                {
                                    SetErrorInfo("0x00430607", $"{Translate("SetGammaFailed")}:{resultEnum}");
                                }

                                return AtomStatus.Error;
                            }

                            OutputItems.SetValueByName(SegOutputGamma, gamma);
                        }
                    }
                }
                finally
                {
                    // Releases the lock only if Enter actually took it.
                    if (lockTaken) Monitor.Exit(tmp);
                }
                #endregion
            }
            else if (CameraType.AtomCameraType_3D == _setting.CameraType)
            {
                // 3D cameras are always looked up by Camera3DId; there is no MPA mode on this
                // branch.
                ICamera3D camera = null;
                camera = deviceManager[_setting.Camera3DId] as ICamera3D;
                if (camera == null)
                {
                    SetErrorInfo("0x00430601", $"{Translate("CameraNotFound")}: {_setting.Camera3DId}");
                    return AtomStatus.Error;
                }

                // All 3D writes go through the 3D visitor interface.
                var visitor = camera.Visitor as ICamera3DVisitor;
                var resultEnum = ParamResultEnum.Ok;

                #region 提升相机Visitor调用的实时性

                // The same locking scheme as the 2D branch, taken on the 3D camera object.
                var tmp = camera;
                bool lockTaken = false;
                try
                {
                    Monitor.Enter(tmp, ref lockTaken);
                    // The program number is written first, before any exposure or timing value.
                    if (_setting.NeedSetProgramNo)
                    {
                        // The value is clamped at 0, then the cast truncates toward zero. For
                        // example 3.7 becomes 3, and -5 becomes 0, which the range check then
                        // rejects.
                        int programNo = (int) Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.ProgramNo)));
                        // Out-of-range values are rejected before any device call. For example 65
                        // fails because it is above the maximum of 64.
                        if (programNo < programNoMin || programNo > programNoMax)
                        {
                            SetErrorInfo("0x0043060E", $"{Translate("SetProgramNoFailed")}:{resultEnum}, due to programNo {programNo} is out of range({programNoMin}-{programNoMax})");
                            return AtomStatus.Error;
                        }

                        resultEnum = visitor.SetParamValue(DeviceParameterEnum.Camera3DProgramNo, programNo);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x0043060E", $"{Translate("SetProgramNoFailed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputProgramNo, programNo);
                    }

                    // Exposure3D and ExposureEnum3D are mutually exclusive through
                    // _isExposure3DEnabled. When it is true only the numeric exposure can be
                    // written, and when it is false only the exposure level can.
                    if (_setting.NeedSetExposure3D && _setting._isExposure3DEnabled)
                    {
                        var exposure3D = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure3D)));
                        // A camera that implements IMultiExposureCamera receives this value as its
                        // first exposure, alongside Exposure2 and Exposure3 below. Other cameras
                        // receive it as their single exposure.
                        resultEnum = visitor.SetParamValue(camera is IMultiExposureCamera ? DeviceParameterEnum.Camera3DExposure3D1 : DeviceParameterEnum.Camera3DExposure, exposure3D);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x00430604", $"{Translate("SetExposureFailed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputExposure3D, exposure3D);
                    }

                    if (_setting.NeedSetExposureEnum3D && !_setting._isExposure3DEnabled)
                    {
                        // The highest allowed level is the number of names in PhoskeyExposureEnum
                        // minus one. With five names, for instance, levels run from 0 to 4.
                        var maxVal = Enum.GetNames(typeof(PhoskeyExposureEnum)).Length - 1;
                        // The input is clamped into that range, so with five names 7 becomes 4 and
                        // -2 becomes 0.
                        var exposureEnum3D = Math.Min(maxVal, Math.Max(0, Convert.ToInt32(_setting.GetReferencedData(_setting.ExposureEnum3D))));
                        resultEnum = visitor.SetParamValue(DeviceParameterEnum.Camera3DExposureEnum, exposureEnum3D);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x00430609", $"{Translate("SetExposureEnumFailed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputExposureEnum3D, exposureEnum3D);
                    }

                    if (_setting.NeedSetSamplingCycle)
                    {
                        // The sampling cycle is clamped at 0 and sent as a double.
                        var frameRate3D = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.SamplingCycle)));
                        resultEnum = visitor.SetParamValue(DeviceParameterEnum.Camera3DSamplingCycle, frameRate3D);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x0043060A", $"{Translate("SetSamplingCycleFailed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputSamplingCycle, frameRate3D);
                    }

                    if (_setting.NeedSetExposureNumber)
                    {
                        // The exposure count is clamped at 0, truncated to an int, and written as
                        // the 3D capture mode parameter. For example 2.9 is sent and output as 2.
                        var exposureNumber = (int) Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.ExposureNumber)));
                        resultEnum = visitor.SetParamValue(DeviceParameterEnum.Camera3DCaptureMode, exposureNumber);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x0043060B", $"{Translate("SetExposureTimeFailed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputExposureNumber, exposureNumber);
                    }

                    if (_setting.NeedSetExposure2)
                    {
                        // The second and third exposure times are written to their own 3D exposure
                        // parameters, each clamped at 0.
                        var exposure2 = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure2)));
                        resultEnum = visitor.SetParamValue(DeviceParameterEnum.Camera3DExposure3D2, exposure2);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x0043060C", $"{Translate("SetExposure2Failed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputExposure2, exposure2);
                    }

                    if (_setting.NeedSetExposure3)
                    {
                        // Like Exposure2, this has its own flag and error code, and does not
                        // depend on _isExposure3DEnabled.
                        var exposure3 = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Exposure3)));
                        resultEnum = visitor.SetParamValue(DeviceParameterEnum.Camera3DExposure3D3, exposure3);
                        if (resultEnum != ParamResultEnum.Ok)
                        {
                            SetErrorInfo("0x0043060D", $"{Translate("SetExposure3Failed")}:{resultEnum}");
                            return AtomStatus.Error;
                        }

                        OutputItems.SetValueByName(SegOutputExposure3, exposure3);
                    }
                }
                finally
                {
                    // Releases the 3D camera lock on every exit, including the early Error returns
                    // above.
                    if (lockTaken) Monitor.Exit(tmp);
                }
                #endregion
            }

            // Reached only when no write failed, or when the camera type matched neither branch.
            return AtomStatus.Done;
        }

        /// <summary>
        /// Creates a fresh atom, passes it to DoClone, and returns that instance as the copy.
        /// </summary>
        public override IAtom Clone()
        {
            AtomSetCameraParameter eprom = new AtomSetCameraParameter();
            DoClone(eprom);
            return eprom;
        }

        /// <summary>
        /// True when an output item with the given name exists. The names used by DoRun are the Seg
        /// constants above.
        /// </summary>
        public bool IsOutItemExist(string name)
        {
            return OutputItems.ContainsByName(name);
        }
    }
}
