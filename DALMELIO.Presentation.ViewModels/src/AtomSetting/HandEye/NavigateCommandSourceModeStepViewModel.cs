/*
 * Binds the command source mode step to the CalibManager's CommandSourceMode, writing and raising
 * a change only when the value differs. Two image paths come from application settings.
 */
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateCommandSourceModeStepViewModel : NavigateItemViewModel
    {
        public NavigateCommandSourceModeStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility) : base(calibManager, index, header, tip, isVisibility)
        {
        }

        public CommandSourceMode CommandSourceMode
        {
            get => CalibManager.CommandSourceMode;
            set
            {
                if (CalibManager.CommandSourceMode == value) return;
                // Unlike the other mode steps, this setter neither rebuilds steps nor fires an
                // event.
                CalibManager.CommandSourceMode = value;
                RaisePropertyChanged();
            }
        }

        public string ImagePathTCP => ResourceManager.AppSettings("Path", "CalibrationTCP", "");
        public string ImagePathPLC => ResourceManager.AppSettings("Path", "CalibrationPLC", "");
    }
}
