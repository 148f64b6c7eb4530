/*
 * Applies a stored light and camera preset as a procedure step. CreateSetting makes the
 * AtomUseMpaSetting that both Validate and DoRun read through its SelectedMpa. At build time
 * Validate checks the preset against the device service: the camera id must resolve to an ICamera,
 * and every light controller with an enabled channel must resolve to an ILightController. At run
 * time DoRun walks the same controllers, joins their command lines into one string, and only then
 * writes the command and the camera exposure, gain and gamma to the four outputs registered in
 * SetDefaultOutputItems.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.MPA;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq
{
    /// <summary>
    /// Applies the selected preset: builds one light command string from all enabled controllers
    /// and outputs exposure, gain and gamma.
    /// </summary>
    public class AtomUseMpa : AtomBase
    {
        /// <summary>
        /// Each output name is used both as the output key and as its display name when registered
        /// below.
        /// </summary>
        private const string SegOutputLightCommand = "LightCommand";
        private const string SegOutputExposure = "Exposure";
        private const string SegOutputGain = "Gain";
        private const string SegOutputGamma = "Gamma";

        /// <summary>
        /// Holds the same object that CreateSetting assigns to Setting, typed so that SelectedMpa
        /// can be read without a cast.
        /// </summary>
        private AtomUseMpaSetting _setting;
        /// <summary>
        /// The lock belongs to each instance and is taken and released once per controller in
        /// DoRun, so it only orders runs of the same step object.
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// The initializer gives false; the static constructor then replaces it with the configured
        /// value before first use.
        /// </summary>
        public static readonly bool LightSetupLoggerOutput = false;

        static AtomUseMpa()
        {
          
            // Debug logging of light setup is fixed once per process from the factory debug
            // setting.
            LightSetupLoggerOutput = ResourceManager.GetValue("FactoryDebug", "IsDebugMode", false);
        }

        protected override void CreateSetting()
        {
            _setting = new AtomUseMpaSetting();
            Setting = _setting;
        }

        protected override void SetDefaultOutputItems()
        {
            // All four outputs are registered before the base class adds its own items.
            AddOutputItem(SegOutputLightCommand, true, typeof(string), SegOutputLightCommand);
            AddOutputItem(SegOutputExposure, true, typeof(double), SegOutputExposure);
            AddOutputItem(SegOutputGain, true, typeof(double), SegOutputGain);
            AddOutputItem(SegOutputGamma, true, typeof(double), SegOutputGamma);

            base.SetDefaultOutputItems();
        }

        protected override AtomStatus DoRun()
        {
            // The base run's status is not used; this method's return value alone decides the
            // result.
            base.DoRun();

            // Without a preset nothing can be output, so the run fails at once.
            if (this._setting.SelectedMpa == null)
            {
                RunningLog.WriteInfo(Core.Enums.VPModule.ZALNOVIO, Owner, "光源设定命令字不存在。");
                return AtomStatus.FAILED;
            }

            // result turns false and msg is replaced only when a controller's command line is
            // null.
            var result = true;
            string msg = "Success";


            StringBuilder sb = new StringBuilder();
            // csqCnt counts only appended entries, not loop steps. For controllers A disabled, B
            // "x", C "" and D "y", only B and D count, giving "B-x#D-y" with no leading or doubled
            // "#".
            int csqCnt = 0;
            for (int i = 0; i < this._setting.SelectedMpa.LightSettings.Count; i++)
            {
                lock (_lock)
                {
                    if (LightSetupLoggerOutput && DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                    {
                        RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner,
                            "光源设定有效通道配置调试信息 ： ");
                    }

                    // A controller with no enabled channel is skipped and adds nothing to the
                    // command.
                    var isUseChannel = CheckLightIsEnabled(this._setting.SelectedMpa.LightSettings[i].ChannelInfos);

                    if (!isUseChannel)
                    {
                        continue;
                    }

                    var commandLine = this._setting.SelectedMpa.LightSettings[i].CommandLine;
                    // A null command line fails the run; an empty one is only logged and skipped.
                    if (commandLine == null)
                    {
                        // A missing translation gives an empty message rather than null.
                        msg = Translate("LightChannelCommandInputError") ?? "";
                        SetErrorInfo("0x00430251", msg);
                        result = false;
                    }
                    else if (commandLine != string.Empty)
                    {
                        // The timer covers only appending this entry, and its value is logged just
                        // below.
                        Stopwatch sw0 = Stopwatch.StartNew();

                        // Entries are joined as "Id-command" separated by "#", e.g. two
                        // controllers L1 and L2 give "L1-a#L2-b".
                        if (csqCnt == 0)
                        {
                            sb.Append(this._setting.SelectedMpa.LightSettings[i].Id).Append("-")
                                .Append(commandLine);
                        }
                        else
                        {
                            sb.Append("#").Append(this._setting.SelectedMpa.LightSettings[i].Id).Append("-")
                                .Append(commandLine);
                        }

                        csqCnt++;

                        if (LightSetupLoggerOutput && DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                        {
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner,
                                $"光源设定 : 解析命令字耗时  : {sw0.ElapsedMilliseconds}");
                        }
                    }
                    else
                    {
                        if (LightSetupLoggerOutput && DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
                        {
                            RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner, $"光源设定 : 解析命令为空");
                        }
                    }

                    // Fails on the first controller with a null command, before any output is set.
                    if (!result)
                    {
                        return AtomStatus.FAILED;
                    }
                }
            }




            // If every controller is skipped the light command output is an empty string.
            string commmand = sb.ToString();

            // These outputs are written only after every controller has passed, so a failed run
            // sets none of them.
            OutputItems.SetValueByName(SegOutputExposure, _setting.SelectedMpa.CameraSettings.Exposure);
            OutputItems.SetValueByName(SegOutputGain, _setting.SelectedMpa.CameraSettings.Gain);
            OutputItems.SetValueByName(SegOutputGamma, _setting.SelectedMpa.CameraSettings.Gamma);
            OutputItems.SetValueByName(SegOutputLightCommand, commmand);

            if (LightSetupLoggerOutput && DALMELIO.Core.Log.InstanceLogBase.IsInfoEnable)
            {
                RunningLog.WriteInfo(VPModule.ZALNOVIO, Owner, $"光源设定 : 输出命令字 : {commmand}");
            }
      
            return AtomStatus.COMPLETED;
        }

        public override IAtom Clone()
        {
            var atom = new AtomUseMpa();
            DoClone(atom);
            return atom;
        }

        /// <summary>
        /// Reports every problem found instead of stopping at the first, so all build messages
        /// appear together.
        /// </summary>
        public override bool Validate()
        {
            bool valid = true;

            var zalnovio = ServiceManager.Instance.GetService<IZalnovioService>();
            var devManger = ServiceManager.Instance.GetService<IDeviceService>();

            // Without a preset none of the camera or light checks can run, so only this one
            // message is reported.
            if(_setting.SelectedMpa == null)
            {
                string info = Translate("MpaNotConfig");
                AppendBuildMessage("0x00430252", info, InfoType.Error);
                valid = false;
            }
            else
            {
                // The camera checks form one else-if chain, so at most one camera message appears;
                // a null camera setting and a blank id share the same code.
                if (_setting.SelectedMpa.CameraSettings == null)
                {
                    string info = Translate("CameraNotConfig");
                    AppendBuildMessage("0x00430253", info, InfoType.Error);
                    valid = false;
                }
                else if(string.IsNullOrWhiteSpace(_setting.SelectedMpa.CameraSettings.Id))
                {
                    string info = Translate("CameraNotConfig");
                    AppendBuildMessage("0x00430253", info, InfoType.Error);
                    valid = false;
                }
                else if (!(devManger[_setting.SelectedMpa.CameraSettings.Id] is ICamera))
                {
                    string info = Translate("CameraNotFound") + ":" + _setting.SelectedMpa.CameraSettings.Id;
                    AppendBuildMessage("0x00430254", info, InfoType.Error);
                    valid = false;
                }


                // An empty light list is reported even if a camera error was already added.
                if (_setting.SelectedMpa.LightSettings.Count == 0)
                {
                    string info = Translate("LightNotSet");
                    AppendBuildMessage("0x00430255", info, InfoType.Error);
                    valid = false;
                }

                // Only controllers with at least one enabled channel must exist as light
                // controller devices.
                for (int i = 0; i < _setting.SelectedMpa.LightSettings.Count; i++)
                {
                    // Controllers with no enabled channel are skipped here, matching DoRun, which
                    // adds no command for them.
                    bool isUse = CheckLightIsEnabled(_setting.SelectedMpa.LightSettings[i].ChannelInfos);

                    if (isUse)
                    {
                        // A null lookup result also fails the "is ILightController" test, so an
                        // unknown id is reported as not found.
                        if (!(devManger[_setting.SelectedMpa.LightSettings[i].Id] is ILightController))
                        {
                            string info = Translate("LightNotFound") + ": " + _setting.SelectedMpa.LightSettings[i].Id;
                            AppendBuildMessage("0x00430256", info, InfoType.Error);
                            valid = false;
                        }
                    }
                    
                }

            }


            // False when any of the checks above added an error message.
            return valid;
          
        }

        /// <summary>
        /// True when any channel is enabled; an empty list gives false.
        /// </summary>
        private bool CheckLightIsEnabled(IList<IMPAChannelInfo> mPAChannelInfos)
        {
            // The count is read once; the loop returns on the first enabled channel it meets.
            var cnt = mPAChannelInfos.Count;


            for (int i = 0; i < cnt; i++)
            {
                if (mPAChannelInfos[i].IsEnable)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
