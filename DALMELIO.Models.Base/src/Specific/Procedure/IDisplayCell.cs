namespace DALMELIO.Models.Base.Specific.Procedure
{
    /// <summary>
    /// Position and size of an element on a canvas; each value raises its own change event.
    /// </summary>
    public interface IDisplayCell : ISerialize
    {
        string Id { get; set; }

        IPropertyData<double> Height { get; }

        IPropertyData<double> Width { get; }

        IPropertyData<double> Top { get; }

        IPropertyData<double> Left { get; }
    }
}
