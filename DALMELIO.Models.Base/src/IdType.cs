namespace DALMELIO.Models.Base
{
    /// <summary>
    /// Kinds of objects that can carry identifiers.
    /// </summary>
    public enum IdType
    {
        Atom,
        HMI,
        Variable,
        Recipe,
        Device,
        HMIWindow,
        SystemVariable,
        Log,
        GroupInput,
        InnerAtom,
        AlgoFlow,
        AlgoFlowVar,

        // Kinds the engine's reference checks name; IDHelper gives no id these kinds.
        ParaInput,
        ParaOutput,
        InputImageData,
        InputBinData,
        Image3dLocation,
        AlgoFlowAtom
    }
}
