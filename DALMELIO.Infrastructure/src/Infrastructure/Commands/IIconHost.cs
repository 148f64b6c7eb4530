
/*
 * Interface for types with a settable Icon; ButtonCommand implements it.
 */
namespace DALMELIO.Infrastructure.Commands
{
    public interface IIconHost
    {
        object Icon { get; set; }
    }
}
