/*
 * Captures one image per run using the selected Mpa setting. Every light controller with at least
 * one enabled channel is set to the brightnesses parsed from its command line; the run then waits
 * the configured light delay, applies exposure, gain and gamma to the configured camera, and grabs
 * a frame by hard or soft trigger. While parsing, each controller's lit channels are recorded in a
 * reset map keyed by controller Id, and CloseLight later writes zero to exactly those channels,
 * either inline or on a background task. A shared lock keeps channel writes from the run and from
 * that task apart. Validate checks the same configuration beforehand and reports every problem it
 * finds, not just the first.
 */
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Log;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// 软件触发
    /// </summary>
    public class AtomSnapMpa : AtomSnapUniversal
    {
        /// <summary>
        /// Typed view of the setting; CreateSetting assigns it and the base Setting to the same
        /// object, so edits through either are seen by both.
        /// </summary>
        private AtomSnapMpaSetting _setting;

        /// <summary>
        /// Serialises channel writes between OnDoRun and CloseLight, which runs on a thread-pool
        /// thread when IsAsyncCloseLight is set.
        /// </summary>
        private readonly object _lightLock = new object();
        /// <summary>
        /// Read once per process by the static constructor, defaulting to false when the
        /// FactoryDebug/IsDebugMode entry is absent; it gates this class's debug info logging.
        /// </summary>
        public static readonly bool LightSetupLoggerOutput;

        /// <summary>
        /// Parallel lists: the value at index i is the brightness for the channel at index i. Each
        /// UpdateChannelsByCommand call clears and refills them, so they only hold the controller
        /// parsed last.
        /// </summary>
        private List<LampChannelInfo> _lampChannelInfoList = new List<LampChannelInfo>();
        private List<byte> _lampChannelValueList = new List<byte>();
        /// <summary>
        /// Maps a controller Id to a copy of the channels its command lit in the current run;
        /// CloseLight zeroes exactly these channels.
        /// </summary>
        private Dictionary<string, List<LampChannelInfo>> _lampChannelResetDict = new Dictionary<string, List<LampChannelInfo>>();
        /// <summary>
        /// Pending background close from the previous run, or null when the close ran inline or has
        /// already been awaited.
        /// </summary>
        private Task _closeLightTask;

        static AtomSnapMpa()
        {
            LightSetupLoggerOutput = ResourceManager.GetValue<bool>("FactoryDebug", "IsDebugMode", false);
        }

        /// <summary>
        /// 创建参数
        /// </summary>
        protected override void CreateSetting()
        {
            // Both references must point to the same instance so the base class and this atom read
            // one configuration.
            this._setting = new AtomSnapMpaSetting();
            this.Setting = this._setting;
        }

        /// <summary>
        /// 设和原子的默认输出项
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            base.SetDefaultOutputItems();
        }

        /// <summary>
        /// 内部执行图像采集操作
        /// </summary>
        /// <returns></returns>
        protected override AtomStatus OnDoRun()
        {
            IBitmap srcImage = null;
            var outputFilePath = string.Empty;
            string info = string.Empty;
            string info3 = string.Empty;
            int counterCurrent = 0;
            double snapTime = 0;
            var isSuccess = true;
            // The reset map is rebuilt on every run. Each light controller Id may be added only
            // once per run, because Dictionary.Add throws if the same Id appears in two enabled
            // light settings. A pending asynchronous close from the previous run is awaited first;
            // it is taken off first, so a close that failed is reported once and not on every run.
            var closeLightTask = _closeLightTask;
            _closeLightTask = null;
            closeLightTask?.Wait();
            // The clear happens only after the wait because a running close task still looks up
            // entries in this map.
            _lampChannelResetDict.Clear();
            var result = "Success";
            //光源的操作
            var devService = ServiceManager.Instance.GetService<IDeviceService>();
            for (int i = 0; i < _setting.SelectedMpa.LightSettings.Count; i++)
            {
                // A light setting whose channels are all disabled is skipped here and in
                // CloseLight, so it is neither lit nor reset.
                if (CheckLightIsEnabled(_setting.SelectedMpa.LightSettings[i].ChannelInfos))
                {
                    var lightController = devService[_setting.SelectedMpa.LightSettings[i].Id] as ILightController;
                    if (lightController == null)
                    {
                        // A missing controller fails the whole run with the same code that
                        // Validate reports for it.
                        result = Translate("LightNotFound") + ": " + _setting.SelectedMpa.LightSettings[i].Id;
                        SetErrorInfo("0x00430223", result);
                        return AtomStatus.Failed;
                    }

                    // Parsing and sending happen under the lock, so a background close cannot
                    // change the shared lists or the device in between.
                    lock (this._lightLock)
                    {
                        if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
                        {
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定有效通道配置调试信息 ： ");
                        }

                        // Only an opened controller is driven; any other status fails the run with
                        // 0x00430224.
                        if (lightController.Status == DeviceStatus.Opened)
                        {
                            var cmdline = _setting.SelectedMpa.LightSettings[i].CommandLine;
                            if (cmdline == null)
                            {
                                // The "?? ''" keeps the error text non-null when no translation
                                // exists.
                                result = Translate("LightChannelCommandInputError") ?? "";
                                SetErrorInfo("0x00430225", result);
                                isSuccess = false;
                            }
                            else
                            {
                                var sb = new StringBuilder();
                                // UpdateChannelsByCommand expects "Id-channels", so the controller
                                // Id is prefixed: Id "L1" with command "1:32;2:0" becomes
                                // "L1-1:32;2:0".
                                sb.Append(_setting.SelectedMpa.LightSettings[i].Id).Append("-").Append(cmdline);
                                cmdline = sb.ToString();

                                var softInit = Stopwatch.StartNew();
                                // On success this fills _lampChannelInfoList and
                                // _lampChannelValueList and adds this controller to the reset map;
                                // the timing is logged only in debug mode.
                                var ret = UpdateChannelsByCommand(cmdline, lightController);
                                softInit.Stop();
                                if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
                                {
                                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : 解析命令字耗时  : {softInit.ElapsedMilliseconds}");
                                }
                                if (!ret)
                                {
                                    result = Translate("LightChannelCommandPraseError") ?? "";
                                    SetErrorInfo("0x00430226", result);
                                    isSuccess = false;
                                }
                                else
                                {
                                    // Sends the lists the parse just filled; a failed send has
                                    // already recorded its own error 0x0043022D.
                                    isSuccess = this.SetLightChannel(_lampChannelInfoList, _lampChannelValueList, lightController);
                                }
                            }

                            // Returning here stops the loop; controllers handled earlier in this
                            // run keep the values already sent to them.
                            if (!isSuccess)
                            {
                                return AtomStatus.Failed;
                            }
                        }
                        else
                        {
                            result = Translate("LightNotOpen") + ": " + _setting.SelectedMpa.LightSettings[i].Id;
                            SetErrorInfo("0x00430224", result);
                            return AtomStatus.Failed;
                        }
                    }

                    // The pause follows each enabled controller, so three enabled controllers add
                    // about 15 ms before the light delay.
                    Thread.Sleep(5);
                }
            }

            //光源开启后的延迟
            Thread.Sleep(_setting.LightDelay.CustomValue);

            ICamera camera = null;
            // These checks run after the lights are on, so a failure here leaves them lit.
            if (_setting.SelectedMpa == null)
            {
                SetErrorInfo("0x00430602", Translate("MpaNotSet") ?? "");
                return AtomStatus.Failed;
            }

            if (_setting.SelectedMpa.CameraSettings == null)
            {
                SetErrorInfo("0x00430603", Translate("CameraNotConfig") ?? "");
                return AtomStatus.Failed;
            }


            // The type test separates a missing camera from a device of another kind; both fail
            // with 0x00430601.
            if (!(devService[_setting.SelectedMpa.CameraSettings.Id] is ICamera))
            {
                SetErrorInfo("0x00430601", Translate("CameraNotFound") + ":" + _setting.SelectedMpa.CameraSettings.Id);
                return AtomStatus.Failed;
            }

            camera = devService[_setting.SelectedMpa.CameraSettings.Id] as ICamera;
            if (camera == null)
            {
                SetErrorInfo("0x00430601", Translate("CameraNotFound") + ": " + _setting.CameraId);
                return AtomStatus.Failed;
            }

            var cameraVisitor = camera.Visitor;

            //设置曝光

            var expose = 0.0;
            // Exposure comes from the Mpa camera settings, not from the atom's own camera fields.
            expose = _setting.SelectedMpa.CameraSettings.Exposure;
            var error = cameraVisitor.SetParamValue(DeviceParameterEnum.Exposure, expose);
            if (error != ParamResultEnum.Successed)
            {
                SetErrorInfo("0x00430604", $"{Translate("SetExposureFailed")}:{error}");
                return AtomStatus.Failed;
            }
            //设置增益，对应cxd对比度
            var gain = _setting.SelectedMpa.CameraSettings.Gain;
            // The failure code depends on the camera type: Cognex cameras report gain as contrast
            // (0x00430606), and all others as gain (0x00430605).
            error = cameraVisitor.SetParamValue(DeviceParameterEnum.Gain, gain);
            if (error != ParamResultEnum.Successed)
            {
                if (!(camera is ICognexCamera))
                {
                    SetErrorInfo("0x00430605", $"{Translate("SetGainFailed")}:{error}");
                }
                else
                {
                    SetErrorInfo("0x00430606", $"{Translate("SetContrastFailed")}:{error}");
                }
                return AtomStatus.Failed;
            }

            // Gamma follows the same split: Cognex cameras report it as brightness (0x00430608),
            // and all others as gamma (0x00430607).
            var gammaValue = _setting.SelectedMpa.CameraSettings.Gamma;
            error = cameraVisitor.SetParamValue(DeviceParameterEnum.Gamma, gammaValue);
            if (error != ParamResultEnum.Successed)
            {
                if (!(camera is ICognexCamera))
                {
                    SetErrorInfo("0x00430607", $"{Translate("SetGammaFailed")}:{error}");
                }
                else
                {
                    SetErrorInfo("0x00430608", $"{Translate("SetBrightnessFailed")}:{error}");
                }
                return AtomStatus.Failed;
            }

            #region 图像采集

            // info3 receives the error text; an empty or whitespace value means the grab
            // succeeded.
            IImageData imageData = SnapFromCamera(out info3, out info, out counterCurrent, out snapTime);
            // A failed grab returns before CloseLight, so the lights stay on and the failure goes
            // to the common result items rather than to SetErrorInfo.
            if (!string.IsNullOrWhiteSpace(info3))
            {
                CommonResultItems.SetValueByName(SegErrorMessage, info3);
                CommonResultItems.SetValueByName(SegRunResult, false);
                return AtomStatus.Failed;
            }
            // In async mode the next OnDoRun waits for this task before touching the reset map.
            if (this._setting.IsAsyncCloseLight)
            {
                _closeLightTask = Task.Run(() => { CloseLight(); });
            }
            else
            {
                CloseLight();
            }

            //缓存输出图像
            SetoutputHashCode(imageData);
            // The hash is set from the raw image data before it is converted to the bitmap placed
            // in the outputs.
            srcImage = this.ImageDataToBitmap(imageData);



            #endregion 图像采集

            // Every output is written on success; outputFilePath stays empty in this path.
            OutputItems.SetValueByName("Image", srcImage);
            OutputItems.SetValueByName(SegOutputFilePath, outputFilePath);
            OutputItems.SetValueByName(SegOutputInfo, info);
            OutputItems.SetValueByName(SegOutputIDBComment, info3);
            OutputItems.SetValueByName(SegOutputCounterCurrentValue, counterCurrent);
            OutputItems.SetValueByName(SegOutputSnapImageTime, snapTime);
            OutputItems.SetValueByName(SegOutputSnapMode, _setting.SnapMode.ToString());
            // Width and height are null when the conversion gives no bitmap.
            OutputItems.SetValueByName(SegOutputImageWidth, srcImage?.Width);
            OutputItems.SetValueByName(SegOutputImageHeight, srcImage?.Height);

            if (AtomSnap.IsAtomSnapOutputImageHashCode)
            {
                if (srcImage != null)
                {
                    // The output is "bitmapHash,controlHash", with 0 for a missing control; a null
                    // bitmap gives "0,0".
                    OutputItems.SetValueByName(SegOutputImageHashCode,
                        string.Format("{0},{1}", srcImage.GetHashCode(), (srcImage.Control?.GetHashCode() ?? 0)));
                }
                else
                {
                    OutputItems.SetValueByName(SegOutputImageHashCode, "0,0");
                }
            }

            if (_isSnapCacheImage)
            {
                // Only enqueued when snap caching is enabled; null bitmaps are enqueued as well.
                _images.Enqueue(srcImage);
            }

            return AtomStatus.Finished;
        }

        /// <summary>
        /// Writes zero to each channel recorded in the reset map for every enabled controller. It
        /// relies on OnDoRun having added an entry for each such controller in the same run, since
        /// the indexer throws KeyNotFoundException for a missing Id.
        /// </summary>
        protected void CloseLight()
        {

            var devService = ServiceManager.Instance.GetService<IDeviceService>();
            for (int i = 0; i < _setting.SelectedMpa.LightSettings.Count; i++)
            {
                if (CheckLightIsEnabled(_setting.SelectedMpa.LightSettings[i].ChannelInfos))
                {
                    var lightController = devService[_setting.SelectedMpa.LightSettings[i].Id] as ILightController;
                    if (lightController != null)
                    {
                        // One zero per recorded channel, so the reset touches only channels the
                        // command set: a command "1:32;3:150" resets channels 1 and 3 and leaves
                        // channel 2 as it was.
                        var outputVlues = Enumerable.Repeat<byte>(0, _lampChannelResetDict[lightController.Id].Count).ToList();
                        // Same lock as OnDoRun, because this may run on a background task.
                        lock (this._lightLock)
                        {
                            this.SetLightChannel(_lampChannelResetDict[lightController.Id], outputVlues, lightController);
                        }
                    }

                    // Keeps the same 5 ms spacing between controllers that OnDoRun uses when
                    // lighting them.
                    Thread.Sleep(5);
                }
            }
        }

        /// <summary>
        /// 从相机中采集图像数据
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="info"></param>
        /// <param name="counterCurrent"></param>
        /// <param name="snapTime"></param>
        /// <returns></returns>
        protected override IImageData SnapFromCamera(out string errorMessage, out string info,
            out int counterCurrent, out double snapTime)
        {
            #region 参数初始化

            // Every out value is reset first, so early returns leave empty text, zero counter and
            // zero time.
            errorMessage = string.Empty;
            info = string.Empty;
            counterCurrent = 0;
            snapTime = 0;

            #endregion

            ICamera camera;
            var devService = ServiceManager.Instance.GetService<IDeviceService>();

            // The camera is looked up by _setting.CameraId, while OnDoRun configures the camera
            // named in SelectedMpa.CameraSettings.
            camera = devService[_setting.CameraId] as ICamera;
            if (camera == null)
            {
                errorMessage = $"{Translate("CameraNotFound")}: {_setting.CameraId}";
                return null;
            }

            var visitor = camera.Visitor;
            ParamResultEnum result = ParamResultEnum.Successed;

            //---读取相机参数,
            lock (camera)
            {
                // The lock on the camera object keeps the trigger-mode read and the grab together
                // for callers that lock the same camera.
                camera.Visitor.GetParamValue(DeviceParameterEnum.CamInfo, out info); //将相机的附加信息以字符串形式返回
                // The trigger mode comes back as a boxed bool, where true selects the hard-trigger
                // path.
                result = visitor.GetParamValue(DeviceParameterEnum.TriggerMode, out object isHardMode);
                if (result == ParamResultEnum.Successed)
                {
                    // The timeout is converted and clamped so it is never negative.
                    // Hard trigger passes it as int and soft trigger as uint, so fractions are
                    // dropped. 250.7 becomes 250.
                    var timeout = Math.Max(0, Convert.ToDouble(_setting.GetReferencedData(_setting.Timeout)));
                    if ((bool)isHardMode)
                    {
                        // In hard mode the referenced snap index selects the image and is also
                        // reported as the counter value.
                        var snapIndex = _setting.GetReferencedData<int>(_setting.SnapIndex);
                        counterCurrent = snapIndex;
                        var ticks = DateTime.Now.Ticks;
                        result = visitor.GetParamValue(DeviceParameterEnum.Snap,
                            new object[] { snapIndex, (int)timeout }, out object image);
                        // Long division truncates to whole milliseconds: 12,345,678 ticks / 10,000
                        // gives 1234 ms.
                        snapTime = (DateTime.Now.Ticks - ticks) / TimeSpan.TicksPerMillisecond;
                        if (result == ParamResultEnum.Successed)
                        {
                            var icd = image as IImageData;
                            // A Successed result can still carry image data flagged as failed; its
                            // ErrorMsg is then passed on.
                            if (icd.IsSuccess)
                            {
                                return icd;
                            }
                            else
                            {
                                errorMessage = Translate("ImageDataError") + ":" + icd.ErrorMsg;
                                return null;
                            }
                        }
                        else
                        {
                            errorMessage = $"{Translate("GetHardTriggerImageFailed")}:{result}";
                            return null;
                        }
                    }
                    else
                    {
                        var ticks = DateTime.Now.Ticks;
                        // In soft mode the camera is triggered directly with the unsigned timeout,
                        // and counterCurrent stays 0.
                        var img = camera.Snap((uint)timeout);
                        snapTime = (DateTime.Now.Ticks - ticks) / TimeSpan.TicksPerMillisecond;
                        if (img.IsSuccess)
                        {
                            return img;
                        }
                        else
                        {
                            errorMessage = Translate("ImageDataError") + ":" + img.ErrorMsg;
                            return null;
                        }
                    }

                }

                // Reached only when the trigger mode could not be read.
                errorMessage = $"{Translate("GetTriggerModeFailed")}:{result}";
                return null;

            }
        }

        /// <summary>
        /// 工序验证
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Issues are gathered as Information messages and isValid only turns false, so every
            // check runs even after one fails.
            var isValid = true;

            #region 设备状态检查

            var zalnovio = ServiceManager.Instance.GetService<IZalnovioService>();
            var devService = ServiceManager.Instance.GetService<IDeviceService>();

            #endregion 设备状态检查

            // With no Mpa selected, none of the camera, light or delay checks below run.
            if (_setting.SelectedMpa == null)
            {
                var info = Translate("MpaNotConfig");
                AppendBuildMessage("0x00430221", info, InfoType.Information);
                isValid = false;
            }
            else
            {
                //Camera ID
                if (_setting.SelectedMpa.CameraSettings == null)
                {
                    var info = Translate("CameraNotConfig");
                    AppendBuildMessage("0x0043022F", info, InfoType.Information);
                    isValid = false;
                }
                else if (string.IsNullOrWhiteSpace(_setting.SelectedMpa.CameraSettings.Id))
                {
                    var info = Translate("CameraNotConfig");
                    AppendBuildMessage("0x0043022F", info, InfoType.Information);
                    isValid = false;
                }
                else
                {
                    // This checks that the device exists and has the camera type; it does not
                    // check that it is opened.
                    if (!(devService[_setting.SelectedMpa.CameraSettings.Id] is ICamera))
                    {
                        var info = Translate("CameraNotFound") + ":" + _setting.SelectedMpa.CameraSettings.Id;
                        AppendBuildMessage("0x0043022F", info, InfoType.Information);
                        isValid = false;
                    }
                }

                // An empty light list is reported, and the loop below then has nothing to check.
                if (_setting.SelectedMpa.LightSettings.Count == 0)
                {
                    var info = Translate("LightNotSet");
                    AppendBuildMessage("0x00430222", info, InfoType.Information);
                    isValid = false;
                }

                for (int i = 0; i < _setting.SelectedMpa.LightSettings.Count; i++)
                {
                    // Only lights with an enabled channel must exist, matching the filter OnDoRun
                    // and CloseLight use.
                    if (CheckLightIsEnabled(_setting.SelectedMpa.LightSettings[i].ChannelInfos))
                    {
                        if (!(devService[_setting.SelectedMpa.LightSettings[i].Id] is ILightController))
                        {
                            var info = Translate("LightNotFound") + ": " + _setting.SelectedMpa.LightSettings[i].Id;
                            AppendBuildMessage("0x00430223", info, InfoType.Information);
                            isValid = false;
                        }
                    }
                }


                // The light delay must resolve to a valid referenced item, because OnDoRun waits
                // for its value.
                if (!_setting.ValidateRefItem(_setting.LightDelay))
                {
                    var info = Translate("LightDelayNotSet");
                    AppendBuildMessage("0x00430230", info, InfoType.Information);
                    isValid = false;
                }
            }

            return isValid;
        }

        /// <summary>
        /// 按光源的指令为通道赋值
        /// </summary>
        /// <param name="lightCmd"></param>
        /// <param name="lightController"></param>
        /// <returns></returns>
        public bool UpdateChannelsByCommand(string lightCmd,  ILightController lightController)
        {
            // Parses "Id-ch:val;ch:val" and, on success, fills the two member lists and adds the
            // controller to the reset map. The three separator characters define the format; the
            // Id must not contain '-', since that gives more than two parts and the parse fails.
            char mainSplitSplit = '-';
            char commandSplitSplit = ';';
            char channelSplitKey = ':';

            #region 光源命令格式

            //---------------------------------
            // 光源命令规范
            //---------------------------------
            // 1-1:32;2:0;3:150
            // 冒号左边-->通道
            // 冒号右边 --> 亮度
            // 临边是通道 :和 ;不要搞错
            //---------------------------------
            // 光源命令规范
            //---------------------------------

            #endregion 光源命令格式

            if (AtomLightSetup.LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 命令字: " + lightCmd);
            }

            //****************完成赋值*******************//
            string[] sourceCommands = lightCmd.Split(mainSplitSplit);
            // Logs 0x00430228 and returns false when a non-empty command splits into no parts.
            if (lightCmd != string.Empty && sourceCommands.Length == 0)
            {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x00430228", lightCmd);
                return false;
            }

            // Exactly two parts are required: "L1-1:32;2:0" splits into "L1" and "1:32;2:0".
            if (sourceCommands.Length != 2)
            {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x00430229", $"源command内容 : [{lightCmd}], 源command拆分后数量 :{sourceCommands.Length}, 子command拆分Key :{mainSplitSplit}, ASCII码 : {(int)mainSplitSplit}");
                return false;
            }

            // Only the channel part after the Id is split into per-channel entries; the Id part is
            // not used for the lookup below.
            string[] childValues = sourceCommands[1].Split(commandSplitSplit);

            if (sourceCommands[1] != string.Empty && childValues.Length == 0)
            {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x0043022A", sourceCommands[1]);
                return false;
            }

            if (AtomLightSetup.LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
            {
                childValues.Foreach(x =>
               {
                   RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 命令: " + x);
               });
            }

            // The lists are cleared here, so a parse that fails later leaves them partly filled
            // for this controller only.
            this._lampChannelInfoList.Clear();
            this._lampChannelValueList.Clear();
            foreach (var item in childValues)
            {
                // Empty entries are skipped, so a trailing ";" as in "1:32;" is accepted.
                if (item == string.Empty)
                {
                    continue;
                }

                // Each entry needs exactly one ':'; the error log lists the entry's character
                // codes so hidden characters show up.
                var channel = item.Split(channelSplitKey);
                if (channel.Length != 2)
                {
                    var codeLines = item.Select(c => (int)c).ToArray();
                    var codeLinesstring = string.Join(" ", codeLines.Select(value => value.ToString()));
                    RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x0043022B", $"子命令内容 : [{item}]，ASCII码 : {codeLinesstring}，  拆分后数量 :{childValues.Length}， 子command拆分Key :{channelSplitKey}, ASCII码 : {(int)channelSplitKey}");
                    return false;
                }

                // int.Parse and Convert.ToByte throw on text that is not numeric, and ToByte also
                // throws on values outside 0–255 (for example 300); these throw rather than return
                // false.
                var channleIndex = int.Parse(channel[0]);
                var channelVol = System.Convert.ToByte(channel[1]);
                // The channel is matched by ChannelIndex on the controller; an index the
                // controller lacks fails with 0x0043022C.
                var info = lightController.Channels
                    .Where(x => x.ChannelIndex == channleIndex)
                    .FirstOrDefault();
                if (info == null)
                {
                    RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x0043022C", $"通道 ： {channleIndex}, 错误命令字 : {item}");
                    return false;
                }

                if (AtomLightSetup.LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : channel: {channleIndex}  value: {channelVol} ");
                }

                this._lampChannelInfoList.Add(info);
                this._lampChannelValueList.Add(channelVol);

            }

            // A copy is stored because the member list is cleared on the next parse.
            // Dictionary.Add throws if this controller Id was already added during this run.
            _lampChannelResetDict.Add(lightController.Id, _lampChannelInfoList.ToList());

            return true;
        }

        /// <summary>
        /// Sends the given channels and brightnesses to one controller and records error 0x0043022D
        /// when the controller reports failure. The two lists are paired by index and are expected
        /// to be the same length.
        /// </summary>
        private bool SetLightChannel(List<LampChannelInfo> lampChannelInfos, List<byte> lampChannelValues, ILightController lightController)
        {
            var sw = Stopwatch.StartNew();
            var errorMessage = string.Empty;

            var channels = lampChannelInfos.ToArray();
            var channelIntensitys = lampChannelValues.ToArray();

            if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
            {
                channels.Foreach(x =>
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : 已激活光源设定通道  : {x.Name}, {x.DisplayName}, {x.Channel}, {x.ChannelIndex}");
            });
                channelIntensitys.Foreach(x =>
                {
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : 已激活光源设定数值  : {x}");

                });
            }

            ILightRunResult sendResult;
            // A single channel uses SetChannel; any other count, zero included, goes through
            // SetChannels.
            if (channels.Length == 1)
            {
                if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 调用 _lightController.SetChannel(channels[0], channelIntensitys[0]);");
                }

                sendResult = lightController.SetChannel(channels[0], channelIntensitys[0]);
            }
            else
            {
                if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 调用 _lightController.SetChannels(channels, channelIntensitys);");
                }

                sendResult = lightController.SetChannels(channels, channelIntensitys);
            }

            sw.Stop();
            if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : 调用 _lightController 设置所有通道 耗时 : {sw.ElapsedMilliseconds}");
            }

            if (errorMessage != string.Empty)
            {

                SetErrorInfo("0x0043022D", errorMessage);
                return false;

            }

            // The error text joins the translated message, errorMessage and the controller's
            // ErrorMsg with spaces.
            if (!sendResult.IsSuccess)
            {
                var sendResultLine = Translate("LightChannelSetError") ?? "";
                SetErrorInfo("0x0043022D", sendResultLine + " " + errorMessage + " " + sendResult.ErrorMsg);

                if (LightSetupLoggerOutput && InstanceLogBase.IsInfoEnable)
                {
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 errorMessage ：{sendResultLine} {errorMessage} {sendResult.ErrorMsg} ");
                    RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定有效通道配置调试信息End\r\n");
                }
                return false;
            }

            return true;

        }

        /// <summary>
        /// Returns true if any channel is enabled; an empty list returns false, so that light is
        /// skipped.
        /// </summary>
        private bool CheckLightIsEnabled(IList<IMPAChannelInfo> mPAChannelInfos)
        {
            var count = mPAChannelInfos.Count;
            for (var i = 0; i < count; i++)
            {
                if (mPAChannelInfos[i].IsEnable)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returning true makes the base class check device status for this atom.
        /// </summary>
        protected override bool NeedChechDeviceStatus()
        {
            return true;
        }

        protected override string Translate(string content)
        {
            // Keys are prefixed with this atom's namespace, so "LightNotFound" is looked up as
            // "Atom.SnapMpa.LightNotFound".
            return TranslateHelper.Translate("Atom.SnapMpa." + content);
        }

        public override IAtom Clone()
        {
            // DoClone copies this atom's state into the new instance, which gets its own lists,
            // lock and reset map from its field initialisers.
            AtomSnapMpa newAtom = new AtomSnapMpa();
            //制作克隆
            this.DoClone(newAtom);
            return newAtom;
        }
    }
}
