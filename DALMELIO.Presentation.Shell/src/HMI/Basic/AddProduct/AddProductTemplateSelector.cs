/*
 * Chooses the data template for add-product content. An AddProductWindowViewModel item gets
 * ChooseFromInstanceTemplate. Any other item, including null, gets null, which lets WPF apply its
 * default template lookup.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.HMI.Basic.AddProduct;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic.AddProduct
{
    public class AddProductTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ChooseFromInstanceTemplate { get; set; }
        public DataTemplate SetNewInstanceTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AddProductWindowViewModel)
            {
                return ChooseFromInstanceTemplate;
            }
            else if (item is AddProductWindowViewModel)
            {
                return SetNewInstanceTemplate;
            }

            return null;
        }
    }
}
