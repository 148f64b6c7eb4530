/*
 * Pairs two label view models, one for a label and one for a region number, with a CanDisplay
 * flag. An instance is built either from two ready view models or from a LabelItem, whose VPLabel
 * and RegionNoLabel each go through VPGeometryViewModelFactory. Cleaning passes on to whichever
 * label view models are set.
 */
using DALMELIO.Services.Zalnovio.MPA;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.Geometry;
using DALMELIO.Models.Base.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Record
{
    public class LabelItemViewModel : Infrastructure.ViewModels.ViewModel
    {
        /// <summary>
        /// MPA Label ViewModel
        /// </summary>
        public VPLabelViewModel LabelVM { get; private set; }

        /// <summary>
        /// MPA
        /// </summary>
        public VPLabelViewModel RegionNoLabelVM { get; private set; }

        private bool _canDisplay = true;

        public bool CanDisplay
        {
            get { return _canDisplay; }
            set
            {
                // An equal value is ignored, so a repeated assignment raises no CanDisplay
                // notification.
                if( _canDisplay != value )
                {
                    _canDisplay = value;
                    RaisePropertyChanged( "CanDisplay" );
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="labelVM">MPA Label viewmodel</param>
        /// <param name="regionNoVM">MPA RegionNo viewmodel</param>
        public LabelItemViewModel( VPLabelViewModel labelVM, VPLabelViewModel regionNoVM )
        {
            LabelVM = labelVM;
            RegionNoLabelVM = regionNoVM;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="labelItem">LabelItem</param>
        public LabelItemViewModel( LabelItem labelItem )
        {
            // The as cast leaves a property null when the factory returns null or a view model
            // that is not a VPLabelViewModel, and OnClean's null-conditional calls allow for that.
            LabelVM = VPGeometryViewModelFactory.CreateViewModel( labelItem.VPLabel ) as VPLabelViewModel;
            RegionNoLabelVM = VPGeometryViewModelFactory.CreateViewModel( labelItem.RegionNoLabel ) as VPLabelViewModel;
        }

        protected override void OnClean()
        {
            LabelVM?.Clean();
            RegionNoLabelVM?.Clean();
        }
    }
}
