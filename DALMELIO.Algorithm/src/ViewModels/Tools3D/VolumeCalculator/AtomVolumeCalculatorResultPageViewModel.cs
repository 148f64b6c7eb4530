/*
 * Result page of the volume step, showing the last computed volume and a pass/fail flag against
 * optional lower and upper limits. The limit properties read and write the setting directly, and
 * each change also raises VolumeOKNG so the flag is re-evaluated. Volume and VolumeOKNG are
 * computed on every read from the atom's current result. UpdateResult makes the view re-read both
 * after a run.
 */
using DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator;
using DALMELIO.Algorithm.Wrapper.Tool.VolumeCalculator;

namespace DALMELIO.Algorithm.ViewModels.Tools3D.VolumeCalculator
{
    internal class AtomVolumeCalculatorResultPageViewModel : AtomAlgoSettingPageViewModel
    {
        #region Attributes

        private AtomVolumeCalculator _atom;
        private AtomVolumeCalculatorSetting _setting;
        #endregion

        public override string DataTemplateKey => "Atom.VolumeCalculator.ResultPage.DataTemplate";

        public AtomVolumeCalculatorResultPageViewModel(AtomAlgoSettingViewModelBase parent) : base(parent)
        {
            _atom = parent.Atom as AtomVolumeCalculator;
            _setting = _atom.Setting as AtomVolumeCalculatorSetting;
        }

        #region Properties

        #region Property Volume

        /// <summary>
        /// Rounded to three decimals for display, so 12.34567 shows as 12.346. NaN means there is
        /// no result yet.
        /// </summary>
        public double Volume
        {
            get
            {
                if (_atom.Result != null)
                {
                    return System.Math.Round((_atom.Result as VolumeCalculatorResult).Volume, 3);
                }

                return double.NaN;
            }
        }

        #endregion

        #region Property VolumeOKNG

        public bool VolumeOKNG
        {
            get
            {
                // Disabled limits always pass, even when there is no result.
                if (!_setting.EnableVolumeLimit)
                {
                    return true;
                }

                // Compares the unrounded volume, inclusive at both ends. With limits 10 and 20, a
                // volume of 20 passes, but 20.0001 fails even though Volume shows 20. With limits
                // enabled and no result, the flag is false.
                return _atom.Result != null && (_atom.Result as VolumeCalculatorResult).Volume >= _setting.VolumeDownLimit && (_atom.Result as VolumeCalculatorResult).Volume <= _setting.VolumeUpLimit;
            }
        }

        #endregion

        #region Property EnableVolumeLimit

        public bool EnableVolumeLimit
        {
            get => _setting.EnableVolumeLimit;
            set
            {
                // Equal values return early, so no notification is raised for a value that did not
                // change.
                if (_setting.EnableVolumeLimit == value)
                {
                    return;
                }
                _setting.EnableVolumeLimit = value;
                RaisePropertyChanged(nameof(EnableVolumeLimit));
                RaisePropertyChanged(nameof(VolumeOKNG));
            }
        }


        #endregion

        #region Property VolumeDownLimit

        public double VolumeDownLimit
        {
            get => _setting.VolumeDownLimit;
            set
            {
                if (_setting.VolumeDownLimit == value)
                {
                    return;
                }
                _setting.VolumeDownLimit = value;
                RaisePropertyChanged(nameof(VolumeDownLimit));
                RaisePropertyChanged(nameof(VolumeOKNG));
            }
        }
        #endregion

        #region Property VolumeUpLimit
        public double VolumeUpLimit
        {
            get => _setting.VolumeUpLimit;
            set
            {
                if (_setting.VolumeUpLimit == value)
                {
                    return;
                }
                _setting.VolumeUpLimit = value;
                RaisePropertyChanged(nameof(VolumeUpLimit));
                RaisePropertyChanged(nameof(VolumeOKNG));
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Called by the setting view model after each finished run, because neither property is
        /// raised on its own.
        /// </summary>
        public void UpdateResult()
        {
            RaisePropertyChanged(nameof(Volume));
            RaisePropertyChanged(nameof(VolumeOKNG));
        }

        protected override void OnClean()
        {
            base.OnClean();
            // The references are released only after the base cleanup has run.
            _atom = null;
            _setting = null;
        }
    }
}
