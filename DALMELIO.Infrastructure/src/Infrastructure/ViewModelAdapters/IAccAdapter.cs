/*
 * Declares a read-only float AccFactor and a read-only int AccIntervals.
 */
namespace DALMELIO.Infrastructure.ViewModelAdapters
{
    public interface IAccAdapter
    {
        float AccFactor { get; }
        int AccIntervals { get; }
    }
}
