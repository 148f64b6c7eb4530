/*
 * Exposes a title together with a parameterless call that updates the location.
 */
namespace DALMELIO.Infrastructure.Interfaces
{
    public interface ILocationUpdater
    {
        string Title { get; }

        void UpdateLocation();
    }
}
