namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Where a reference item may take its value from; combined as a filter.
    /// </summary>
    [System.Flags]
    public enum DataSource
    {
        // Sources the algorithm views leave out of their filters.
        Reference = 256,
        SelectFlowPage = 512,

        Manual = 1,
        Atom = 2,
        Variable = 4,
        Recipe = 8,
        GroupInput = 16,
        SystemVariable = 32,
        AlgoCntrFlowInput = 64,
        AlgoCntrFlowVariable = 128
    }
}
