/*
 * Builds the property rows for a timer atom: a unit choice and an interval field whose maximum
 * depends on the unit. Changing the unit stores it in the setting and recomputes that maximum.
 * UpdateControlStatus leaves both rows enabled after the base class runs, and OnClean detaches the
 * unit handler.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Signal
{
    public class AtomSettingTimerViewModel : AtomSettingViewModelBase
    {
        private AtomTimerSetting _setting;
        private EnumChoiceHeaderViewModel _unitVM;
        private IntTextBoxHeaderViewModel _intervalVm;
        public AtomSettingTimerViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            // If the input setting is not a timer setting, no rows are created and both fields
            // stay null.
            _setting = InputSetting as AtomTimerSetting;
            if (_setting != null)
            {
                _unitVM = new EnumChoiceHeaderViewModel(
                    "Atom.Timer.Unit",
                    typeof(TimerUnitType), _setting.UnitType);
                _unitVM.SelectItemChanged += OnUnitSelectItemChanged;
                _intervalVm = new IntTextBoxHeaderViewModel("Atom.Timer.Interval",
                    v => { _setting.Interval = v; },
                    () => { return _setting.Interval; });
                Items.Add(_unitVM);
                Items.Add(_intervalVm);
                // Called after _intervalVm exists, so the interval field starts with the maximum
                // for the stored unit.
                UpdateUnitMaxValue();
            }
        }

        private void OnUnitSelectItemChanged(object sender, EventArgs e)
        {
            _setting.UnitType = (TimerUnitType) _unitVM.SelectedItem.Value;
            UpdateUnitMaxValue();
        }

        protected override void OnClean()
        {
            base.OnClean();
            _unitVM.SelectItemChanged -= OnUnitSelectItemChanged;
        }

        /// <summary>
        /// Both rows are set enabled after the base method, so any state the base applies to them
        /// is overridden.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            _intervalVm.IsEnabled = true;
            _unitVM.IsEnabled = true;
        }

        /// <summary>
        /// Picks the interval maximum for the current unit, for example 596 for Hour and 24 for
        /// Day. An unlisted unit leaves max at -1, so the field's existing MaxValue is kept, and a
        /// null _intervalVm is skipped.
        /// </summary>
        private void UpdateUnitMaxValue()
        {
            var max = -1;
            switch (_setting.UnitType)
            {
                case TimerUnitType.MiniSecond:
                    max = int.MaxValue;
                    break;
                case TimerUnitType.Second:
                    max = 2147483;
                    break;
                case TimerUnitType.Minute:
                    max = 35791;
                    break;
                case TimerUnitType.Hour:
                    max = 596;
                    break;
                case TimerUnitType.Day:
                    max = 24;
                    break;
            }

            if (max > 0 && _intervalVm != null)
            {
                _intervalVm.MaxValue = max;
            }
        }
    }
}
