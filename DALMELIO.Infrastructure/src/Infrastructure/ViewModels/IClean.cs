/*
 * Declares a single parameterless Clean method that returns nothing.
 */
namespace DALMELIO.Infrastructure.ViewModels
{
    public interface IClean
    {
        void Clean();
    }
}
