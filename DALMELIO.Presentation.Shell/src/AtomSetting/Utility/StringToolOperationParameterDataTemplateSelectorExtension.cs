/*
 * A XAML markup extension that returns one shared template selector for string-tool parameter
 * items. It picks a template by the parameter view model's runtime type and looks it up by
 * resource key from the container element. Items that are not parameter view models, or whose type
 * matches no check, fall back to the base selector.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class StringToolOperationParameterDataTemplateSelectorExtension : MarkupExtension
    {
        private static StringToolOperationParameterDataTemplateSelector _selector;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The first call creates the selector and keeps it in a static field. All later markup
            // uses reuse it.
            return _selector ?? (_selector = new StringToolOperationParameterDataTemplateSelector());
        }

        private class StringToolOperationParameterDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (container is FrameworkElement element)
                {
                    if (item is ParameterItemViewModelBase viewModel)
                    {
                        // The checks run in order and the first match wins. If one of these types
                        // derives from a type checked later, the earlier check takes precedence.
                        // For example, ConvertableRefParameterItemFilterViewModel is tested before
                        // RefParameterItemViewModel.
                        if (viewModel is ConstStringChoiceParameterItemViewModel)
                        {
                            return element.TryFindResource("StringTool.Operation.ConstStringParameter.DataTemplate") as DataTemplate;
                        }
                        if (viewModel is ConvertableRefParameterItemFilterViewModel)
                        {
                            return element.TryFindResource("StringTool.Operation.ConvertableRefParameter.DataTemplate") as DataTemplate;
                        }
                        if (viewModel is RefParameterItemViewModel)
                        {
                            return element.TryFindResource("StringTool.Operation.RefParameter.DataTemplate") as DataTemplate;
                        }
                        if (viewModel is ChoiceParameterItemViewModel)
                        {
                            return element.TryFindResource("StringTool.Operation.ChoiceParameter.DataTemplate") as DataTemplate;
                        }
                    }
                }
                // This covers a ParameterItemViewModelBase that matches none of the four checks,
                // as well as non-element containers.
                return base.SelectTemplate(item, container);
            }
        }
    }
}
