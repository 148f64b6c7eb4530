using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.Presentation.Shell.UserControls.HMI
{
    /// <summary>
    /// The view of an HMI tool on a window, or with IsSetting the view of its settings: the template
    /// that the tool's plugin names to the HMI view-model factory, found in the resources the
    /// plugins load.
    /// </summary>
    public class HMIToolTemplateSelector : DataTemplateSelector
    {
        public bool IsSetting { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is HMIToolThumbnailViewModel viewModel && container is FrameworkElement element)
            {
                var views = ServiceManager.Instance.GetService<IHMIFactoryManager>().HMIVMCreatorFactory;
                var templateKey = IsSetting ? views.SelectSettingTemplate(viewModel.HMITool) : views.SelectTemplate(viewModel.HMITool);
                if (templateKey != null)
                {
                    return element.TryFindResource(templateKey) as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
