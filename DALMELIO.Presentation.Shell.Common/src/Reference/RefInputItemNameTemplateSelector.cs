/*
 * Chooses the Editable or NonEdit template from a bool item, so one bound flag switches a name
 * between an editing and a read-only view.
 */
namespace DALMELIO.Presentation.Shell.Common.Reference
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Template for editable or not editable control.
    /// </summary>
    internal class RefInputItemNameTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NonEdit { get; set; }
        public DataTemplate Editable { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is bool)
                {
                    bool editable = (bool)item;
                    if (editable)
                    {
                        return Editable;
                    }

                       return NonEdit;

                }
                // A null or non-bool item gets no template. Any exception also returns null.
                return null;
            }
            catch
            {
                return null;
            }
        }
    }
}
