using DALMELIO.Models.Base.Specific.Response;
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.UserControls.Response
{
    public class ResponseSettingTopTemplateSelector : DataTemplateSelector
    {
        public DataTemplate TCPDataTemplate { get; set; }

        public DataTemplate PLCDataTemplate { get; set; }

        /// <summary>
        /// TCP and PLC items use their templates; any other type, or a non-ResponseType item,
        /// gets null and so no template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ResponseType)
            {
                switch ((ResponseType) item)
                {
                    case ResponseType.TCP:
                        return TCPDataTemplate;
                    case ResponseType.PLC:
                        return PLCDataTemplate;
                }
            }

            return null;
        }
    }
}
