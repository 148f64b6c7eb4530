/*
 * A XAML markup extension that returns one shared selector for the parameters area of a
 * string-operation item. Combine operations get an editable parameters template, and every other
 * operation gets the plain parameters template, both found by resource key from the container.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class StringToolOperationParametersDataTemplateSelectorExtension : MarkupExtension
    {
        private static StringToolParametersDataTemplateSelector _selector;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The instance is built lazily once and then shared by every place the extension is
            // used.
            return _selector ?? (_selector = new StringToolParametersDataTemplateSelector());
        }

        private class StringToolParametersDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (container is FrameworkElement element)
                {
                    if (item is StringOperationItemViewModel viewModel)
                    {
                        if (viewModel is StringOperationCombineItemViewModel)
                        {
                            // A missing key or a resource that is not a DataTemplate yields null
                            // here.
                            return element.TryFindResource("StringTool.ParametersEdit.DataTemplate") as DataTemplate;

                        }
                        return element.TryFindResource("StringTool.Parameters.DataTemplate") as DataTemplate;
                    }
                }
                return base.SelectTemplate(item, container);
            }
        }
    }
}
