/*
 * Builds the property rows for a schedule atom: an interval mode choice, a period field, and hour,
 * minute and second fields limited to 0–23, 0–59 and 0–59. Each field reads and writes the
 * schedule setting directly through its getter and setter lambdas. A mode change writes the new
 * mode back and toggles the period field's visibility. OnClean detaches the mode handler.
 */
using System;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Signal
{
    public class AtomSettingScheduleViewModel: AtomSettingViewModelBase
    {
        private AtomScheduleSettings _setting;
        private EnumChoiceHeaderViewModel _intervalTypeVm;
        private IntTextBoxHeaderViewModel _periodVm;
        public AtomSettingScheduleViewModel(IAtom atom) : base(atom)
        {
        }

        protected override void InitializeSettingItems()
        {
            // If the input setting is not a schedule setting, no rows are added and the row fields
            // stay null.
            _setting = InputSetting as AtomScheduleSettings;
            if (_setting != null)
            {
                _intervalTypeVm = new EnumChoiceHeaderViewModel(
                    "Atom.Schedule.Mode",
                    typeof(IntervalType), _setting.IntervalType);
                // Subscribed so later mode changes reach _modeVm_SelectItemChanged; OnClean
                // removes it.
                _intervalTypeVm.SelectItemChanged += _modeVm_SelectItemChanged;
                Items.Add(_intervalTypeVm);

                // The period field starts hidden unless the stored mode is Day.
                _periodVm = new IntTextBoxHeaderViewModel("Atom.Schedule.Period",
                    v => { _setting.Period = v; },
                    () => { return _setting.Period; }) {IsVisible = _setting.IntervalType == IntervalType.Day};
                Items.Add(_periodVm);

                Items.Add(new IntTextBoxHeaderViewModel("Atom.Schedule.Hour",
                        v => { _setting.Hour = v; },
                        () => { return _setting.Hour; })
                    {MinValue = 0, MaxValue = 23});
                Items.Add(new IntTextBoxHeaderViewModel("Atom.Schedule.Minute",
                        v => { _setting.Minute = v; },
                        () => { return _setting.Minute; })
                    {MinValue = 0, MaxValue = 59});
                Items.Add(new IntTextBoxHeaderViewModel("Atom.Schedule.Second",
                        v => { _setting.Second = v; },
                        () => { return _setting.Second; })
                    {MinValue = 0, MaxValue = 59});
            }
        }

        /// <summary>
        /// Stores the chosen mode in the setting and shows the period field only when the chosen
        /// entry's index is 1.
        /// </summary>
        private void _modeVm_SelectItemChanged(object sender, EventArgs e)
        {
            _setting.IntervalType = (IntervalType) _intervalTypeVm.SelectedItem.Value;
            _periodVm.IsVisible =  _intervalTypeVm.SelectedIndex==1;
        }

        protected override void OnClean()
        {
            base.OnClean();
            _intervalTypeVm.SelectItemChanged -= _modeVm_SelectItemChanged;
        }
    }
}
