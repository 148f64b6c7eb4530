/*
 * Gives XAML one shared template selector for the parameters column of logical operations.
 * ProvideValue creates it on first use and returns the same instance afterwards. SelectTemplate
 * gives AND and OR operations the ParametersEdit template and every other logical operation item a
 * separate parameters template, both looked up by key from the container.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.LogicalOperationTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class LogicalToolOperationParametersDataTemplateSelectorExtension : MarkupExtension
    {
        /// <summary>
        /// Lazily created and shared by all markup uses.
        /// </summary>
        private static LogicalToolParametersDataTemplateSelector _selector;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _selector ?? (_selector = new LogicalToolParametersDataTemplateSelector());
        }

        private class LogicalToolParametersDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                //Trả về template thích hợp
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    LogicalOperationItemViewModel parameter = item as LogicalOperationItemViewModel;
                    if (parameter != null)
                    {
                        // Any other LogicalOperationItemViewModel subtype falls to the else
                        // branch, so a new operation type gets the plain parameters template
                        // unless it is added to this check.
                        if (parameter is LogicalOperationAndViewModel || parameter is LogicalOperationOrViewModel)
                        {
                            return frameworkElement.TryFindResource("LogicalTool.DataGrid.ParametersEdit.DataTemplate") as DataTemplate;
                        }
                        else
                        {
                            return frameworkElement.TryFindResource("LogicalTool.DataGrid.Parameters.DataTemplate") as DataTemplate;
                        }
                    }
                }

                // Items of other types, or a container that is not a FrameworkElement, end here
                // with the base selector's null.
                return base.SelectTemplate(item, container);
            }
        }
    }

}
