/*
 * Chooses the container template for designer menu items by view model type, looking it up from
 * the menu's resources by key. The paste-matrix and separator checks run before the general
 * MenuItemViewModel check. Any other item goes to the base selector, and a resource that is
 * missing gives null.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Designer.OperationKits
{
    public class DesignerCanvasItemContainerTemplateSelector : ItemContainerTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, ItemsControl parentItemsControl)
        {
            if (item is HMIPasteMatrixMeunItemViewModel)
            {
                return parentItemsControl.TryFindResource("HMIPasteMatrix.ItemContainerTemplate") as DataTemplate;
            }

            if (item is MenuSeparatorViewModel)
            {
                return parentItemsControl.TryFindResource("MenuSeparator.ItemContainerTemplate") as DataTemplate;
            }

            if (item is MenuItemViewModel)
            {
                return parentItemsControl.TryFindResource("MenuItem.ItemContainerTemplate") as DataTemplate;
            }

            return base.SelectTemplate(item, parentItemsControl);
        }
    }
}
