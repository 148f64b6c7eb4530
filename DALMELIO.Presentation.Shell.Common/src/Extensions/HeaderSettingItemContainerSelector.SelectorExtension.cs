/*
 * Supplies XAML with one shared template selector that picks a row template for header view models
 * by their runtime type. The markup extension creates the selector on its first ProvideValue call
 * and returns that same object after that. The selector looks up a keyed DataTemplate through the
 * container's resource lookup. It uses the base selector when the container is not a
 * FrameworkElement or the item is not a HeaderControlViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.Shell.Common.Extensions
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class HeaderSettingItemContainerSelectorExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The static field is filled on the first call, and every later XAML use gets the same
            // selector.
            return _instance ?? (_instance = new HeaderSettingItemContainerSelector());
        }

        static HeaderSettingItemContainerSelector _instance;
    }

    class HeaderSettingItemContainerSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (element != null && item is HeaderControlViewModel)
            {
                // The checks run in this order, so an item that matches more than one subtype gets
                // the template of the first match.
                if(item is GroupHeaderControlViewModel)
                {
                    return element.TryFindResource("Property.Grouped.DataTemplate") as DataTemplate;
                }
                if (item is HeaderTipsViewModel)
                {
                    return element.TryFindResource("Property.Tips.DataTemplate") as DataTemplate;
                }
                if(item is HeaderSeparatorViewModel)
                {
                    return element.TryFindResource("Property.Separator.DataTemplate") as DataTemplate;
                }
                if (item is NoHeaderControlViewModel)
                {
                    return element.TryFindResource("Property.NoHeader.DataTemplate") as DataTemplate;
                }
                // Any other HeaderControlViewModel falls through to the headered template.
                // TryFindResource returns null for a missing key, so the row then has no template
                // rather than throwing.
                return element.TryFindResource("Property.Headered.DataTemplate") as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
