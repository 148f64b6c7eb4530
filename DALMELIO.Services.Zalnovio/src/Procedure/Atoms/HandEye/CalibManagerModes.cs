namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// When the N-point results are calculated: with each command, by the background task, or
    /// only when the user asks.
    /// </summary>
    public enum CalculateMode
    {
        RealTime,
        Delayed,
        ManualCalculate
    }

    /// <summary>
    /// How many zipped calibration image sets are kept; the value is the count, ALL keeps every set.
    /// </summary>
    public enum SaveImageMode
    {
        ALL = 0,
        Last10 = 10,
        Last50 = 50,
        Last100 = 100
    }
}
