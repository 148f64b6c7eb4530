/*
 * Supplies WPF DataTemplateSelectors through XAML markup extensions, so setting-container view
 * models get their templates by runtime type. Each extension creates its selector on first use,
 * keeps it in a static field and returns that same instance on every later ProvideValue call.
 * Every piece of markup that uses an extension therefore shares one selector. The selectors find
 * templates by resource key from the container element, so each key must be reachable from where
 * the container sits in the resource tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.AtomSetting;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    [MarkupExtensionReturnType(typeof(DataTemplateSelector))]
    public class AtomSettingWindowContainerDataTemplateSelectorExtension : MarkupExtension
    {
        private static AtomSettingWindowContainerDataTemplateSelector _dataTemplateSelector;

        public override object ProvideValue(
            IServiceProvider serviceProvider)
        {
            // The first call creates the selector and later calls reuse it. Sharing it works
            // because the selector keeps no state between calls.
            return _dataTemplateSelector ?? (
                _dataTemplateSelector = new AtomSettingWindowContainerDataTemplateSelector());
        }

        private class AtomSettingWindowContainerDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(
                object item,
                DependencyObject container)
            {
                // If the container is not a FrameworkElement, or the item is not a container view
                // model, the result is null and no template is applied.
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement!=null && item is AtomSettingContainerViewModelBase)
                {
                    // The types are tested in this order and the first match wins, so an item that
                    // matches several of them gets the earlier template. TryFindResource returns
                    // null for a missing key, and the as cast returns null for a resource that is
                    // not a DataTemplate.
                    if (item is SingalAtomSettingContainerViewModel)
                        return frameworkElement.TryFindResource("SingalAtom.SettingContainer.DataTemplate") as DataTemplate;
                    else if (item is MenuButtonAddableAtomSettingContainerViewModel)
                        return frameworkElement.TryFindResource("MenuButtonAddable.SettingContainer.DataTemplate") as DataTemplate;
                    else if (item is AtomSettingContainerViewModel)
                        return frameworkElement.TryFindResource("Atom.SettingContainer.DataTemplate") as DataTemplate;
                    // A container view model that matches none of the three types falls back to
                    // the default selector, which returns null.
                    return base.SelectTemplate(item, container);
                }
                return null;
            }

        }

    }
    public class AtomAdvancedSettingDataTemplateSelectorExtension : MarkupExtension
    {
        private static AtomAdvancedSettingDataTemplateSelector _dataTemplateSelector;

        public override object ProvideValue(
            IServiceProvider serviceProvider)
        {
            return _dataTemplateSelector ?? (
                _dataTemplateSelector = new AtomAdvancedSettingDataTemplateSelector());
        }

        private class AtomAdvancedSettingDataTemplateSelector : DataTemplateSelector
        {
            public override DataTemplate SelectTemplate(
                object item,
                DependencyObject container)
            {
                var frameworkElement = container as FrameworkElement;
                if (frameworkElement!=null && item is AtomSettingContainerViewModelBase)
                {
                    // Only AtomSettingContainerViewModel items get the advanced-setting template;
                    // other container view models fall through to the default.
                    if (item is AtomSettingContainerViewModel)
                    {
                        return frameworkElement.TryFindResource("AtomAdvancedSetting.DataTemplate") as DataTemplate;
                    }
                    return base.SelectTemplate(item, container);
                }
                return null;
            }

        }
    }
}
