/*
 * Gives tab items the runtime template while the HMI service reports runtime mode, and the
 * designer template otherwise.
 */
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Advance
{
    /// <summary>
    /// Tab Template
    /// </summary>
    public class TabItemEditTemplateSelector : DataTemplateSelector
    {
        private IHMIService _hMIService;
        public DataTemplate DesignerDataTemplate { get; set; }
        public DataTemplate RuntimeDataTemplate { get; set; }

        public TabItemEditTemplateSelector()
        {
            // The service is looked up once at construction, but IsRuntime is read again on every
            // call, so each new selection reflects the current mode.
            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
        }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate selectedTemplate = base.SelectTemplate(item, container);

            if (_hMIService.IsRuntime)
            {
                selectedTemplate = RuntimeDataTemplate;
            }
            else
            {
                selectedTemplate = DesignerDataTemplate;
            }

            return selectedTemplate;
        }
    }
}
