using System;

namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// The channels whose intensity a light controller has set, with the values at the same
    /// positions.
    /// </summary>
    public class LightChannelIntensityChangedEventArgs : EventArgs
    {
        public LampChannelInfo[] Channels { get; }

        public int[] Values { get; }

        public LightChannelIntensityChangedEventArgs(LampChannelInfo[] channels, int[] values)
        {
            Channels = channels;
            Values = values;
        }
    }
}
