namespace DALMELIO.Algorithm.ViewModels.Geometry
{
    /// <summary>
    /// Marks the view model of one referenced geometry input of a geometry atom.
    /// </summary>
    public interface IVPGeometryRefItemControlViewModel
    {
    }
}
