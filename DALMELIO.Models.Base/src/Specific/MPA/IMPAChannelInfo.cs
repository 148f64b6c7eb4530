namespace DALMELIO.Models.Base.Specific.MPA
{
    /// <summary>
    /// The value stored for one light channel in an MPA light setting.
    /// </summary>
    public interface IMPAChannelInfo
    {
        string DisplayName { get; set; }

        /// <summary>亮度</summary>
        int Value { get; set; }

        bool IsOn { get; set; }

        /// <summary>Only enabled channels are sent to the controller.</summary>
        bool IsEnable { get; set; }

        /// <summary>The channel number on the controller.</summary>
        int Index { get; set; }
    }
}
