/*
 * Marks a divider in a menu's item list and adds no members to the base.
 */
namespace DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu
{
    public class MenuSeparatorViewModel : MenuItemViewModelBase
    {
    }
}
