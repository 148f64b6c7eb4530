/*
 * Gives XAML one shared template selector that picks the input template for collective operation
 * items. ProvideValue builds the selector once and hands the same instance to every markup use.
 * SelectTemplate then looks the template up by key from the item's container.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.AtomSetting.Utility.CollectiveOperationTool;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Utility
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class CollectionToolOperationInputDataTemplateSelectorExtension : MarkupExtension
    {
        /// <summary>
        /// Built on the first ProvideValue call and reused afterwards; the selector keeps no fields
        /// of its own, so one instance serves every list.
        /// </summary>
        private static CollectionToolOperationInputDataTemplateSelector _selector;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _selector ?? (_selector = new CollectionToolOperationInputDataTemplateSelector());
        }

        private class CollectionToolOperationInputDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                //Trả về template thích hợp
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement != null)
                {
                    if(item is CollectiveOperationItemViewModel)
                    {
                        // TryFindResource searches up from the container to the application
                        // resources and yields null if the key is missing, so a missing resource
                        // gives no template rather than an exception.
                        return frameworkElement.TryFindResource("CollectionTool.Operation.HaveInput.DataTemplate") as DataTemplate;   
                    }                    
                }

                // The base implementation returns null, leaving WPF to its default display.
                return base.SelectTemplate(item, container);
            }            
        }
    }
}
