using DALMELIO.Presentation.ViewModels.Common.Reference.RefGeometry;
using DALMELIO.Presentation.ViewModels.Geometry;

namespace DALMELIO.Presentation.ViewModels.Record
{
    /// <summary>
    /// Raised by a record view model when a result graphic becomes the selected one.
    /// </summary>
    public delegate void SelectedResultGraphicChangedDelegate(VPGeometryViewModel vm);

    /// <summary>
    /// Raised by a record view model when one of its reference ROIs becomes the selected one.
    /// </summary>
    public delegate void SelectedROIChangedDelegate(RefGeometryViewModel vm);
}
