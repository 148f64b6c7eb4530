/*
 * Lets an object produce a dump of itself as an untyped object.
 */
namespace DALMELIO.Infrastructure.Interfaces
{
    public interface IDumpable
    {
        object Dump();
    }
}
