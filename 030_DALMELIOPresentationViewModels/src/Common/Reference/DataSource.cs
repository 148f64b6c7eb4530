namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Where a reference item may take its value from; combined as a filter.
    /// </summary>
    [System.Flags]
    public enum DataSource
    {
        Manual = 1,
        Atom = 2,
        Variable = 4,
        Recipe = 8,
        GroupInput = 16,
        SystemVariable = 32,
        AlgoCntrFlowInput = 64,
        AlgoCntrFlowVariable = 128,

        /// <summary>
        /// Every source an atom's input can take, as atom input collections offer by default.
        /// </summary>
        AtomInputObject = Manual | Atom | Variable | Recipe | GroupInput | SystemVariable | AlgoCntrFlowInput | AlgoCntrFlowVariable
    }
}
