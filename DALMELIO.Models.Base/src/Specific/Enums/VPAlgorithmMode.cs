namespace DALMELIO.Models.Base.Specific.Enums
{
    /// <summary>
    /// How the licence lets the algorithm library run: in evaluation mode (the default, with no
    /// licence) its atoms stop some hours after start-up; an official licence has no such limit.
    /// </summary>
    public enum VPAlgorithmMode
    {
        Evaluative,
        Official,
    }
}
