namespace DALMELIO.Algorithm.Models.ImageFilter
{
    /// <summary>
    /// Background of the binarised image; maps to the filter's WhiteObject byte (0 and 1).
    /// </summary>
    public enum ImagePolarity
    {
        WhiteBackground,
        BlackBackground,
    }
}
