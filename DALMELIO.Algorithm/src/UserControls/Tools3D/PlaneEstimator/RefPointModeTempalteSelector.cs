/*
 * Returns the data template named by a points collection view model's DataTemplateKey. The lookup
 * starts at the container element and searches upward through resources. Null results for other
 * items, an empty key, or no match.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Algorithm.ViewModels.Tools3D.PlaneEstimator;

namespace DALMELIO.Algorithm.UserControls.Tools3D.PlaneEstimator
{
    public class RefPointModeTempalteSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is PointsCollectionViewModelBase viewModel)
            {
                // TryFindResource gives null on a missing key, and the as cast gives null for a
                // non-template resource.
                if (container is FrameworkElement element && !string.IsNullOrEmpty(viewModel.DataTemplateKey))
                    return element.TryFindResource(viewModel.DataTemplateKey) as DataTemplate;
                else
                    return null;
            }
            else
                return null;
        }
    }
}
