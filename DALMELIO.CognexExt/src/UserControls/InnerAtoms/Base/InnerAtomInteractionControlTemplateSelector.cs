/*
 * Maps a bool data item to a template, true to ToolBlock and false to Display, and returns null
 * for any other item, including null.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms.Base
{
    public class InnerAtomInteractionControlTemplateSelector : DataTemplateSelector
    {
        public DataTemplate Display { get; set; }
        public DataTemplate ToolBlock { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is bool)
            {
                bool item_bool = (bool)item;
                if (item_bool) return ToolBlock;
                else return Display;
            }
            else
                return null;
        }
    }
}
