/*
 * Code-behind for a WPF row that shows one algorithm step in a flow tree, together with the
 * template selectors and converters its markup uses. The row reads its step's view model from
 * DataContext and forwards drag, mouse, keyboard and context-menu events to it or to the flow tree
 * view model it belongs to. A flow service event tells the row when to detach and drop its view
 * model. Drag-over picks a before, after or inner add mode from the pointer's height in the row,
 * and a size handler shrinks or hides grid columns as the row narrows. The selectors choose
 * visuals by view model type or command description, and the converters dim items and shorten
 * comments to the available width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms;
using DALMELIO.AlgorithmCntr.ViewModels;
using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using DALMELIO.Core;
using DALMELIO.Presentation.Controls.CustomControls.DragDrop;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific.Algorithm;

namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// Interaction logic for AlgoDisplayItemView.xaml
    /// </summary>
    public partial class AlgoDisplayItemView : UserControl
    {
        /// <summary>
        /// Time of the previous left-button press on the comment text, used to spot a double click
        /// within 500 ms; it starts at construction time, so a first press within 500 ms of
        /// creation also counts as the second click.
        /// </summary>
        private DateTime _lastClickTime = DateTime.Now;

        public AlgoDisplayItemView()
        {
            this.InitializeComponent();

            // An event subscription keeps this view reachable from the service, so the handler
            // below removes it again on the first clean notification.
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().OnCntrViewModelClean += AlgoCntrFlowService_OnCntrViewModelClean;

        }

        private void AlgoCntrFlowService_OnCntrViewModelClean(object sender, EventArgs e)
        {
            // Unsubscribes before clearing the data context so each view reacts to at most one
            // clean event; clearing DataContext detaches every binding from the step's view model.
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().OnCntrViewModelClean -= AlgoCntrFlowService_OnCntrViewModelClean;
            this.DataContext = null;
        }

        private void DispItem_PreviewDragLeave(object sender, DragEventArgs e)
        {
            // Leaving the row during a drag sets the add mode back to None, so the row no longer
            // reports a drop position.
            this.ResetAddMode();
        }

        private void ResetAddMode()
        {
            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                dv.CurrentAddMode = AddDisplayItemMode.None;
            }
        }

        /// <summary>
        /// Picks where a dragged item would land relative to this row by setting CurrentAddMode
        /// from the pointer's Y offset inside the row, e.g. Y = 5 gives AddBefor.
        /// </summary>
        private void DispItem_PreviewDragOver(object sender, DragEventArgs e)
        {
            Point point = e.GetPosition(sender as UIElement);
            VisualTreeHelper.HitTest(sender as UIElement, point);//命中测试

            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                // No add mode is set while a context menu is open or in HMI runtime mode, and the
                // previous mode stays unchanged.
                if (dv.FlowTreeViewModel.IsContextMenuOpend)
                {
                    return;
                }
                if (dv.AlgoCntrViewModel.IsHMIRuntimeMode)
                {
                    return;
                }

                // The hit-test target is recorded before the dragged-data checks, so it changes
                // even when those checks return without setting a mode.
                dv.FlowTreeViewModel.HitTestDataContext = dv;
                double captureY = point.Y;
                // Flow roots, case items and the row's own step cannot be dropped here; for them
                // CurrentAddMode keeps whatever value it had.
                if (e.Data.GetDataPresent("DragData"))
                {
                    DragData dragData = e.Data.GetData("DragData") as DragData;
                    if (dragData.Parameter is AlgoFlowRootItemViewModel)
                    {
                        return;
                    }
                    if (dragData.Parameter is AlgoCaseItemViewModel)
                    {
                        return;
                    }
                    if (dragData.Parameter is AlgoDisplaylItemViewModel algoDispItem)
                    {
                        if (algoDispItem == dv)
                        {
                            return;
                        }
                    }


                }



                // A root row only accepts items inside it, wherever the pointer is.
                if (dv is AlgoFlowRootItemViewModel algoFlowRoot)
                {
                    algoFlowRoot.CurrentAddMode = AddDisplayItemMode.AddInner;
                    return;
                }
                // Container rows: collapsed, Y below 8 gives AddBefor, above 12 gives AddAfter,
                // and 8 to 12 gives AddInner (Y = 10 → inner); expanded, everything from Y = 8
                // down is inner, because the children are shown below the header.
                if (dv is AlgoCntrDisplayItemViewModel algoCntrDisplayItem)
                {
                    Console.WriteLine(captureY);
                    if (algoCntrDisplayItem.IsItemExpanded == false)
                    {
                        if (captureY < 8)
                        {
                            dv.CurrentAddMode = AddDisplayItemMode.AddBefor;
                            return;
                        }
                        if (captureY > 12)
                        {
                            dv.CurrentAddMode = AddDisplayItemMode.AddAfter;
                            return;
                        }
                        dv.CurrentAddMode = AddDisplayItemMode.AddInner;
                    }
                    else
                    {
                        if (captureY < 8)
                        {
                            dv.CurrentAddMode = AddDisplayItemMode.AddBefor;
                            return;
                        }
                        dv.CurrentAddMode = AddDisplayItemMode.AddInner;
                    }
                }
                else
                {

                    // Plain rows only choose before or after; a Y of exactly 8 matches neither
                    // test and keeps the previous mode.
                    if (captureY < 8)
                    {
                        dv.CurrentAddMode = AddDisplayItemMode.AddBefor;
                        return;
                    }
                    if (captureY > 8)
                    {
                        dv.CurrentAddMode = AddDisplayItemMode.AddAfter;
                        return;
                    }
                }
            }
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                // Stamps the flow tree's DT with the close time and clears the open flag, so
                // drag-over handling resumes.
                dv.FlowTreeViewModel.DT = DateTime.Now;
                dv.FlowTreeViewModel.IsContextMenuOpend = false;
            }
            // Puts the whole control's font weight back to normal when the menu closes.
            this.FontWeight = FontWeights.Normal;
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                // While this flag is set, DispItem_PreviewDragOver leaves the add mode alone.
                dv.FlowTreeViewModel.IsContextMenuOpend = true;
            }
        }

        private void DispItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left double click opens the step for editing; marking it handled keeps the
            // double click from also reaching ancestor elements.
            if (e.ChangedButton == MouseButton.Left)
            {
                AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
                if (dv is not null)
                {
                    dv.EditAtomCommand.Execute(null);
                    e.Handled = true;
                }
            }
        }

        private void MainGrid_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                // A right-button release selects this row first, so the flow tree's selection
                // matches the row the menu acts on.
                dv.IsItemSelected = true;
                if (!dv.FlowTreeViewModel.IsEnabled)
                {
                    // When the flow tree is disabled, the right-button-up event is marked handled
                    // at the preview stage, so handlers of the bubbling event never see it.
                    e.Handled = true;
                }
                // The flow tree view model, not the row, is reported as the sender, so the
                // container sees which tree holds the selection.
                dv.FlowTreeViewModel.CntrViewModel.AlgoGlobalSelectedItemChanged(dv.FlowTreeViewModel, null);
            }
        }

        private void MainGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                // Stamps the flow tree's DT with the press time; the event is not marked handled,
                // so the press still reaches the row's own controls.
                dv.FlowTreeViewModel.DT = DateTime.Now;
                dv.FlowTreeViewModel.CntrViewModel.AlgoGlobalSelectedItemChanged(dv.FlowTreeViewModel, null);
            }
        }

        /// <summary>
        /// Ctrl+C copies the selected step. Ctrl+V pastes inside the selected step when it is a
        /// container and after it otherwise. Both act on the flow tree of this row's step and need
        /// a step to be selected.
        /// </summary>
        private void UserControl_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Keyboard.Modifiers gives the state at key-up time, so Ctrl must still be held when C
            // or V is released.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (e.Key == Key.C)
                {
                    AlgoFlowTreeViewModel flowViewModel = (this.DataContext as AlgoDisplaylItemViewModel)?.FlowTreeViewModel;
                    if (flowViewModel is not null)
                    {
                        AlgoDisplaylItemViewModel selectItem = flowViewModel.SelectedDisplayItem;
                        if (selectItem is null)
                        {
                            return;
                        }
                        selectItem.CopyCommand.Execute(null);

                    }
                }
                if (e.Key == Key.V)
                {
                    AlgoFlowTreeViewModel flowViewModel = (this.DataContext as AlgoDisplaylItemViewModel)?.FlowTreeViewModel;
                    if (flowViewModel is not null)
                    {
                        AlgoDisplaylItemViewModel selectItem = flowViewModel.SelectedDisplayItem;
                        if (selectItem is null)
                        {
                            return;
                        }

                        if (selectItem is AlgoCntrDisplayItemViewModel algoCntrDisplayItem)
                        {
                            flowViewModel.PastInnerCommand.Execute(null);
                            return;
                        }
                        flowViewModel.PastAfterCommand.Execute(null);

                    }
                }
            }

        }

        /// <summary>
        /// MouseUp fires for any mouse button, so releasing any button over this border starts
        /// comment editing.
        /// </summary>
        private void Border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
            if (dv is not null)
            {
                dv.EditCommentCommand.Execute(null);
            }
        }

        /// <summary>
        /// These accessors return the arrow shapes named in the markup, for code outside the view
        /// that works with them.
        /// </summary>
        public System.Windows.Shapes.Path GetInputArrow()
        {
            return this.InputArrow;
        }

        public System.Windows.Shapes.Path GetOutputArow()
        {
            return this.OutputArrow;
        }

        public System.Windows.Shapes.Path GetSelectArow()
        {
            return this.SelectedArrow;
        }

        /// <summary>
        /// Fits columns 1 and 2 of the main grid to the border width: above 540, column 1 gets
        /// everything beyond 460 (width 600 → 140) and column 2 gets 30; between 460 and 540,
        /// column 1 gets 50 and column 2 gets 30; below 460, column 2 is collapsed to 0. A width of
        /// exactly 460 or 540 matches no branch and keeps the earlier widths.
        /// </summary>
        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Border bd = sender as Border;
            if (bd is not null)
            {
                if (bd.ActualWidth > 540)
                {

                    MainGrid.ColumnDefinitions[1].Width = new GridLength(bd.ActualWidth - 460);
                    MainGrid.ColumnDefinitions[2].Width = new GridLength(30);
                    return;
                }
                if (bd.ActualWidth < 540 && bd.ActualWidth > 460)
                {
                    MainGrid.ColumnDefinitions[1].Width = new GridLength(50);
                    MainGrid.ColumnDefinitions[2].Width = new GridLength(30);
                    return;
                }
                if (bd.ActualWidth < 460)
                {
                    MainGrid.ColumnDefinitions[1].Width = new GridLength(50);
                    MainGrid.ColumnDefinitions[2].Width = new GridLength(0);
                    return;
                }
            }
        }

        /// <summary>
        /// The tooltip text is fetched from the view model each time the tooltip opens rather than
        /// bound once, so it reflects the current inputs and outputs. The view model refills one
        /// list, so the data context is cleared first for the tooltip's list to be read again.
        /// </summary>
        private void InputOutputGrid_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            Border gd = sender as Border;
            if (gd is not null)
            {
                AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
                if (dv is not null)
                {
                    gd.DataContext = null;
                    gd.DataContext = dv.GetInputOutputTooltip();
                }
            }
        }

        private void InputOutputGrid_TolTipOpening(object sender, ToolTipEventArgs e)
        {

        }

        /// <summary>
        /// Detects a double click by hand: a second left press within 500 ms of the previous one
        /// opens the comment editor.
        /// </summary>
        private void CommentTb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DateTime current = DateTime.Now;
            if ((current - _lastClickTime).TotalMilliseconds < 500)
            {
                AlgoDisplaylItemViewModel dv = this.DataContext as AlgoDisplaylItemViewModel;
                if (dv is not null)
                {
                    if (sender is TextBlock tb)
                    {
                        // The text block's top-left corner in screen coordinates is handed to the
                        // view model as the comment window position, and it is reset to (0,0)
                        // right after the command, so the position is only set during this call.
                        Point windowPos = tb.PointToScreen(new Point(0, 0));
                        dv.CommentWindowPosition = windowPos;
                        dv.EditCommentCommand.Execute(null);
                        dv.CommentWindowPosition = new Point(0, 0);
                    }

                }
            }
            // Updated on every press, so in three quick presses the third is measured against the
            // second.
            this._lastClickTime = current;
        }
    }

    /// <summary>
    /// Picks the data template for a flow-tree row from the type of its view model.
    /// </summary>
    public class AlgoDisplayItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate
        {
            get; set;
        }

        public DataTemplate SwitchTemplate
        {
            get; set;
        }

        public DataTemplate CaseTemplate
        {
            get; set;
        }

        public DataTemplate RunChildFlowTemplate
        {
            get; set;
        }

        public DataTemplate IFTemplate
        {
            get; set;
        }

        public DataTemplate ElseIFTemplate
        {
            get; set;
        }

        public DataTemplate ElseTemplate
        {
            get; set;
        }

        public DataTemplate LoopTemplate
        {
            get; set;
        }

        public DataTemplate BreakTemplate
        {
            get; set;
        }

        public DataTemplate GroupTemplate
        {
            get; set;
        }


        public DataTemplate RootTemplate
        {
            get; set;
        }

        /// <summary>
        /// Checks run in order and the first match wins, so an item that matches several of these
        /// types gets the earliest template; the base AlgoDisplaylItemViewModel comes last as the
        /// fallback, and anything else goes to the base selector, which returns null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is AlgoElseIFItemViewModel)
            {
                return this.ElseIFTemplate;
            }
            if (item is AlgoSwitchItemViewModel)
            {
                return this.SwitchTemplate;
            }
            if (item is AlgoCaseItemViewModel)
            {
                return this.CaseTemplate;
            }
            if (item is AlgoIFItemViewModel)
            {
                return this.IFTemplate;
            }
            if (item is AlgoElseItemViewModel)
            {
                return this.ElseTemplate;
            }
            if (item is AlgoLoopItemViewModel)
            {
                return this.LoopTemplate;
            }
            if (item is AlgoBreakItemViewModel)
            {
                return this.BreakTemplate;
            }
            if (item is AlgoGroupItemViewModel)
            {
                return this.GroupTemplate;
            }
            if (item is AlgoFlowRootItemViewModel)
            {
                return this.RootTemplate;
            }
            if (item is AlgoCFRunnerItemViewModel)
            {
                return this.RunChildFlowTemplate;
            }
            if (item is AlgoDisplaylItemViewModel)
            {
                return this.NormalTemplate;
            }
            return base.SelectTemplate(item, container);
        }

    }

    /// <summary>
    /// Every use in markup gets the same selector instance, created lazily on the first
    /// ProvideValue call and kept in a static field.
    /// </summary>
    public class MenuItemContainerTemplateSelectorExtension : MarkupExtension
    {
        private static MenuItemContainerTemplateSelector _instance;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return _instance ?? (_instance = new MenuItemContainerTemplateSelector());
        }
    }

    public class MenuItemContainerTemplateSelector : ItemContainerTemplateSelector
    {
        public DataTemplate NormalTemplate
        {
            get; set;
        }

        public DataTemplate SeperatorTemplate
        {
            get; set;
        }


        /// <summary>
        /// Templates are looked up by resource key from the parent items control, so the result
        /// depends on the resources visible there, and TryFindResource yields null when a key is
        /// not found. A ButtonCommand whose Description is "Seperator" gets the separator template,
        /// and any other ButtonCommand gets the normal one.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, ItemsControl parentItemsControl)
        {
            ButtonCommand bcmd = item as ButtonCommand;
            if (bcmd is not null)
            {
                if (bcmd.Description == "Seperator")
                {
                    return parentItemsControl.TryFindResource("SeperatorContainerTemplate") as DataTemplate;
                }
                return parentItemsControl.TryFindResource("NormalContainerTemplate") as DataTemplate;
            }
            return base.SelectTemplate(item, parentItemsControl);
        }

    }

    /// <summary>
    /// Maps true to full opacity and false to 0.3; any non-bool value, null included, gives 1.
    /// </summary>
    public class BoolToOpacityConvert : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool boolValue)
            {
                return boolValue ? 1.0 : 0.3;
            }
            else
            {
                return 1;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged, so this converter only works one way.
            return System.Windows.Data.Binding.DoNothing;
        }
    }

    /// <summary>
    /// Shortens a comment to fit a width, allowing one character per 10 units of width (values[0])
    /// and appending "..." when text is cut; for example, width 95 allows 9 characters, so a
    /// 17-character comment shows its first 9 characters followed by "...".
    /// </summary>
    public class CommentTextConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Direct casts throw if the first value is not a double or the second is not a string
            // or null.
            double width = (double)values[0];
            string comment = (string)values[1];
            if (width > 0 && comment is not null)
            {
                int length = (int)(width / 10);
                string result = comment.Substring(0, length > comment.Length ? comment.Length : length);
                if (length < comment.Length)
                {
                    result += "...";
                }
                return result;
            }
            // With zero or negative width, or a null comment, the comment is returned as it came
            // in.
            return comment;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null, so the values cannot be converted back from the target to the sources.
            return null;
        }
    }
}
