/*
 * Declares a settable integer Sequence value on implementing types.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface ISequence
    {
        int Sequence { get; set; }
    }
}
