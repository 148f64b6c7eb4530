/*
 * Maps a bound value to one of three templates set from XAML. The item's string form is parsed as
 * a Boolean: true gives NeedPMAlign, false gives SelectSpaceName, and null or text that does not
 * parse gives None.
 */
using System.Windows;
using System.Windows.Controls;
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    public class PMAlignSpaceNameTemplateSelector : DataTemplateSelector
    {
        public DataTemplate None { get; set; }
        public DataTemplate NeedPMAlign { get; set; }
        public DataTemplate SelectSpaceName { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            bool isSelected;
            // bool.TryParse ignores case, so a bool item or the string "TRUE" both give
            // NeedPMAlign.
            if (item != null && bool.TryParse(item.ToString(), out isSelected))
            {
                return isSelected ? NeedPMAlign : SelectSpaceName;
            }

            return None;
        }
    }
}
