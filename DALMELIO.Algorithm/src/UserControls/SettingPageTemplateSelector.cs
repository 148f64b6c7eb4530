/*
 * Picks a WPF data template for a setting-page view model by looking up the resource named by its
 * DataTemplateKey, starting from the container element.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.Algorithm.UserControls
{
    public class SettingPageTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement frameworkElement)
            {
                if (item is IAtomAlgoSettingPageViewModel viewModel && viewModel?.DataTemplateKey?.Length > 0)
                {
                    return frameworkElement.TryFindResource(viewModel.DataTemplateKey) as DataTemplate;
                }
            }

            // Null means no template is chosen here: the container is not a FrameworkElement, the
            // item has no key, or the lookup found no DataTemplate.
            return null;
        }
    }
}
