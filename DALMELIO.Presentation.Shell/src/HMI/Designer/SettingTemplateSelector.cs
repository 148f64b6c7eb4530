/*
 * Picks the settings template by view-model type: HMIToolSetting for HMIToolThumbnailViewModel
 * items, HMIWindowSetting for HMIWindowViewModel items.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer {
    public class SettingTemplateSelector : DataTemplateSelector {
        public DataTemplate HMIToolSetting { get; set; }
        public DataTemplate HMIWindowSetting { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // Any other item keeps the base result, which is null for DataTemplateSelector, so no
            // template is chosen.
            DataTemplate retTemple = base.SelectTemplate(item, container);
            if (item is HMIToolThumbnailViewModel) {
                retTemple = HMIToolSetting;

            } else if (item is HMIWindowViewModel) {
                retTemple = HMIWindowSetting;
            }
            return retTemple;
        }
    }
}
