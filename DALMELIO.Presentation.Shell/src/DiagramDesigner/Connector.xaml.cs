/*
 * Shows one link of a flow diagram and, when the link's model carries a signal, adds a clickable
 * marker at the link's midpoint. Each change to the StartPoint or EndPoint dependency property
 * recomputes the plain properties Point1 and Point2, which report through PropertyChanged, and
 * places the signal marker. Clicks on the path change selection in the DiagramDesignerViewModel of
 * the enclosing FlowPageDesigner, and clicks on the marker can open a popup window. Both kinds of
 * click are ignored while that designer's IsMoveCursor is true. A converter maps each signal type
 * to a brush.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Data;
using System.Globalization;
using System.Windows.Input;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Windows.Infrastructure.Utilities;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Core.Collections;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// Interaction logic for Connector.xaml
    /// </summary>
    public partial class Connector : UserControl, INotifyPropertyChanged
    {
        #region 依赖属性
        public static readonly DependencyProperty StartPointProperty =
            DependencyProperty.Register("StartPoint", typeof(Point), typeof(Connector), new PropertyMetadata(new Point(), StartPointChangedHandler));
        public static readonly DependencyProperty EndPointProperty =
            DependencyProperty.Register("EndPoint", typeof(Point), typeof(Connector), new PropertyMetadata(new Point(), EndPointChangedHandler));
        #endregion

        #region Field
        /// <summary>
        /// Found lazily by IsFlowPageDesignerMoveStatus the first time an ancestor lookup succeeds,
        /// then reused.
        /// </summary>
        private FlowPageDesigner _flowPageDesigner = null;
        private IWindowPopupService _windowService;
        #endregion

        #region Field
        /// <summary>
        /// The canvas and the marker are created once, on the first point change that sees a signal
        /// model, and are kept for the control's lifetime.
        /// </summary>
        private Canvas _signalCanvas;
        private Point point1, point2;
        private ContentControl _signalCtr;
        #endregion

        #region Attribute
        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }
        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        public Point Point1
        {
            get => point1;
            set
            {
                if (point1 != value)
                {
                    point1 = value;
                    RaisePropertyChanged();
                }
            }
        }

        public Point Point2
        {
            get => point2;
            set
            {
                if (point2 != value)
                {
                    point2 = value;
                    RaisePropertyChanged();
                }
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public Connector()
        {
            InitializeComponent();
            _windowService = ServiceManager.Instance.GetService<IWindowPopupService>();
        }

        #region EventHandler
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 通知属性变更
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// 起点编号获取变更后
        /// </summary>
        private static void StartPointChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var connector = d as Connector;
            if (connector == null) return;

            connector.OnPointChanged();
        }

        private static void EndPointChangedHandler(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var connector = d as Connector;
            if (connector == null) return;

            connector.OnPointChanged();
        }

        /// <summary>
        /// 计算控制点坐标
        /// </summary>
        private void OnPointChanged()
        {
            // The control points sit a quarter of the horizontal span inside each end. For
            // example, Start (0,0) and End (200,100) give an offset of 50, Point1 (50,0) and
            // Point2 (150,100). Because Abs is used, Point1 always lies right of the start and
            // Point2 left of the end, even when the end is left of the start.
            var xDistance = Math.Abs(EndPoint.X - StartPoint.X) * 0.25;

            Point1 = new Point(StartPoint.X + xDistance, StartPoint.Y);
            Point2 = new Point(EndPoint.X - xDistance, EndPoint.Y);

            //初始化信号连线控件
            if (DataContext != null)
            {
                var itemModel = DataContext as ConnectorViewModel;
                if (itemModel != null)
                {
                    // The marker is built only for signal-carrying links. If DataContext changes
                    // later, the existing marker keeps its first view model, because creation is
                    // guarded by the null checks below.
                    if (itemModel.Connector is IConnectorSignal connector)
                    {
                        if (_signalCanvas == null)
                        {
                            _signalCanvas = new Canvas();
                            gdRoot.Children.Add(_signalCanvas);
                        }
                        if (_signalCtr == null)
                        {
                            _signalCtr = InitSignalCtr(connector);
                            _signalCanvas.Children.Add(_signalCtr);
                        }

                        //上下文菜单按钮的位置调整
                        Point middle = new Point((StartPoint.X + EndPoint.X) / 2, (StartPoint.Y + EndPoint.Y) / 2);
                        //求出角度
                        RotateTransform rotate = new RotateTransform(GetAngle(StartPoint, EndPoint), _signalCtr.Width / 2, _signalCtr.Height / 2);
                        _signalCtr.RenderTransform = rotate;
                        Canvas.SetLeft(_signalCtr, middle.X - _signalCtr.Width / 2);
                        Canvas.SetTop(_signalCtr, middle.Y - _signalCtr.Height / 2);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化信号连线控件
        /// </summary>
        /// <param name="connector"></param>
        private ContentControl InitSignalCtr(IConnectorSignal connector)
        {
            // FindResource throws if SignalCtrStyle cannot be found in the resource lookup chain.
            Style style = this.FindResource("SignalCtrStyle") as Style;
            ContentControl ctrl = new ContentControl()
            {
                DataContext = new ConnectorSignalChoiceViewModel(connector),
                Style = style
            };
            // Connector_Unloaded removes this subscription and Connector_Loaded adds it again.
            ctrl.MouseLeftButtonDown += SignalCtr_MouseLeftButtonDown;

            return ctrl;
        }

        /// <summary>
        /// 鼠标左键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignalCtr_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In move mode the press is only marked handled, so it neither opens the window nor
            // bubbles further.
            if (IsFlowPageDesignerMoveStatus() == false)
            {
                // 目前的需求：初始化和反初始化的连线禁止设置信号依赖
                // 屏蔽初始化动作连线和反初始化动作连线，保留交互操作设置发起、响应、等待
                var viewModel = (sender as ContentControl).DataContext as ConnectorSignalChoiceViewModel;
                if (viewModel != null && viewModel.ConnectorSignal != null)
                {
                    // This early return happens before e.Handled is set, so presses on initialize
                    // and uninitialize links still bubble to parent handlers.
                    if (viewModel.ConnectorSignal.SourceAtom is IAtomInitialize || viewModel.ConnectorSignal.SourceAtom is IAtomUnInitialize)
                    {
                        return;
                    }
                }

                //未运行状态下，不允许修改信号连线
                if (ServiceManager.Instance.GetService<IZalnovioService>().Status == RunningStatus.Running)
                {
                    // The marker's view model is handed to the interop service before ShowWindow
                    // is called.
                    ServiceManager.Instance.GetService<IRealTimeInteropService>().ConnectorSignalChoiceViewModel = (sender as ContentControl).DataContext;
                    _windowService.ShowWindow(WindowType.StandardWindow);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// 求出角度
        /// </summary>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        private double GetAngle(Point startPoint, Point endPoint)
        {
            double xDif = endPoint.X - startPoint.X;
            double yDif = endPoint.Y - startPoint.Y;
            // The result is in degrees, from -180 to 180. Because WPF's y axis points down, Start
            // (0,0) and End (100,100) give 45, which is a clockwise turn.
            return Math.Atan2(yDif, xDif) * 180 / Math.PI;
        }

        private void Path_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsFlowPageDesignerMoveStatus() == false)
            {
                var dataContext = this.path.DataContext;
                object item = dataContext;
                var vm = item as ConnectorViewModel;
                if (vm != null)
                {
                    // With Ctrl held, the click toggles this link alone. Without Ctrl, an
                    // unselected link becomes the only selected item. A link that is already
                    // selected is left as it is, so an existing multi-selection survives the
                    // click.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        vm.IsSelected = !vm.IsSelected;
                    }
                    else if (vm.IsSelected == false)
                    {
                        if (this._flowPageDesigner != null)
                        {
                            var viewModel = this._flowPageDesigner.DataContext as DiagramDesignerViewModel;
                            // It.Equals(vm) is true only for this link's view model, so every
                            // other item in Items is deselected.
                            if (viewModel != null) viewModel.Items.Foreach(it => it.IsSelected = it.Equals(vm));
                        }
                    }

                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The preview event tunnels first and shares its event args with the bubbling event.
        /// Marking it handled in move mode therefore keeps Path_OnMouseLeftButtonDown and other
        /// bubbling handlers from running.
        /// </summary>
        private void Path_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsFlowPageDesignerMoveStatus())
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 当前是否处于流程图移动标志
        /// </summary>
        private bool IsFlowPageDesignerMoveStatus()
        {
            // Until an ancestor is found, the visual tree is searched again on every call. With no
            // FlowPageDesigner ancestor, the method reports false.
            if (this._flowPageDesigner == null)
            {
                this._flowPageDesigner = Utility.GetParentObject<FlowPageDesigner>(this);
            }
            return this._flowPageDesigner != null && this._flowPageDesigner.IsMoveCursor;
        }

        private void Connector_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_signalCtr != null)
            {
                _signalCtr.MouseLeftButtonDown -= SignalCtr_MouseLeftButtonDown;
            }
        }

        private void Connector_Loaded(object sender, RoutedEventArgs e)
        {
            if (_signalCtr != null)
            {
                // Removing the handler before adding it keeps repeated Loaded events from
                // subscribing the handler twice.
                _signalCtr.MouseLeftButtonDown -= SignalCtr_MouseLeftButtonDown;
                _signalCtr.MouseLeftButtonDown += SignalCtr_MouseLeftButtonDown;
                // The interop service gets this marker's view model again each time the control
                // reloads.
                ServiceManager.Instance.GetService<IRealTimeInteropService>().ConnectorSignalChoiceViewModel = _signalCtr.DataContext;
            }
        }
    }

    /// <summary>
    /// 信令连线背景色转换器，根据ConnectorSignal连线对象的SignalType属性设置
    /// </summary>
    public class SignalCtrBackgroundConverter : IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // None and any unlisted value share the same brush. Using "as SolidColorBrush" yields
            // null if a resource is some other brush type.
            switch ((SignalTypeEnum)value)
            {
                case SignalTypeEnum.None:
                    return Application.Current.FindResource("ResponseModeBackgroundBrush") as SolidColorBrush;
                case SignalTypeEnum.LatestSignal:
                    return Application.Current.FindResource("OrangeColorBrush") as SolidColorBrush;
                case SignalTypeEnum.AllSignal:
                    return Application.Current.FindResource("GreenColorBrush") as SolidColorBrush;
                default:
                    return Application.Current.FindResource("ResponseModeBackgroundBrush") as SolidColorBrush;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
    }
}
