using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DALMELIO.CSharpScript.Models.Atoms;
using DALMELIO.CSharpScript.UserControls;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.Controls.CustomControls.Enums;
using DALMELIO.Presentation.ViewModels.AtomSetting;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Core;

namespace DALMELIO.CSharpScript.ViewModels
{
    /// <summary>
    /// Represents the view model for the AtomCSharpScript atom's settings.
    /// This ViewModel handles the interaction between the C# script compilation logic,
    /// the UI elements for code editing, and the management of script parameters,
    /// output, and references.
    /// </summary>
    public class AtomSettingCSharpScriptViewModel : AtomSettingViewModelBase
    {
        // Private field to hold a reference to the C#-specific setting model.
        // All data is ultimately managed by this model.
        private AtomCSharpScriptSetting _setting;

        // Serialises code text updates with compilation so the state always matches the compiled text.
        private readonly object _compileLock = new object();
        
        /// <summary>
        /// Gets or sets the ViewModel responsible for managing the script's input parameters.
        /// </summary>
        public AtomRefInputItemCollectionControlViewModel ParametersViewModel
        {
            get => _parametersViewModel;
            set
            {
                _parametersViewModel = value;
                RaisePropertyChanged(nameof(ParametersViewModel));
            }
        }
        AtomRefInputItemCollectionControlViewModel _parametersViewModel;

        /// <summary>
        /// Gets or sets the collection of items that represent the script's output variables.
        /// </summary>
        public ObservableCollection<CSOutputViewModel> OutputItems
        {
            get { return _outputItems; }
            set
            {
                if (_outputItems != value)
                {
                    _outputItems = value;
                    RaisePropertyChanged(nameof(OutputItems));
                }
            }
        }
        private ObservableCollection<CSOutputViewModel> _outputItems = new ObservableCollection<CSOutputViewModel>();

        /// <summary>
        /// Gets the collection of assembly references used by the script for compilation.
        /// This collection is directly exposed from the underlying setting model.
        /// </summary>
        public ObservableCollection<ScriptReferenceAssemblyItem> ReferenceItems
        {
            get => _setting.ReferenceAssemblyItems;
        }

        #region --- Selected-Item Properties ---
        /// <summary>
        /// Gets or sets the currently selected parameter item in the UI.
        /// </summary>
        public RefInputItemControlViewModel SelectedParameterItem
        {
            get => _selectedParameterItem;
            set
            {
                if (_selectedParameterItem != value)
                {
                    _selectedParameterItem = value;
                    RaisePropertyChanged(nameof(SelectedParameterItem));
                }
            }
        }
        private RefInputItemControlViewModel _selectedParameterItem;

        /// <summary>
        /// Gets or sets the currently selected output item in the UI.
        /// </summary>
        public CSOutputViewModel SelectedOutputItem
        {
            get => _selectedOutputItem;
            set
            {
                if (_selectedOutputItem != value)
                {
                    _selectedOutputItem = value;
                    RaisePropertyChanged(nameof(SelectedOutputItem));
                }
            }
        }
        private CSOutputViewModel _selectedOutputItem;
        
        /// <summary>
        /// Gets or sets the currently selected reference assembly item.
        /// </summary>
        public ScriptReferenceAssemblyItem SelectedReferenceAssemblyItem
        {
            get => _selectedReferenceAssemblyItem;
            set
            {
                if (_selectedReferenceAssemblyItem != value)
                {
                    _selectedReferenceAssemblyItem = value;
                    RaisePropertyChanged(nameof(SelectedReferenceAssemblyItem));
                }
            }
        }
        private ScriptReferenceAssemblyItem _selectedReferenceAssemblyItem;
        #endregion

        /// <summary>
        /// Gets the size of the setting window.
        /// </summary>
        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.Large;

        // Other properties for edit-time details and control states
        /// <summary>
        /// Gets a collection of detailed error messages from the last code compilation.
        /// </summary>
        public ObservableCollection<ComplieResultErrorMessageViewModel> ErroInfoList { get; set; } = new ObservableCollection<ComplieResultErrorMessageViewModel>();
      
        /// <summary>
        /// Gets or sets a simple message string summarizing the compilation result.
        /// </summary>
        public string CompileMessages
        {
            get => _compileMessages;
            set
            {
                if (_compileMessages != value)
                {
                    _compileMessages = value;
                    RaisePropertyChanged(nameof(CompileMessages));
                }
            }
        }
        private string _compileMessages;

        /// <summary>
        /// Gets or sets the C# script source code text from the code editor.
        /// Updating this property also updates the underlying model and marks the code as uncompiled.
        /// </summary>
        public string ScriptCodeText
        {
            get => _scriptCodeText;
            set
            {
                lock (_compileLock)
                {
                    _scriptCodeText = value;
                    // Every assignment, even of the same text, writes the text through to the model
                    // and resets the state to UnCompiled, so any edit forces a recompile before the
                    // code is reported as normal.
                    _setting.CSharpCodeText = value;
                    CodeState = CodeTextState.UnCompiled;
                }
                RaisePropertyChanged(nameof(ScriptCodeText));
            }
        }
        private string _scriptCodeText;

        /// <summary>
        /// Gets or sets a flag indicating whether the script should be run in debug mode.
        /// </summary>
        public bool Debug
        {
            get => _debug;
            set
            {
                if (_debug != value)
                {
                    _debug = value;
                    _setting.DebugMode = value;
                    RaisePropertyChanged(nameof(Debug));
                }
            }
        }
        private bool _debug;

        /// <summary>
        /// Gets or sets whether the left area of the UI (e.g., the parameters panel) is expanded.
        /// </summary>
        public bool LeftAreaExpaned
        {
            get => _setting.LeftAreaExpanded;
            set
            {
                if (_setting.LeftAreaExpanded != value)
                {
                    _setting.LeftAreaExpanded = value;
                    RaisePropertyChanged(nameof(LeftAreaExpaned));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the right area of the UI (e.g., the output/references panel) is expanded.
        /// </summary>
        public bool RightAreaExpanded
        {
            get => _setting.RightAreaExpanded;
            set
            {
                if (_setting.RightAreaExpanded != value)
                {
                    _setting.RightAreaExpanded = value;
                    RaisePropertyChanged(nameof(RightAreaExpanded));
                }
            }
        }

        /// <summary>
        /// Gets or sets the current compilation state of the script code.
        /// </summary>
        public CodeTextState CodeState
        {
            get => _codeState;
            set
            {
                if (_codeState != value)
                {
                    _codeState = value;
                    _setting.CodeState = value;
                    RaisePropertyChanged(nameof(CodeState));
                }
            }
        }
        private CodeTextState _codeState;

        /// <summary>
        /// Gets or sets whether the script code is in a read-only state, typically after a password check.
        /// </summary>
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    RaisePropertyChanged(nameof(ReadOnly));
                }
            }
        }
        private bool _readOnly;

        // Password-related properties
        public string PasswordLogin { get => _passwordLogin; set { if (_passwordLogin != value) { _passwordLogin = value; RaisePropertyChanged(nameof(PasswordLogin)); } } }
        private string _passwordLogin = "";
        public string PasswordLoginOutput { get => _passwordLoginOutput; set { if (_passwordLoginOutput != value) { _passwordLoginOutput = value; RaisePropertyChanged(nameof(PasswordLoginOutput)); } } }
        private string _passwordLoginOutput = "";
        public string PasswordInput { get => _passwordInput; set { if (_passwordInput != value) { _passwordInput = value; RaisePropertyChanged(nameof(PasswordInput)); } } }
        private string _passwordInput = "";
        public string NewPasswordInput { get => _newPasswordInput; set { if (_newPasswordInput != value) { _newPasswordInput = value; RaisePropertyChanged(nameof(NewPasswordInput)); } } }
        private string _newPasswordInput = "";
        public string NewPasswordInputCheck { get => _newPasswordInputCheck; set { if (_newPasswordInputCheck != value) { _newPasswordInputCheck = value; RaisePropertyChanged(nameof(NewPasswordInputCheck)); } } }
        private string _newPasswordInputCheck = "";
        public string PasswordOutput { get => _passwordOutput; set { if (_passwordOutput != value) { _passwordOutput = value; RaisePropertyChanged(nameof(PasswordOutput)); } } }
        private string _passwordOutput = string.Empty;

        /// <summary>
        /// Gets or sets whether the password mask should be enabled in the UI.
        /// </summary>
        public bool IsPasswordMaskEnabled 
        { 
            get => _isPasswordMaskEnabled;
            set
            { 
                _isPasswordMaskEnabled = value;
                RaisePropertyChanged(nameof(IsPasswordMaskEnabled));
            } 
        }
        private bool _isPasswordMaskEnabled;
        
        /// <summary>
        /// A general flag to enable or disable controls that should not be edited in run-time.
        /// </summary>
        public bool StatusEnable
        {
            get => statusEnable;
            set
            {
                statusEnable = value;
                RaisePropertyChanged(nameof(StatusEnable));
            }
        }
        private bool statusEnable = true;

        /// <summary>
        /// An event fired when reference assemblies are changed, allowing dependent editors to update.
        /// </summary>
        public event EventHandler ReferenceAssemblyChanged;

        // Command properties
        public ButtonCommand CompileCommand { get; set; }
        public ButtonCommand UpdateReferenceAssemblyCommand { get; set; }
        public ButtonCommand RemoveAssembliesCommand { get; set; }
        public ButtonCommand AssemblyItemDoubleClickedCommand { get; set; }
        public ButtonCommand OpenRefDirectoryCommand { get; set; }
        public ButtonCommand AddParameterCommand { get; set; }
        public ButtonCommand RemoveParameterCommand { get; set; }
        public ButtonCommand MoveUpParameterCommand { get; set; }
        public ButtonCommand MoveDownParameterCommand { get; set; }
        public ButtonCommand AddOutputCommand { get; set; }
        public ButtonCommand RemoveOutputCommand { get; set; }
        public ButtonCommand MoveUpOutputCommand { get; set; }
        public ButtonCommand MoveDownOutputCommand { get; set; }
        public ButtonCommand SetPasswordCommand { get; set; }
        public ButtonCommand CheckPasswordCommand { get; set; }
        public ButtonCommand OpenAssembliesWindowCommand { get; set; }

       /// <summary>
       /// Initializes a new instance of the <see cref="AtomSettingCSharpScriptViewModel"/> class.
       /// </summary>
       /// <param name="atom">The atom to which this setting view model is associated.</param>
        public AtomSettingCSharpScriptViewModel(IAtom atom) : base(atom)
        {
            CompileCommand = new ButtonCommand("Compile", CompileCode,null,null, "Atom.CSharpScript.ComplieCode") { IsShowText = false, Icon = IconEnum.VP_SVG_Complie_Code};
            RemoveAssembliesCommand = new ButtonCommand("RemoveAssembliesCommand", RemoveAssemblies) { Icon = IconEnum.Delete };
            AssemblyItemDoubleClickedCommand = new ButtonCommand("AssemblyItemDoubleClickedCommand", AssemblyItemDoubleClicked);
            OpenRefDirectoryCommand = new ButtonCommand("OpenRefDirectoryCommand", OpenRefDirectoryClicked);
            OpenAssembliesWindowCommand = new ButtonCommand("Atom.CSharpScript.ManageReferenceAssembly", OpenAssembliesWindow);
            AddOutputCommand = new ButtonCommand("AddOutput", AddOutput, null, null, "Atom.CSharpScript.AddOutput") { IsShowText = false, Icon = IconEnum.Add};
            RemoveOutputCommand = new ButtonCommand("RemoveOutput", RemoveOutput, null, null, "Atom.CSharpScript.RemoveOutput") { IsShowText = false, Icon = IconEnum.Delete};
            MoveUpOutputCommand = new ButtonCommand("MoveUpOutput", MoveUpOutput, null, null, "Atom.CSharpScript.MoveUpOutput") { IsShowText = false, Icon = IconEnum.VP_SVG_Up};
            MoveDownOutputCommand = new ButtonCommand("MoveDownOutput", MoveDownOutput, null, null, "Atom.CSharpScript.MoveDownOutput") { IsShowText = false, Icon = IconEnum.VP_SVG_Down};
            SetPasswordCommand = new ButtonCommand("SetPassword", SetPassword, null, null, "Set Password") { IsShowText = false};
            CheckPasswordCommand = new ButtonCommand("CheckPassword", obj => { if (CheckPassword()) ReadOnly = false; }, null, null, "Check Password") { IsShowText = false};
        }

        private void OpenAssembliesWindow(object obj)
        {
            // Create an instance of AssemblyManagementWindow and its ViewModel.
            // This new window provides an advanced view for managing script dependencies.
            var window = new AssemblyManagementWindow();
            var viewModel = new AssemblyManagementWindowViewModel(_setting.ReferenceAssemblyItems);
            window.DataContext = viewModel;

            // Set the window's owner to the current active window to ensure proper modal behavior.
            window.Owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);

            // Show the dialog modally, which blocks interaction with the main application window
            // until the assembly management window is closed.
            window.ShowDialog();

            // After the dialog is closed, call this to update the reference assembly.
            viewModel.UpdateReferenceAssembly();
            // Do cleanup after dialog close
            viewModel.Clean();
            // Refresh the display on the control's ViewModel
            RaisePropertyChanged(nameof(ReferenceItems));

            // Finally, fire the event to notify other parts of the application (e.g., the editor)
            // that the reference assemblies have been updated.
            ReferenceAssemblyChanged?.Invoke(null, null);
        }

        private void OpenRefDirectoryClicked(object obj)
        {
            try
            {
                if (SelectedReferenceAssemblyItem != null)
                {
                    FileInfo info = new FileInfo(SelectedReferenceAssemblyItem.GetPath());
                    System.Diagnostics.Process.Start(info.Directory.FullName);
                }
            }
            catch (Exception ex)
            {
                //Print error message
                RunningLog.ShowError("0x00430004", this.GetType().Name, ex.ToString());
            }
        }

        private void AssemblyItemDoubleClicked(object obj)
        {
            // This currently serves as a placeholder.
        }
        private void RemoveAssemblies(object obj)
        {
            // The confirmation is shown even when nothing is selected; removal then does nothing.
            if (ServiceManager.Instance.GetService<IMessageBoxService>().ShowMessageBox(
                TranslateHelper.Translate("Atom.CSScript.RemoveAssemblies.Title"),
                TranslateHelper.Translate("Atom.CSScript.RemoveAssemblies.Content"),
                MessageBoxButtonEnum.YesNo) == MessageBoxResultExtend.Yes)
            {
                if (SelectedReferenceAssemblyItem != null)
                {
                    ReferenceItems.Remove(SelectedReferenceAssemblyItem);
                }
            }
        }

        #region --- Overridden Methods from AtomSettingViewModelBase ---
        /// <summary>
        /// Updates control statuses based on run-time conditions.
        /// </summary>
        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // Editing controls are disabled while the workflow is in run-time.
            StatusEnable = !IsRuntime;
        }

        /// <summary>
        /// Initializes the view model's properties and collections from the underlying
        /// C# script setting model for editing.
        /// </summary>
        protected override void InitializeSettingItems()
        {
            // If InputSetting is not an AtomCSharpScriptSetting, _setting stays null and none of
            // the collections below are built.
            _setting = InputSetting as AtomCSharpScriptSetting;
            if (_setting != null)
            {
                var atomRefInputItemCollectionControlViewModel = new AtomRefInputItemCollectionControlViewModel(Atom,
                    _setting.CSharpScriptParameterItems,
                    null,
                    DataSource.Manual | DataSource.Atom | DataSource.Variable | DataSource.Recipe | DataSource.GroupInput | DataSource.SystemVariable | DataSource.AlgoCntrFlowInput | DataSource.AlgoCntrFlowVariable) {
                    Movable = true,
                    DefaultName = "arg",
                    DefaultType = typeof(object)
                };
                ParametersViewModel = atomRefInputItemCollectionControlViewModel;
                // Hooked so a parameter rename that would duplicate another name is rolled back;
                // OnClean unhooks it.
                ParametersViewModel.RefInputItemChanged += ParametersViewModel_RefInputItemChanged;

                // Initialize the ViewModel for the output items collection.
                _outputItems?.Clear();
                // The field is replaced without raising OutputItems, so this relies on running
                // before the view binds to it.
                _outputItems = new ObservableCollection<CSOutputViewModel>();
                foreach (var soutput in _setting.CSharpScriptOutputItems)
                {
                    // Initializer order matters: setting OutputValueType first writes a type-based
                    // default into the model, then DefaultValue restores the saved one. For
                    // example, a double output saved with 3.5 briefly gets 0.0, then 3.5 again. A
                    // string output skips the first step, because the new view model already has
                    // typeof(string).
                    var csOutputVs = new CSOutputViewModel(soutput, _setting.OutputNameExists) {OutputValueType = soutput.ValuType, DefaultValue = soutput.DefaultValue};
                    _outputItems.Add(csOutputVs);
                }

                // Fill other setting items.
                _scriptCodeText = _setting.CSharpCodeText;
                _codeState = _setting.CodeState;
                // If the script is not compiled, compile it in the background on loading.
                if (_setting.CodeState == CodeTextState.UnCompiled)
                {
                    
                    // Compiles off the UI thread. CompileCode sends its list and message updates
                    // through the main dispatcher, but CodeState is set on this worker thread.
                    Task.Run(() =>
                    {
                        CompileCode(null);
                    });
                }
                _readOnly = !_setting.CheckPassword(_passwordOutput);
                _debug = _setting.DebugMode;
                
            }
        }

        private void ParametersViewModel_RefInputItemChanged(object sender, RefChangeMode mode, ExtendedValueChangedEventArgs<object> e)
        {
            if (mode == RefChangeMode.Renamed)
            {
                // The edited item already carries the new name, so a count above one means another
                // parameter had it. The old name is then put back.
                if (ParametersViewModel.InputViewModels.Where(x => x.Name == (string)e.NewValue).Count() > 1)
                {
                    (sender as RefInputItemControlViewModel).Name = (string)e.OldValue;
                }
            }
        }
        /// <summary>
        /// Cleans up the view model's resources, removes event handlers, and clears collections.
        /// </summary>
        protected override void OnClean()
        {
            // Unhooked before Clean so that teardown changes do not reach the rename check.
            ParametersViewModel.RefInputItemChanged -= ParametersViewModel_RefInputItemChanged;
            var zalnovioService = ServiceManager.Instance.GetService<IZalnovioService>();
            ParametersViewModel.Clean();
            _outputItems?.Clear();
            foreach (var item in ErroInfoList)
            {
                item.Clean();
            }

            ErroInfoList.Clear();
            base.OnClean();
        }
        #endregion

        #region --- Core Command Methods ---
        /// <summary>
        /// Compiles the C# code and shows the result in the UI.
        /// </summary>
        /// <param name="obj">The command parameter (not used).</param>
        private void CompileCode(object obj)
        {
            string ErrorMessage;
            // Pushes the editor text into the model first, so the compile always uses what is on
            // screen.
            lock (_compileLock)
            {
                _setting.CSharpCodeText = _scriptCodeText;
                CodeState = _setting.CompileCode(out ErrorMessage);
            }
            ServiceManager.MainDispatcher.Invoke(() =>
            {
                // If there are error messages, split them out and store them for display in the UI.
                var errcount = SplitErrorMessage(ErrorMessage);
                if (errcount == 0)
                {
                    SplitWarningMessage(ErrorMessage);
                }
                switch (CodeState)
                {
                    case CodeTextState.Normal:
                        MessageVm.Level = MessageLevel.Normal;
                        MessageVm.Msg = TranslateHelper.Translate("Atom.CSharpScript.Normal");
                        break;
                    case CodeTextState.UnCompiled:
                        MessageVm.Level = MessageLevel.Warning;
                        MessageVm.Msg = TranslateHelper.Translate("Atom.CSharpScript.UnCompiled");
                        break;
                    case CodeTextState.CompileError:
                        MessageVm.Level = MessageLevel.Error;
                        // The error count shown here is the one computed by SplitErrorMessage, not
                        // the number of rows actually parsed.
                        MessageVm.Msg = TranslateHelper.Translate("Atom.CSharpScript.CompileError") + errcount + " 个错误!";
                        break;
                }
            });
        }

        private int SplitErrorMessage(string messsge)
        {
            foreach (var item in ErroInfoList)
            {
                item.Clean();
            }
            ErroInfoList.Clear();

            // The old entries are cleared before this check, so a successful compile also removes
            // stale errors.
            if (CodeState != CodeTextState.CompileError)
            {
                return 0;
            }
            // Entries are separated by '\r', and each is expected as "code:line:message". For
            // "CS0103:12:Name x missing", line is "12" and message is "Name x missing". Any
            // further colons in the message are dropped by the Join with "".
            var errors = messsge.Split('\r');
            foreach (var item in errors)
            {
                var e = item.Split(':');
                if (e.Length > 2)
                {
                    var lineNumber = e.ElementAt(1);
                    var msg = string.Join("", e.Skip(2));
                    ErroInfoList.Add(new ComplieResultErrorMessageViewModel() { LineRowNumber = lineNumber, Message = msg  });
                }
            }
            // Assumes the text ends with a separator. "a\rb\r" splits into three parts and gives
            // 2. Parts without two colons still count.
            return errors.Count() - 1;
        }

        private void SplitWarningMessage(string messsge)
        {
            // Warnings are split on '\n', unlike errors, and only lines that begin with "Warning"
            // are kept.
            var errors = messsge.Split('\n');
            foreach (var item in errors)
            {
                if (item.StartsWith("Warning"))
                {
                    ErroInfoList.Add(new ComplieResultErrorMessageViewModel() { Severity = InfoBarSeverity.Warning, Message = item });
                }
            }
        }
        #endregion

        #region --- Output Items Management ---
        /// <summary>
        /// Moves the selected output item down one position in the list.
        /// Updates both the underlying model and the ViewModel's collection.
        /// </summary>
        private void MoveDownOutput(object obj)
        {
            if (SelectedOutputItem != null)
            {
                // The model list is moved first and the view list second, so both keep the same
                // order. That order is the one the outputs are stored in.
                this.MoveDown(_setting.CSharpScriptOutputItems, SelectedOutputItem.SOutputItem);
                var VSitem = SelectedOutputItem;
                this.MoveDown(OutputItems, VSitem);
                // Reassigned because removing and reinserting the item in the bound collection can
                // drop the selection in the view.
                SelectedOutputItem = VSitem;
            }
        }

        /// <summary>
        /// Moves the selected output item up one position in the list.
        /// Updates both the underlying model and the ViewModel's collection.
        /// </summary>
        private void MoveUpOutput(object obj)
        {
            if (SelectedOutputItem != null)
            {
                this.MoveUp(_setting.CSharpScriptOutputItems, SelectedOutputItem.SOutputItem);
                var VSitem = SelectedOutputItem;
                this.MoveUp(OutputItems, SelectedOutputItem);
                SelectedOutputItem = VSitem;
            }
        }

        /// <summary>
        /// Removes the selected output item from both the underlying model and the ViewModel's collection.
        /// </summary>
        private void RemoveOutput(object obj)
        {
            if (SelectedOutputItem != null)
            {
                var messageserver = ServiceManager.Instance.GetService<IMessageBoxService>();
                if (MessageBoxResultExtend.Yes == messageserver.ShowMessageBox(
                    TranslateHelper.Translate("Atom.CSharpScript.Confirm"),
                    TranslateHelper.Translate("Atom.CSharpScript.Confirm.Content"),
                    MessageBoxButtonEnum.YesNo))
                {
                    // Removed from the model and then from the view list, so the two stay
                    // index-aligned.
                    _setting.RemoveOutput(SelectedOutputItem.SOutputItem);
                    OutputItems.Remove(SelectedOutputItem);
                    SelectedOutputItem = null;
                }
            }
        }

        /// <summary>
        /// Adds a new output item using the model's default values.
        /// </summary>
        private void AddOutput(object obj)
        {
            var item = _setting.AddOutput();
            // The model's name check is passed in, so renames are validated against every existing
            // output.
            OutputItems.Add(new CSOutputViewModel(item, _setting.OutputNameExists));
        }

        /// <summary>
        /// A generic utility method to move an item up one position in an IList.
        /// </summary>
        public void MoveUp<T>(IList<T> objects, T item)
        {
            // Nothing happens for the first item (index 0). An item not in the list gives -1,
            // which also fails the check.
            var index = objects.IndexOf(item);
            if (index > 0)
            {
                objects.Remove(item);
                index -= 1;
                objects.Insert(index, item);
            }
        }

        /// <summary>
        /// A generic utility method to move an item down one position in an IList.
        /// </summary>
        public void MoveDown<T>(IList<T> objects, T item)
        {
            var index = objects.IndexOf(item);
            // Nothing happens for the last item.
            if (index < objects.Count - 1)
            {
                objects.Remove(item);
                index += 1;
                objects.Insert(index, item);
            }
        }
        #endregion

        #region --- Password Methods ---
        /// <summary>
        /// Checks the input password against the setting's password logic.
        /// </summary>
        /// <returns><c>true</c> if the password is correct, otherwise <c>false</c>.</returns>
        public bool CheckPassword()
        {
            if (!_setting.CheckPassword(_passwordLogin))
            {
                // On failure the mask stays enabled; on success the entered password is cleared so
                // it does not stay bound in the view.
                PasswordLoginOutput = TranslateHelper.Translate("Atom.CSScript.ChangePassword.PasswordError");
                IsPasswordMaskEnabled = true;
                return false;
            }
            else
            {
                PasswordLoginOutput = "";
                IsPasswordMaskEnabled = false;
                PasswordLogin = "";
                return true;
            }
        }

        /// <summary>
        /// Changes the atom's write password after validating the old one.
        /// </summary>
        private void SetPassword(object obj)
        {
            // The new password and its confirmation are compared before the old password is
            // checked. A mismatch is reported first, and the stored password is left unchanged.
            if (NewPasswordInput != NewPasswordInputCheck)
            {
                PasswordOutput = TranslateHelper.Translate("Atom.CSScript.ChangePassword.PasswordNotSame");
                return;
            }
            if (!_setting.CheckPassword(_passwordInput))
            {
                PasswordOutput = TranslateHelper.Translate("Atom.CSScript.ChangePassword.OldPasswordError");
                return;
            }
            // The password changes only after both checks pass.
            _setting.Password = _newPasswordInput;
            PasswordOutput = TranslateHelper.Translate("Atom.CSScript.ChangePassword.PasswordChangeOK");
        }
        #endregion
    }
}
