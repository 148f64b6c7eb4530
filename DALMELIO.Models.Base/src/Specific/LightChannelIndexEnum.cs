namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// Channel of a light controller. A channel's value is its number, as the controllers take it in their commands.
    /// </summary>
    public enum LightChannelIndexEnum
    {
        None = 0,
        Channel1,
        Channel2,
        Channel3,
        Channel4,
        Channel5,
        Channel6,
        Channel7,
        Channel8,
        Channel9,
        Channel10,
        Channel11,
        Channel12,
        Channel13,
        Channel14,
        Channel15,
        Channel16,
        Reserve1,
        All = 0xFF,
    }
}
