namespace DALMELIO.Models.Base.Specific.DLSetPin
{
    /// <summary>
    /// Result of one row of pins.
    /// </summary>
    public enum RowResult
    {
        None = 0,
        NG,
        OK,
    }
}
