/*
 * Provides view models for an atom setting that holds a C# style expression with named parameters.
 * VarItemAdvancedViewModel wraps one VarItemAdvanced item, gives its name and value each a
 * reference control view model, and cleans both along with itself.
 * AtomSettingCSExpressionViewModel binds to an AtomSettingCSExpression. InitializeSettingItems
 * builds the parameter list, loads the stored text and compile state, and follows the service
 * status so that editing is off while it runs. Edits to the text go straight into the setting and
 * mark it as uncompiled. The Compile button compiles the text, shows the messages and, on success,
 * runs the expression on the atom, and OnClean removes the event subscriptions.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Presentation.ViewModels.Common.Reference;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility
{
    public class VarItemAdvancedViewModel : ViewModel
    {
        public VarItemAdvancedViewModel(AtomWriteVariableAdvanced atom,VarItemAdvanced item)
        {
            VarItemAdvanced = item;

            // Both controls get the same atom and atom.Setting, so the name and the value are set
            // up against the same atom.
            VarNameVM = new AtomRefItemControlViewModel(atom, atom.Setting, item.VarName);
            ValueVM = new AtomRefItemControlViewModel(atom, atom.Setting, item.Value);
        }

        public VarItemAdvanced VarItemAdvanced { get; }
        public RefItemControlViewModel VarNameVM { get; }

        public RefItemControlViewModel ValueVM { get; }

        /// <summary>
        /// The two child controls are cleaned after the base cleanup, so an item never outlives the
        /// controls it created.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();

            VarNameVM.Clean();
            ValueVM.Clean();
        }
    }


    /// <summary>
    /// 表达式设置
    /// </summary>
    public class AtomSettingCSExpressionViewModel : AtomSettingViewModelBase
    {
        /// <summary>
        /// Holds the result of casting InputSetting and stays null until InitializeSettingItems
        /// succeeds. The ExpressionCodeText and CodeState setters and CompileCode all write through
        /// it.
        /// </summary>
        private AtomSettingCSExpression _setting;
        private AtomRefInputItemCollectionControlViewModel _parameterItems;
        private string _compileMessages;
        /// <summary>
        /// Local copy of the expression text, which CompileCode writes back into the setting before
        /// it compiles.
        /// </summary>
        private string _expressionCodeText;
        private ExpressionTextState _codeState;


        public AtomRefInputItemCollectionControlViewModel ParameterItems
        {
            get => _parameterItems;
            set
            {
                if (_parameterItems != value)
                {
                    _parameterItems = value;
                    RaisePropertyChanged(nameof(ParameterItems));
                }
            }
        }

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

        public string ExpressionCodeText
        {
            get => _expressionCodeText;
            set
            {
                if (_expressionCodeText != value)
                {
                    _expressionCodeText = value;
                    // The setting gets every edit, not only compiled ones, so the stored text
                    // always matches the editor.
                    _setting.ExpressionCodeText = value;
                    //表达式符变更后就需要重编译
                    this.CodeState = ExpressionTextState.UnCompiled;
                    RaisePropertyChanged(nameof(ExpressionCodeText));
                }
            }
        }

        private bool? _debug = false;
        public bool? Debug
        { 
            get => _debug;
            set
            {
                if (_debug != value)
                {
                    _debug = value;
                    RaisePropertyChanged(nameof(Debug));
                }
            }
        }

        public ExpressionTextState CodeState
        {
            get => _codeState;
            set
            {
                // This setter has no equality check, so it writes to the setting and raises
                // PropertyChanged even when the value is unchanged.
                _codeState = value;
                _setting.CodeState = value;
                RaisePropertyChanged(nameof(CodeState));
            }
        }

        private bool _isEditEnabled = true;
        /// <summary>
        /// 编辑是否有效
        /// </summary>
        public bool IsEditEnabled
        {
            get => _isEditEnabled;
            set
            {
                _isEditEnabled = value;
                RaisePropertyChanged(nameof(IsEditEnabled));
            }
        }

        private bool statusEnable = true;
        public bool StatusEnable
        {
            get => statusEnable;
            set
            {
                statusEnable = value;
                RaisePropertyChanged(nameof(StatusEnable));
            }
        }

        public override AtomSettingWindowSize WindowSize { get; } = AtomSettingWindowSize.MediumLarge;


        public ObservableCollection<ButtonCommand> Commands { get; set; } = new ObservableCollection<ButtonCommand>();

        /// <summary>
        /// The constructor creates only the icon-only Compile button, whose action is CompileCode.
        /// </summary>
        public AtomSettingCSExpressionViewModel(IAtom atom) : base(atom)
        {
            ButtonCommand complieCommand = new ButtonCommand(
               "Compile",
                CompileCode,
                null,
                null,
                "Complie Code"
             )
            {
                IsShowText = false,
                Icon = IconEnum.CheckCode
            };
            Commands.Add(complieCommand);
        }


        protected override void UpdateControlStatus()
        {
            base.UpdateControlStatus();
            // StatusEnable is recomputed here as the inverse of IsRuntime.
            StatusEnable = !IsRuntime;
        }


        protected override void InitializeSettingItems()
        {
            // If InputSetting is not an AtomSettingCSExpression, _setting stays null, nothing
            // below runs and ParameterItems stays null.
            _setting = InputSetting as AtomSettingCSExpression;
            if (_setting != null)
            {
                // Parameters may come from any of the listed sources, and new parameters get the
                // default name "arg".
                ParameterItems = new AtomRefInputItemCollectionControlViewModel(
                    Atom,
                    _setting.CSExpressionParameterItems,
                    null,//toolTip
                    DataSource.Atom |
                    DataSource.GroupInput |
                    DataSource.Variable |
                    DataSource.SystemVariable |
                    DataSource.Manual |
                    DataSource.Recipe |
                    DataSource.AlgoCntrFlowInput |
                    DataSource.AlgoCntrFlowVariable)
                { DefaultName = "arg" };

                ParameterItems.RefInputItemChanged += ParameterItems_RefInputItemChanged;

                // The backing fields are set directly rather than through the properties, so
                // loading neither resets CodeState to UnCompiled nor writes values back into the
                // setting.
                _expressionCodeText = _setting.ExpressionCodeText;
                _codeState = _setting.CodeState;
                ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged += _zalnovioService_StatusChanged;
                // This call runs the handler once with null arguments, which the handler ignores,
                // so IsEditEnabled matches the current status before any event arrives.
                _zalnovioService_StatusChanged(null, null);
            }
        }

        private void _zalnovioService_StatusChanged(object sender, EventArgs e)
        {
            var status = ServiceManager.Instance.GetService<IZalnovioService>().Status;
            // Only the Running status disables editing, and every other status enables it.
            if(status == RunningStatus.Running)
            {
                IsEditEnabled = false;
            }
            else
            {
                IsEditEnabled = true;
            }
        }

        private void ParameterItems_RefInputItemChanged(
           object sender,
           RefChangeMode mode,
           ExtendedValueChangedEventArgs<object> e)
        {
            // The renamed item is counted among InputViewModels, so a count above one means
            // another parameter already has that name. For example, with arg1 and arg2, renaming
            // arg2 to arg1 gives a count of 2, and the name goes back to e.OldValue.
            if (mode == RefChangeMode.Renamed)
            {
                //不允许重命名为已经存在的参数名称
                if (ParameterItems.InputViewModels.Where(x => x.Name == (string)e.NewValue).Count() > 1)
                {
                    ((RefInputItemControlViewModel)sender).Name = (string)e.OldValue;
                }
            }
        }

        protected override void OnClean()
        {
            // Unsubscribing from the service event stops the service from calling back into this
            // view model after cleanup.
            ServiceManager.Instance.GetService<IZalnovioService>().StatusChanged -= _zalnovioService_StatusChanged;
            ParameterItems.RefInputItemChanged -= ParameterItems_RefInputItemChanged;
            ParameterItems.Clean();

            base.OnClean();
        }


        #region ##自定义命令

        public ButtonCommand AddParameterCommand { get; set; }

        public ButtonCommand RemoveParameterCommand { get; set; }

        public ButtonCommand MoveUpParameterCommand { get; set; }

        public ButtonCommand MoveDownParameterCommand { get; set; }

        public ButtonCommand SetPasswordCommand { get; set; }

        public ButtonCommand CheckPasswordCommand { get; set; }

        /// <summary>
        /// The text goes into the setting first so that CompileCode compiles what the editor shows.
        /// Setting CodeState then stores the result in the setting as well.
        /// </summary>
        private void CompileCode(object obj)
        {
            _setting.ExpressionCodeText = _expressionCodeText;
            CodeState = _setting.CompileCode(out string msg);
            CompileMessages = "错误信息 : \n";
            // CompileMessages contains the error text followed by the code that was translated
            // from the expression.
            CompileMessages += msg + "\n\n\n根据表达式转译的代码 :\n" + _setting.ExpressionDoingFunctionText;
            // Each carriage return becomes three spaces before the message goes to MessageVm.
            MessageVm.Msg = msg.Replace("\r"," "+ "  ");
            // States other than Normal and CompileError change the message text but leave
            // MessageVm.Level as it was.
            if (CodeState == ExpressionTextState.Normal)
            {
                // Only a successful compile runs the expression, on the atom cast to
                // AtomCSExpression, using the current setting.
                MessageVm.Level = MessageLevel.Normal;
                (Atom as AtomCSExpression).RunExpression(_setting);
            }
            else if (CodeState == ExpressionTextState.CompileError)
            {
                MessageVm.Level = MessageLevel.Error;
            }

        }

        #endregion
    }
}
