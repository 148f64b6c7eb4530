/*
 * Gives XAML three template selectors through markup extensions, and each extension hands out a
 * single shared instance. The no-header selector returns the PLC multi-connection template only
 * for items that are both a HeaderControlViewModel and a PlcMultiConnectionsViewModel. All other
 * items go to the base selector. The property-header selector picks one of two header templates
 * depending on whether the item's text form is empty. The templates are found by key through the
 * container's resource lookup. TryFindResource returns null when a key is missing, while
 * FindResource throws instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.AtomSetting.CommonIO;
using DALMELIO.Presentation.ViewModels.Device.PLC;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.Presentation.Shell.Common.Extensions
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class NoHeaderSettingItemSelectorExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return NoHeaderSettingItemSelector.Instance;
        }
    }

    class NoHeaderSettingItemSelector : DataTemplateSelector
    {
        /// <summary>
        /// Created once when the type is initialized and shared by every XAML use of the extension.
        /// </summary>
        public static NoHeaderSettingItemSelector Instance { get; } = new NoHeaderSettingItemSelector();
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            // Both type checks must hold. An item that is only a PlcMultiConnectionsViewModel
            // still goes to the base selector.
            if (element != null && item is HeaderControlViewModel && item is PlcMultiConnectionsViewModel)
            {
                return element.TryFindResource("Property.PlcMultiConnections.DataTemplate") as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }

    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class PropertyItemDataTemplateSelectorExtension : MarkupExtension
    {
        static PropertyItemDataTemplateSelector _featureDataTemplateSelector;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            // Created on the first ProvideValue call and reused after that.
            return _featureDataTemplateSelector ?? (_featureDataTemplateSelector = new PropertyItemDataTemplateSelector());
        }

        private class PropertyItemDataTemplateSelector : DataTemplateSelector
        {
           
        }

        private class PropertyHeaderDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                var element = container as FrameworkElement;
                if (element != null && item is ButtonRefItemControlViewModel)
                {
                    // FindResource throws ResourceReferenceKeyNotFoundException when the key is
                    // missing, unlike the TryFindResource calls used elsewhere.
                    return element.FindResource("Property.ButtonRefItemControl.DataTemplate") as DataTemplate;
                }

                // Returns null directly instead of calling the base selector, so other items get
                // no template.
                return null;
            }
        }
    }


    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class PropertyHeaderDataTemplateSelectorExtension : MarkupExtension
    {
        static PropertyHeaderDataTemplateSelector _featureDataTemplateSelector;
        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            // Created on the first ProvideValue call and reused, so every binding shares one
            // selector.
            return _featureDataTemplateSelector ?? (_featureDataTemplateSelector = new PropertyHeaderDataTemplateSelector());
        }

        private class PropertyHeaderDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                var element = container as FrameworkElement;
                if (element != null && item != null)
                {
                    // The choice depends only on the item's ToString result. For example, an item
                    // whose text is "" gets the single-text template, and one whose text is
                    // "Speed" gets the tip-text template.
                    if (string.IsNullOrEmpty((item.ToString())))
                    {
                        return element.FindResource("Property.HeaderControl.SingleText.DataTemplate") as DataTemplate;
                    }
                    return element.FindResource("Property.HeaderControl.TipText.DataTemplate") as DataTemplate;
                }

                // A null item or a container that is not a FrameworkElement gets no template.
                return null;
            }
        }
    }
}
