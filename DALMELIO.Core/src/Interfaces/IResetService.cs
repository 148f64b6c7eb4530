namespace DALMELIO.Core.Interfaces
{
    /// <summary>
    /// A service that returns to its initial state when the project is closed.
    /// </summary>
    public interface IResetService
    {
        void Reset();
    }
}
