namespace DALMELIO.Algorithm.Models.Decoder
{
    /// <summary>
    /// Whether the decoder also reads mirrored codes; the value is passed to the engine as is.
    /// </summary>
    public enum DecodeMirroType
    {
        MirroOff = 0,
        MirroOn = 1,
    }

    /// <summary>
    /// Code colour; the value is the engine's BlackCode flag (1 for a black code).
    /// </summary>
    public enum DecodePolarityType
    {
        WhiteObject = 0,
        BlackObject = 1,
    }
}
