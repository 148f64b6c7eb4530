/*
 * Base class for every hand-eye wizard page. The constructor stores the shared CalibManager,
 * subscribes to its camera-stand, step-list and current-step events, and builds one
 * CalibStepViewModel per calibration step. Each event is forwarded to a protected virtual method
 * that derived pages can override. OnCurrentStepChanged resolves the manager's current step to the
 * matching view model. OnClean reverses the subscriptions and releases the step view models.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core.HandEye;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.Common.Wizard;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.HandEye
{
    public abstract class NavigateItemViewModel : NavigateBarItemViewModel
    {
        #region Property
        public CalibManager CalibManager { get; private set; }

        public ObservableCollection<CalibStepViewModel> CalibStepVMs { get; set; }

        private CalibStepViewModel _currentStepVM;
        public CalibStepViewModel CurrentStepVM
        {
            get => this._currentStepVM;
            set
            {
                if (_currentStepVM == value)
                    return;
                this._currentStepVM = value;

                RaisePropertyChanged(nameof(CurrentStepVM));
            }
        }
        #endregion

        #region Construction + Destruction
        public NavigateItemViewModel(CalibManager calibManager, int index, string header, string tip, bool isVisibility)
        {
            this.CalibManager = calibManager;

            calibManager.CameraStandChanged += this.CalibManager_CameraStandChanged;
            calibManager.CalibStepChanged += this.CalibManager_CalibStepChanged;
            calibManager.CurrentStepChanged += CalibManager_CurrentStepChanged;

            Index = index;
            Header = header;
            Tip = tip;
            IsVisible = isVisibility;
            // CurrentStepVM is not set here; it stays null until CalibManager raises
            // CurrentStepChanged or CalibStepChanged.
            CalibStepVMs = new ObservableCollection<CalibStepViewModel>(calibManager.CalibSteps.Select(x => new CalibStepViewModel(calibManager.Atom, x)));
        }

        /// <summary>
        /// Child steps are cleaned first, then the events are detached, and CalibManager is nulled
        /// before base cleanup. Derived classes that still need CalibManager must use it before
        /// calling this method.
        /// </summary>
        protected override void OnClean()
        {
            foreach (var item in CalibStepVMs)
            {
                item.Clean();
            }
            _currentStepVM = null;
            CalibStepVMs.Clear();
            CalibStepVMs = null;

            CalibManager.CameraStandChanged -= CalibManager_CameraStandChanged;
            CalibManager.CalibStepChanged -= CalibManager_CalibStepChanged;
            CalibManager.CurrentStepChanged -= CalibManager_CurrentStepChanged;

            CalibManager = null;

            base.OnClean();
        }
        #endregion

        #region Method

        /// <summary>
        /// Prefixes "Atom.Calibration." to the key, so "Remove" is looked up as
        /// "Atom.Calibration.Remove".
        /// </summary>
        public string Translate(string key)
        {
            return TranslateHelper.Translate("Atom.Calibration." + key, true);
        }

        private void CalibManager_CameraStandChanged(object sender, CalibrationEventArgs<ICameraStand> e)
        {
            OnCameraStandChanged(e);
        }
        private void CalibManager_CalibStepChanged(object sender, System.EventArgs e)
        {
            OnCalibStepChanged();
        }

        private void CalibManager_CurrentStepChanged(object sender, ICalibStep e)
        {
            OnCurrentStepChanged(e);
        }
        protected virtual void OnCameraStandChanged(CalibrationEventArgs<ICameraStand> e)
        {
        }
        /// <summary>
        /// The whole step list is rebuilt as a new collection instance, so PropertyChanged must be
        /// raised for it. The current step is then re-resolved, because the previous CurrentStepVM
        /// now points at a cleaned object.
        /// </summary>
        protected virtual void OnCalibStepChanged()
        {
            foreach (var item in CalibStepVMs)
            {
                item?.Clean();
            }
            CalibStepVMs.Clear();

            CalibStepVMs = new ObservableCollection<CalibStepViewModel>(CalibManager.CalibSteps.Select(x => new CalibStepViewModel(CalibManager.Atom, x)));
            RaisePropertyChanged(nameof(CalibStepVMs));
            OnCurrentStepChanged(CalibManager.CurrentStep);
        }
        /// <summary>
        /// A null step clears the selection. Otherwise the step is matched by Index, and if no view
        /// model matches, the previous selection is left unchanged.
        /// </summary>
        protected virtual void OnCurrentStepChanged(ICalibStep e)
        {
            if (e == null)
            {
                CurrentStepVM = null;
                return;
            }
            var vm = CalibStepVMs.FirstOrDefault(x => x.CalibStep.Index == e.Index);
            if (vm != null)
            {
                CurrentStepVM = vm;
            }
        }

        /// <summary>
        /// A lazy iterator that translates each enum name on every enumeration. For example,
        /// CalculateMode.ManualCalculate is paired with the text for
        /// "Atom.Calibration.ManualCalculate".
        /// </summary>
        protected IEnumerable<KeyValuePair<System.Enum, string>> GetEnumValues(System.Type enumType)
        {
            var values = System.Enum.GetValues(enumType).Cast<System.Enum>();
            foreach (var item in values)
            {
                yield return new KeyValuePair<System.Enum, string>(item, Translate(item.ToString()));
            }
        }
        #endregion
    }
}
