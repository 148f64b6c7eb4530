/*
 * Edits the point case of geometry creation: two reference inputs for X and Y, and one checkbox
 * that switches the point in the result display. InitRefItems builds all of them from a
 * GeometryCreationSetting_Point, and OnClean releases them.
 */
using DALMELIO.Core;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Algorithm.Models.Geometry;

namespace DALMELIO.Algorithm.ViewModels.Geometry.Creation
{
    public class GeometryCreationSettingViewModel_Point : GeometryCreationSettingBaseViewModel
    {
        #region Properties
        /// <summary>
        /// The input data model
        /// </summary>
        public GeometryCreationSetting_Point Setting_Point { get; set; }


        public RefItemControlViewModel RefPointXViewModel { get; set; }
        public RefItemControlViewModel RefPointYViewModel { get; set; }

        /// <summary>
        /// Display Point
        /// </summary>
        public CheckBoxHeaderViewModel ShowPointVM { get; set; }
        #endregion

        #region Constructor

        public GeometryCreationSettingViewModel_Point(
            AtomGeometryCreationSettingViewModel viewModelInput, GeometryCreationSettingBase creationSettingInput)
            : base(viewModelInput, creationSettingInput)
        {

        }
        #endregion

        #region Clean
        /// <summary>
        /// Expects InitRefItems to have found a GeometryCreationSetting_Point, since this calls
        /// Clean on all three children.
        /// </summary>
        protected override void OnClean()
        {
            RefPointXViewModel.Clean();
            RefPointYViewModel.Clean();
            ShowPointVM.Clean();

            base.OnClean();
        }
        #endregion



        #region Methods
        public override void InitRefItems()
        {
            GeometryCreationSettingBase setting = this.CreationSettingInput;

            if (setting is GeometryCreationSetting_Point setting_Point)
            {
                this.Setting_Point = setting_Point;

                // Toggling writes ShowPoint into the setting and asks the parent to refresh its
                // result record; the getter reads ShowPoint back.
                ShowPointVM = new CheckBoxHeaderViewModel(
                    "Atom.Algorithm2D.ShowPoint",
                    v => { setting_Point.ShowPoint = v; ViewModelInput.UpdateResultRecord(); },
                    () => { return setting_Point.ShowPoint; });

                // The checkbox goes into the parent's graphic display list, which the parent page
                // clears before each new child is built.
                ViewModelInput.ShowGraphicPageVM.ResultGraphicItems.Add(this.ShowPointVM);

                // These inputs are bound to the setting's RefPointX and RefPointY, with plain X
                // and Y as descriptions rather than translation keys.
                RefPointXViewModel = new AtomRefItemControlViewModel(setting_Point._atomAlgo, setting_Point._atomAlgoSetting, setting_Point.RefPointX) { Description = "X" };
                RefPointYViewModel = new AtomRefItemControlViewModel(setting_Point._atomAlgo, setting_Point._atomAlgoSetting, setting_Point.RefPointY) { Description = "Y" };
            }
        }

        #endregion
    }
}
