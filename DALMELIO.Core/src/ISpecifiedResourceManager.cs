/*
 * Provides a single operation that refreshes the specified product definitions.
 */
namespace DALMELIO.Core
{
    public interface ISpecifiedResourceManager
    {
        void UpdateSpecifiedProductDefinitions();
    }
}
