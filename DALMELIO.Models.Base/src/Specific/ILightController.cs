/*
 * Declares a device that drives lamp channels: it lists Channels, sets one or several channels to
 * a byte intensity, reports a maximum intensity as an int, matches a channel against a condition
 * string and raises an event when intensity changes.
 */
using System;
using System.Collections.Generic;

using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Models.Base.Specific
{
    public interface ILightController : IDevice, ILicenseData, ISerialize
    {
        event EventHandler<LightChannelIntensityChangedEventArgs> LightChannelIntensityChanged;

        ICollection<LampChannelInfo> Channels { get; }

        ILightRunResult SetChannel(LampChannelInfo channel, byte value);

        ILightRunResult SetChannels(LampChannelInfo[] channels, byte[] values);

        int GetMaxIntensity();

        bool Match(string condition, LampChannelInfo channel);
    }
}
