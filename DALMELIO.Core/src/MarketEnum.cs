namespace DALMELIO.Core
{
    /// <summary>
    /// MPA-C,TS1230C, PBA, etc.
    /// </summary>
    public enum MarketEnum
    {
        /// <summary>
        /// Default, Oem and Neutral are the only markets this enum defines.
        /// </summary>
        Default,
        Oem,
        Neutral,
    }
}
