/*
 * Shows a string variable's current text and writes the edited or scanned text back into that
 * variable. InitializeSettingItems sets everything up: it fetches the variable service, casts the
 * tool's input setting, reads the starting value, and adds the variable picker and the input mode
 * selector to the setting items. Later changes to the picker's reference or value refresh the
 * shown text. Changes to the mode selector update the setting and the two mode flags. OnWrite
 * checks the reference, then writes SelectedVariableValue and reports the result in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;
using InputMode = DALMELIO.Services.Zalnovio.HMI.Tools.Basic.InputMode;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    /// <summary>
    /// View model for an operator control that writes a typed or scanned text value into a string
    /// variable.
    /// </summary>
    public class HMIVariableStringViewModel : HMIToolThumbnailViewModel
    {
        #region Fields

        /// <summary>
        /// Set by an 'as' cast in InitializeSettingItems, so it is null when the tool's input
        /// setting has another type; the members below use it without a null check.
        /// </summary>
        private HMIVariableStringInputSetting _setting;

        private RefItemControlViewModel _sourceVarViewModel;

        private IVariableService _variableService;
        /// <summary>
        /// The text OnWrite sends to the variable; it is filled from the variable on load and on
        /// reference changes, and otherwise by the bound view.
        /// </summary>
        private string _selectedVariableValue;
        private bool _isManual;
        private bool _isScanner;
        /// <summary>
        /// Created on the first read of WriteCommand and reused after that.
        /// </summary>
        private ICommand _writeCommand;
        /// <summary>
        /// Radio group built from the InputMode enum values; its selection is the only path that
        /// changes the setting's InputMode here.
        /// </summary>
        private EnumRadiosHeaderViewModel _inputMode;
        #endregion

        #region Constructors

        public HMIVariableStringViewModel(IHMITool tool) : base(tool)
        {
            
        }

        #endregion

        #region Public Properties

        public string SelectedVariableValue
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

        public bool IsManual
        {
            get => _isManual;
            set
            {
                if (_isManual != value)
                {
                    _isManual = value;
                    
                    RaisePropertyChanged(nameof(IsManual));
                }
            }
        }

        public bool IsScanner
        {
            get => _isScanner;
            set
            {
                if (_isScanner != value)
                {
                    _isScanner = value;
                    
                    RaisePropertyChanged(nameof(IsScanner));
                }
            }
        }
        public ICommand WriteCommand
        {
            get
            {
                if (_writeCommand is null)
                {
                    
                    _writeCommand = new Command("Write", OnWrite);
                }

                return _writeCommand;
            }
        }
        #endregion


        #region Protected Methods

        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();

            // OnWrite relies on this service, so writes work only after InitializeSettingItems has
            // run.
            _variableService = ServiceManager.Instance.GetService<IVariableService>();
            //--- Value --
            _setting = HMITool.InputSetting as HMIVariableStringInputSetting;
            try
            {
                // Reading the variable can throw, for example when it is missing or not a string;
                // the value then stays null.
                _selectedVariableValue = _setting.GetReferencedData<string>(_setting.SourceVar);
            }
            catch
            {
            }

            _sourceVarViewModel = new HMIRefItemControlViewModel(_setting, _setting.SourceVar)
            {
                Description = $"HMI.VariableString.Variable",
                DataSourceFilter = DataSource.Variable,
            };
            _sourceVarViewModel.RefItemChanged += SourceVarViewModel_OnRefItemChanged;
            // Adds the variable picker to the tool's setting items, shown before the input mode
            // selector.
            Items.Add(_sourceVarViewModel);


            // The radio group starts on the mode already stored in the setting, so a reopened tool
            // shows its saved choice.
            _inputMode = new EnumRadiosHeaderViewModel("HMI.VariableString.InputMode", typeof(InputMode), _setting.InputMode, null);
            
            _inputMode.SelectItemChanged += InputMode_OnSelectItemChanged;
            Items.Add(_inputMode);
            // Set through the fields so no change notifications fire during setup; IsManual and
            // IsScanner are always opposites.
            _isManual = _setting.InputMode == InputMode.Manual;
            _isScanner = !_isManual;
        }

        /// <summary>
        /// Other change kinds leave the text alone. Unlike the initial load, this goes through the
        /// property so the view is notified, and a failed read clears the text to null.
        /// </summary>
        private void SourceVarViewModel_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.VariableId || mode == RefChangeMode.Value)
            {
                try
                {
                    SelectedVariableValue = _setting.GetReferencedData<string>(_setting.SourceVar);
                }
                catch
                {
                    SelectedVariableValue = null;
                }
            }
        }

        private void InputMode_OnSelectItemChanged(object sender, EventArgs e)
        {
            // A cleared selection is ignored, so the setting and flags keep the last chosen mode.
            if(_inputMode.SelectedItem is not null)
            {
                // Persists the chosen mode on the setting before the flags are updated from it.
                _setting.InputMode = (InputMode)_inputMode.SelectedItem.Value;
                IsManual = _setting.InputMode == InputMode.Manual;
                IsScanner = !IsManual;
            }
            
        }

        /// <summary>
        /// Detaches the picker handler before cleaning the picker, so no refresh runs against a
        /// cleaned view model.
        /// </summary>
        protected override void OnClean()
        {
            _sourceVarViewModel.RefItemChanged -= SourceVarViewModel_OnRefItemChanged;
            _sourceVarViewModel.Clean();
            
            base.OnClean();
        }
        
        private void OnWrite(object obj)
        {
            var id = _setting.GetReference(_setting.SourceVar);
            // Stays empty only when every check passes. Example: an existing string variable and a
            // SetValue that returns true leave it empty, so no error box appears.
            var messageId = string.Empty;
            // An empty reference and a variable that no longer exists both produce the same
            // message.
            if (string.IsNullOrEmpty(id) || !_variableService.Contains(id))
            {
                messageId = "HMI.Tool.NoVariable";
            }
            else
            {
                // Replaces any earlier compatible-type list on the reference on every write, so
                // the validation below accepts only a string variable.
                _setting.SourceVar.CompatibleTypes = new List<Type>() { typeof(string) };
                if (!_setting.ValidateRefItem(_setting.SourceVar))
                {
                    messageId = "HMI.Tool.VariableTypeNoMatched";
                }
                else if (!_variableService.SetValue(id, SelectedVariableValue))
                {
                    messageId = "HMI.Tool.SaveFailed";
                }
            }
            // Fetched before branching because both an error and a manual-mode success need a
            // message box.
            var msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
            if (!string.IsNullOrEmpty(messageId))
            {
                
                msgService.ShowMessageBox("Error", messageId);
                // Returning here means a failed write never also shows the success box; each write
                // shows at most one box.
                return;
            }
            // A success message is shown only in manual mode; in scanner mode a successful write
            // stays silent so repeated scans are not interrupted.
            if (IsManual)
            {
                msgService.ShowMessageBox("Tips", "SaveSuccess");
            }
        }
        #endregion
    }
}
