/*
 * Line-chart variant of the HMI database chart view model; it adds no behaviour and passes the
 * tool straight to HMIDBChartViewModel.
 */
using Telerik.Windows.Controls;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.TelerikExt.Models.HMI;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public class HMIDBLineChartViewModel : HMIDBChartViewModel
    {
        public HMIDBLineChartViewModel(IHMITool tool) : base(tool)
        {

        }
    }
}
