/*
 * Edits a counter atom's settings through three reference-editor view models, for start value,
 * maximum value and auto-reset, all bound to the counter setting. It also exposes a command that
 * resets the atom's output count directly. The editors and the command are built in
 * InitializeSettingItems rather than the constructor. Each property setter raises PropertyChanged
 * only when a different instance is assigned.
 */
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;
using DALMELIO.Presentation.ViewModels.Common.Reference;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class AtomSettingCounterViewModel : AtomSettingViewModelBase
    {

        /// <summary>
        /// Null when InputSetting is not an AtomCounterSetting. In that case the three editors are
        /// never created.
        /// </summary>
        private AtomCounterSetting _setting;

        /// <summary>
        /// Does no setup of its own. Editors and the command come from the InitializeSettingItems
        /// override.
        /// </summary>
        public AtomSettingCounterViewModel(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// InitializeSettingItems assigns the backing fields directly and bypasses the setters, so
        /// no PropertyChanged is raised for that first assignment.
        /// </summary>
        private RefItemControlViewModel _startValueViewModel;
        public RefItemControlViewModel StartValueViewModel
        {
            get { return _startValueViewModel; }
            set
            {
                if (_startValueViewModel != value)
                {
                    _startValueViewModel = value;
                    RaisePropertyChanged(nameof(StartValueViewModel));
                }
            }
        }

        private RefItemControlViewModel _maxValueViewModel;
        public RefItemControlViewModel MaxValueViewModel
        {
            get { return _maxValueViewModel; }
            set
            {
                if (_maxValueViewModel != value)
                {
                    _maxValueViewModel = value;
                    RaisePropertyChanged(nameof(MaxValueViewModel));
                }
            }
        }

        private RefItemControlViewModel _autoResetViewModel;

        public RefItemControlViewModel AutoResetViewModel
        {
            get { return _autoResetViewModel; }
            set
            {
                if (_autoResetViewModel != value)
                {
                    _autoResetViewModel = value;
                    RaisePropertyChanged(nameof(AutoResetViewModel));
                }
            }
        }

        public ButtonCommand ManualResetCommand { get; set; }

        /// <summary>
        /// ManualResetCommand is created even when the setting has the wrong type. Only the editors
        /// depend on _setting.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            _setting = InputSetting as AtomCounterSetting;

            ManualResetCommand = new ButtonCommand("ManualReset", OnManualReset)
            {
                Icon = IconEnum.Reset,
                Description="Atom.Counter.ManualReset"
            };

            if (_setting != null)
            {
                // Start and maximum values are limited to 0 or more. Auto-reset has no minimum
                // set.
                _startValueViewModel = new AtomRefItemControlViewModel(Atom, _setting,_setting.StartValue)
                {
                    Description = "Atom.Counter.StartValue",
                    MinValue = 0
                };
                _maxValueViewModel = new AtomRefItemControlViewModel(Atom, _setting, _setting.MaxValue)
                {
                    Description = "Atom.Counter.MaxValue",
                    MinValue = 0
                };
                _autoResetViewModel = new AtomRefItemControlViewModel(Atom, _setting,_setting.AutoReset)
                {
                    Description = "Atom.Counter.AutoReset"
                };
            }
        }

        /// <summary>
        /// The as-cast gives null if the atom is not an AtomCounter, and the call then throws
        /// NullReferenceException.
        /// </summary>
        private void OnManualReset(object obj)
        {
            (Atom as AtomCounter).ManualResetOutputCount();
        }

        /// <summary>
        /// Requires all three editors to exist, which holds only when InputSetting was an
        /// AtomCounterSetting. The editors are cleaned before base cleanup runs.
        /// </summary>
        protected override void OnClean()
        {
            _startValueViewModel.Clean();
            _maxValueViewModel.Clean();
            _autoResetViewModel.Clean();
            base.OnClean();
        }
    }
}
