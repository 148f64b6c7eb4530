namespace DALMELIO.AlgorithmCntr.ViewModels.Supports
{
    /// <summary>Whether a row of a link tooltip shows an input of the item or an output.</summary>
    public enum InputOutputItemMode
    {
        IsInput,
        IsOutput,
    }

    /// <summary>How a row of a link tooltip joins its two sides: a value, an arrow, or an assignment.</summary>
    public enum InputOutputOperators
    {
        ShowValue,
        ShowArrow,
        Assign,
    }
}
