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
        SpaceName,

        // Names the algorithm views use for the same changes.
        Selected = Selection,
        PropertyChanged = Pose
    }

    public delegate void GeometryViewModelChangedDelegate(VPGeometryViewModel sender, VPGemoetryChangeMode mode);
}
