/*
 * Code-behind for a diagram designer control that works with a shared designer service. On the
 * service's request it selects an atom and zooms to it, or adds a new atom near the centre of the
 * view when the user has the ModifyStrategy authority. Mouse clicks on the host canvas and on
 * items keep the selection in step. Service handlers are attached on Loaded and detached on
 * Unloaded. A new atom's position is snapped to a grid by AttachPoint, clamped to the canvas size
 * read at construction, and moved diagonally past any atom already sitting at that spot.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Core;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    public partial class DiagramDesigner
    {
        #region Fields

        /// <summary>
        /// Fetched once in the constructor; every handler below and both event subscriptions use
        /// this same instance.
        /// </summary>
        private readonly IDiagramDesignerService _diagramDesignerService;

        /// <summary>
        /// Filled on first use by GetHostCanvas and reused afterwards.
        /// </summary>
        private Canvas _hostCanvas;
        /// <summary>
        /// Canvas bounds come from resources, defaulting to 19200 by 10800. They limit snapped
        /// positions in AttachPoint and decide when GetNewAtomPosition stops searching.
        /// </summary>
        private readonly double _canvasWidth;
        private readonly double _canvasHeight;

        #endregion Fields

        #region Public Properties

        public FlowPageDesigner Desinger
        {
            get { return designer; }
        }

        #endregion Public Properties

        /// <summary>
        /// Constructor
        /// </summary>
        public DiagramDesigner()
        {
            InitializeComponent();

            _canvasWidth = ResourceManager.GetValue("DiagramDesigner", "CanvasWidth", 19200);
            _canvasHeight = ResourceManager.GetValue("DiagramDesigner", "CanvasHeight", 10800);

            _diagramDesignerService = ServiceManager.Instance.GetService<IDiagramDesignerService>();
        }

        #region Designer Service Event Handlers
        /// <summary>
        /// Raised through the service's FitAtomChanged event.
        /// </summary>
        private void DiagramDesignerService_OnSearchAtomChanged(object sender, NotifyEventArgs<IAtom> e)
        {
            FitAtom(e.Instance);
        }

        private void FitAtom(IAtom atom)
        {
            if (atom == null) return;
            var viewModel = DataContext as DiagramDesignerViewModel;
            if (viewModel != null)
            {
                // Matches thumbnails by atom Id and takes the first match; if no thumbnail shows
                // the atom, nothing changes.
                var item = viewModel.Items.FirstOrDefault(i => (i is AtomThumbnailViewModel) && (i as AtomThumbnailViewModel).Atom.Id.Equals(atom?.Id));
                var thumnail = item as AtomThumbnailViewModel;
                if (thumnail != null)
                {
                    // The target becomes the only selected item, because every other item is
                    // cleared.
                    thumnail.IsSelected = true;
                    foreach (var context in viewModel.Items)
                    {
                        if (!context.Equals(item))
                        {
                            context.IsSelected = false;
                        }
                    }

                    // Zooms the designer to the thumbnail's bounds in canvas coordinates.
                    designer.FitScreen(new Rect
                    {
                        X = thumnail.Left,
                        Y = thumnail.Top,
                        Width = thumnail.Width,
                        Height = thumnail.Height
                    });
                }
            }
        }

        private void DiagramDesignerService_OnDoubleClickAtomInfoChanged(object sender, NotifyEventArgs<object> e)
        {
            var currentVM = DataContext as DiagramDesignerViewModel;
            // Every loaded designer receives this event, so only the one showing the service's
            // current flow page acts. If DataContext is not the view model, the check passes, but
            // the null test below still stops the handler.
            if (currentVM != null && _diagramDesignerService.CurrentFlowPage != currentVM.FlowPage)
            {
                return;
            }
            if (ServiceManager.Instance.GetService<IAccountAuthorityService>().GetSystemAuthorityEnable(SystemAuthorities.ModifyStrategy))
            {
                var viewModel = DataContext as DiagramDesignerViewModel;
                var host = GetHostCanvas();
                if (viewModel != null && host != null)
                {
                    // Centre of this control's visible area, expressed in host canvas coordinates.
                    var point = this.TranslatePoint(new Point(this.ActualWidth / 2d, this.ActualHeight / 2d), host);
                    // DropPosition is assigned before the command runs, using the centre moved
                    // clear of overlapping atoms.
                    viewModel.DropPosition = GetNewAtomPosition(point).ToDPoint();
                    viewModel.AddAtomCommand.Execute(e.Instance);
                }
            }
        }
        #endregion
        #region Utility Methods
        /// <summary>
        /// An atom overlaps when its Left and Top exactly equal the snapped top-left for this
        /// centre. On overlap, the method retries from the overlapped atom's centre, shifted right
        /// and down by half its cell size, and repeats until a free spot is found. If the
        /// overlapped atom is within one atom size of the right or bottom canvas edge, that atom's
        /// own centre is returned instead. The new atom then stacks on it rather than leaving the
        /// canvas.
        /// </summary>
        private Point GetNewAtomPosition(Point centerPoint)
        {
            var overLapAtom = (DataContext as DiagramDesignerViewModel).Items.OfType<AtomThumbnailViewModel>().FirstOrDefault(a => (a.Left == AttachPoint(centerPoint.X - AtomGeometryUtil.AtomWidth / 2d, true)) && (a.Top == AttachPoint(centerPoint.Y - AtomGeometryUtil.AtomHeight / 2d, false)));
            if (overLapAtom != null)
            {
                if ((_canvasWidth - (overLapAtom.Left + overLapAtom.Width)) < AtomGeometryUtil.AtomWidth
                    || (_canvasHeight - (overLapAtom.Top + overLapAtom.Height)) < AtomGeometryUtil.AtomHeight)
                {
                    return new Point(overLapAtom.Left + overLapAtom.Width / 2d, overLapAtom.Top + overLapAtom.Height / 2d);
                }
                return GetNewAtomPosition(new Point(overLapAtom.Left + overLapAtom.Width / 2d + AtomGeometryUtil.GetAtomCellWidth(overLapAtom.AtomType) / 2d, overLapAtom.Top + overLapAtom.Height / 2d + AtomGeometryUtil.GetAtomCellHeight(overLapAtom.AtomType) / 2d));
            }
            return centerPoint;
        }

        /// <summary>
        /// Rounds to the nearest multiple of AttachUnit when IsAttached is on. An exact half rounds
        /// down. With a unit of 20, 55 gives count 2 and remainder 15 &gt; 10, so 60; 50 has
        /// remainder 10, not above 10, so 40; -5 floors to count -1, so -20.
        /// </summary>
        protected double AttachPoint(double size, bool isLeft)
        {
            var sysmgr = ServiceManager.Instance.GetService<Services.SystemServices.ISystemSettingManager>();
            var result = size;
            if (sysmgr.Parameters.GetItem<BoolParameter>("IsAttached").Value)
            {
                var splitUnit = sysmgr.Parameters.GetItem<FloatParameter>("AttachUnit").Value;
                var count = (int)Math.Floor(size / splitUnit);
                if ((size % splitUnit) > splitUnit / 2)
                {
                    result = (count + 1) * splitUnit;
                }
                else
                {
                    result = count * splitUnit;
                }
            }
            // Clamping keeps a whole atom on the canvas: the result is at least 0 and at most the
            // canvas size minus the atom's width or height. For example, -20 becomes 0.
            result = Math.Max(0, result);
            if (isLeft)
            {
                result = Math.Min(_canvasWidth - AtomGeometryUtil.AtomWidth, result);
            }
            else
            {
                result = Math.Min(_canvasHeight - AtomGeometryUtil.AtomHeight, result);
            }
            return result;
        }

        private Canvas GetHostCanvas()
        {
            if (_hostCanvas == null)
            {
                _hostCanvas = designer.GetHostCanvas();
            }
            return _hostCanvas;
        }

        /// <summary>
        /// A left click on empty canvas clears the whole selection. It is skipped while the move
        /// cursor is active or the mouse is captured, so drags and moves keep their selection.
        /// </summary>
        private void Designer_OnHostCanvasMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!designer.IsMoveCursor && !designer.IsMouseCaptured)
            {
                var viewModel = DataContext as DiagramDesignerViewModel;
                if (viewModel != null)
                {
                    foreach (var item in viewModel.Items)
                    {

                        item.IsSelected = false;

                    }
                }
            }
        }

        /// <summary>
        /// Unlike the left-button handler, this one also clears while the mouse is captured.
        /// </summary>
        private void Designer_OnHostCanvasMouseRightButtonDown(object sender, RoutedEventArgs e)
        {
            if (!designer.IsMoveCursor)
            {
                var viewModel = DataContext as DiagramDesignerViewModel;
                if (viewModel != null)
                {
                    foreach (var item in viewModel.Items)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Right-clicking an unselected item makes it the only selection. Right-clicking an item
        /// that is already selected keeps the current multi-selection. For atoms, the clicked atom
        /// also becomes the service's CurrentAtom. The context menu is then rebuilt for the clicked
        /// item.
        /// </summary>
        private void Designer_OnItemMouseRightButtonDown(object sender, ParameterRoutedEventArgs e)
        {
            if (!designer.IsMoveCursor)
            {
                var presenter = e.Parameter as ContentPresenter;
                if (presenter != null)
                {
                    var context = presenter.DataContext as DesignerCompositionViewModel;
                    if (context != null)
                    {
                        var viewModel = DataContext as DiagramDesignerViewModel;
                        if (viewModel != null)
                        {
                            if (!context.IsSelected)
                            {
                                foreach (var item in viewModel.Items)
                                {
                                    if (!item.Equals(context))
                                    {
                                        item.IsSelected = false;
                                    }
                                }
                            }
                            context.IsSelected = true;

                            if (context is AtomThumbnailViewModel)
                            {
                                _diagramDesignerService.CurrentAtom = (context as AtomThumbnailViewModel).Atom;
                            }

                            viewModel.UpdateMenuItems(context);
                        }
                    }
                }
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Detaching stops the service from calling into a control that is no longer shown.
        /// </summary>
        private void Designer_OnUnloaded(object sender, RoutedEventArgs e)
        {
            _diagramDesignerService.FitAtomChanged -= DiagramDesignerService_OnSearchAtomChanged;
            _diagramDesignerService.DoubleClickAtomInfoChanged -= DiagramDesignerService_OnDoubleClickAtomInfoChanged;
        }
        /// <summary>
        /// Removing before adding leaves exactly one subscription per event, even when Loaded fires
        /// more than once without an Unloaded between.
        /// </summary>
        private void Designer_OnLoaded(object sender, RoutedEventArgs e)
        {
            _diagramDesignerService.FitAtomChanged -= DiagramDesignerService_OnSearchAtomChanged;
            _diagramDesignerService.DoubleClickAtomInfoChanged -= DiagramDesignerService_OnDoubleClickAtomInfoChanged;
            _diagramDesignerService.FitAtomChanged += DiagramDesignerService_OnSearchAtomChanged;
            _diagramDesignerService.DoubleClickAtomInfoChanged += DiagramDesignerService_OnDoubleClickAtomInfoChanged;
        }
        #endregion

    }
}
