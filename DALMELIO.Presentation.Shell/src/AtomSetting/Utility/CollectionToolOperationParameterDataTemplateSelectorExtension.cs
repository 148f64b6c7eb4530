/*
 * Gives XAML one shared template selector for operation parameter rows in the collective operation
 * tool. ProvideValue builds it once and returns that instance on each markup use. SelectTemplate
 * tests the parameter's runtime type and fetches the matching template by resource key from the
 * container, so choice parameters and reference parameters get different editors.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class CollectionToolOperationParameterDataTemplateSelectorExtension : MarkupExtension
    {
        /// <summary>
        /// Lazily created by ProvideValue and shared by every use; the selector has no fields, so
        /// sharing it carries no per-list state.
        /// </summary>
        private static CollectionOperationParameterDataTemplateSelector _selector;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _selector ?? (_selector = new CollectionOperationParameterDataTemplateSelector());
        }

        private class CollectionOperationParameterDataTemplateSelector : DataTemplateSelector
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
                        // Checks run in order and the first match wins; a parameter of neither
                        // type, or a key that is not found, ends with a null template.
                        if(parameter is ChoiceParameterItemViewModel) 
                        {
                            return frameworkElement.TryFindResource("CollectionTool.Operation.ChoiceParameter.DataTemplate") as DataTemplate;
                        }
                        else if(parameter is RefParameterItemViewModel)
                        {
                            return frameworkElement.TryFindResource("CollectionTool.Operation.RefParameter.DataTemplate") as DataTemplate;   
                        }
                    }
                }

                return base.SelectTemplate(item, container);
            }
        }
    }
}
