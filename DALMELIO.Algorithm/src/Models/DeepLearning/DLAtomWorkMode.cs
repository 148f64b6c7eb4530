namespace DALMELIO.Algorithm.Models.DeepLearning
{
    /// <summary>
    /// Whether a deep-learning atom infers with the engine's CPU or GPU library.
    /// </summary>
    public enum DLAtomWorkMode
    {
        CPU,
        GPU,
    }
}
