/*
 * Ties a switch button to a variable: the setting's SourceVar names the variable,
 * SelectedVariableValue holds its boolean value for the view, and SwitchCommand writes that value
 * back through IVariableService. InitializeSettingItems must run first. It loads the service and
 * setting, reads the initial value and builds the source and title reference editors. Source or
 * value changes in the source editor refresh the shown value. OnSwitch checks that the variable
 * exists and is boolean before writing, and shows one message box when a check or the write fails.
 */
using System;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMISwitchButtonViewModel : HMIToolThumbnailViewModel
    {
        /// <summary>
        /// Assigned in InitializeSettingItems; OnSwitch and the reference-change handler depend on
        /// it.
        /// </summary>
        private HMISwitchButtonInputSetting _setting;
        private IVariableService _variableService;
        private RefItemControlViewModel _sourceVarViewModel;
        public HMISwitchButtonViewModel(IHMITool tool) : base(tool)
        {

        }

        private RefItemControlViewModel _falseTitleViewModel;

        public RefItemControlViewModel FalseTitleViewModel
        {
            get { return _falseTitleViewModel; }
            // Plain setter with no change notification.
            set { _falseTitleViewModel = value; }
        }


        private RefItemControlViewModel _trueTitleViewModel;

        public RefItemControlViewModel TrueTitleViewModel
        {
            get { return _trueTitleViewModel; }
            set { _trueTitleViewModel = value; }
        }

        private bool _selectedVariableValue;
        public bool SelectedVariableValue
        {
            get => _selectedVariableValue;
            set
            {
                if (_selectedVariableValue != value)
                {
                    _selectedVariableValue = value;
                    RaisePropertyChanged(nameof(SelectedVariableValue));
                }

            }
        }

        private ICommand _switchCommand;

        public ICommand SwitchCommand
        {
            get
            {
                if (_switchCommand == null)
                {
                    // Created on first read and reused afterwards.
                    _switchCommand = new Command("Switch", OnSwitch);
                }
                return _switchCommand;
            }
        }

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _variableService = ServiceManager.Instance.GetService<IVariableService>();

            _setting = HMITool.InputSetting as HMISwitchButtonInputSetting;

            // A failing initial read is swallowed so setup continues; the value keeps its previous
            // state, false on a new instance.
            try
            {
                // Writes the field, not the property, so no change is raised during setup.
                _selectedVariableValue = _setting.GetReferencedData<bool>(_setting.SourceVar);
            }
            catch
            {
            }

            _sourceVarViewModel = new HMIRefItemControlViewModel(_setting, _setting.SourceVar)
            {
                Description = "HMI.SwitchButton.Source",
                DataSourceFilter = DataSource.Variable
            };
            // Keeps the shown value in step with the source editor; OnClean removes this handler.
            _sourceVarViewModel.RefItemChanged += SourceVarViewModel_OnRefItemChanged;

            Items.Add(_sourceVarViewModel);

            _falseTitleViewModel = new HMIRefItemControlViewModel(_setting, _setting.FalseTitle)
            {
                Description = "HMI.SwitchButton.FalseTitle"
            };
            Items.Add(_falseTitleViewModel);

            _trueTitleViewModel = new HMIRefItemControlViewModel(_setting, _setting.TrueTitle)
            {
                Description = "HMI.SwitchButton.TrueTitle"
            };
            Items.Add(_trueTitleViewModel);
        }

        /// <summary>
        /// Only source and value changes refresh the shown value. Other change modes leave it as it
        /// is.
        /// </summary>
        private void SourceVarViewModel_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            // Goes through the property so a new value notifies the view; unlike the initial read,
            // a failure here is not caught.
            if (mode == RefChangeMode.SourceId || mode == RefChangeMode.Value)
            {
                SelectedVariableValue = _setting.GetReferencedData<bool>(_setting.SourceVar);
            }
        }

        protected override void OnClean()
        {
            // Needs InitializeSettingItems to have created the source editor first, since the
            // field is used without a null check.
            _sourceVarViewModel.RefItemChanged -= SourceVarViewModel_OnRefItemChanged;
            base.OnClean();
        }

        private void OnSwitch(object obj)
        {
            // A missing or unknown variable id stops here with the no-variable message.
            string sourceVariableId = _setting.GetReference(_setting.SourceVar);
            string message = string.Empty;
            if (string.IsNullOrEmpty(sourceVariableId) || !_variableService.Contains(sourceVariableId))
            {
                message = "HMI.Tool.NoVariable";
            }
            else
            {
                // Replaces the compatible types with bool only, so validation rejects a variable
                // of any other type.
                _setting.SourceVar.CompatibleTypes = new System.Collections.Generic.List<Type>() { typeof(bool) };
                if (!_setting.ValidateRefItem(_setting.SourceVar))
                {
                    message = "HMI.Tool.VariableTypeNoMatched";
                }
                else
                {
                    // A false return from SetValue is reported as a save failure.
                    if (!_variableService.SetValue(sourceVariableId, SelectedVariableValue, true))
                    {
                        message = "HMI.Tool.SaveFailed";
                    }
                }
            }

            // The message stays empty only when every check and the write succeed; otherwise one
            // box shows the matching key under the shared title key.
            if (!string.IsNullOrEmpty(message))
            {
                ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox("HMI.Tool.NoVariableTitle",
                                                                                        message,
                                                                                        MessageBoxButtonEnum.OK);
            }
        }
    }
}
