/*
 * Defines light controller access at two levels. A connector sends a LightCommandInfo and raises
 * connection-lost events, while a channel pipe opens, closes, reads and sets byte intensities;
 * each call returns an ILightRunResult.
 */
using System;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Device.LightController
{
    public enum LightCommandEnum
    {
        /// <summary>
        /// None is -1, so the real commands start at 0.
        /// </summary>
        None = -1,
        SetChannelIntensity = 0,
        SetSpMode = 1,
    }
    
    public interface ILightConnector : IDeviceConnector
    {
        ILightRunResult SendCmd(LightCommandInfo cmdInfo);
        event EventHandler<EventArgs> ConnectionLostEvent;
        event EventHandler<EventArgs> ConnectionLostEventSync;
    }

    public interface ILightPipe
    {
        ILightRunResult OpenLight(LightChannelIndexEnum channel);
        ILightRunResult CloseLight(LightChannelIndexEnum channel);
        ILightRunResult ReadLight(LightChannelIndexEnum channel, out byte lightValue);
        ILightRunResult SetLight(LightChannelIndexEnum channel, byte value);
        ILightRunResult MultiSetLight(LightChannelIndexEnum[] channels, byte[] values);
    }
}
