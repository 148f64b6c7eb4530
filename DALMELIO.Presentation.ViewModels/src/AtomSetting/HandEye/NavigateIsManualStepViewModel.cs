/*
 * Wizard page that chooses between manual and automatic calibration and writes the choice directly
 * to CalibManager.IsManual. It also supplies two illustration image paths, read from the "Path"
 * section of the app settings and defaulting to an empty string.
 */
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;
using DALMELIO.Algorithm.Wrapper;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateIsManualStepViewModel : NavigateItemViewModel
    {
        #region Property
        public bool IsManual
        {
            get => this.CalibManager.IsManual;
            set
            {
                // Equal values return early, so PropertyChanged is raised only when the value
                // actually changes.
                if (this.CalibManager.IsManual == value)
                    return;
                this.CalibManager.IsManual = value;
                RaisePropertyChanged("IsManual");
            }
        }

        public string ImagePathManual => DALMELIO.Core.ResourceManager.AppSettings("Path", "CalibrationImageManual", "");

        public string ImagePathAuto => DALMELIO.Core.ResourceManager.AppSettings("Path", "CalibrationImageAuto", "");

        #endregion

        #region Construction + Destruction
        public NavigateIsManualStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }
        #endregion
    }
}
