/*
 * Reference operand editor that can also take a constant computed by a calculator dialog. The
 * constructor puts the current calculated value, if there is one, on the calculator button text.
 * OpenCalculatorCommand opens a CalculatorSettingViewModel on the stored CalculatorSetting. It
 * then writes the recalculated value into the reference control's custom value and the button
 * text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Interfaces;
using DALMELIO.Infrastructure.MessageService;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Presentation.ViewModels.AtomSetting.Calculator;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool
{
    public class OpenCalculatorRefParameterItemViewModel : RefParameterItemViewModel
    {

        private CalculatorSetting _calculatorSetting;
        public OpenCalculatorRefParameterItemViewModel(LogicalOperationItemViewModel parent, CalculatorSetting calculatorSetting,IRefParameterItem parameterItem,IList<Type> compatibleTypes)
            :base(parent,parameterItem,compatibleTypes)
        {
            // Default label that stays when the setting can't be calculated or yields NaN.
            CalculatorText = "计算器";
            _calculatorSetting = calculatorSetting;
            OpenCalculatorCommand = new Command("OpenCalculator", OnOpenCalculatorCommandExecuted);
            double result = Double.NaN;
            calculatorSetting.TryCalculate(out result);
            if(calculatorSetting.TryCalculate(out result) && !Double.IsNaN(result))
            {
                CalculatorText = result.ToString();
            }
            // The value comes from the calculator, so the control's own custom value editor is
            // hidden.
            RefInputItemControlViewModel.IsCustomEditorVisible = false;
        }

        public ICommand OpenCalculatorCommand { get; }

        private string _calculatorText;
        public string CalculatorText
        {
            get { return _calculatorText; }
            set
            {
                if(_calculatorText != value)
                {
                    _calculatorText = value;
                    RaisePropertyChanged(nameof(CalculatorText));
                }
            }
        }

        protected override void OnClean()
        {
            base.OnClean();
        }

        /// <summary>
        /// The dialog edits _calculatorSetting, the same object the constructor received.
        /// </summary>
        private void OnOpenCalculatorCommandExecuted(object obj)
        {
            var uiService = ServiceManager.Instance.GetService<IUiService>();
            var vm = new CalculatorSettingViewModel(_calculatorSetting);
            var msgBoxService = ServiceManager.Instance.GetService<IMessageBoxService>();
            var mbOption = new Core.Interfaces.MessageBoxOption();
            mbOption.AddButtonOption(new Core.Interfaces.MessageBoxButtonOption(Core.Enums.MessageBoxButtonEnum.Save, "Save", true));
            msgBoxService.ShowMessageBoxEx(TranslateHelper.Translate("Atom.LogicalTool.Calculator"), vm, "Atom.LogicalCalculator.DataTemplate", Core.Enums.MessageBoxButtonEnum.Close | Core.Enums.MessageBoxButtonEnum.Save,uiService.LastTopWindow, mbOption);
            // Whichever button closed the dialog, the setting is evaluated afresh once
            // ShowMessageBoxEx returns. A NaN result is stored as 0.0, and a failed calculation
            // leaves the custom value and the text unchanged. ToString uses the current culture,
            // so 2.5 may show as 2,5.
            double result = 0.0;
            if(_calculatorSetting.TryCalculate(out result))
            {
                if(Double.IsNaN(result))
                {
                    result = 0.0;
                }
                RefInputItemControlViewModel.CustomValue = result;
                CalculatorText = result.ToString();
            }

            // A new dialog view model is made on each opening and cleaned here after use.
            vm.Clean();
        }
    }
}
