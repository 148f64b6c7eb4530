/*
 * Connects a Cst-protocol light controller through a CstPipe whose channel count comes from the
 * model. Multi-channel intensity requests go to the pipe's MultiSetLight as one call. The
 * SetSpMode command goes to the pipe's ChangeSpMode, and every other command is left to the base
 * class.
 */
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController.Cst
{
    public class CstLightConnector : LightConnectorBase
    {
        public CstLightConnector(LightModelEnum model, LightCommunicationProtocolEnum protocol) : base(model, protocol) { }

        protected override IReadWritePipe CreateReadWrite()
        {
            // The channel count fixes how many channel entries ChangeSpMode sends and how long its
            // reply must be; for example, CST_8 gives 8 entries.
            return new CstPipe(GetChNum(this.Model));
        }

        /// <summary>
        /// Unlisted models fall back to 4 channels.
        /// </summary>
        protected static int GetChNum(LightModelEnum model)
        {
            // Ellevel and CST give 4, the same as the default, so only the 2-, 6- and 8-channel
            // models change the count.
            switch (model)
            {
                case LightModelEnum.Ellevel:
                    return 4;
                case LightModelEnum.Ellevel_2:
                    return 2;
                case LightModelEnum.Ellevel_6:
                    return 6;
                case LightModelEnum.Ellevel_8:
                    return 8;
                case LightModelEnum.CST:
                    return 4;
                case LightModelEnum.CST_8:
                    return 8;
                default:
                    return 4;
            }
        }

        protected override Models.Base.Specific.ILightRunResult SetChannelsIntensity(LightChannelIndexEnum[] channels, byte[] channelIntensitys)
        {
            if (Core.Log.InstanceLogBase.IsDebugEnable)
                Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.V, "CstLight", string.Format("Set multi channels {0} light.", channels.Length));
            // The pipe sends all channels in one write and checks one combined reply. This needs
            // ReadWrite to be the CstPipe built by CreateReadWrite.
            return (this.ReadWrite as CstPipe).MultiSetLight(channels, channelIntensitys);
        }

        protected override Models.Base.Specific.ILightRunResult OnSendCmd(LightCommandInfo cmdInfo)
        {
            if (Core.Log.InstanceLogBase.IsDebugEnable)
                Models.Base.Specific.Log.RunningLog.WriteDebug(DALMELIO.Core.Enums.VPModule.V, "CstLight", string.Format("Set light command, cmd={0}, value={1}.", cmdInfo.Cmd, cmdInfo.Value));
            // SetSpMode is the only command handled here, and it changes the prefix used by every
            // later command sent through the pipe.
            if (cmdInfo.Cmd == LightCommandEnum.SetSpMode)
            {
                // The cast throws if cmdInfo.Value is not a bool.
                return (this.ReadWrite as CstPipe).ChangeSpMode((bool)cmdInfo.Value);
            }
            else
            {
                return base.OnSendCmd(cmdInfo);
            }
        }
    }
}
