namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// A brush of the UI layer, passed around without naming the UI's own type.
    /// </summary>
    public interface IBrush
    {
        object Control { get; }
    }
}
