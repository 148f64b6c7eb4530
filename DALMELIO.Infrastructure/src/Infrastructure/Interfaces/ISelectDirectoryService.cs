/*
 * Declares one call that turns a directory-selection context into a result.
 */
namespace DALMELIO.Infrastructure.Interfaces
{
    public interface ISelectDirectoryService
    {
        DetermineDirectoryResult DetermineDirectory(DetermineDirectoryContext context);
    }
}
