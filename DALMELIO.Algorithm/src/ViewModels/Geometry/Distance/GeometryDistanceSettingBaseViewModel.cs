/*
 * Abstract base for the per-type distance view models. It holds the owning settings view model,
 * the per-type setting and a toggle for showing the distance. The constructor stores both inputs
 * before it calls the abstract InitRefItems. A subclass override therefore runs before the
 * subclass constructor body and can rely only on these two properties.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.Models.Geometry;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Distance
{
    public abstract class GeometryDistanceSettingBaseViewModel : ViewModel
    {
        public abstract void InitRefItems();
        public AtomGeometryDistanceSettingViewModel ViewModelInput { get; set; }
        public GeometryDistanceSettingBase DistanceSettingInput { get; set; }

        public CheckBoxHeaderViewModel ShownDistanceVM { get; set; }


        public GeometryDistanceSettingBaseViewModel(AtomGeometryDistanceSettingViewModel viewModelInput, GeometryDistanceSettingBase distanceSettingInput)
        {
            this.ViewModelInput = viewModelInput;
            this.DistanceSettingInput = distanceSettingInput;
            InitRefItems();
        }

        protected override void OnClean()
        {
            base.OnClean();
            // ShownDistanceVM is used without a check, so this throws if InitRefItems left it
            // unassigned.
            this.ShownDistanceVM.Clean();
        }

    }
}
