/*
 * Chooses the DataTemplate for an item from its AtomThumbnailViewModel.AtomType. Logic, Signal,
 * Group and Branch each map to their own template property, and any other atom type falls back to
 * NormalTemplate. Items that are null, or are not that view model, are passed to the base
 * DataTemplateSelector.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    public class AtomContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SignalTemplate { get; set; }

        public DataTemplate NormalTemplate { get; set; }

        public DataTemplate LogicTemplate { get; set; }
        public DataTemplate GroupTemplate { get; set; }
        public DataTemplate BranchTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                var vm = item as AtomThumbnailViewModel;

                if (vm != null)
                {
                    // A template property that was never assigned is null, so an atom of that type
                    // gets a null template back from this method.
                    switch (vm.AtomType)
                    {
                        case AtomType.Logic:
                            return LogicTemplate;
                        case AtomType.Signal:
                            return SignalTemplate;
                        case AtomType.Group:
                            return GroupTemplate;
                        case AtomType.Branch:
                            return BranchTemplate;
                        default:
                            return NormalTemplate;
                    }
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
