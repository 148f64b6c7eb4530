/*
 * Supplies the shared pan, zoom, overlay and context-menu behaviour of custom previews. The
 * constructor creates the commands first and then builds the menu items that reference them. Each
 * bound property raises a change only when its value actually differs. The fit and reset handlers
 * override base hooks, while UpdatePreviewSource, OnReset and OnSaveImage do nothing here and are
 * left for derived previews to override.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Presentation.ViewModels.DiagramDesigner.AtomMenu;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.IO;

namespace DALMELIO.Presentation.ViewModels.Preview
{
    public class CustomPreviewViewModelBase : PreviewViewModelBase
    {
        #region Members

        private double _translateX;
        private double _translateY;
        private bool _isShowCross;
        private bool _isShowMousePointer;
        /// <summary>
        /// Zoom is a scale factor that starts at 1; the zoom commands only multiply it by positive
        /// constants, so they never make it zero or negative.
        /// </summary>
        private double _zoom = 1;
        private ZoomMode _zoomMode;

        #endregion

        #region Properties
        public double TranslateX
        {
            get => _translateX;
            set
            {
                if (_translateX != value)
                {
                    _translateX = value;
                    RaisePropertyChanged(nameof(TranslateX));
                }
            }
        }

        public double TranslateY
        {
            get => _translateY;
            set
            {
                if (_translateY != value)
                {
                    _translateY = value;
                    RaisePropertyChanged(nameof(TranslateY));
                }
            }
        }

        public bool IsShowCross
        {
            get => _isShowCross;

            set
            {
                if (_isShowCross != value)
                {
                    _isShowCross = value;
                    RaisePropertyChanged(nameof(IsShowCross));
                }
            }
        }

        public bool IsShowMousePointer
        {
            get => _isShowMousePointer;
            set
            {
                if (_isShowMousePointer != value)
                {
                    _isShowMousePointer = value;
                    RaisePropertyChanged(nameof(IsShowMousePointer));
                }
            }
        }

        public double Zoom
        {
            get => _zoom;
            set
            {
                if (_zoom != value)
                {
                    _zoom = value;
                    RaisePropertyChanged(nameof(Zoom));
                }
            }
        }

        public ZoomMode ZoomMode
        {
            get => _zoomMode;
            set
            {
                if (_zoomMode != value)
                {
                    _zoomMode = value;
                    RaisePropertyChanged(nameof(ZoomMode));
                }
            }
        }

        /// <summary>
        /// Built once by InitMenuItems with nine entries, two of them separators.
        /// </summary>
        public ObservableCollection<MenuItemViewModelBase> MeunItems { get; set; }

        public ICommand ShowMouseLocationCommand { get; set; }

        public ICommand ShowCrossCommand { get; set; }

        public ICommand ZoominCommand { get; set; }

        public ICommand ZoomoutCommand { get; set; }

        public ICommand SaveImageCommand { get; set; }

        #endregion

        #region Constructor

        public CustomPreviewViewModelBase(PreviewType snapType)
            : base(snapType)
        {
            // InitCommands must run before InitMenuItems because each menu item copies the command
            // reference when it is created; in the reverse order the zoom, show-info and save
            // entries would hold null commands.
            InitCommands();
            InitMenuItems();
        }

        #endregion
        /// <summary>
        /// Accepts every output type; derived previews override this to narrow the match.
        /// </summary>
        public override bool IsOutputItemMatch(Type type)
        {
            return true;
        }
        /// <summary>
        /// Raises a ZoomMode change even when the value is unchanged, which the setter never does;
        /// setting Fill while it is already Fill notifies nothing, but this call does.
        /// </summary>
        public void RefreshZoomMode()
        {
            RaisePropertyChanged(nameof(ZoomMode));
        }
        #region Commands

        private void InitCommands()
        {
            ZoominCommand = new Command(@"Zoomin", OnZoomin);
            ZoomoutCommand = new Command(@"Zoomout", OnZoomout);
            SaveImageCommand = new Command(@"SaveImage", OnSaveImage);
            ShowMouseLocationCommand = new Command(@"ShowMouseLocation", OnShowMouseLocation);
            ShowCrossCommand = new Command(@"ShowCross", OnShowCross);

        }
        private void OnZoomin(object obj)
        {
            // Zoom grows by half on each step: 1 becomes 1.5, then 2.25.
            Zoom *= 1.5;
        }

        private void OnZoomout(object obj)
        {
            // Zoom shrinks to 70% per step, which does not undo a zoom-in: 1.5 times 0.7 gives
            // 1.05, not 1.
            Zoom *= 0.7;
        }

        protected override void OnFitContainer(object obj)
        {
            ZoomMode = ZoomMode.Fill;
        }

        protected override void OnFitScreen(object obj)
        {
            // The interop service receives this view model before the dialog window is shown.
            ServiceManager.Instance.GetService<IRealTimeInteropService>().CustomPreviewViewModel = this;
            ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(Models.Base.Specific.Enums.WindowType.VideoPreviewWindow, null);
        }

        protected override void OnResetSize(object obj)
        {
            ZoomMode = ZoomMode.Original;
        }

        /// <summary>
        /// Empty by default, so the Save menu entry does nothing unless a derived preview overrides
        /// this method.
        /// </summary>
        protected virtual void OnSaveImage(object obj)
        {

        }

        private void OnShowMouseLocation(object obj)
        {
            IsShowMousePointer = !IsShowMousePointer;
        }

        private void OnShowCross(object obj)
        {
            IsShowCross = !IsShowCross;
        }

        private void InitMenuItems()
        {
            MeunItems = new ObservableCollection<MenuItemViewModelBase>();
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.Zoomin", Command = ZoominCommand, Icon = IconEnum.NONE });
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.Zoomout", Command = ZoomoutCommand, Icon = IconEnum.NONE });
            // ResetSizeCommand, FitContainerCommand and FitScreenCommand come from the base class,
            // whose constructor has already run by the time this method is called.
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.Reset", Command = ResetSizeCommand, Icon = IconEnum.NONE });
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.FitContainer", Command = FitContainerCommand, Icon = IconEnum.NONE });
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.FitScreen", Command = FitScreenCommand, Icon = IconEnum.NONE });
            MeunItems.Add(new MenuSeparatorViewModel());
            // The ShowInfos entry toggles IsShowMousePointer through ShowMouseLocationCommand.
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.ShowInfos", Command = ShowMouseLocationCommand, Icon = IconEnum.NONE });
            MeunItems.Add(new MenuSeparatorViewModel());
            MeunItems.Add(new MenuItemViewModel() { Description = @"Preview.Bitmap.MenuItem.Save", Command = SaveImageCommand, Icon = IconEnum.NONE });
        }
        #endregion
        /// <summary>
        /// There is no source to load at this level; derived previews override this method and
        /// OnReset.
        /// </summary>
        public override void UpdatePreviewSource()
        {
        }
        protected override void OnReset()
        { }
    }
}
