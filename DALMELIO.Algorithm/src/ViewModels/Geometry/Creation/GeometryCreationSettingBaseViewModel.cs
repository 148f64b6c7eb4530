/*
 * Base class for the per-type child view models of geometry creation. The constructor stores the
 * parent view model and the type's setting, then calls InitRefItems.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Algorithm.Models.Geometry;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation
{
    public abstract class GeometryCreationSettingBaseViewModel : ViewModel
    {
        #region Properties

        public AtomGeometryCreationSettingViewModel ViewModelInput { get; set; }

        public GeometryCreationSettingBase CreationSettingInput { get; set; }
        #endregion

        #region Constructor
        public GeometryCreationSettingBaseViewModel(
            AtomGeometryCreationSettingViewModel viewModelInput, GeometryCreationSettingBase creationSettingInput)
        {
            this.ViewModelInput = viewModelInput;
            this.CreationSettingInput = creationSettingInput;

            // InitRefItems runs during base construction, before any derived constructor body, and
            // relies on both properties being set above.
            InitRefItems();
        }

        public abstract void InitRefItems();

        #endregion
    }
}
