/*
 * Declares one call that returns a dump of event handlers as a string.
 */
namespace DALMELIO.Infrastructure.Utilities
{
    public interface IDebugDump
    {
        string DumpEventHandlers();
    }
}
