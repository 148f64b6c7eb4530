/*
 * Backs the start page of the hand-eye wizard. IsLoadFromFile writes through to the manager's
 * AtomHandEyeSetting and notifies only when the value changes. Two read-only properties return
 * image paths from the "Path" section of the app settings.
 */
using DALMELIO.Core;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class NavigateStartStepViewModel : NavigateItemViewModel
    {
        public AtomHandEyeSetting Setting { get; private set; }

        public NavigateStartStepViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility)
            : base(calibManager, index, header, tip, isVisibility)
        {
            // The setting reference is captured once, so later reads and writes go to this object.
            Setting = calibManager.Setting;
        }

        public bool IsLoadFromFile
        {
            get
            {
                return Setting.IsLoadFromFile;
            }
            set
            {
                if (Setting.IsLoadFromFile == value)
                    return;
                Setting.IsLoadFromFile = value;
                RaisePropertyChanged("IsLoadFromFile");
            }
        }

        /// <summary>
        /// 加载窗口上侧标定流程图片
        /// </summary>
        public string ImagePathStart
        {
            get
            {
                // The path is read fresh on every get and is never cached.
                return ResourceManager.AppSettings("Path", "CalibrationImageStart", "");
            }
        }

        /// <summary>
        /// 加载窗口上侧标定流程图片
        /// </summary>
        public string ImagePathLoadFromFile
        {
            get
            {
                return ResourceManager.AppSettings("Path", "CalibrationImageFromFile", "");
            }
        }
    }
}
