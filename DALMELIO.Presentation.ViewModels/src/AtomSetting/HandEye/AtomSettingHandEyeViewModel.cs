/*
 * Provides the settings screen for a hand-eye calibration atom. The atom's setting supplies a
 * CalibManager, and its calibration service builds the navigation view model that the content view
 * binds to. Import and export move the whole setting through files whose extension comes from that
 * same service. When an import replaces the setting, the old navigation view model is cleaned and
 * a new one is built from the reloaded CalibManager. Cleaning this view model releases the
 * navigation view model as well.
 */
using System;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public class AtomSettingHandEyeViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Owned by this view model: on import it is cleaned and replaced, and in OnClean it is
        /// cleaned and set to null.
        /// </summary>
        private CalibrationNavigateManagerViewModel _calibrationNavigateManagerViewModel;


        public override AtomSettingWindowSize WindowSize => AtomSettingWindowSize.ExtraLarge;

        /// <summary>
        /// Null when the atom's setting is not an AtomHandEyeSetting; the constructor and both file
        /// operations dereference it.
        /// </summary>
        public AtomHandEyeSetting Setting => Atom.Setting as AtomHandEyeSetting;

        public CalibrationNavigateManagerViewModel CalibrationNavigateManagerViewModel
        {
            get { return _calibrationNavigateManagerViewModel;}
            set
            {
                if(_calibrationNavigateManagerViewModel != value)
                {
                    _calibrationNavigateManagerViewModel = value;
                    RaisePropertyChanged(nameof(CalibrationNavigateManagerViewModel));
                }
            }
        }

        public bool ReadOnly { get; set; }

        /// <summary>
        /// Passes straight through to the navigation view model, so it can only be read or written
        /// while one is assigned.
        /// </summary>
        public bool IsEditMode
        {
            get => CalibrationNavigateManagerViewModel.IsEditMode;
            set => CalibrationNavigateManagerViewModel.IsEditMode = value;
        }

        public AtomSettingHandEyeViewModel(IAtom atom) : base(atom)
        {
            #region 设置导出和导入命令可执行
            this.ImportCommand.IsVisible = true;
            this.ExportCommand.IsVisible = true;
            #endregion

            #region 内容视图
            // Assigned to the field rather than the property, so no change notification is raised
            // during construction.
            _calibrationNavigateManagerViewModel = CreateCalibrationNavigateManagerViewModel(this.Setting.CalibManager);
            #endregion
        }

        protected override bool ShowWaitingWindowWhenManualRun { get; } = false;

        protected CalibrationNavigateManagerViewModel CreateCalibrationNavigateManagerViewModel(CalibManager calibManager)
        {
            // The service's result is cast with as, so a result of any other type becomes null.
            return calibManager.CalibrationService.CreateCalibrationNavigateManagerViewModel(calibManager) as CalibrationNavigateManagerViewModel;
        }

        protected override bool DoImport(object obj)
        {
            string desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // For a service extension E the filter reads "Calib files(*E)|*E", and the dialog
            // starts on the desktop.
            var ret = DialogUtilities.OpenFile($"Calib files(*{this.Setting.CalibManager.CalibrationService.GetConfigFileExtension()})|*{this.Setting.CalibManager.CalibrationService.GetConfigFileExtension()}", desktopDirectory, out var filePath);
            if (ret)
            {
                // The old navigation view model was built on the previous CalibManager, so it is
                // cleaned before the setting is reloaded. The new one is then built from the
                // reloaded state and shown from its first page.
                _calibrationNavigateManagerViewModel?.Clean();
                _calibrationNavigateManagerViewModel = null;

                (Atom.Setting as AtomHandEyeSetting).LoadFromFile(filePath);
                _calibrationNavigateManagerViewModel = CreateCalibrationNavigateManagerViewModel(this.Setting.CalibManager);
                _calibrationNavigateManagerViewModel.CurrentIndex = 0;
                // The field was written directly rather than through the property, so the binding
                // has to be told explicitly.
                RaisePropertyChanged(nameof(CalibrationNavigateManagerViewModel));
            }

            // False means the dialog was cancelled and nothing was loaded.
            return ret;
        }

        protected override bool DoExport(object obj)
        {
            // Despite its name this holds a full default file path: the desktop folder, then the
            // atom's display name plus the service's extension. SaveFile replaces it by reference
            // with the path the user picks.
            string desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\" + Atom.DisplayName + this.Setting.CalibManager.CalibrationService.GetConfigFileExtension();
            var ret = DialogUtilities.SaveFile(ref desktopDirectory, $"Calib files(*{this.Setting.CalibManager.CalibrationService.GetConfigFileExtension()})|*{this.Setting.CalibManager.CalibrationService.GetConfigFileExtension()}");
            if (ret)
            {
                var dirPath = Path.GetDirectoryName(desktopDirectory);
                // The chosen folder is created if it is missing before the setting is written.
                if (!Directory.Exists(dirPath))
                    Directory.CreateDirectory(dirPath);

                (Atom.Setting as AtomHandEyeSetting).ExportToFile(desktopDirectory);
            }

            return ret;
        }

        protected override void OnClean()
        {
            base.OnClean();

            _calibrationNavigateManagerViewModel?.Clean();
            _calibrationNavigateManagerViewModel = null;
        }
    }
}
