/*
 * A XAML markup extension that hands out a single shared template selector for string-operation
 * items. Combine operations get a template with no input, and every other operation gets the
 * template with an input. Templates are looked up by resource key from the container, so they must
 * be defined in a resource scope the container can reach.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.StringTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class StringToolOperationInputDataTemplateSelectorExtension : MarkupExtension
    {
        private static StringToolOperationInputDataTemplateSelector _selector;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The selector is created on first use and stored in a static field. Every later use
            // in XAML gets that same instance.
            return _selector ?? (_selector = new StringToolOperationInputDataTemplateSelector());
        }
        private class StringToolOperationInputDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (container is FrameworkElement element)
                {
                    if (item is StringOperationItemViewModel viewModel)
                    {
                        if (viewModel is StringOperationCombineItemViewModel)
                        {
                            // TryFindResource returns null when the key cannot be found from this
                            // element. The 'as' cast also gives null if the resource is not a
                            // DataTemplate.
                            return element.TryFindResource("StringTool.Operation.NoneInput.DataTemplate") as DataTemplate;

                        }
                        return element.TryFindResource("StringTool.Operation.HaveInput.DataTemplate") as DataTemplate;
                    }
                }
                // This is reached for non-element containers and for items of other types. It
                // defers to the base selector.
                return base.SelectTemplate(item, container);
            }
        }
    }
}
