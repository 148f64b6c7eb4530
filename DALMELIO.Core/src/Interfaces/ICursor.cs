namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// A mouse cursor of the UI layer, passed around without naming the UI's own type.
    /// </summary>
    public interface ICursor
    {
        object Control { get; }
    }
}
