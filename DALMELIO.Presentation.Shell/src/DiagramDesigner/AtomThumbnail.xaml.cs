/*
 * Code-behind for an atom tile on the diagram canvas; it turns mouse input into connection,
 * selection and open actions on the tile's AtomThumbnailViewModel. The parent Canvas and
 * FlowPageDesigner are looked up in the visual tree on first need and then cached. While the
 * designer is in move-cursor mode, most handlers back out early or swallow the event. A press on
 * an output anchor, or a SubAtomConnect bubbled up from a branch tile, starts a
 * ManualConnectorAdorner, but only while DesignerEnabled is set. Single clicks update selection
 * and the designer service's current atom, and double clicks either enter a group or open the
 * interop window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Core.Collections;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// AtomThumbnail.xaml 的交互逻辑
    /// </summary>
    public partial class AtomThumbnail
    {
        /// <summary>
        /// All three services are fetched once from ServiceManager in the constructor.
        /// </summary>
        private readonly IDiagramDesignerService _diagramDesignerService;
        private readonly IWindowPopupService _windowPopupService;
        private readonly IRealTimeInteropService _realTimeInteropService;
        /// <summary>
        /// The cached parent canvas stays null until a lookup succeeds, so the tree walk is
        /// repeated on every call until a Canvas ancestor is found.
        /// </summary>
        private Canvas _hostCanvas;
        private Canvas GetHostCanvas()
        {
            if (_hostCanvas == null)
            {
                _hostCanvas = Utility.GetParentObject<Canvas>(this);
            }
            return _hostCanvas;
        }

        /// <summary>
        /// This field is filled lazily by IsFlowPageDesignerMoveStatus. Code that reads it directly
        /// sees a value only after that method has run at least once.
        /// </summary>
        private FlowPageDesigner _flowPageDesigner;

        //是否处于设计器move cursor状态
        private bool IsFlowPageDesignerMoveStatus()
        {
            if (_flowPageDesigner == null)
            {
                _flowPageDesigner = Utility.GetParentObject<FlowPageDesigner>(this);
            }
            return _flowPageDesigner != null && _flowPageDesigner.IsMoveCursor;
        }

        public AtomThumbnail()
        {
            InitializeComponent();

            _diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
            _windowPopupService = ServiceManager.Instance.GetService<IWindowPopupService>();
            _realTimeInteropService = ServiceManager.Instance.GetService<IRealTimeInteropService>();
        }

        private void AnchorOutput_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var vm = Utility.GetParentDataContext<DiagramDesignerViewModel>(this);
            if (vm != null && vm.DesignerEnabled )  //只是设计状态，才能进行连接操作
            {
                // The return comes before e.Handled is set, so in move mode the press keeps
                // routing to other handlers.
                if (IsFlowPageDesignerMoveStatus())
                {
                    return;
                }
                var hostCanvas = GetHostCanvas();
                if (hostCanvas != null)
                {
                    // The adorner is constructed from the canvas, this tile and the view model's
                    // connector start point converted by GeomTools.ToWindowPoint. No reference to
                    // it is kept here.
                    var unused = new ManualConnectorAdorner(hostCanvas, this, GeomTools.ToWindowPoint((DataContext as AtomThumbnailViewModel).AdornerConnectorStartPoint));
                }
                // The press is marked handled even when no canvas was found, so it stops routing
                // in either case.
                e.Handled = true;
            }
        }

        private void BranchAtomThumbnail_OnSubAtomConnect(object sender, RoutedEventArgs e)
        {
            var vm = Utility.GetParentDataContext<DiagramDesignerViewModel>(this);
            if (vm != null && vm.DesignerEnabled )  //只是设计状态，才能进行连接操作
            {
                if (IsFlowPageDesignerMoveStatus())
                {
                    return;
                }
                var hostCanvas = GetHostCanvas();
                if (hostCanvas != null)
                {
                    // OriginalSource is the anchor that BranchAtomThumbnail passed as the event
                    // source. The connection therefore starts at that sub-atom's point, not at the
                    // tile's own point.
                    var anchor = e.OriginalSource as Anchor;
                    if (anchor != null)
                    {
                        var vm1 = anchor.DataContext as SubAtomThumbnailViewModel;
                        if (vm1 != null)
                        {
                            hostCanvas.Focus();
                            var unused = new ManualConnectorAdorner(hostCanvas, this, GeomTools.ToWindowPoint(vm1.AdornerConnectorStartPoint));
                        }
                    }
                }
                e.Handled = true;
            }
        }

        private void AtomThumbnail_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var hostCanvas = GetHostCanvas();
            if (hostCanvas != null)
            {
                // The canvas takes focus on every press, including in move mode, because this runs
                // before the move-mode check.
                hostCanvas.Focus();
            }

            if (IsFlowPageDesignerMoveStatus())
            {
                return;
            }

            object data = DataContext;
            if (data is AtomThumbnailViewModel vm)
            {
                // Ctrl-click flips only this tile's flag. Other selections and CurrentAtom are
                // left as they were.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    vm.IsSelected = !vm.IsSelected;
                    return;
                }
                
                // A plain click on a tile that is already selected changes nothing, so an existing
                // multi-selection survives it.
                if (!vm.IsSelected)
                {
                    vm.IsSelected = true;
                    _diagramDesignerService.CurrentAtom = vm.Atom;

                    // _flowPageDesigner was set by the IsFlowPageDesignerMoveStatus call earlier
                    // in this method. If no FlowPageDesigner ancestor exists, other items stay
                    // selected.
                    if (_flowPageDesigner != null)
                    {
                        var flowPageDesignerVM = _flowPageDesigner.DataContext as DiagramDesignerViewModel;
                        if (flowPageDesignerVM != null)
                        {
                            // For example, with A and B selected, a plain click on an unselected C
                            // leaves only C selected, because every item that is not equal to this
                            // view model is cleared.
                            flowPageDesignerVM.Items.Foreach(it => it.IsSelected = it.Equals(vm));
                        }
                    }
                }
            }
        }

        private void ThumbAtom_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // MouseDoubleClick is raised for any button, so only a double click while the left
            // button is pressed proceeds.
            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {
                if (IsFlowPageDesignerMoveStatus())
                {
                    return;
                }
                AtomThumbnailViewModel vm = DataContext as AtomThumbnailViewModel;
                if (vm != null)
                {
                    if (vm.AtomType == AtomType.Group)
                    {
                        var group = ServiceManager.Instance.GetService<IDiagramDesignerService>();
                        // The `as` cast yields null when the atom does not implement IAtomGroup.
                        group.CurrentAtomGroup = vm.Atom as IAtomGroup;
                    }
                    else
                    {
                        // The atom is assigned before the window is shown, so it is already in
                        // place when the InteropViewWindow opens.
                        _realTimeInteropService.Atom = vm.Atom;
                        _windowPopupService.ShowWindow(WindowType.InteropViewWindow);
                    }
                }
            }
        }

        private void ThumbAtom_OnPreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsFlowPageDesignerMoveStatus())
            {
                // In move mode the right-button release is marked handled, so later handlers do
                // not act on it.
                e.Handled = true;
            }
        }

        private void AtomNameTextBox_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // ScrollChanged bubbles, so handling it here keeps scrolling inside the name box from
            // reaching ancestor handlers.
            e.Handled = true;
        }
    }
}
