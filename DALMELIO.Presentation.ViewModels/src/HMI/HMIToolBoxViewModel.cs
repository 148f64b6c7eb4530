/*
 * Fills the HMI toolbox with tool groups and places a chosen tool in the current HMI window.
 * Reload wraps each group from ToolBoxService.HMITools in a GroupToolViewModel and logs any
 * failure instead of throwing. CreateItemCommand adds the chosen tool at the first free point
 * found by GetValidPoint, starting from (10,10).
 */
using System;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Windows.Infrastructure;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class HMIToolBoxViewModel : ToolBoxViewModelBase
    {
        private IHMIService _HMIService;

        /// <summary>
        /// Starting position for new tools; _range is the tolerance and _shift the diagonal step
        /// that GetValidPoint uses.
        /// </summary>
        private readonly DPoint _defaultPoint = new DPoint(10, 10);

        private int _range = 2;

        private int _shift = 20;

        public HMIToolBoxViewModel()
            : base("HMIToolBox")
        {
            _HMIService = DALMELIO.Core.ServiceManager.Instance.GetService<IHMIService>();
            CreateItemCommand = new Command("CreateItem", OnCreateItemCommandExecuter);
        }

        public ICommand CreateItemCommand { get; }


        protected override void Reload()
        {
            
            try
            {
                foreach(var toolGroup in ToolBoxService.HMITools)
                {
                    Add(new GroupToolViewModel(toolGroup, "HMIGroup." + toolGroup.Name));
                }
            }
            catch ( Exception ex)
            {
                RunningLog.WriteError(DALMELIO.Core.Enums.VPModule.HMI, "HMIToolbox", "0x0080000D", ex.ToString());
            }
           
        }

        private void OnCreateItemCommandExecuter(object obj)
        {
            var treeViewToolItemViewModel = obj as ToolViewModel;
            if(treeViewToolItemViewModel != null)
            {
                // Without a current window, no tool is created.
                if(_HMIService.CurrentWindow != null)
                {
                    var validPoint = GetValidPoint(_defaultPoint);
                    _HMIService.CurrentWindow.AddTool(treeViewToolItemViewModel.Info, validPoint.X, validPoint.Y);
                }
            }
        }

        /// <summary>
        /// Returns point when no existing tool has its top-left corner strictly within _range of it
        /// on both axes. Otherwise it tries again _shift units right and down. For example, with
        /// tools at (10,10) and (30,31) the result is (50,50). A tool at (12,10) does not block
        /// (10,10), since 12 is not below 12.
        /// </summary>
        private DPoint GetValidPoint(DPoint point)
        {
            var rangLeftTop = new DPoint(point.X - _range, point.Y - _range);
            var rangRightBottom = new DPoint(point.X + _range, point.Y + _range);

            IHMITool tool = null;
            foreach(var item in _HMIService.CurrentWindow.HMIToolList)
            {
                var displayCell = item.DisplayCell;
                if(displayCell.Left.Value > rangLeftTop.X && displayCell.Left.Value < rangRightBottom.X && displayCell.Top.Value > rangLeftTop.Y && displayCell.Top.Value < rangRightBottom.Y)
                {
                    tool = item;
                    break;
                }
            }
            if(tool != null)
            {
                return GetValidPoint(new DPoint(point.X + _shift, point.Y + _shift));
            }

            return point;
        }
    }
}
