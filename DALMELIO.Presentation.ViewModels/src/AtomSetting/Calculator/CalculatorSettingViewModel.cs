/*
 * Edits a calculator expression and shows its result as the user types. Every change to the
 * expression, the rounding switch or the digit count does three things: it rewrites function names
 * to their canonical case, optionally wraps the text in Round(expr,digits), and stores the result
 * in CalcExpression for the setting to evaluate. Keypad buttons and parameter rows insert text at
 * CaretIndex through the commands. Renaming a parameter rewrites its occurrences in the
 * expression. The parameter rows follow the setting's RefParametersChanged event and the result
 * display also follows ValueChanged. The constructor subscribes to both events and OnClean
 * unsubscribes, so the setting keeps calling into this instance until OnClean runs.
 */
namespace DALMELIO.Presentation.ViewModels.AtomSetting.Calculator
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using DALMELIO.Core;
    using DALMELIO.Core.Enums;
    using DALMELIO.Infrastructure.Commands;
    using DALMELIO.Infrastructure.MessageService;
    using DALMELIO.Infrastructure.Utilities;
    using DALMELIO.Infrastructure.ViewModels;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;

    public class CalculatorSettingViewModel : ViewModel
    {
        /// <summary>
        /// The model being edited. Expression, EnableDecimalDigit and DecimalDigit read and write
        /// it directly rather than keeping copies here.
        /// </summary>
        private CalculatorSetting _setting;

        private ObservableCollection<FunctionViewModel> _boardFunctions = new ObservableCollection<FunctionViewModel>();

        private ObservableCollection<FunctionViewModel> _popupFunctions = new ObservableCollection<FunctionViewModel>();

        private ObservableCollection<RefParameterViewModel> _refParameters = new ObservableCollection<RefParameterViewModel>();

        /// <summary>
        /// Result text shown to the user: the number from the last evaluation or ValueChanged
        /// event, or a translated error message when evaluation fails.
        /// </summary>
        private string _value;

        /// <summary>
        /// Insert position in Expression; the insert and delete commands treat a negative value as
        /// the end of the text.
        /// </summary>
        private int _caretIndex;

        public CalculatorSettingViewModel(CalculatorSetting setting)
        {
            this._setting = setting;

            // Runs before the function lists are assigned. That order works because the
            // calculation it triggers uses GetFormatFunctions, not these lists, and the
            // _refParameters it fills was already created by its field initializer.
            this.InitSettingItems();
            // Assigned to the fields rather than the properties, so no PropertyChanged is raised;
            // the empty collections from the initializers are simply replaced.
            _boardFunctions = FunctionFactory.InitBoardFunctions();
            _popupFunctions = FunctionFactory.InitPopupFunctions();
            // Adding and removing parameters is enabled only while the service reports Stopped;
            // the two insert commands have no such check.
            this.AddRefParameterCommand = new Command("AddRefParameter", this.OnAddRefParameter, null, this.CanAddRefParameter);
            this.RemoveRefParameterCommand = new Command("RemoveRefParameter", this.OnRemoveRefParameter, null, this.CanRemoveRefParameter);
            this.UseRefParameterCommand = new Command("UseRefParameter", this.OnUseRefParameter, null, null);
            this.AddFunctionCommand = new Command("AddFunction", this.OnAddFunction, null, null);
        }

        public CalculatorSetting Setting
        {
            get
            {
                return this._setting;
            }
        }

        public ObservableCollection<FunctionViewModel> BoardFunctions
        {
            get
            {
                return this._boardFunctions;
            }
            set
            {
                if (this._boardFunctions != value)
                {
                    this._boardFunctions = value;
                    this.RaisePropertyChanged("BoardFunctions");
                }
            }
        }

        public ObservableCollection<FunctionViewModel> PopupFunctions
        {
            get
            {
                return this._popupFunctions;
            }
            set
            {
                if (this._popupFunctions != value)
                {
                    this._popupFunctions = value;
                    this.RaisePropertyChanged("PopupFunctions");
                }
            }
        }

        /// <summary>
        /// Null is shown and stored as an empty string, so the insert and delete commands can work
        /// on the text without null checks. The setter recalculates before raising its
        /// notification, so Value is already current when listeners react.
        /// </summary>
        public string Expression
        {
            get
            {
                if (this._setting.Expression != null)
                    return this._setting.Expression;
                return string.Empty;
            }
            set
            {
                if (this._setting.Expression != value)
                {
                    if (value == null)
                        value = string.Empty;
                    this._setting.Expression = value;
                    this.TryCalculate();
                    this.RaisePropertyChanged("Expression");
                }
            }
        }

        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                if (this._value != value)
                {
                    this._value = value;
                    this.RaisePropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// When true, FormatExpression wraps the whole expression in Round(...,DecimalDigit) before
        /// evaluation.
        /// </summary>
        public bool EnableDecimalDigit
        {
            get
            {
                return this._setting.EnableDecimalDigit;
            }
            set
            {
                if (this._setting.EnableDecimalDigit != value)
                {
                    this._setting.EnableDecimalDigit = value;
                    this.TryCalculate();
                    this.RaisePropertyChanged("EnableDecimalDigit");
                }
            }
        }

        /// <summary>
        /// Recalculates even while EnableDecimalDigit is false, although FormatExpression only uses
        /// the digit count when it is true.
        /// </summary>
        public int DecimalDigit
        {
            get
            {
                return this._setting.DecimalDigit;
            }
            set
            {
                if (this._setting.DecimalDigit != value)
                {
                    this._setting.DecimalDigit = value;
                    this.TryCalculate();
                    this.RaisePropertyChanged("DecimalDigit");
                }
            }
        }

        public ObservableCollection<RefParameterViewModel> RefParameters
        {
            get
            {
                return this._refParameters;
            }
            set
            {
                if (this._refParameters != value)
                {
                    this._refParameters = value;
                    this.RaisePropertyChanged("RefParameters");
                }
            }
        }

        public int CaretIndex
        {
            get
            {
                return this._caretIndex;
            }
            set
            {
                if (this._caretIndex != value)
                {
                    this._caretIndex = value;
                    this.RaisePropertyChanged("CaretIndex");
                }
            }
        }

        public ICommand AddRefParameterCommand { get; set; }

        public ICommand RemoveRefParameterCommand { get; set; }

        public ICommand UseRefParameterCommand { get; set; }

        public ICommand AddFunctionCommand { get; set; }

        /// <summary>
        /// Renames occurrences of oldName in the expression without touching longer names that
        /// contain it. Every parameter name containing oldName, plus oldName itself, is used
        /// directly as a regular-expression pattern and searched longest first. A match is recorded
        /// only if no recorded match already covers its whole span. Example: parameters "a" and
        /// "ab", expression "ab+a": "ab" is recorded at 0, "a" at 0 lies inside it and is skipped,
        /// and "a" at 3 is recorded, so only position 3 is renamed.
        /// </summary>
        public void OnParameterNameChanged(string oldName, string newName)
        {
            if (!string.IsNullOrEmpty(this.Expression))
            {
                Dictionary<int, string> dictionary = new Dictionary<int, string>();
                List<string> list = this.RefParameters.Where(p => p.Name.Contains(oldName)).Select(p => p.Name).ToList();
                list.Add(oldName);
                foreach (string pattern in list.OrderByDescending(n => n.Length))
                {
                    MatchCollection item = new Regex(pattern).Matches(this.Expression);

                    if (item != null)
                    {
                        foreach (Match match in item)
                        {
                            {
                                // Skips the match when an earlier, longer match starts at or
                                // before it and ends at or after it.
                                if (!dictionary.Any(p => match.Index >= p.Key && !(match.Index + match.Length > p.Key + p.Value.Length)))
                                {
                                    dictionary.Add(match.Index, match.Value);
                                }
                            }
                        }
                    }
                }
                Dictionary<int, string> replacements = new Dictionary<int, string>();
                //用于校正索引
                int lengthDelta = newName.Length - oldName.Length;
                // The oldName matches were added left to right, so the nth one, counting from
                // zero, has moved by n times lengthDelta after the earlier replacements. Example:
                // renaming "a" to "abc" in "a+a" (delta 2) gives positions 0 and 2+2=4, producing
                // "abc+a" and then "abc+abc".
                int replacedCount = 0;
                foreach (var item in dictionary.Where(d => d.Value == oldName))
                {
                    replacements.Add(item.Key + replacedCount * lengthDelta, newName);
                    replacedCount++;
                }
                string expression = this.Expression;
                foreach (var item in replacements)
                {
                    expression = expression.Remove(item.Key, oldName.Length).Insert(item.Key, item.Value);
                }
                // Going through the property recalculates the value and notifies the view, but
                // only if the text actually changed.
                this.Expression = expression;
            }
        }

        /// <summary>
        /// Cleans every child view model before clearing the lists, then detaches from the
        /// setting's events so they no longer update this instance.
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
            foreach (RefParameterViewModel refParameter in this.RefParameters)
            {
                refParameter.Clean();
            }

            foreach (FunctionViewModel bFunc in this.BoardFunctions)
            {
                bFunc.Clean();
            }

            foreach (FunctionViewModel pFunc in this.PopupFunctions)
            {
                pFunc.Clean();
            }

            this.RefParameters.Clear();
            this.BoardFunctions.Clear();
            this.PopupFunctions.Clear();

            this._setting.RefParametersChanged -= this.CalculatorSetting_OnRefParametersChanged;
            this._setting.ValueChanged -= this.CalculatorSetting_OnValueChanged;
        }

        /// <summary>
        /// The setting evaluates CalcExpression, the rewritten form, while Expression keeps the
        /// user's text unchanged. A successful result is formatted with double.ToString, which uses
        /// the current culture.
        /// </summary>
        private void TryCalculate()
        {
            this._setting.CalcExpression = this.FormatExpression();
            double value = double.NaN;
            bool isSuccess = this._setting.TryCalculate(out value);
            this.Value = isSuccess ? value.ToString() : TranslateHelper.GetTranslation("Atom.Calculator.ExpressionError");
        }

        /// <summary>
        /// ValueChanged is subscribed before the first calculation, but RefParametersChanged only
        /// after the rows have been built from the setting's current list.
        /// </summary>
        private void InitSettingItems()
        {
            this._setting.ValueChanged += this.CalculatorSetting_OnValueChanged;
            this._refParameters.Clear();
            foreach (RefParameter item in this._setting.RefParameters)
            {
                this._refParameters.Add(this.CreateRefParameterViewModel(item));
            }
            this.TryCalculate();
            this._setting.RefParametersChanged += this.CalculatorSetting_OnRefParametersChanged;
        }

        private void CalculatorSetting_OnValueChanged(object sender, double e)
        {
            this.Value = e.ToString();
        }

        /// <summary>
        /// Keeps RefParameters in step with the setting. Added items get new rows, and each removed
        /// item cleans and removes the first row with the same name. A name with no row is ignored,
        /// as are null item lists.
        /// </summary>
        private void CalculatorSetting_OnRefParametersChanged(object sender, DALMELIO.Core.Collections.CollectionChangedArgs<RefParameter> e)
        {
            if (e.AddedItems != null)
            {
                foreach (RefParameter item in e.AddedItems)
                {
                    this.RefParameters.Add(this.CreateRefParameterViewModel(item));
                }
            }
            if (e.RemovedItems != null)
            {
                foreach (RefParameter removedItem in e.RemovedItems)
                {
                    RefParameterViewModel refParameterViewModel = this.RefParameters.FirstOrDefault((RefParameterViewModel p) => p.Name.Equals(removedItem.Name));
                    if (refParameterViewModel != null)
                    {
                        refParameterViewModel.Clean();
                        this.RefParameters.Remove(refParameterViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Each row gets this view model as its owner. Its source picker offers only the listed
        /// numeric types: double, float, and the signed and unsigned 16-, 32- and 64-bit integers.
        /// </summary>
        private RefParameterViewModel CreateRefParameterViewModel(RefParameter item)
        {
            return new RefParameterViewModel(item, this)
            {
                Name = item.Name,
                TypeName = item.GetParameterTypeName(),
                Source = new DALMELIO.Presentation.ViewModels.Common.Reference.AtomRefItemControlViewModel(this._setting.Atom, this._setting.Atom.Setting, item.RefSource)
                {
                    CompatibleTypes = (new Type[]
                    {
                        typeof(double),
                        typeof(float),
                        typeof(long),
                        typeof(ulong),
                        typeof(int),
                        typeof(uint),
                        typeof(short),
                        typeof(ushort)
                    }).ToList<Type>()
                }
            };
        }

        /// <summary>
        /// No row is added here; rows are created in CalculatorSetting_OnRefParametersChanged when
        /// the setting reports the addition.
        /// </summary>
        private void OnAddRefParameter(object obj)
        {
            this._setting.AddRefParameter();
        }

        private bool CanAddRefParameter(object obj)
        {
            return ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stopped;
        }

        /// <summary>
        /// Expects the command parameter to be the row's view model and removes the parameter by
        /// its name; the row itself is removed by the RefParametersChanged handler.
        /// </summary>
        private void OnRemoveRefParameter(object obj)
        {
            this._setting.RemoveRefParameter((obj as RefParameterViewModel).Name);
        }

        private bool CanRemoveRefParameter(object obj)
        {
            return ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Stopped;
        }

        /// <summary>
        /// Inserts the parameter name at the caret, or at the end if the caret is negative, and
        /// moves the caret past it. Example: "1+" with caret 2 and name "p1" gives "1+p1" and caret
        /// 4.
        /// </summary>
        private void OnUseRefParameter(object obj)
        {
            RefParameterViewModel refParameterViewModel = obj as RefParameterViewModel;
            if (refParameterViewModel != null)
            {
                int caretIndex = (this.CaretIndex >= 0) ? this.CaretIndex : this.Expression.Length;
                this.Expression = this.Expression.Insert(caretIndex, refParameterViewModel.Name);
                this.CaretIndex = caretIndex + refParameterViewModel.Name.Length;
            }
        }

        /// <summary>
        /// Delete acts as backspace: it removes the character left of the caret and does nothing at
        /// position 0 or on empty text. Clear empties the expression and puts the caret at 0. Any
        /// other function inserts its Completion at the caret. If the completion contains "(", the
        /// caret lands just after the first one, so a completion such as "Sin()" inserted at 3 puts
        /// the caret at 3+3+1=7, between the parentheses.
        /// </summary>
        private void OnAddFunction(object obj)
        {
            FunctionViewModel functionViewModel = obj as FunctionViewModel;
            if (functionViewModel != null)
            {
                int caretIndex = (this.CaretIndex >= 0) ? this.CaretIndex : this.Expression.Length;
                if (functionViewModel.MathFunction == MathFunction.Delete)
                {
                    if (!string.IsNullOrEmpty(this.Expression) && caretIndex > 0)
                    {
                        if (caretIndex > 0)
                        {
                            this.Expression = this.Expression.Remove(caretIndex - 1, 1);
                        }
                        this.CaretIndex = Math.Max(0, caretIndex - 1);
                        return;
                    }
                }
                else
                {
                    if (functionViewModel.MathFunction == MathFunction.Clear)
                    {
                        this.Expression = string.Empty;
                        this.CaretIndex = 0;
                        return;
                    }
                    this.Expression = this.Expression.Insert(caretIndex, functionViewModel.Completion);
                    if (functionViewModel.Completion.Contains("("))
                    {
                        this.CaretIndex = caretIndex + functionViewModel.Completion.IndexOf("(") + 1;
                        return;
                    }
                    this.CaretIndex = caretIndex + functionViewModel.Completion.Length;
                }
            }
        }

        /// <summary>
        /// Names whose case FormatExpression normalizes. Asin, Atan and Acos come before Sin, Cos
        /// and Tan so the longer match claims the span first and the shorter name inside it is
        /// skipped.
        /// </summary>
        private List<MathFunction> GetFormatFunctions()
        {
            return new List<MathFunction>
            {
                MathFunction.Asin,
                MathFunction.Atan,
                MathFunction.Acos,
                MathFunction.Sin,
                MathFunction.Cos,
                MathFunction.Tan,
                MathFunction.Abs,
                MathFunction.Log,
                MathFunction.Sqrt,
                MathFunction.Pow,
                MathFunction.Max,
                MathFunction.Min,
                MathFunction.Round,
                MathFunction.Exp,
                MathFunction.PI,
                MathFunction.Deg,
                MathFunction.Rad
            };
        }

        /// <summary>
        /// Finds each listed function name case-insensitively and maps its start index to the
        /// enum's spelling. A match is dropped if it lies wholly inside a parameter name found by
        /// the setting or inside an earlier function match. Example: in "asin(x)", Asin is recorded
        /// at 0, and Sin at 1 is skipped because it ends at 4, inside 0..4.
        /// </summary>
        private Dictionary<int, string> MatchFunctionNames()
        {
            string input = this.Expression;
            Dictionary<int, string> dicFunctions = new Dictionary<int, string>();
            Dictionary<int, string> dicParams = _setting.MatchParamaterNames(input);
            foreach (MathFunction func in this.GetFormatFunctions())
            {
                MatchCollection item = new Regex(func.ToString(), RegexOptions.IgnoreCase).Matches(input);
                if (item != null)
                {
                    foreach (Match match in item)
                    {
                        
                        if (!dicParams.Any(p => p.Key <= match.Index && !(p.Key + p.Value.Length < match.Index + match.Length)) && !dicFunctions.Any(r => r.Key <= match.Index && !(r.Key + r.Value.Length < match.Index + match.Length)))
                        {
                            dicFunctions.Add(match.Index, func.ToString());
                        }
                    }
                }
            }
            return dicFunctions;
        }

        /// <summary>
        /// Each replacement has the same length as the text it replaces, so the recorded indices
        /// stay valid without adjustment. Example: "sin(pi)" becomes "Sin(PI)", and with rounding
        /// on and 2 digits it becomes "Round(Sin(PI),2)".
        /// </summary>
        private string FormatExpression()
        {
            string text = this.Expression;
            if (!string.IsNullOrEmpty(this.Expression))
            {
                Dictionary<int, string> dictionary = MatchFunctionNames();
                foreach (var item in dictionary)
                {
                    text = text.Remove(item.Key, item.Value.Length).Insert(item.Key, item.Value);
                }
            }
            if (this.EnableDecimalDigit)
            {
                text = string.Format("Round({0},{1})", text, this.DecimalDigit);
            }
            return text;
        }
    }
}
