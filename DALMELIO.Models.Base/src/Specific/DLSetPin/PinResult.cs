namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    /// <summary>
    /// Result of searching one pin.
    /// </summary>
    public enum PinResult
    {
        None = 0,
        OK,
        NG,
        NotFound,
        Ignored,
        Pass = OK,
        Fail = NG,
        Unfind = NotFound,
    }
}
