namespace DALMELIO.Algorithm.Models.BRADADEX
{
    /// <summary>
    /// Code kinds of the decoder; the values are the decoder library's code-type bits
    /// (EBradadexDataCodeType) and are OR-ed into the setting's CodeType.
    /// </summary>
    public enum BRADADEXCodeType
    {
        DATA_MATRIX = 1 << 0,
        QR = 1 << 1,
        MICRO_QR = 1 << 3,
        QR384 = 1 << 5,
        MICRO_DATA_MATRIX = 1 << 6,
    }

    /// <summary>
    /// Colour of the code against its background; the values are the library's
    /// EBradadexDataCodePolar (any, dark on light, light on dark).
    /// </summary>
    public enum BRADADEXCodePolarity
    {
        Any = 0,
        WhiteBackground = 1,
        BlackBackground = 2,
    }

    /// <summary>
    /// How hard the decoder tries; the values are the library's decode-capacity modes.
    /// </summary>
    public enum BRADADEXDecoderCapacity
    {
        Standard = 0,
        Fast = 1,
        Maximum = 2,
    }

    /// <summary>
    /// How the code is printed; the values are the library's EBradadexDataCodePresentationMode.
    /// </summary>
    public enum BRADADEXCodeMode
    {
        Standard = 1,
        DotMatrix = 2,
        Contour = 4,
    }
}
