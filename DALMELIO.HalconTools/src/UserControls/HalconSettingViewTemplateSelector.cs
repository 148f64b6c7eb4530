/*
 * Picks a settings view template by the key the settings page view model supplies.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Factory;

namespace DALMELIO.HalconTools.UserControls
{
    public class HalconSettingViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;

            if (element != null)
            {
                var breakInfo = item as IAtomAlgoSettingPageViewModel;
                if (breakInfo != null && !string.IsNullOrEmpty(breakInfo.DataTemplateKey))
                {
                    // TryFindResource searches the element's resources and its ancestors, and
                    // returns null for an unknown key, so no template is chosen.
                    return element.TryFindResource(breakInfo.DataTemplateKey) as DataTemplate;
                }
            }
            return null;
        }
    }
}
