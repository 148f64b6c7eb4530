/*
 * Gives XAML one shared template selector that shows the parameters template for collective
 * operation items. ProvideValue creates it on first use and returns that instance afterwards;
 * SelectTemplate resolves the template by key from the item's container.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class CollectionToolOperationParametersDataTemplateSelectorExtension : MarkupExtension
    {
        private static CollectionToolParametersDataTemplateSelector _selector;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _selector ?? (_selector = new CollectionToolParametersDataTemplateSelector());
        }

        private class CollectionToolParametersDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                //Trả về template thích hợp
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    // Any other item, or a container that is not a FrameworkElement, falls through
                    // to the base selector, which returns null.
                    if(item is CollectiveOperationItemViewModel)
                    {
                        // TryFindResource yields null when the key is absent, and the as-cast
                        // yields null when the resource is not a DataTemplate.
                        return frameworkElement.TryFindResource("CollectionTool.Parameters.DataTemplate") as DataTemplate;   
                    }
                }            
                return base.SelectTemplate(item, container);
            }
        }
    }

}
