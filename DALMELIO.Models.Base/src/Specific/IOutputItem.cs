namespace DALMELIO.Models.Base.Specific
{
    /// <summary>
    /// One output of a step, which later steps can reference.
    /// </summary>
    public interface IOutputItem : IDataItem
    {
    }

    /// <summary>
    /// One common result of a step, such as its run time or result flag.
    /// </summary>
    public interface ICommonResultItem : IDataItem
    {
    }

    /// <summary>
    /// The outputs of a step.
    /// </summary>
    public interface IOutputItems : IModifiableDataItems<IOutputItem>
    {
    }

    /// <summary>
    /// The common results of a step.
    /// </summary>
    public interface ICommonResultItems : IModifiableDataItems<ICommonResultItem>
    {
    }
}
