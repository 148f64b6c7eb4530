/*
 * Builds the status light tool's editors from its HMIStatusLightInputSetting: reference editors
 * for the IsEnabled and Status entries and color pickers whose lambdas read and write the true and
 * false colors directly on the setting.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIStatusLightViewModel : HMIToolThumbnailViewModel

    {
        public RefItemControlViewModel IsEnabledVM { get; set; }
        public RefItemControlViewModel StatusVM { get; set; }
        public ColorPickerHeaderViewModel TrueColorVM { get; set; }
        public ColorPickerHeaderViewModel FalseColorVM { get; set; }
        public HMIStatusLightViewModel(IHMITool tool) : base(tool)
        {

        }

        #region Initial

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            var setting = HMITool.InputSetting as HMIStatusLightInputSetting;
            // For another setting type no editor is created and all four editor properties stay
            // null.
            if (setting != null)
            {
                IsEnabledVM = new HMIRefItemControlViewModel(setting, setting.IsEnabled)
                {
                    Description = "HMI.StatusLight.IsEnabled"
                };

                StatusVM = new HMIRefItemControlViewModel(setting, setting.Status)
                {
                    Description = "HMI.StatusLight.Status"
                };

                TrueColorVM = new ColorPickerHeaderViewModel("HMI.StatusLight.TrueColor",
                                                        x => setting.TrueColor = x,
                                                        () => setting.TrueColor);
                FalseColorVM = new ColorPickerHeaderViewModel("HMI.StatusLight.FalseColor",
                                                        x => setting.FalseColor = x,
                                                        () => setting.FalseColor);
                // Items receive the editors in this order: enable, status, true color, false
                // color.
                Items.Add(IsEnabledVM);
                Items.Add(StatusVM);
                Items.Add(TrueColorVM);
                Items.Add(FalseColorVM);
            }
        }

        #endregion
    }
}
