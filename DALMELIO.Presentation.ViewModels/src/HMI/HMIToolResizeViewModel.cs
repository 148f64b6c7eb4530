/*
 * Turns drags on a tool's resize thumbs into calls on the service's HMIResizeController, with the
 * owning window's width and height passed as the bound. In Resize mode it resizes the selected,
 * unlocked tools; in Combine mode it resizes together the unlocked tools marked IsResizeCombined.
 * The controller receives every drag delta, and OnDragCompleted then calls End and clears the
 * window's align lines.
 */
using System.Linq;
using DALMELIO.Presentation.ViewModels.Common;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;
using DALMELIO.Core.DataTypes;
using DALMELIO.Infrastructure.Input;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.HMI
{
    public class HMIToolResizeViewModel : ThumbViewModel
    {
        private IHMIService _hMIService;
        private HMIWindowViewModel _windowViewModel;
        public HMIToolResizeViewModel(HMIWindowViewModel windowViewModel)
        {
            _windowViewModel = windowViewModel;
            _hMIService = ServiceManager.Instance.GetService<IHMIService>();
        }
        public ResizeType ResizeType { get; set; }
        protected override void OnDragDelta(IDragDeltaEventArgs e, object parameter)
        {
            // Only a ResizeDirectionEnums parameter is acted on, but the event is marked handled
            // either way.
            if(parameter is ResizeDirectionEnums)
            {
                var directionEnumParameter = (ResizeDirectionEnums)parameter;
                var bindDSize = new DSize(_windowViewModel.Width, _windowViewModel.Height);
                if (ResizeType == ResizeType.Resize)
                {
                    var selectedList = _windowViewModel.Items.Where(it => it.IsSelected && !it.IsLocked).ToList();
                    if (selectedList.Any())
                    {
                        // Nothing is resized unless the drag's source has an
                        // HMIToolThumbnailViewModel as its data context.
                        var thumbControl = e.GetSourceDataContext() as HMIToolThumbnailViewModel;
                        if(thumbControl != null)
                        {
                            if (selectedList.Count > 0)
                            {
                                _hMIService.HMIWindowSet.HMIResizeController.Resize(selectedList.Select(x => x.HMITool), e.HorizontalChange, e.VerticalChange, directionEnumParameter, bindDSize);
                            }
                            // Align lines are drawn only when exactly one tool is selected.
                            if(selectedList.Count == 1)
                            {
                                _windowViewModel.CreateAlignLine(thumbControl, directionEnumParameter);
                            }
                        }
                    }
                }
                else if (ResizeType == ResizeType.Combine)
                {
                    var combineList = _windowViewModel.Items.Where(it => it.IsResizeCombined && !it.IsLocked).ToList();
                    // A combined resize needs at least two combined, unlocked tools.
                    if (combineList.Count() > 1)
                    {
                        _hMIService.HMIWindowSet.HMIResizeController.CombineResize(combineList.Select(x => x.HMITool), e.HorizontalChange, e.VerticalChange, directionEnumParameter, bindDSize);
                    }
                }
                // Raised on every delta that has a direction, even when no tool was resized.
                DragDelta?.Invoke(this, new DragDeltaArgs(e, directionEnumParameter));
            }
            e.SetHandle(true);
        }

        protected override void OnDragCompleted(IDragCompletedEventArgs args, object parameter)
        {
            _hMIService.HMIWindowSet.HMIResizeController.End();
            _windowViewModel.AlignLineParameters = null;
        }
    }
}
