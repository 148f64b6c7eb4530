namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// A wrapper that exposes the platform object it holds.
    /// </summary>
    public interface IContainer<T>
    {
        T Control { get; }
    }
}
