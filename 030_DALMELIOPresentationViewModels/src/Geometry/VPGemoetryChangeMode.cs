namespace DALMELIO.Presentation.ViewModels.Geometry
{
    /// <summary>
    /// What changed on a geometry view model.
    /// </summary>
    public enum VPGemoetryChangeMode
    {
        Pose,
        Selection,
        Color,
        Tip,
        Editable,
        IsShow,
        SpaceName
    }

    public delegate void GeometryViewModelChangedDelegate(VPGeometryViewModel sender, VPGemoetryChangeMode mode);
}
