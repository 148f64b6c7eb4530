namespace DALMELIO.Models.Base.Specific.Factory
{
    /// <summary>
    /// Marks the view model of an operator window tool, as the creators registered with
    /// IHMIViewModelCreatorFactory return it.
    /// </summary>
    public interface IHMIToolViewModel
    {
    }
}
