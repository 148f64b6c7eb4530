/*
 * Code-behind for a WPF tree of algorithm flow items, plus three converters its XAML uses. The
 * control keeps the tree view model's OnHitAtom event wired to scrolling the matching row into
 * view, and detaches it when the data context changes, on unload, or when the container service
 * raises OnCntrViewModelClean. Drag events on item rows set add-mode markers and hand drops to
 * TreeDropCommand. Delete, selection and click are forwarded to the view model. After selection or
 * scroll, UpdateVerticleLine uses FindInputOutputArrows to compute two points for the line that
 * links the selected atom with the items that reference it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.Controls.CustomControls.DragDrop;

using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using DALMELIO.Models.Base.Specific.Algorithm;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// AlgoFlowTreeView.xaml 的交互逻辑
    /// </summary>
    public partial class AlgoFlowTreeView : UserControl
    {
        /// <summary>
        /// 构造
        /// </summary>
        public AlgoFlowTreeView()
        {
            // InitializeComponent runs before anything touches flowTreeView, because the handlers
            // below read its DataContext and size.
            this.InitializeComponent();

            // 订阅算法容器窗体被关闭事件
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().OnCntrViewModelClean += new EventHandler(AlgoCntrFlowService_OnCntrViewModelClean);
        }

        /// <summary>
        /// Runs once per service clean event. It first removes itself; a new EventHandler on the
        /// same target and method matches the one added in the constructor. It then detaches
        /// OnHitAtom and clears both data contexts so the bindings drop their view models.
        /// </summary>
        private void AlgoCntrFlowService_OnCntrViewModelClean(object? sender, EventArgs e)
        {
            //当算法容器窗体关闭，解除订阅算法流控件树使用的相关的视图模型的事件
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().OnCntrViewModelClean -= new EventHandler(AlgoCntrFlowService_OnCntrViewModelClean);

            if (flowTreeView.DataContext is AlgoFlowTreeViewModel TVM)
                TVM.OnHitAtom -= TreeVM_OnHitAtom;

            flowTreeView.DataContext = null;
            DataContext=null;
        }

        /// <summary>
        /// Detaches OnHitAtom from the control's own DataContext; flowTreeView_Unloaded does the
        /// same for the tree's DataContext, which may be a different object.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is AlgoFlowTreeViewModel TVM)
                TVM.OnHitAtom -= TreeVM_OnHitAtom;
        }

        /// <summary>
        /// Leaving the border while the left button is still held, as during a drag, clears every
        /// add-mode marker so none stays drawn.
        /// </summary>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ResetAddMode();
            }
        }

        /// <summary>
        /// 复位数据项相应的操作模式
        /// </summary>
        public void ResetAddMode()
        {
            // Does nothing when the DataContext is not the tree view model.
            if (DataContext is not AlgoFlowTreeViewModel TVM) return;

            TVM.CearAllItemAddMode();
        }

        private void flowTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            if (DataContext is not AlgoFlowTreeViewModel TVM) return;
            // Delete runs DeleteCommand with a null parameter and marks the key handled so the
            // TreeView does not also process it.
            if (e.Key == Key.Delete)
            {
                TVM.DeleteCommand.Execute(null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The sender is an item row, and its DataContext is the item under the pointer. Nothing
        /// happens while the tree's context menu is open or the container is in HMI runtime mode.
        /// Otherwise the hit item is stored as HitTestDataContext and given a marker.
        /// </summary>
        private void Grid_PreviewDragOver(object sender, DragEventArgs e)
        {
            if (sender is not Control hitControl) return;

            if (hitControl.DataContext is not AlgoDisplaylItemViewModel hitDataType) return;
            if (hitDataType.FlowTreeViewModel.IsContextMenuOpend) return;

            //如果当前算法容器是HMI运行模式，不应当处理该事件
            if (hitDataType.AlgoCntrViewModel.IsHMIRuntimeMode) return;

            AlgoFlowTreeViewModel TVM = hitDataType.FlowTreeViewModel;
            TVM.HitTestDataContext = hitDataType;
            System.Windows.Point pt = e.GetPosition(sender as UIElement);

            //定位拖动过程中的指向数据项
            VisualTreeHelper.HitTest(sender as UIElement, pt);

            //忽略对拖动型数据项的处理
            if (e.Data.GetDataPresent("DragData"))
            {
                DragData dragData = (DragData)e.Data.GetData("DragData")!;

                //不能向入口位置添加
                if (dragData.Parameter is AlgoFlowRootItemViewModel) return;

                if (dragData.Parameter is AlgoDisplaylItemViewModel DVM)
                {
                    if (DVM == hitDataType) //不能加进自己
                        return;
                }
            }

            // The root test comes first, so a hit item that is an AlgoFlowRootItemViewModel gets
            // AddInner; any other display item gets AddAfter.
            if (TVM.HitTestDataContext is AlgoFlowRootItemViewModel RVM)
            {
                RVM.CurrentAddMode = AddDisplayItemMode.AddInner;
            }
            else if (TVM.HitTestDataContext is AlgoDisplaylItemViewModel DVM)
            {
                DVM.CurrentAddMode = AddDisplayItemMode.AddAfter;
            }
        }

        /// <summary>
        /// Passes the DragData payload to the hit item's TreeDropCommand. Handled is set even when
        /// no DragData is present, so outer handlers do not also receive the drop.
        /// </summary>
        private void Grid_Drop(object sender, DragEventArgs e)
        {
            if (sender is Control hitControl)
            {
                if (hitControl.DataContext is not AlgoDisplaylItemViewModel hitDataType) return;

                //拿到当前流对象TreeView的VM对象
                AlgoFlowTreeViewModel TVM = hitDataType.FlowTreeViewModel;
                IDataObject data = e.Data;
                if (data.GetDataPresent("DragData"))
                {
                    DragData dragData = (DragData)data.GetData("DragData")!;
                    TVM.TreeDropCommand.Execute(dragData.Parameter);
                }
                e.Handled = true;
            }
        }

        private void Grid_DragLeave(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Pushes the new selection to the view model, or null when the selected item is not a
        /// display item. The view model refreshes its lines before the vertical line is recomputed
        /// from the updated visuals.
        /// </summary>
        private void flowTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is not AlgoFlowTreeViewModel TVM) return;
            TVM.SelectedDisplayItem = flowTreeView.SelectedItem as AlgoDisplaylItemViewModel;
            TVM.RaiseToUpdateInputOutputLine();

            UpdateVerticleLine();
        }


        /// <summary>
        /// The comment column gets the tree width minus 430, with a floor of 50. A width of 600
        /// gives 170, and a width of 450 gives 20, which is raised to 50.
        /// </summary>
        private void flowTreeView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (DataContext is not AlgoFlowTreeViewModel TVM) return;

            double diffWidth = flowTreeView.ActualWidth - 430;
            TVM.CommentControlWidth = diffWidth > 50 ? diffWidth : 50;
        }

        /// <summary>
        /// A left click on a row records the time in DT and reports a global selection change, with
        /// the row's tree view model as sender.
        /// </summary>
        private void UserControl_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not UserControl uc) return;

            if (uc.DataContext is AlgoDisplaylItemViewModel dataItem)
            {
                //记录最后与用户交互操作时间
                dataItem.FlowTreeViewModel.DT = DateTime.Now;

                //关联到链接的算法容器的VM，ChartView滚动到链接的目标算法Atom的位置。
                dataItem.FlowTreeViewModel.CntrViewModel.AlgoGlobalSelectedItemChanged(dataItem.FlowTreeViewModel, null!);
            }
        }

        /// <summary>
        /// Scrolls to the hit item. Any exception from the container lookup is caught and dropped,
        /// so the event raiser is not affected.
        /// </summary>
        private void TreeVM_OnHitAtom(object? sender, AlgoDisplaylItemViewModel e)
        {
            try
            {
                ScrollToItem(flowTreeView, e);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves the subscription from the old model to the new one. Removing before adding leaves
        /// at most one copy of this handler on the new model, even if it was already attached.
        /// </summary>
        private void flowTreeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is AlgoFlowTreeViewModel oldModel)
            {
                oldModel.OnHitAtom -= TreeVM_OnHitAtom;
            }
            if (e.NewValue is AlgoFlowTreeViewModel newModel)
            {
                newModel.OnHitAtom -= TreeVM_OnHitAtom;
                newModel.OnHitAtom += TreeVM_OnHitAtom;
            }
        }

        private void flowTreeView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (sender is TreeView treeView)
            {
                if (treeView.DataContext is AlgoFlowTreeViewModel oldModel)
                    oldModel.OnHitAtom -= TreeVM_OnHitAtom;
            }
        }

        /// <summary>
        /// Brings the item's container into view; when no generated container holds the item,
        /// nothing happens.
        /// </summary>
        public void ScrollToItem(TreeView treeView, object item)
        {
            TreeViewItem tvi = GetTreeViewItem(treeView, item);
            if (tvi != null) tvi.BringIntoView();
        }
        /// <summary>
        /// Depth-first search for the TreeViewItem whose DataContext is the item. A container that
        /// is itself bound to the item is returned directly. Otherwise its template and layout are
        /// forced so child containers exist, a direct child lookup is tried, and then each child
        /// container is searched. A child whose container was never generated comes back null and
        /// ends that branch.
        /// </summary>
        private TreeViewItem GetTreeViewItem(ItemsControl container, object item)
        {
            if (container == null) return null;
            if (container.DataContext == item)
                return container as TreeViewItem;

            container.ApplyTemplate();
            // "ItemsHost" is looked up as the template part. When it is found its template is
            // applied; when it is not, UpdateLayout is called so the generator can produce
            // containers.
            ItemsPresenter itemsPresenter = (ItemsPresenter)container.Template.FindName("ItemsHost", container);
            if (itemsPresenter != null)
                itemsPresenter.ApplyTemplate();
            else
                container.UpdateLayout();

            TreeViewItem targetItem = (TreeViewItem)container.ItemContainerGenerator.ContainerFromItem(item);
            if (targetItem != null) return targetItem;

            foreach (object childItem in container.Items)
            {
                TreeViewItem childControl = (TreeViewItem)container.ItemContainerGenerator.ContainerFromItem(childItem);
                var result = GetTreeViewItem(childControl, item);
                if (result != null)
                    return result;
            }
            return null;
        }

  
        /// <summary>
        /// When the drag leaves a row, that row's marker is reset to None, so only the row under
        /// the pointer shows one.
        /// </summary>
        private void UserControl_PreviewDragLeave(object sender, DragEventArgs e)
        {
            if (sender is not Control hitControl) return;

            if (hitControl.DataContext is not AlgoDisplaylItemViewModel hitDataType) return;

            AlgoFlowTreeViewModel TVM = hitDataType.FlowTreeViewModel;
            TVM.HitTestDataContext = hitDataType;

            //清除数据项的添加反馈标识
            if (TVM.HitTestDataContext is AlgoDisplaylItemViewModel DVM)
            {
                DVM.CurrentAddMode = AddDisplayItemMode.None;
            }
        }


        //滚动更新链接线位置
        private void flowTreeView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            UpdateVerticleLine();
        }

        /// <summary>
        /// The old point collection is cleared and set to null before any check, so an early return
        /// leaves no stale line. A new two-point collection is assigned only when both points pass
        /// the checks.
        /// </summary>
        public void UpdateVerticleLine()
        {
            try
            {
                if (!flowTreeView.IsLoaded) return;
                if (DataContext is not AlgoFlowTreeViewModel TVM) return;

                FindInputOutputArrows(flowTreeView, out System.Windows.Point endPoint, out System.Windows.Point startPoint);

                //清空连接线点集
                TVM.InputOutputPointsCollection?.Clear();
                TVM.InputOutputPointsCollection = null;


                // An X of 0 means FindInputOutputArrows left its default (0,0), meaning there is
                // nothing to draw.
                if (endPoint.X == 0 || startPoint.X == 0)
                    return;

                // A bottom at or above -7 puts the whole span above the view, and a top at or
                // below ActualHeight puts it below the view, so no line is drawn in either case.
                if (endPoint.Y <= -7) //有一半看不见时不显示
                    return;
                if (startPoint.Y >= flowTreeView.ActualHeight)//有一半看不见时不显示
                    return;

                // Clamps the ends to the visible band. For example, with a top of -40, a bottom of
                // 120 and a height of 300, the top becomes -7 and the bottom stays 120. After the
                // offsets below, the line runs from Y 126 at the bottom to Y -2 at the top, both
                // shifted right by 30.
                if (startPoint.Y <= -7) startPoint.Y = -7;
                if (endPoint.Y >= flowTreeView.ActualHeight) endPoint.Y = flowTreeView.ActualHeight;


                //调整连接线的左端点位置,箭头位置
                endPoint.X += 30;
                startPoint.X += 30;

                //调整连接线的上下端点以靠近箭头
                endPoint.Y += 6;
                startPoint.Y += 5;

                // The collection order is the bottom point first, then the top point.
                TVM.InputOutputPointsCollection = new ObservableCollection<System.Windows.Point> { endPoint, startPoint };
            }
            catch (Exception ex)
            {
                // Failures, such as a transform on an element no longer in the tree, are logged as
                // warnings instead of propagating.
                RunningLog.WriteWarning(VPModule.Goose, "UpdateVerticleLine", ex.ToString());
            }
        }


        /// <summary>
        /// Pre-order walk that returns every descendant of type T, but not the parent itself. Each
        /// level builds its own array, which its caller copies into its list. A null parent yields
        /// an empty array.
        /// </summary>
        public static T[] FindVisualChildren<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return Array.Empty<T>();

            List<T> list = new List<T>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T item)
                {
                    list.Add(item);
                }
                list.AddRange(FindVisualChildren<T>(child));
            }

            return list.ToArray();
        }

        /// <summary>
        /// 通过遍历所有的下层数据项对象，搜索需要显示输入、输出箭头的位置
        /// 箭头位置应当为与选择数据项相关的数据项周围位置
        ///    1、选择数据项有引用数据项，则应显示引用数据项与选择数据项的输入、输出箭头
        ///    2、选择数据项被引用，则应显示引用数据项与选择数据项的输入、输出箭头
        ///    3、如果所有的数据项都没有被选择，则不应在最上方与最下放显示箭头
        /// </summary>
        public static void FindInputOutputArrows(TreeView treeView, out System.Windows.Point BottomPoint, out System.Windows.Point TopPoint)
        {
            BottomPoint=new System.Windows.Point(0,0);
            TopPoint=new System.Windows.Point(0,0);
            var displayItems = FindVisualChildren<FrameworkElement>(treeView).Where(e => e is AlgoDisplayItemView).ToList();
            List<Path> AtomInputList = new List<Path>();
            List<Path> AtomOutputList = new List<Path>();
            Path? selectAtomPath =null;
            AlgoDisplaylItemViewModel? selectAtomVM=null;

            foreach (var displayItem in displayItems)
            {
                var HitResult = displayItem as AlgoDisplayItemView;
                var ItemVM = HitResult.DataContext as AlgoDisplaylItemViewModel;
                if (ItemVM != null)
                {
                    //搜索以输出方式引用已选择数据项的数据项的位置
                    if (ItemVM.IsOutputBeenRefed && ItemVM.IsParentExpanded())
                    {
                        Path output = HitResult.GetOutputArow();
                        if (output != null)
                            AtomOutputList.Add(output);
                    }
                    //搜索以输入方式引用已选择数据项的数据项的位置
                    if (ItemVM.IsRefedSelectedAtomOutput && ItemVM.IsParentExpanded())
                    {
                        Path input = HitResult.GetInputArrow();
                        if (input != null)
                            AtomInputList.Add(input);
                    }

                    //搜索当前已选择的数据项的位置
                    if (ItemVM.IsSelectedAtom && ItemVM.IsParentExpanded())
                    {
                        selectAtomPath = HitResult.GetSelectArow();
                        selectAtomVM = ItemVM;
                    }
                }
            }

            //没有找到需要绘制箭头的数据项
            if (selectAtomVM != null)
                if (AtomInputList.Any() == false && AtomOutputList.Any() == false)
                {
                    //调用数据项的相关命令，清除已选择数据项设置
                    selectAtomVM.IsSelectedAtom = false;
                    return;
                }

            System.Windows.Point point3 = new System.Windows.Point(-999, 0);


            List<System.Windows.Point> Info = new List<System.Windows.Point>();

            // Without a selection arrow there is no anchor, so both points stay at (0,0).
            if (selectAtomPath != null)
            {
                point3 = GetElementXYPosition(treeView, selectAtomPath);
                Info.Add(point3);
            }
            else
            {
                return;
            }

            if (AtomInputList.Any())
            {
                var childList = AtomInputList.Select(x => GetElementXYPosition(treeView, x));
                Info.AddRange(childList);
            }

            if (AtomOutputList.Any())
            {
                var childList = AtomOutputList.Select(x => GetElementXYPosition(treeView, x));
                Info.AddRange(childList);
            }

            // Points are ordered by Y, so TopPoint is the smallest Y and BottomPoint the largest.
            // For a selection at 100, an input at 40 and an output at 220, TopPoint is at 40 and
            // BottomPoint at 220.
            var resultList = Info.OrderBy(p => p.Y);
            TopPoint = resultList.FirstOrDefault(); //顶部箭头
            BottomPoint = resultList.LastOrDefault(); //最下箭头

            Info.Clear();
        }

        /// <summary>
        /// 求某UIElement在某容器原点作为原点的坐标系中的位置
        /// </summary>
        public static System.Windows.Point GetElementXYPosition(Visual relative, UIElement element)
        {
            // Maps the element's local origin into the coordinates of relative.
            // TransformToAncestor throws when the element is not a descendant of relative.
            return (element.TransformToAncestor(relative) as Transform).Transform(new System.Windows.Point(0, 0));
        }

    }





    /// <summary>
    /// 数据项节点的缩进转换
    /// </summary>
    public class IndentConverter : IValueConverter
    {
        /// <summary>
        /// Widens an indent by 16. A GridLength of 32 becomes 48, and the result always uses the
        /// pixel unit, since it is built with the double-only GridLength constructor.
        /// </summary>
        const int IndentSize = 16;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a GridLength; any other type throws an InvalidCastException.
            return new GridLength(((GridLength)value).Value + IndentSize);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // DoNothing leaves the source untouched, so the binding works one way only.
            return Binding.DoNothing;
        }
    }





    /// <summary>
    ///  数据项样式转换，指定可视项的类型基础，确定相关项的笔刷颜色
    /// </summary>
    public class ItemClassToStrokeConvert : IValueConverter
    {
        /// <summary>
        /// Each converter instance owns its own brushes. IF, ELSEIF and ELSE share one RGB value,
        /// and LOOP and BREAK share another.
        /// </summary>
        private SolidColorBrush colorNORMAL = new SolidColorBrush(Colors.Gray);
        private SolidColorBrush colorATOM = new SolidColorBrush(Color.FromRgb(0x6e, 0x7d, 0x8b));

        private SolidColorBrush colorIF = new SolidColorBrush(Color.FromRgb(0x2e, 0x8c, 0x44));
        private SolidColorBrush colorELSEIF = new SolidColorBrush(Color.FromRgb(0x2e, 0x8c, 0x44));
        private SolidColorBrush colorELSE = new SolidColorBrush(Color.FromRgb(0x2e, 0x8c, 0x44));

        private SolidColorBrush colorLOOP = new SolidColorBrush(Color.FromRgb(0x76, 0x4d, 0xb3));
        private SolidColorBrush colorBreak = new SolidColorBrush(Color.FromRgb(0x76, 0x4d, 0xb3));


        private SolidColorBrush colorGROUP = new SolidColorBrush(Color.FromRgb(0xe6, 0x94, 0x1a));
        private SolidColorBrush colorCF = new SolidColorBrush(Color.FromRgb(0x44, 0xa3, 0xd2));

        private SolidColorBrush colorRoot = new SolidColorBrush(Color.FromRgb(0xcb, 0xcb, 0xcf));

        private SolidColorBrush colorSWITCH = new SolidColorBrush(Color.FromRgb(0x2c, 0xb6, 0xbd));
        private SolidColorBrush colorCase = new SolidColorBrush(Color.FromRgb(0x0d, 0x87, 0x8d));


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-DisplayItemClass value, including null, and any enum value without a case both
            // fall back to the NORMAL brush.
            if (value is DisplayItemClass)
            {
                switch ((DisplayItemClass)value)
                {
                    case DisplayItemClass.NORMAL:
                        return this.colorNORMAL;

                    case DisplayItemClass.IF:
                        return this.colorIF;
                    case DisplayItemClass.ELSEIF:
                        return this.colorELSEIF;
                    case DisplayItemClass.ELSE:
                        return this.colorELSE;

                    case DisplayItemClass.LOOP:
                        return this.colorLOOP;
                    case DisplayItemClass.BREAK:
                        return this.colorBreak;

                    case DisplayItemClass.GROUP:
                        return this.colorGROUP;
                    case DisplayItemClass.CF:
                        return colorCF;

                    case DisplayItemClass.ROOT:
                        return this.colorRoot;

                    case DisplayItemClass.SWITCH:
                        return this.colorSWITCH;
                    case DisplayItemClass.CASE:
                        return this.colorCase;

                    case DisplayItemClass.ATOM:
                        return this.colorATOM;
                    default:
                        return this.colorNORMAL;
                }
            }
            else
            {
                return this.colorNORMAL;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// 数据项的特征显示的转换；可视化控制显示具体的标识
    /// </summary>
    public class AddDisplayItemModeToVisiblity : IMultiValueConverter
    {
        /// <summary>
        /// values[0] names the marker element, and values[1] holds the item's add mode. A marker is
        /// visible only when its name matches the mode. For example, "AddInnerMark" with AddInner
        /// is Visible, while "AddInnerMark" with AddAfter is Collapsed.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string name = values[0].ToString()!;

            AddDisplayItemMode mode = (AddDisplayItemMode)values[1];

            // None hides every marker, whatever its name.
            if (mode == AddDisplayItemMode.None)
            {
                return Visibility.Collapsed;
            }

            if ((name == "AddBeforMark") && (mode == AddDisplayItemMode.AddBefor))
            {
                return Visibility.Visible;
            }

            if (name == "AddInnerMark" && mode == AddDisplayItemMode.AddInner)
            {
                return Visibility.Visible;
            }

            if (name == "AddAfterMark" && mode == AddDisplayItemMode.AddAfter)
            {
                return Visibility.Visible;
            }


            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter only supports one-way bindings, so converting back throws.
            throw new NotSupportedException();
        }
    }


}
