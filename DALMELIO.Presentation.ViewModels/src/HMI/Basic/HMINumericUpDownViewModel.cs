/*
 * Lets an operator set a numeric variable with a spin control. InitializeSettingItems must run
 * before the properties are used, because it loads the input setting and creates the limit editors
 * that the Maximum and Minimum setters update. The current value is read from the referenced
 * variable at setup and again whenever the reference or its value changes. A value entered by the
 * user is checked against Minimum and Maximum and then written through the variable service, with
 * a message box when the variable is missing, the type does not match or the write fails. The
 * Maximum and Minimum editors limit each other's range.
 */
using System.Collections.Generic;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMINumericUpDownViewModel : HMIToolThumbnailViewModel
    {
        private HMINumericUpDownInputSetting _setting;
        private double _selectedVariableValue;
        private RefItemControlViewModel _sourceVarViewModel;
        private IVariableService _variableService;
        private DoubleTextBoxHeaderViewModel _maximumLimitVM;
        private DoubleTextBoxHeaderViewModel _minimumLimitVM;

        public HMINumericUpDownViewModel(IHMITool tool) : base(tool)
        {
        }

        /// <summary>
        /// An out-of-range value shows a message, and the change notification is raised without
        /// storing it, so the bound control shows the old value again. Example: with Minimum 0 and
        /// Maximum 10, entering 12 shows the range [0]-[10], and the value and the variable stay
        /// unchanged.
        /// </summary>
        public double SelectedVariableValue
        {
            get { return _selectedVariableValue; }
            set
            {
                // An equal value is not written to the variable again.
                if (_selectedVariableValue != value)
                {
                    if (value < Minimum || value > Maximum)
                    {
                        ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(TranslateHelper.Translate("HMI.Tool.OutOfRangeTitle"), $"{TranslateHelper.Translate("HMI.Tool.OutOfRange")}[{Minimum}]-[{Maximum}]");
                        this.RaisePropertyChanged(nameof(SelectedVariableValue));
                        return;
                    }
                    _selectedVariableValue = value;
                    this.RaisePropertyChanged(nameof(SelectedVariableValue));
                    WriteVariable();
                }
            }
        }

        /// <summary>
        /// Stored in the input setting; its editor accepts 0–9.
        /// </summary>
        public int DecimalDigit
        {
            get { return _setting.DecimalDigit; }
            set
            {
                if (_setting.DecimalDigit != value)
                {
                    _setting.DecimalDigit = value;
                    this.RaisePropertyChanged(() => DecimalDigit);
                }
            }
        }

        public double Maximum
        {
            get { return _setting.Maximum; }
            set
            {
                if (_setting.Maximum != value)
                {
                    _setting.Maximum = value;
                    // Lowering the maximum also lowers the upper bound of the minimum editor.
                    // Example: Maximum 50 means Minimum cannot be entered above 50.
                    _minimumLimitVM.MaxValue = value;
                    this.RaisePropertyChanged(() => Maximum);
                }
            }
        }

        public double Minimum
        {
            get { return _setting.Minimum; }
            set
            {
                if (_setting.Minimum != value)
                {
                    _setting.Minimum = value;
                    // Mirrors the Maximum setter: the maximum editor cannot be set below the new
                    // minimum.
                    _maximumLimitVM.MinValue = value;
                    this.RaisePropertyChanged(() => Minimum);
                }
            }
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
            _setting = HMITool.InputSetting as HMINumericUpDownInputSetting;
            // Stays 0 when the variable is missing, its text does not parse, or reading it throws.
            double value = 0;
            try
            {
                if (double.TryParse(_setting.GetReferencedData<object>(_setting.SourceVar)?.ToString(), out value))
                {
                    _selectedVariableValue = value;
                }
            }
            catch { }

            // The reference editor lists only variables whose type is one of the matched numeric
            // types.
            _sourceVarViewModel = new HMIRefItemControlViewModel(_setting, _setting.SourceVar)
            {
                Description = "HMI.NumericUpDown.Variable",
                DataSourceFilter = DataSource.Variable,
                CompatibleTypes = GetMatchedTypes()
            };
            _sourceVarViewModel.RefItemChanged += SourceVarViewModel_OnRefItemChanged;
            Items.Add(_sourceVarViewModel);

            Items.Add(new IntTextBoxHeaderViewModel("HMI.NumericUpDown.DecimalDigit", x => { DecimalDigit = x; }, () => { return DecimalDigit; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = 0,
                MaxValue = 9,
                NumberOfDigits = 3
            });

            _maximumLimitVM = new DoubleTextBoxHeaderViewModel("HMI.NumericUpDown.Maximum", x => { Maximum = x; }, () => { return Maximum; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = -999999d,
                MaxValue = 999999d,
                NumberOfDigits = 3
            };
            _minimumLimitVM = new DoubleTextBoxHeaderViewModel("HMI.NumericUpDown.Minimun", x => { Minimum = x; }, () => { return Minimum; })
            {
                InputControl = NumbericInputControlEnum.NumbericInput,
                MinValue = -999999d,
                MaxValue = 999999d,
                NumberOfDigits = 3
            };
            Items.Add(_maximumLimitVM);
            Items.Add(_minimumLimitVM);
            // The cross limits are set only after both editors exist, because each limit setter
            // uses the other editor's field.
            _maximumLimitVM.MinValue = _setting.Minimum;
            _minimumLimitVM.MaxValue = _setting.Maximum;
        }

        protected override void OnClean()
        {
            base.OnClean();
            // Detached and cleaned so the reference editor stops reporting changes to this view
            // model.
            _sourceVarViewModel.RefItemChanged -= SourceVarViewModel_OnRefItemChanged;
            _sourceVarViewModel.Clean();
        }

        private List<System.Type> GetMatchedTypes()
        {
            return new List<System.Type>()
                   {
                       typeof(double),
                       typeof(int),
                       typeof(uint),
                       typeof(float)
                   };
        }

        /// <summary>
        /// Other change modes are ignored. The backing field is set directly, so a value read from
        /// the variable skips the range check and is not written back.
        /// </summary>
        private void SourceVarViewModel_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.RefItem || mode == RefChangeMode.Value)
            {
                double value = 0;
                if (double.TryParse(_setting.GetReferencedData<object>(_setting.SourceVar)?.ToString(), out value))
                {
                    _selectedVariableValue = value;
                    this.RaisePropertyChanged(nameof(SelectedVariableValue));
                }
            }
        }

        private void WriteVariable()
        {
            // The checks run in order (the variable exists, its type is compatible, the write
            // succeeds), and only the first failure's message key is shown.
            var varPath = _setting.GetReference(_setting.SourceVar);
            string message = string.Empty;
            if (string.IsNullOrEmpty(varPath) || !_variableService.Contains(varPath))
            {
                message = "HMI.Tool.NoVariable";
            }
            else
            {
                // The compatible types are assigned again before validation, so the check always
                // uses the four numeric types.
                _setting.SourceVar.CompatibleTypes = GetMatchedTypes();
                if (!_setting.ValidateRefItem(_setting.SourceVar))
                {
                    message = "HMI.Tool.VariableTypeNoMatched";
                }
                else if (!_variableService.SetValue(varPath, SelectedVariableValue))
                {
                    message = "HMI.Tool.SaveFailed";
                }
            }
            if (!string.IsNullOrEmpty(message))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("HMI.Tool.NoVariableTitle", message);
            }
        }
    }
}
