/*
 * Chooses the editor template for each blob result filter item by its runtime type: integer
 * numeric filters, double numeric filters, or anything else.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Blob;

namespace DALMELIO.Algorithm.UserControls.Blob
{
    public class BlobResultFilterTemplateSelector : DataTemplateSelector
    {
        public DataTemplate IntNumbericTemplate { get; set; }
        public DataTemplate DoubleNumbericTemplate { get; set; }
        public DataTemplate BlobTypeTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is NumbericBlobResultFilterViewModel<int>)
            {
                return this.IntNumbericTemplate;
            }
            else if (item is NumbericBlobResultFilterViewModel<double>)
            {
                return this.DoubleNumbericTemplate;
            }

            // Every other item, including null, falls through to the blob type template.
            return BlobTypeTemplate;
        }
    }
}
