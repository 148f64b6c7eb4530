/*
 * Chooses the DataTemplate for an inner atom view model by looking up the creator registered under
 * the atom's Name and searching the container's resources upward for its DataTemplateKey. Returns
 * null when the container is not a FrameworkElement, the item is not an InnerAtomViewModelBase, or
 * no resource matches.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.ViewModels.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    class InnerAtomTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null)
            {
                if (item is InnerAtomViewModelBase atomVm)
                {
                    var templateKey = InnerAtomRegister.GetCreator(atomVm.Atom.Name).DataTemplateKey;

                    return element.TryFindResource(templateKey) as DataTemplate;
                }
            }

            return null;
        }
    }
}
