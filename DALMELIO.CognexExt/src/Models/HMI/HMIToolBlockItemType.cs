namespace DALMELIO.CognexExt.Models.HMI
{
    /// <summary>Whether an HMI editor entry edits the whole tool block or only the tools it names.</summary>
    public enum HMIToolBlockItemType
    {
        TotalToolBlock,
        CogTools
    }
}
