/*
 * Sets light-source channel intensities as one procedure step, in one of two modes chosen by
 * WorkMode. In direct mode, a configured list of channel setups holds referenced values, which are
 * resolved and sent to the single controller named by LightId. In preset mode, each light in a
 * referenced preset carries a command line such as "12:255;23:100". Each command line is parsed
 * against that light's own controller and applied before the next light is handled. Validate and
 * ValidateRefSources check the configuration at build time, and OnDoRun does the work at run time
 * under _lock. OnDoRun also builds a display string of everything applied and publishes it as the
 * LightCommand output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific;
using System.Diagnostics;
using System.Text;
using System.Threading;
using DALMELIO.Core.Enums;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific.Log;


namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// OnDoRun acts only on the two known WorkMode values. Any other value applies nothing and
    /// still returns RunComplete with an empty LightCommand. Validate treats such a value like
    /// direct mode and requires the LightId controller.
    /// </summary>
    public class AtomLightSetup : AtomHaveDeviceBase
    {
        /// <summary>
        /// Held for the whole apply phase of OnDoRun, so two runs on the same instance cannot
        /// interleave their use of the shared channel lists or of _lightController.
        /// </summary>
        private object _lock = new object();

        #region debug输出尝试
        /// <summary>
        /// 调试模式下是否输出调试输出光源相关（主项目设定）
        /// </summary>
        public static readonly bool LightSetupLoggerOutput;
        static AtomLightSetup()
        {
            // Read once per process in the static constructor; changing the setting needs a
            // restart to take effect.
            LightSetupLoggerOutput = ResourceManager.GetValue<bool>("FactoryDebug", "IsDebugMode", false);
        }
        #endregion
        #region SetDefaultOutputItems
        /// <summary>
        /// Name of the output item, used both when the output is declared and when OnDoRun writes
        /// the command text into it.
        /// </summary>
        private const string SegOutputLightCommand = "LightCommand";

        /// <summary>
        /// The string output is registered before the base class adds its own default items.
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // Declares the string output that OnDoRun fills with the applied command text.
            AddOutputItem(SegOutputLightCommand, true, typeof(string), SegOutputLightCommand);
            base.SetDefaultOutputItems();
        }
        #endregion

        #region Clone
        /// <summary>
        /// Returns a new AtomLightSetup whose state is filled by DoClone.
        /// </summary>
        public override DALMELIO.Models.Base.Specific.Procedure.IAtom Clone()
        {
            // DoClone copies state into a fresh instance, so the clone gets its own lock and
            // channel lists.
            AtomLightSetup target = new AtomLightSetup();
            DoClone(target);
            return target;
        }
        #endregion

        /// <summary>
        /// _settingLightSetup and Setting refer to the same object, so the other members read the
        /// configuration through the typed field.
        /// </summary>
        protected override void CreateSetting()
        {
            _settingLightSetup = new AtomSettingLightSetup();
            Setting = _settingLightSetup;
        }

        /// <summary>
        /// Starts from base.Validate and adds mode-specific checks. Errors are appended rather than
        /// returned on the first one, so a single call reports every problem. Device status is not
        /// checked here; OnDoRun checks whether each controller is opened.
        /// </summary>
        public override bool Validate()
        {
            bool result = base.Validate();
            IDeviceService service = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();//拿取设备服务
            // The as cast gives null when the device found under LightId is not an
            // ILightController. Preset mode does not use this value, and OnDoRun assigns the field
            // again.
            _lightController = service[_settingLightSetup.LightId] as ILightController;

            // In preset mode every light with an enabled channel must resolve to a controller;
            // lights with no enabled channel are not checked.
            if (_settingLightSetup.WorkMode == LightSetupWorkMode.AtomLightMode_ParsingCommands)
            {
                // A missing preset is reported once, and the per-light checks below are skipped.
                if (_settingLightSetup.SelectedMpa == null)
                {
                    var msg = Translate(@"MpaNotConfig");
                    AppendBuildMessage("0x00430201", msg, InfoType.Error);
                    result = false;
                }
                else
                {
                    // A preset with no lights is an error at build time. At run time the same
                    // preset would simply drive nothing.
                    if (_settingLightSetup.SelectedMpa.LightSettings.Count == 0)
                    {
                        var msg = Translate(@"LightNotSet");
                        AppendBuildMessage("0x00430202", msg, InfoType.Error);
                        result = false;
                    }
                    else
                    {
                        int settingCount = _settingLightSetup.SelectedMpa.LightSettings.Count;
                        // Each light is checked separately, so several missing lights produce
                        // several 0x00430203 messages in one validation.
                        for (int i = 0; i < settingCount; i++)
                        {
                            if (CheckLightIsEnabled(_settingLightSetup.SelectedMpa.LightSettings[i].ChannelInfos))
                            {
                                // Only enabled lights get here, matching the skip rule used in
                                // OnDoRun, so a disabled light with an unknown id is not an error.
                                if (service[_settingLightSetup.SelectedMpa.LightSettings[i].Id] is ILightController)
                                {
                                    continue;
                                }
                                else
                                {
                                    var msg = $"{Translate(@"LightNotFound")}: {_settingLightSetup.SelectedMpa.LightSettings[i].Id}";
                                    AppendBuildMessage("0x00430203", msg, InfoType.Error);
                                    result = false;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // LightName is appended only to help identify the missing device; the lookup
                // itself uses LightId alone.
                if (_lightController == null)
                {
                    var msg = Translate(@"LightNotFound") + ": " + _settingLightSetup.LightId + ": " + _settingLightSetup.LightName;
                    AppendBuildMessage("0x00430203", msg, InfoType.Error);
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 公用方法，验证是否有开启的通道
        /// </summary>
        /// <param name="mPAChannelInfos"></param>
        /// <returns></returns>
        private bool CheckLightIsEnabled(IList<IMPAChannelInfo> mPAChannelInfos)
        {
            // Returns at the first enabled channel. An empty list returns false, so a light with
            // no channels counts as disabled and is skipped both here and in OnDoRun.
            var size = mPAChannelInfos.Count;
            for (int i = 0; i < size; i++)
            {
                if (mPAChannelInfos[i].IsEnable)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Controller for LightId, set in Validate and again at the start of every OnDoRun. The
        /// direct-mode SetLightChannel overload uses it for its DisplayName and for the hardware
        /// calls.
        /// </summary>
        ILightController _lightController;

        /// <summary>
        /// Parsed channels of the light currently handled in preset mode. UpdateChannelsByCommand
        /// fills this list, and the three-argument SetLightChannel reads it.
        /// </summary>
        private List<LampChannelInfo> _lampChannelInfoList = new List<LampChannelInfo>();
        /// <summary>
        /// Intensities that pair by position with _lampChannelInfoList.
        /// </summary>
        private List<byte> _lampChannelValueList = new List<byte>();

        /// <summary>
        /// Typed view of Setting, created in CreateSetting.
        /// </summary>
        AtomSettingLightSetup _settingLightSetup;

        /// <summary>
        /// Returns RunComplete after writing the applied command text to LightCommand, or RunError
        /// after SetErrorInfo. Any exception is turned into 0x00430207 carrying the full exception
        /// text. This includes a number-format error from UpdateChannelsByCommand and a duplicate
        /// key in SetLightChannel.
        /// </summary>
        protected override AtomStatus OnDoRun()
        {
            try
            {
                // Holds the text passed to SetErrorInfo on each error path.
                string errorRunMsg = "Success";
                _lightController = null;
                //判断光源设备是否存在，如果不存在，则返回直接返回错误。
                IDeviceService service = DALMELIO.Core.ServiceManager.Instance.GetService<IDeviceService>();//拿取设备服务
                _lightController = service[_settingLightSetup.LightId] as ILightController;
                // The configured controller is required only in direct mode; in preset mode each
                // light is looked up by its own id below.
                if (_settingLightSetup.WorkMode == LightSetupWorkMode.AtomLightMode_DirectlySetup)
                {
                    if (_lightController == null)
                    {
                        errorRunMsg = $"{Translate(@"LightNotFound")}: {_settingLightSetup.LightId} : {_settingLightSetup.LightName}";
                        SetErrorInfo("0x00430203", errorRunMsg);
                        return AtomStatus.RunError;
                    }
                    else if (_lightController.Status != DeviceStatus.Opened)
                    {
                        errorRunMsg = $"{Translate(@"LightNotOpen")}: {_settingLightSetup.LightId} : {_settingLightSetup.LightName}";
                        SetErrorInfo("0x00430205", errorRunMsg);
                        return AtomStatus.RunError;
                    }
                }

                // Stays true when no light is processed, so a preset whose lights are all disabled
                // still completes.
                bool isSucceed = true;
                // Tells whether the next preset light is the first written to sb, which decides
                // whether a '#' separator goes before it.
                bool isFerstCmdline = true;
                // Collects the display text of every applied light, which becomes the LightCommand
                // output on success.
                StringBuilder sb = new StringBuilder();
                // The preset is re-resolved from its reference on every run, so the preset used at
                // run time can differ from the one checked in Validate.
                _settingLightSetup.SelectedMpa = _settingLightSetup.GetReferencedData((RefItemBase)_settingLightSetup.MpaDisplayName) as IMPAAdjustImageData;
                lock (_lock)
                {
                    // A debug header is written once per run, before the per-channel lines.
                    if (LightSetupLoggerOutput)
                    {
                        if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner, "光源设定有效通道配置调试信息 ： ");
                    }
                    if (_settingLightSetup.WorkMode == LightSetupWorkMode.AtomLightMode_DirectlySetup)
                    {
                        //2024-7-20 实现
                        // 首先遍历获取生效的通道并赋值
                        isSucceed = SetLightChannel(_settingLightSetup.lampChannelInfos, sb);
                    }
                    else if (_settingLightSetup.WorkMode == LightSetupWorkMode.AtomLightMode_ParsingCommands)
                    {
                        // Only lights with at least one enabled channel are driven; the same rule
                        // is used in Validate, so both stay in step.
                        for (int i = 0; i < _settingLightSetup.SelectedMpa.LightSettings.Count; i++)
                        {
                            if (!CheckLightIsEnabled(_settingLightSetup.SelectedMpa.LightSettings[i].ChannelInfos))
                            {
                                continue;
                            }
                            // Each preset light resolves its own controller by its Id; the LightId
                            // controller fetched above plays no part in this mode.
                            ILightController lightController = service[_settingLightSetup.SelectedMpa.LightSettings[i].Id] as ILightController;
                            if (lightController == null)
                            {
                                errorRunMsg = $"{Translate(@"LightNotFound")}: {_settingLightSetup.SelectedMpa.LightSettings[i].Id}";
                                SetErrorInfo("0x00430203", errorRunMsg);
                                return AtomStatus.RunError;
                            }
                            // The lock is re-entrant on the same thread, so this inner lock on
                            // _lock adds no further exclusion beyond the outer one.
                            lock (_lock)
                            {
                                if (lightController.Status == DeviceStatus.Opened)
                                {
                                    // CommandLine holds only the "index:value;..." part. The
                                    // device id is put in front of it below, before parsing.
                                    var cmdline = _settingLightSetup.SelectedMpa.LightSettings[i].CommandLine;

                                    if (cmdline == null)
                                    {
                                        // The ?? keeps the message non-null if Translate returns
                                        // null.
                                        errorRunMsg = Translate("LightChannelCommandInputError") ?? "";
                                        SetErrorInfo("0x00430205", errorRunMsg);
                                        isSucceed = false;
                                    }
                                    else
                                    {
                                        //2024-7-20
                                        //NEW 8001 光源命令字展示格式
                                        //参考格式 ：软触发-12:255;23:255;34:100;45:255  
                                        //分割符 前面是带显示名字 后面时命令字 命令字通道-值
                                        if (isFerstCmdline)
                                        {
                                            // The display text uses DisplayName, while the parsed
                                            // command uses Id. Two lights give, for example,
                                            // "Light1-12:255;23:100#Light2-34:100".
                                            sb.Append(_settingLightSetup.SelectedMpa.LightSettings[i].DisplayName).Append("-").Append(cmdline);
                                        }
                                        else
                                        {
                                            //分割符
                                            sb.Append("#").Append(_settingLightSetup.SelectedMpa.LightSettings[i].DisplayName).Append("-").Append(cmdline);
                                        }
                                        isFerstCmdline = false;
                                        //命令字前加设备ID
                                        cmdline = new StringBuilder().Append(_settingLightSetup.SelectedMpa.LightSettings[i].Id).Append("-").Append(cmdline).ToString();
                                        Stopwatch sw = Stopwatch.StartNew();
                                        // Fills the two shared lists for this light only; they are
                                        // consumed at once by the SetLightChannel call below,
                                        // before the next light is parsed.
                                        var isOk = UpdateChannelsByCommand(cmdline, lightController);
                                        sw.Stop();
                                        if (LightSetupLoggerOutput)
                                        {
                                            if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : 解析命令字耗时  : {sw.ElapsedMilliseconds}");
                                        }
                                        if (!isOk)
                                        {
                                            // The specific parse error has already been logged
                                            // with its own code by UpdateChannelsByCommand; this
                                            // is the general step error.
                                            errorRunMsg = Translate("LightChannelCommandPraseError") ?? "";
                                            SetErrorInfo("0x00430206", errorRunMsg);
                                            isSucceed = false;
                                        }
                                        else
                                        {
                                            // 2024-7-20 不解析到对象里面
                                            isSucceed = SetLightChannel(_lampChannelInfoList, _lampChannelValueList, lightController);
                                        }
                                    }
                                    // The first light that fails stops the loop, so the lights
                                    // after it keep their previous intensities.
                                    if (!isSucceed)
                                    {
                                        return AtomStatus.RunError;
                                    }
                                }
                                else
                                {
                                    errorRunMsg = $"{Translate(@"LightNotOpen")}: {_settingLightSetup.SelectedMpa.LightSettings[i].Id}";
                                    SetErrorInfo("0x00430204", errorRunMsg);
                                    return AtomStatus.RunError;
                                }
                            }
                            // A short pause between lights before the next controller is driven.
                            Thread.Sleep(5);
                        }
                    }

                    // In preset mode this is reached only when every light succeeded. The output
                    // is written only here, so a failed run does not write LightCommand.
                    if (isSucceed)
                    {
                        //后处理
                        string lightCmds = sb.ToString();
                        OutputItems.SetValueByName(SegOutputLightCommand, lightCmds);
                        return AtomStatus.RunComplete;
                    }
                    else
                    {
                        // Only direct mode reaches this, when SetLightChannel returned false;
                        // preset-mode failures return inside the loop.
                        return AtomStatus.RunError;
                    }
                }
            }
            catch (Exception ex)
            {
                SetErrorInfo("0x00430207", ex.ToString());
                return AtomStatus.RunError;
            }
        }

        /// <summary>
        /// Parses "deviceId-index:value;index:value" against lightController.Channels. Structural
        /// errors return false with a logged error code, while non-numeric or out-of-range values
        /// throw. On success the result is left in the two instance lists rather than returned. The
        /// method is public, so any caller fills the same lists that OnDoRun relies on.
        /// </summary>
        public bool UpdateChannelsByCommand(string lightCmd, ILightController lightController)
        {
            // Separators of the command format: '-' between device id and channel list, ';'
            // between channels, and ':' between index and value.
            char cmdSplitKey = '-';
            char subCmdSplitKey = ';';
            char channelValueSplitKey = ':';
            if (LightSetupLoggerOutput)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 命令字: " + lightCmd);
            }

            // Split on '-' must yield exactly two parts, device id and channel list, so a device
            // id or display text containing '-' makes the command fail. Example: "7-12:255;23:100"
            // gives "7" and "12:255;23:100".
            var splitCmds = lightCmd.Split(cmdSplitKey);

            if (lightCmd != string.Empty && splitCmds.Length == 0)
            {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x00430208", $"{lightCmd}");
                return false;
            }
            // Zero or several '-' characters fail here. For example, "7" gives one part and
            // "7-1:2-3" gives three.
            if (splitCmds.Length != 2)
            {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x00430209", $"源command内容 : [{lightCmd}], 源command拆分后数量 :{splitCmds.Length}, 子command拆分Key :{cmdSplitKey}, ASCII码 : {(int)cmdSplitKey}");
                return false;
            }
            // An empty channel list, as in "7-", splits into a single empty piece. The loop skips
            // that piece, so the method returns true with empty lists, and SetLightChannel then
            // calls SetChannels with empty arrays.
            var subCmds = splitCmds[1].Split(subCmdSplitKey);

            if (splitCmds[1] != string.Empty && subCmds.Length == 0)
            {
                RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x0043020A", $"{splitCmds[1]}");
                return false;
            }
            if (LightSetupLoggerOutput)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                {
                    subCmds.Foreach(x =>
                    {
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 命令: " + x);
                    });
                }
            }

            // These two lists are instance fields shared with the SetLightChannel overload called
            // next; they are cleared on every parse, so each light's channels must be applied
            // before the next light is parsed.
            _lampChannelInfoList.Clear();
            _lampChannelValueList.Clear();
            // Empty pieces are skipped, so a trailing ';' such as "12:255;" is accepted and yields
            // one channel.
            foreach (var subCmd in subCmds)
            {
                if (subCmd == string.Empty)
                    continue;

                // "12:255" gives index 12 and value 255, while "12" or "12:3:4" fails with
                // 0x0043020B.
                var chlAndValues = subCmd.Split(channelValueSplitKey);

                if (chlAndValues.Length != 2)
                {
                    // The error lists the character code of each character in the piece, so a
                    // separator that only looks like ':' shows up as a different code.
                    var characterCodes = subCmd.Select(c => (int)c).ToArray();
                    var asciiValues = characterCodes.Select(c => c.ToString());
                    var msg = string.Join(" ", asciiValues);
                    RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x0043020B", $"子命令内容 : [{subCmd}]，ASCII码 : {msg}，  拆分后数量 :{subCmds.Length}， 子command拆分Key :{channelValueSplitKey}, ASCII码 : {(int)channelValueSplitKey}");
                    return false;
                }

                // int.Parse and Convert.ToByte throw on non-numeric text or a value above 255; the
                // exception is caught in OnDoRun and reported as 0x00430207, not as a parse
                // failure.
                int channleIndex = int.Parse(chlAndValues[0]);
                var value = Convert.ToByte(chlAndValues[1]);

                // Channels are matched by ChannelIndex; the first match wins when indices repeat,
                // and an unknown index rejects the whole command.
                var channel = lightController.Channels.Where(x => x.ChannelIndex == channleIndex).FirstOrDefault();
                if (channel == null)
                {
                    RunningLog.WriteError(VPModule.ZALNOVIO, GetType().Name, Owner, "0x0043020C", $"通道 ： {channleIndex}, 错误命令字 : {subCmd}");
                    return false;
                }
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : channel: {channleIndex}  value: {value} ");
                }
                // Channel and value are added at the same position so the two lists stay
                // index-aligned for SetChannels.
                _lampChannelInfoList.Add(channel);
                _lampChannelValueList.Add(value);
            }

            // An error return above can leave the lists partly filled, but OnDoRun does not apply
            // them in that case.
            return true;
        }

        /// <summary>
        /// 自定义序列到光源上
        /// </summary>
        /// <param name="lampChannelInfos"></param>
        private bool SetLightChannel(List<LampChannelSetup> lampChannelInfos, StringBuilder stringBuilder = null)
        {
            // Direct-mode apply: resolves each enabled setup's value, writes the valid ones into
            // stringBuilder, then sends them to _lightController in one call. Disabled setups are
            // never sent and add nothing to the display text.
            Stopwatch sw = Stopwatch.StartNew();
            string remindString = string.Empty;
            // Decides whether the next valid channel opens the segment with the controller's
            // display name or continues it after ';'.
            var isFirstCmdline = true;
            // Keyed by setup object, so the same setup listed twice throws on Add and ends in the
            // catch of OnDoRun.
            Dictionary<LampChannelSetup, byte> pairs = new Dictionary<LampChannelSetup, byte>();
            foreach (LampChannelSetup info in lampChannelInfos)
            {
                if (info.Enable)
                {
                    byte value = 0;
                    //拿到我通道的引用并且查看是否是byte类型如果是byte类型而且还存在值的话拿到值见通道信息添加到通道集合里面。

                    var valueObj = _settingLightSetup.GetReferencedData(info.Value);
                    // valueStr is null when the reference resolves to null, and the error text
                    // then shows an empty value.
                    string valueStr = valueObj?.ToString();
                    // The channel value is a referenced data item resolved at run time; a null
                    // value or text outside 0..255 is collected into remindString instead of
                    // stopping the loop.
                    if (valueObj != null && byte.TryParse(valueStr, out byte valueByte))
                    {
                        value = valueByte;
                        pairs.Add(info, value);
                        //2024-7-20
                        //NEW 8001 光源命令字展示格式
                        //参考格式 ：软触发-12:255;23:255;34:100;45:255  
                        //分割符 前面是带显示名字 后面时命令字 命令字通道-值
                        if (stringBuilder != null)
                        {
                            if (isFirstCmdline)
                            {
                                // The first valid channel writes "displayName-index:value"; later
                                // ones append ";index:value", e.g. "Light1-1:255;2:100".
                                stringBuilder.Append(_lightController.DisplayName).Append("-").Append(info.lampChannelInfo.ChannelIndex).Append(":").Append(value);
                            }
                            else
                            {
                                stringBuilder.Append(";").Append(info.lampChannelInfo.ChannelIndex).Append(":").Append(value);
                            }
                            isFirstCmdline = false;
                        }
                    }
                    else
                    {
                        // Each bad channel adds "name : value X <translated error>; " to
                        // remindString, so several bad channels are reported together in one
                        // message.
                        remindString += info.lampChannelInfo.Name + " : value " + valueStr + " " + TranslateHelper.Translate(@"Atom.Setting.LightSetup.ChannelValueError") + "; ";
                    }
                    if (LightSetupLoggerOutput)
                    {
                        if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 √ 通道名 ：{info.lampChannelInfo.Name} |  显示名 ：{info.lampChannelInfo.DisplayName} |  状态 ： {info.Enable} |   值 ：{valueStr} ({remindString})");
                    }
                }
                else
                {
                    if (LightSetupLoggerOutput)
                    {
                        if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 × 通道名 ：{info.lampChannelInfo.Name} |  显示名 ：{info.lampChannelInfo.DisplayName} |  状态 ： {info.Enable} |   值 ：X ({remindString})");
                    }
                }
            }
            // Restarting here makes the logged time cover only the SetChannel or SetChannels call,
            // not the value resolution.
            sw.Restart();
            // A Dictionary enumerates Keys and Values in matching order, so channels[i] pairs with
            // channelIntensitys[i].
            var channels = pairs.Keys.Select(x => x.lampChannelInfo).ToArray();
            var channelIntensitys = pairs.Values.ToArray();
            if (LightSetupLoggerOutput)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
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
            }
            ILightRunResult result = null;
            // With exactly one channel the single-channel call is used; zero channels still goes
            // through SetChannels with empty arrays.
            if (channels.Length == 1)
            {
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 调用 _lightController.SetChannel(channels[0], channelIntensitys[0]);");
                }
                // _lightController is non-null and opened here, because OnDoRun returns earlier in
                // direct mode otherwise.
                result = _lightController.SetChannel(channels[0], channelIntensitys[0]);
            }
            else
            {
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 调用 _lightController.SetChannels(channels, channelIntensitys);");
                }
                result = _lightController.SetChannels(channels, channelIntensitys);
            }

            sw.Stop();
            if (LightSetupLoggerOutput)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner, GetType().Name, $"光源设定 : 调用 _lightController 设置所有通道 耗时 : {sw.ElapsedMilliseconds}");
            }

            // Invalid values are reported only after the valid channels have already been sent to
            // the controller, so a partial update can reach the hardware while the step still
            // fails.
            if (remindString != string.Empty)
            {
                var tmsg = remindString;
                SetErrorInfo("0x0043020D", tmsg);
                return false;
            }
            // result is never null here, because both branches above assign it.
            if (!result.IsSuccess)
            {
                var msg = Translate("LightChannelSetError") ?? "";
                // remindString is always empty at this point, because a non-empty one returned
                // above; the message carries the controller's ErrorMsg.
                SetErrorInfo("0x0043020D", msg + " " + remindString + " " + result.ErrorMsg);
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定有效通道配置调试信息End\r\n");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 自定义序列到光源上
        /// </summary>
        private bool SetLightChannel(List<LampChannelInfo> lampChannelInfos, List<byte> lampChannelValues, ILightController lightController)
        {
            // Preset-mode apply for one light. The lists come from UpdateChannelsByCommand and are
            // sent unchanged to the given controller, with no value checks, since parsing already
            // produced bytes.
            Stopwatch sw = Stopwatch.StartNew();
            string remindString = string.Empty;

            // ToArray copies the shared lists, so the arrays sent to the controller hold this
            // light's values even though the lists are reused for the next light.
            var channels = lampChannelInfos.ToArray();
            var channelIntensitys = lampChannelValues.ToArray();
            if (LightSetupLoggerOutput)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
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
            }
            ILightRunResult result = null;
            // A single parsed channel goes through SetChannel, while an empty command ends in
            // SetChannels with empty arrays.
            if (channels.Length == 1)
            {
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 调用 _lightController.SetChannel(channels[0], channelIntensitys[0]);");
                }
                result = lightController.SetChannel(channels[0], channelIntensitys[0]);
            }
            else
            {
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, "光源设定 : 调用 _lightController.SetChannels(channels, channelIntensitys);");
                }
                result = lightController.SetChannels(channels, channelIntensitys);
            }
            sw.Stop();
            if (LightSetupLoggerOutput)
            {
                if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, GetType().Name, Owner, $"光源设定 : 调用 _lightController 设置所有通道 耗时 : {sw.ElapsedMilliseconds}");
            }
            if (remindString != string.Empty)
            {
                var tmsg = remindString;
                SetErrorInfo("0x0043020D", tmsg);
                return false;
            }
            // A controller failure adds its ErrorMsg to the 0x0043020D message and fails this
            // light, which stops the preset loop in OnDoRun.
            if (!result.IsSuccess)
            {
                var msg = Translate("LightChannelSetError") ?? "";
                SetErrorInfo("0x0043020D", msg + " " + remindString + " " + result.ErrorMsg);
                if (LightSetupLoggerOutput)
                {
                    if (DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable) RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner, "光源设定有效通道配置调试信息End\r\n");
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when condition matches the device name or, through controller.Match, any
        /// channel used by the current mode. A null or empty condition never matches.
        /// </summary>
        public override bool Search(string condition)
        {
            if (string.IsNullOrEmpty(condition))
                return false;

            if (MatchDeviceName(condition))
                return true;

            var setting = _settingLightSetup;
            // Uses the base class's GetDevice rather than the LightId lookup; without a device,
            // only the name match above can succeed.
            var controller = GetDevice<ILightController>();
            if (controller == null)
                return false;
            if (setting.WorkMode == LightSetupWorkMode.AtomLightMode_DirectlySetup)
            {
                foreach (var info in setting.lampChannelInfos)
                {
                    // Channels are matched by Channel, not ChannelIndex; if none matches, null is
                    // passed to Match.
                    var channel = controller.Channels.FirstOrDefault(x => x.Channel == info.lampChannelInfo.Channel);
                    if (controller.Match(condition, channel))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // Any mode other than direct searches lampChannelInfos_ByCommand.
                foreach (var info in setting.lampChannelInfos_ByCommand)
                {
                    var channel = controller.Channels.FirstOrDefault(x => x.Channel == info.lampChannelInfo.Channel);
                    if (controller.Match(condition, channel))
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        protected override bool NeedChechDeviceStatus()
        {
            // In preset mode the base device-status check is skipped, because the status of each
            // light is checked per light in OnDoRun.
            return _settingLightSetup.WorkMode != LightSetupWorkMode.AtomLightMode_ParsingCommands;
        }

        /// <summary>
        /// Checks that the source of each needed reference exists in the referenced-data service.
        /// Each missing source appends one 0x0043020E message, and any missing source makes the
        /// result false. A null setting returns true.
        /// </summary>
        public override bool ValidateRefSources()
        {
            var service = _referencedDataService;
            bool isok = true;
            if (_settingLightSetup != null)
            {
                foreach (var kv in _settingLightSetup.RefSources)
                {
                    var refInfo = kv.Value;
                    // Only references that are actually used are checked: the preset reference in
                    // preset mode, or the values of enabled channels in direct mode.
                    if (_settingLightSetup.WorkMode == LightSetupWorkMode.AtomLightMode_ParsingCommands)
                    {
                        // References are matched by item id against the preset reference, so every
                        // other reference is ignored in preset mode.
                        if (refInfo.ItemId != _settingLightSetup.MpaDisplayName.Id)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        bool needCheck = false;
                        // A reference used only by disabled channels is not checked, so disabling
                        // a channel also removes its build error.
                        foreach (var channelSetup in _settingLightSetup.lampChannelInfos)
                        {
                            if (refInfo.ItemId == channelSetup.Value.Id && channelSetup.Enable == true)
                            {
                                needCheck = true;
                                break;
                            }
                        }
                        if (needCheck == false)
                        {
                            continue;
                        }
                    }

                    if (!service.Contains(refInfo.SourceId))
                    {
                        // An empty Info is shown as "<Null>" in the build message.
                        var info = string.IsNullOrEmpty(refInfo?.Info) ? "<Null>" : TranslateHelper.Translate(refInfo.Info);
                        var msg = TranslateHelper.GetTranslation("ErrorList.Build.AtomRefError", this.DisplayName, info);
                        AppendBuildMessage("0x0043020E", msg, InfoType.Error);
                        isok = false;
                    }
                }
            }
            return isok;
        }
    }
    /// <summary>
    /// Enable defaults to true, so a new channel setup is applied unless it is turned off.
    /// </summary>
    public class LampChannelSetup
    {
        /// <summary>
        /// Controller channel this setup targets. Search matches it by Channel, and SetLightChannel
        /// uses its ChannelIndex in the display text.
        /// </summary>
        public LampChannelInfo lampChannelInfo { get; set; }
        /// <summary>
        /// Reference resolved at run time through GetReferencedData, whose text must parse as a
        /// byte from 0 to 255. ValidateRefSources compares its Id with each reference source's item
        /// id.
        /// </summary>
        public RefItemBase Value { get; set; }
        public bool Enable { get; set; } = true;
    }
}
