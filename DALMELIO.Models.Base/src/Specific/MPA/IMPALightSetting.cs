using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// The channel values an MPA item sets on one light controller.
    /// </summary>
    public interface IMPALightSetting : ISerialize
    {
        /// <summary>The id of the light controller.</summary>
        string Id { get; set; }

        string DisplayName { get; set; }

        IList<IMPAChannelInfo> ChannelInfos { get; set; }

        /// <summary>
        /// The enabled channels as "index:value;index:value"; null when there are no channels.
        /// </summary>
        string CommandLine { get; }
    }
}
