namespace DALMELIO.Presentation.ViewModels.Common.Reference
{
    /// <summary>
    /// Kind of a node in the reference tree.
    /// </summary>
    public enum ReferenceTreeNode
    {
        None,
        Cancel,
        Virtual,
        AtomsRoot,
        FlowPageSet,
        FlowPage,
        Atom,
        AtomChild,
        AtomOutput,
        ItemChild,
        VariableSet,
        VariableGroup,
        VariableItem,
        RecipeSet,
        RecipeTemplate,
        RecipeItem,
        GroupInputSet,
        GroupInput,
        AlgoFlowInputSet,
        AlgoFlowInput,
        AlgoFlowVariableSet,
        AlgoFlowVariableItem,
        MPAItem
    }
}
