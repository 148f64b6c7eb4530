/*
 * Chooses the size-settings template for an item, testing HMIToolThumbnailViewModel first for
 * HMIToolSetting and then HMIWindowViewModel for HMIWindowSetting.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer {
    public class SizeSettingTemplateSelector : DataTemplateSelector {
        public DataTemplate HMIToolSetting { get; set; }
        public DataTemplate HMIWindowSetting { get; set; }


        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            // Items of neither type return the base DataTemplateSelector result, null, so no
            // template is applied from here.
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
