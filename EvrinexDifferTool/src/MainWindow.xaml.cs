using DALMELIO.CognexExt.Models.EvrinexCompare;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EvrinexDifferTool
{
    /// <summary>
    /// Success is 0, so an unassigned status reads as Success.
    /// </summary>
    public enum RecordLoadStatus
    {
        Success = 0,
        None,
        UnExists,
        LoadError,
        Repetitive,
        ErrorFileType
    }

    /// <summary>
    /// 比对结果
    /// </summary>
    public enum CompareResultLevel
    {
        /// <summary>
        /// Same is 0, so an unassigned level reads as Same.
        /// </summary>
        Same = 0,
        Different,
        TotallyDifferent
    }
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public AuthorViewModel AuthorVM { get; set; } = new AuthorViewModel();

        public CompareWindowViewModel CompareWindowVM { get; set; } = new CompareWindowViewModel();

        public bool Evrinex1LoadStatus { get;set; } = false;
        public bool Evrinex2LoadStatus { get;set; } = false;

        public MainWindow()
        {
            InitializeComponent();
            // The file name boxes bind to CompareWindowVM. The license mask gets its own
            // DataContext below.
            this.DataContext = CompareWindowVM;
            AuthorMaskControl.DataContext = AuthorVM;
            // Only the exact text "true" counts as dark mode. Any other stored value selects the
            // other title.
            bool dark = App.GetOrAddSetting("DarkMode", "true") == "true";
            if (dark == false)
            {
                this.Title = "方案对比";
            }
            else
            {
                this.Title = "VPP对比工具";
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.CompareWindowVM.IsLoading = true;
            this.CompareWindowVM.LoadingText = "正在检查授权...";
            // 1. 开始检查授权，但是不阻塞, 因为loading窗口会卡住主线程，导致读取不到检查授权的结果
            Task.Run(() =>
            {
                int count = 30;
                while (count > 0)
                {
                    if (this.AuthorVM.MaskVisibility == true)
                    {
                        break;
                    }
                    count--;
                    Thread.Sleep(1000);
                }

                // Checked again because the loop ends both on success and when the count runs out.
                // UI changes must go through the Dispatcher from this thread.
                if (this.AuthorVM.MaskVisibility == true)
                {
                    this.Dispatcher.Invoke(()=>{
                        this.CompareWindowVM.IsLoading = false;
                    });
                                
                }
                else
                {
                    this.Dispatcher.Invoke(()=>{
                        this.CompareWindowVM.IsLoading = false;
                        MYMessageBox.ShowMessageBox("未检测到授权，软件无法运行, 请联系技术支持！", "未检测到授权");
                    });
                                
                }
            });

        }

        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            // Stops the continuous license check before the window closes.
            AuthorVM.ContinouCheck = false;
            this.Close();
        }

        private void Button_Click_Max(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                this.WindowState = WindowState.Normal;
            }
            else
            {
                this.WindowState = WindowState.Maximized;
            }
        }

        private void Button_Click_Min(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 选特左侧vpp文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_SelectFileForEvrinex1(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "EVRINEX files (*.evrinex)|*.evrinex";
            if (openFileDialog.ShowDialog() == true)
            {
                // Exact string comparison with the other box's text.
                if (TB_VPPNAME_2.Text == openFileDialog.FileName)
                {
                    MessageBox.Show("请选择与VPP2不同的VPP文件");
                    // The left side is cleared and the result tree refreshed, so no earlier result
                    // stays shown. The text box keeps its previous name.
                    CompareWindowVM.LeftLoadStatus = RecordLoadStatus.Repetitive;
                    CompareWindowVM.EVRINEXLeft = null;
                    CompareWindowVM.UpdateResultTree();
                    return;
                }
                CompareWindowVM.EvrinexLeftFileName = openFileDialog.FileName;
                CompareWindowVM.LoadEvrinexLeft();
            }
        }

        /// <summary>
        /// 选特右侧vpp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_SelectFileForEvrinex2(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "EVRINEX files (*.evrinex)|*.evrinex";
            if (openFileDialog.ShowDialog() == true)
            {
                if (TB_VPPNAME_1.Text == openFileDialog.FileName)
                {
                    MessageBox.Show("请选择与VPP1不同的VPP文件");
                    CompareWindowVM.RightLoadStatus = RecordLoadStatus.Repetitive;
                    CompareWindowVM.EVRINEXRight = null;
                    CompareWindowVM.UpdateResultTree();
                    return;
                }
                CompareWindowVM.EvrinexRightFileName = openFileDialog.FileName;
                CompareWindowVM.LoadEvrinexRight();
            }
        }
        /// <summary>
        /// 执行比对
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Compare(object sender, RoutedEventArgs e)
        {
            // Comparison runs only when CanCompare is true.
            if (!CompareWindowVM.CanCompare)
            {
                MessageBox.Show("选择的VPP加载错误,无法对比");
                return;
            }
            CompareWindowVM.DoCompare();
        }
        /// <summary>
        /// 查看当前vpp
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_ViewEvrinex(object sender, RoutedEventArgs e)
        {
            ToolBlockContentViewer tc = new ToolBlockContentViewer(CompareWindowVM.EvrinexCompareTool,AuthorVM);
            tc.ShowDialog();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The view model is released as the window closes.
            CompareWindowVM.Dispose();
        }

        private void Tree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var treeView = sender as TreeView;
            if (treeView == null) return;

            var selectItem = treeView.SelectedItem as ReflectionRecord;

            if (selectItem == null) return;
            string path = selectItem.GetPath();
            ReflectionRecord rrOtherParent = null;
            ReflectionRecord rrCurrentParent = selectItem.Parent as ReflectionRecord;
            ReflectionRecord rrCurrentParentGhost = null;
            ReflectionRecord rrOtherParentGhost = null;
            // Whichever tree was clicked, rrCurrentParentGhost ends up as the left-side parent and
            // rrOtherParentGhost as the right-side parent. DiffScript and ViewScript therefore
            // always get left first.
            if (treeView == LeftTree)
            {
                rrCurrentParentGhost = rrCurrentParent;
                // Searches the other file from its root. The result is null if that file isn't
                // loaded or has no node at this path, and the other parent then stays null.
                var rrRightItem = CompareWindowVM.EVRINEXRight?.FindNodeByPath("",path);
                if(rrRightItem != null)
                {
                    rrOtherParent = rrRightItem.Parent as ReflectionRecord;
                    rrOtherParentGhost = rrOtherParent;
                }
                
            }
            if (treeView == RightTree)
            {
                rrOtherParentGhost = rrCurrentParent;
                var rrLeftItem = CompareWindowVM.EVRINEXLeft?.FindNodeByPath("",path);
                if(rrLeftItem != null)
                {
                    rrOtherParent = rrLeftItem.Parent as ReflectionRecord;
                    rrCurrentParentGhost = rrOtherParent;
                }
                
            }
            if (selectItem.Name == "Script")
            {
                // With the other file not loaded, or without this node, there is nothing to diff.
                if (rrCurrentParentGhost == null || rrOtherParentGhost == null) return;
                var differentScript = new Dictionary<string, string>();
                var leftMethods = new Dictionary<string, List<CodeLine>>();
                var rightMethods = new Dictionary<string,List<CodeLine>>();
                ReflectionRecord.DiffScript(rrCurrentParentGhost, rrOtherParentGhost, ref differentScript, ref leftMethods, ref rightMethods, "");
                string blockPath = rrCurrentParentGhost.GetPath();
                // An empty path means the script belongs to the root block.
                if (blockPath == "")
                {
                    blockPath = "根ToolBlock";
                }
                // If either side yields no methods, the whole scripts are shown. Otherwise only
                // the first entry of each dictionary, in enumeration order, is compared.
                if (leftMethods.Count == 0 || rightMethods.Count == 0)
                {
                    var (str1, str2) = CompareWindowVM.EvrinexCompareTool.ViewScript(rrCurrentParentGhost, rrOtherParentGhost);
                    ToolBlockScriptViewer tc = new ToolBlockScriptViewer(str1, str2,AuthorVM);
                    tc.Title = "脚本差异  " + blockPath;
                    tc.ShowDialog();
                }
                else
                {
                    ToolBlockScriptViewer tc = new ToolBlockScriptViewer(leftMethods.ElementAt(0).Value, rightMethods.ElementAt(0).Value,AuthorVM);
                    tc.Title = "脚本差异  " + blockPath;
                    tc.ShowDialog();
                }
                
            }
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selecting an item in the other tree raises that tree's SelectedItemChanged. This
            // flag stops the two trees from re-selecting each other endlessly. The finally block
            // clears it on every early return too.
            if (isAutoSelect) return;
            isAutoSelect = true;
            try
            {
                var treeView = sender as TreeView;
                if (treeView == null) return;

                var selectedItem = treeView.SelectedItem as ReflectionRecord;
                if (selectedItem == null) return;
                TreeView treeViewOther = treeView == RightTree ? LeftTree : RightTree;
                ReflectionRecord rrOther = treeView == RightTree ? CompareWindowVM.EVRINEXLeft : CompareWindowVM.EVRINEXRight;
                if(rrOther == null || treeViewOther == null) return;

                // For row and column changes, the parent is located on the other side by its path
                // and selected there.
                if(selectedItem.DiffAction == ReflectionRecordDiffAction.LieChanged || selectedItem.DiffAction == ReflectionRecordDiffAction.RowChanged)
                {   // (增)行列中这样的操作都是说, 两个tree视图的结构一定是完全同步的, 所有需要增加节点的地方都存在了

                    // 通过parent的路径定位另一侧的节点
                    string parentPath = (selectedItem.Parent as ReflectionRecord)?.GetPath();
                    var otherItem = rrOther.FindNodeByPath("",parentPath);
                    SelectOtherRecord(selectedItem, otherItem, treeViewOther);
                }
                else
                {
                    string path = selectedItem.GetPath();
                    var otherItem = rrOther.FindNodeByPath("", path); //此循环能查找任意位置的节点，一上级到下级来定位
                    SelectOtherRecord(selectedItem, otherItem, treeViewOther);
                }
            }
            finally
            {
                isAutoSelect = false;
            }
        }

        /// <summary>
        /// 通过比对结果选择某一其他节点, 并且处理展开情况
        /// </summary>
        /// <param name="currentRecord"></param>
        /// <param name="otherRecord"></param>
        /// <param name="treeView"></param>
        private void SelectOtherRecord(ReflectionRecord currentRecord, ReflectionRecord otherRecord, TreeView treeView)
        {
            if (otherRecord == null) return;

            // Only items whose containers are already generated can be found. If none is found,
            // nothing is selected or expanded.
            var otherItem = FindTreeViewItem(treeView, otherRecord);
            if (otherItem == null) return;
            // Expansion is copied one way only: the other node is expanded, never collapsed.
            if (!otherRecord.IsExpanded && currentRecord.IsExpanded) // 同步展开状态
            {
                otherRecord.Expand_Fold_Up(true);
            }


            otherItem.IsSelected = true;
            otherItem.BringIntoView();
        }

        /// <summary>
        /// 通过data context查找到一个treeview item
        /// </summary>
        /// <param name="container"></param>
        /// <param name="dataContext"></param>
        /// <returns></returns>
        private TreeViewItem FindTreeViewItem(ItemsControl container, ReflectionRecord dataContext)
        {
            if (container == null)
                return null;

            // 遍历容器中的所有项
            foreach (var item in container.Items)
            {
                // Returns null for items with no generated container, such as children of
                // collapsed nodes. Their subtrees are not searched.
                var treeViewItem = container.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                if (treeViewItem != null)
                {
                    // 检查当前项的数据上下文是否匹配
                    if (treeViewItem.DataContext == dataContext)
                    {
                        // Matches by reference to the record object, not by path or name.
                        return treeViewItem;
                    }

                    // 递归查找子项
                    var foundItem = FindTreeViewItem(treeViewItem, dataContext);
                    // 第一次匹配之后，后续返回的都不会是null
                    if (foundItem != null)
                    {
                        return foundItem;
                    }
                }
            }
            return null;
        }

        private bool EVRINEX1NameChanged = false;
        private bool EVRINEX2NameChanged = false;
        private bool isAutoSelect = false;
        private void TB_VPPNAME_1_LostFocus(object sender, RoutedEventArgs e)
        {
            
            // Nothing is checked or reloaded while the left file's status is Success.
            if (CompareWindowVM.LeftLoadStatus == RecordLoadStatus.Success) return;

            // reset
            var path = TB_VPPNAME_1.Text;
            // The side is cleared before any check, so every failing check below leaves it empty
            // with the results refreshed.
            CompareWindowVM.EVRINEXLeft = null;
            CompareWindowVM.UpdateResultTree();

            // 判断文件是否存在
            if (!System.IO.File.Exists(path))
            {
                MYMessageBox.ShowMessageBox($"EVRINEX 文件 {path} 不存在", "VPP文件不存在");
                CompareWindowVM.LeftLoadStatus = RecordLoadStatus.UnExists;
                return;
            }

            // 判断文件后缀
            if (!path.EndsWith(".evrinex"))
            {
                MYMessageBox.ShowMessageBox($"EVRINEX 文件 {path} 不是一个vpp文件", "VPP文件错误");
                CompareWindowVM.LeftLoadStatus = RecordLoadStatus.ErrorFileType;
                return;
            }

            // The duplicate check runs last, after the existence and extension checks.
            if (TB_VPPNAME_2.Text == path)
            {
                MessageBox.Show("请选择与VPP2不同的VPP文件");
                CompareWindowVM.LeftLoadStatus = RecordLoadStatus.Repetitive;
                return;
            }

            CompareWindowVM.LoadEvrinexLeft();
        }
        private void TB_VPPNAME_2_LostFocus(object sender, RoutedEventArgs e)
        {
            // Nothing is checked or reloaded while the right file's status is Success.
            if (CompareWindowVM.RightLoadStatus == RecordLoadStatus.Success) return;

            // reset
            var path = TB_VPPNAME_2.Text;
            // The side is cleared before any check, so every failing check below leaves it empty
            // with the results refreshed.
            CompareWindowVM.EVRINEXRight = null;
            CompareWindowVM.UpdateResultTree();

            // 判断文件是否存在
            if (!System.IO.File.Exists(path))
            {
                MYMessageBox.ShowMessageBox($"EVRINEX 文件 {path} 不存在", "VPP文件不存在");
                CompareWindowVM.RightLoadStatus = RecordLoadStatus.UnExists;
                return;
            }
            // 判断文件后缀
            if (!path.EndsWith(".evrinex"))
            {
                MYMessageBox.ShowMessageBox($"EVRINEX 文件 {path} 不是一个vpp文件", "VPP文件错误");
                CompareWindowVM.RightLoadStatus = RecordLoadStatus.ErrorFileType;
                return;
            }

            // The duplicate check runs last, after the existence and extension checks.
            if (TB_VPPNAME_1.Text == path)
            {
                MessageBox.Show("请选择与VPP1不同的VPP文件");
                CompareWindowVM.RightLoadStatus = RecordLoadStatus.Repetitive;
                return;
            }

            CompareWindowVM.LoadEvrinexRight();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Moving focus to the zero-size button makes a file name box lose focus, which runs
            // its validation and load.
            this.FocusButton.Focus();
        }
        /// <summary>
        /// 按下回车霸占焦点让vpp文件框失去焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TB_VPPNAME_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter triggers the same focus move, so the typed path is checked without clicking
            // elsewhere.
            if (e.Key == Key.Enter)
            {
                this.FocusButton.Focus();
            }
        }
    }
}
