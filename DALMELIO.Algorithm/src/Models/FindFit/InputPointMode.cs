namespace DALMELIO.Algorithm.Models.FindFit
{
    /// <summary>
    /// Where a fit atom takes its points: typed in by hand, or from referenced outputs.
    /// </summary>
    public enum InputPointMode
    {
        Manual,
        Reference,
    }
}
