using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Factory;
using DALMELIO.Presentation.ViewModels.Device;

namespace DALMELIO.Presentation.Shell.UserControls.Device
{
    /// <summary>
    /// The operation view of the selected device: the template that the device's plugin names to
    /// the device view-model factory, found in the resources the plugins load. A device that names
    /// none gets no template here, so WPF takes the one for its view model's type (Specific.xaml).
    /// </summary>
    public class DeviceOperationTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DeviceViewModelBase viewModel && container is FrameworkElement element)
            {
                var templateKey = ServiceManager.Instance.GetService<IDeviceFactoryManager>().DeviceVMCreatorFactory.SelectTemplate(viewModel.Device);
                if (templateKey != null)
                {
                    return element.TryFindResource(templateKey) as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
