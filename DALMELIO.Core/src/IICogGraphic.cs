/*
 * Wraps a graphic object and exposes the wrapped instance through a read-write Control property.
 */
namespace DALMELIO.Core
{
    public interface IICogGraphic
    {
        object Control { set; get; }
    }
}
