/*
 * Gives XAML one shared template selector for parameter cells in the logical operation tool.
 * ProvideValue creates the selector once and reuses it. SelectTemplate matches the parameter's
 * runtime type against four view model types and fetches the matching template by resource key
 * from the container; other items get the base selector's null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class LogicalToolOperationParameterDataTemplateSelectorExtension : MarkupExtension
    {
        /// <summary>
        /// Lazily built on the first ProvideValue call and shared by every markup use; the nested
        /// selector has no fields.
        /// </summary>
        private static LogicalOperationParameterDataTemplateSelector _selector;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _selector ?? (_selector = new LogicalOperationParameterDataTemplateSelector());
        }

        private class LogicalOperationParameterDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                //Trả về template thích hợp
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    ParameterItemViewModelBase parameter = item as ParameterItemViewModelBase;
                    if (parameter != null)
                    {
                        // Checks run top to bottom and the first match wins. If one of these types
                        // derives from a later one, the earlier, more specific template is used,
                        // so reordering the checks would change which editor appears.
                        if (parameter is OpenCalculatorRefParameterItemViewModel)
                        {
                            return frameworkElement.TryFindResource("LogicalTool.DataGrid.RefNumericCompareParameter.DataTemplate") as DataTemplate;
                        }
                        else if(parameter is ConvertableRefParameterItemFilterViewModel)
                        {
                            return frameworkElement.TryFindResource("LogicalTool.Operation.ConvertableRefParameter.DataTemplate") as DataTemplate;
                        }
                        else if(parameter is RefParameterItemViewModel)
                        {
                            return frameworkElement.TryFindResource("LogicalTool.DataGrid.RefParameter.DataTemplate") as DataTemplate;
                        }
                        else if(parameter is CompareParameterItemViewModel)
                        {
                            return frameworkElement.TryFindResource("LogicalTool.DataGrid.CompareSymbol.DataTemplate") as DataTemplate;
                        }
                    }
                }

                // Reached for non-parameter items, unrecognised parameter types or a container
                // that is not a FrameworkElement; the base implementation returns null.
                return base.SelectTemplate(item, container);
            }
        }
    }

}
