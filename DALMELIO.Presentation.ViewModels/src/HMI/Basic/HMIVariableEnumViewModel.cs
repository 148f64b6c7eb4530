/*
 * Backs an HMI tool that maps a string variable onto a list of allowed conditions.
 * InitializeSettingItems reads the HMIVariableEnumInputSetting and builds one ConditionViewMode
 * per condition. It also subscribes to the setting's condition changes and to the source
 * variable's reference changes. Add and remove go through the setting, whose ConditonsChanged
 * event then updates Conditions, while the move commands swap entries in both lists directly. At
 * runtime, choosing a condition writes its text to the referenced variable, and a change of that
 * variable selects the matching condition or posts a fault message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.HMI.Tools.Basic;

namespace DALMELIO.Presentation.ViewModels.HMI.Basic
{
    public class HMIVariableEnumViewModel : HMIToolThumbnailViewModel
    {
        #region Fields

        private HMIVariableEnumInputSetting _setting;

        private RefItemControlViewModel _sourceVarViewModel;

        private IVariableService _variableService;
        /// <summary>
        /// Kept in the same order as _setting.Conditions, because the move commands swap both lists
        /// by the same index.
        /// </summary>
        private ObservableCollection<ConditionViewMode> _conditions = new ObservableCollection<ConditionViewMode>();
        private ConditionViewMode _selectedCondition;

        private ICommand _writeCommand;
        private IHMIService _hMIService;
        #endregion

        #region Constructors

        public HMIVariableEnumViewModel(IHMITool tool) : base(tool)
        {
            AddCommand = new Command("Add", OnAdd);
            RemoveCommand = new ButtonCommand("Remove", OnRemove, null, null, null) { Icon = IconEnum.Delete };
            MoveUpCommand = new Command("MoveUp", OnMoveUp);
            MoveDownCommand = new Command("MoveDown", OnMoveDown);
        }

        #endregion

        #region Public Properties

        public RefItemControlViewModel SourceVarViewModel => _sourceVarViewModel;

        public ObservableCollection<ConditionViewMode> Conditions
        {
            get => _conditions;
            set
            {
                if (_conditions != value)
                {
                    _conditions = value;

                    RaisePropertyChanged(nameof(Conditions));
                }
            }
        }

        public ConditionViewMode SelectedCondition
        {
            get => _selectedCondition;
            set
            {
                if (_selectedCondition != value)
                {
                    _selectedCondition = value;

                    RaisePropertyChanged(nameof(SelectedCondition));
                    // Selection writes the condition to the variable only at runtime and only for
                    // a non-null choice. Outside runtime, selecting just marks an entry.
                    if (value != null && _hMIService.IsRuntime)
                    {
                        WriteCommand.Execute(null);
                    }
                }
            }
        }

        public ICommand AddCommand { get; set; }

        public ICommand RemoveCommand { get; set; }
        public ICommand MoveUpCommand { get; set; }
        public ICommand MoveDownCommand { get; set; }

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

        /// <summary>
        /// The service lookups and setting hookup done here are used by every handler below.
        /// _setting is cast with as and used without a check, so the tool's InputSetting must be an
        /// HMIVariableEnumInputSetting.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            base.InitializeSettingItems();
            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
            _variableService = ServiceManager.Instance.GetService<IVariableService>();

            //--- Value --
            _setting = HMITool.InputSetting as HMIVariableEnumInputSetting;
            _setting.ConditonsChanged += OnConditonsChanged;

            _sourceVarViewModel = new HMIRefItemControlViewModel(_setting, _setting.SourceVar)
            {
                Description = $"HMI.VariableEnum.Variable",
                DataSourceFilter = DataSource.Variable,
            };
            _sourceVarViewModel.RefItemChanged += SourceVarViewModel_OnRefItemChanged;

            foreach (var condition in _setting.Conditions)
            {
                _conditions.Add(new ConditionViewMode(condition,_setting));
            }
            try
            {

                // This assigns the field rather than the property, so setup never writes to the
                // variable. If reading the referenced value throws, the exception is swallowed and
                // nothing is selected.
                _selectedCondition = _conditions.FirstOrDefault(c => c.Condition == _setting.GetReferencedData<string>(_setting.SourceVar));
            }
            catch { }
        }
        

        /// <summary>
        /// Reacts only to a change of the referenced variable or of its value, and only when the id
        /// names a variable the service knows.
        /// </summary>
        private void SourceVarViewModel_OnRefItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.VariableId || mode == RefChangeMode.Value)
            {
                var varId = _setting.GetReference(_setting.SourceVar);
                if (!string.IsNullOrEmpty(varId) && _variableService.Contains(varId))
                {
                    var value = _setting.GetReferencedData<string>(_setting.SourceVar);
                    // The assignment goes through SelectedCondition's setter, so at runtime a
                    // match also runs WriteCommand. A null value skips the assignment and keeps
                    // the current selection. A value with no matching condition clears the
                    // selection. Both cases post a fault message.
                    if(value == null || (SelectedCondition = Conditions.FirstOrDefault(c => c.Condition == value)) == null)
                    {
                        var messger = ServiceManager.Instance.GetService<IMessengerService>();
                        string displayName = _variableService.Items.FirstOrDefault(a => a.Id == varId)?.DisplayName ?? "";
                        // The message puts the quoted value ahead of the translated text. The
                        // sender is the variable's display name, or an empty string if no item has
                        // that id.
                        string msg = $"\"{value}\"" + string.Format(TranslateHelper.GetTranslation("HMI.VariableEnum.VariableValue.Invalid"), TranslateHelper.GetTranslation("Basic.VariableComboBox"));
                        messger.AddMessage(displayName, msg, MessageType.Fault, SenderType.Tools);
                    }
                }
            }
        }

        /// <summary>
        /// Both handlers are detached before the clearing, so the setting and the reference item
        /// stop calling into this view model.
        /// </summary>
        protected override void OnClean()
        {
            _setting.ConditonsChanged -= OnConditonsChanged;
            _sourceVarViewModel.RefItemChanged -= SourceVarViewModel_OnRefItemChanged;
            _conditions.Clear();
            _sourceVarViewModel.Clean();
            
            base.OnClean();
        }

        /// <summary>
        /// Mirrors the setting's list changes into Conditions. Each added string gets a new
        /// wrapper, and each removed string removes the first wrapper with equal text.
        /// </summary>
        private void OnConditonsChanged(object? sender, CollectionChangedArgs<string>? e)
        {
            if ((e.AddedItems != null))
            {
                foreach (var item in e.AddedItems)
                {
                    Conditions.Add(new ConditionViewMode(item,_setting));
                }
            }
            if ((e.RemovedItems != null))
            {
                foreach (var item in e.RemovedItems)
                {
                    var removeitem = Conditions.FirstOrDefault(c => c.Condition.Equals(item));
                    if (removeitem != null)
                    {
                        Conditions.Remove(removeitem);
                    }
                }

            }
        }

        /// <summary>
        /// The setting creates the new condition, and its ConditonsChanged event then adds the
        /// matching wrapper here.
        /// </summary>
        private void OnAdd(object obj)
        {
            _setting.AddCondition();
        }
        /// <summary>
        /// The command parameter must be the wrapper, and any other parameter is ignored. Removal
        /// is by text, and ConditonsChanged then drops the wrapper.
        /// </summary>
        private void OnRemove(object obj)
        {
            if(obj is ConditionViewMode conditionViewMode)
            {
                _setting.RemoveCondition(conditionViewMode.Condition);
            }
        }

        /// <summary>
        /// Swaps the selected item with the one above it in both lists. With A, B, C and B
        /// selected, index 1 gives B, A, C in Conditions and in _setting.Conditions. The item at
        /// index 0 is not moved.
        /// </summary>
        private void OnMoveUp(object obj)
        {
            if(SelectedCondition is not null)
            {
                int index = Conditions.IndexOf(SelectedCondition);
                if(index > 0)
                {
                    var preSelect = Conditions[index - 1];
                    Conditions[index - 1] = SelectedCondition;
                    Conditions[index] = preSelect;
                    // This is the same object that was just moved, so the selection stays on it.
                    SelectedCondition = Conditions[index - 1];
                    var preCondition = _setting.Conditions[index - 1];
                    _setting.Conditions[index - 1] = SelectedCondition.Condition;
                    _setting.Conditions[index] = preCondition;
                }
            }
           
        }

        /// <summary>
        /// With no selection, IndexOf returns -1; for the last item the index equals Count - 1.
        /// Both cases fail the guard and leave the lists unchanged. Otherwise the selected item
        /// swaps with the one below it in both lists.
        /// </summary>
        private void OnMoveDown(object obj)
        {
            int index = Conditions.IndexOf(SelectedCondition);
            if (index >= 0 && index < Conditions.Count - 1)
            {
                var preSelect = Conditions[index + 1];
                Conditions[index + 1] = SelectedCondition;
                Conditions[index] = preSelect;
                SelectedCondition = Conditions[index + 1];
                var preCondition = _setting.Conditions[index + 1];
                _setting.Conditions[index + 1] = SelectedCondition.Condition;
                _setting.Conditions[index] = preCondition;
            }
        }

        /// <summary>
        /// The checks run in order: the variable exists, it accepts a string, and the write
        /// succeeds. Only the first failure is reported, in one message box, and success shows
        /// nothing.
        /// </summary>
        private void OnWrite(object obj)
        {
            var id = _setting.GetReference(_setting.SourceVar);
            var messageId = string.Empty;
            if (string.IsNullOrEmpty(id) || !_variableService.Contains(id))
            {
                messageId = "HMI.Tool.NoVariable";
            }
            else
            {
                // The reference is restricted to string before validation because the value
                // written is the condition text.
                _setting.SourceVar.CompatibleTypes = new List<Type>() { typeof(string) };
                if (!_setting.ValidateRefItem(_setting.SourceVar))
                {
                    messageId = "HMI.Tool.VariableTypeNoMatched";
                }
                else if (!_variableService.SetValue(id, SelectedCondition.Condition))
                {
                    messageId = "HMI.Tool.SaveFailed";
                }
            }
            if (!string.IsNullOrEmpty(messageId))
            {
                var msgService = ServiceManager.Instance.GetService<IMessageBoxService>();
                msgService.ShowMessageBox("HMI.Tool.NoVariableTitle", messageId);
            }
        }
        #endregion


    }
}
