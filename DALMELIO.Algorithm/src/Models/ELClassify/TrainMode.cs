namespace DALMELIO.Algorithm.Models.ELClassify
{
    /// <summary>
    /// Whether training builds a new model or updates the current one.
    /// </summary>
    public enum TrainMode
    {
        New,
        Update,
    }
}
