/*
 * View model for a tooltip that starts hidden until something sets IsVisible.
 */
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Common
{
    public class ToolTipViewModel : ViewModel
    {
        public ToolTipViewModel()
        {
            IsVisible = false;
        }
    }
}
