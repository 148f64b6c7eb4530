/*
 * Bar chart view model that adds nothing to HMIDBChartViewModel, so all of its settings and
 * behavior come from the base class. The plugin registers it as the view model for HMIDBBarChart.
 */
using DALMELIO.Core.Enums;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Models.Base.ViewModels;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.TelerikExt.Models.HMI;
using Telerik.Windows.Controls.Diagrams;
using DALMELIO.Presentation.ViewModels.Property;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using Telerik.Windows.Controls;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.TelerikExt.ViewModels.HMI
{
    public class HMIDBBarChartViewModel : HMIDBChartViewModel
    {
        public HMIDBBarChartViewModel(IHMITool tool) : base(tool) { }
    }
}
