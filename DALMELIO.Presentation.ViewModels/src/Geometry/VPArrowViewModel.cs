/*
 * Wraps a VPArrow in the point view model and adds no members of its own.
 */
using DALMELIO.Core.Geometry;

namespace DALMELIO.Presentation.ViewModels.Geometry
{
    public class VPArrowViewModel : VPPointRViewModel
    {
        public VPArrowViewModel(VPArrow arrow) : base(arrow)
        {
        }
    }
}
