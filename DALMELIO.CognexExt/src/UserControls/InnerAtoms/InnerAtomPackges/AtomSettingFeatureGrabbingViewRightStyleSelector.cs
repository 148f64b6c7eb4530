/*
 * Chooses the right-hand layout from a bool item: false gives Generic and true gives Advance.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.ViewModels.InnerAtoms;

namespace DALMELIO.CognexExt.UserControls.InnerAtoms.InnerAtomPackges
{
    internal class AtomSettingFeatureGrabbingViewRightStyleSelector : DataTemplateSelector
    {
        public DataTemplate Generic { get; set; }
        public DataTemplate Advance { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is bool)
                {
                    bool item_bool = (bool)item;
                    if (item_bool == false) return Generic;
                    if (item_bool == true) return Advance;
                }
                // Non-bool items, including null, get no template, and the catch turns any
                // exception into null as well.
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
