/*
 * Filters, reshapes and animates a grouped tool palette. A change to Search or DiagramDesignerType
 * walks every group in Items, sets the IsVisible of each enabled tool through SetItemVisible or
 * IsModuleItem, and then marks a group visible only while at least one of its tools is visible.
 * ExpandList_Click, which ToggleExpand also reaches, switches the palette between a 250-wide list
 * with a search box and a 52-wide icon column, animates the width and raises IsExpandedChanged.
 * Pressing a tool queues a help-topic update, and double-clicking one runs ItemDoubleClickCommand.
 * The popup offset is picked from the screen width and the tree width recorded on load.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using DALMELIO.Core;
using DALMELIO.Core.PinYin;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels;
using DALMELIO.Presentation.ViewModels.DiagramDesigner;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls
{
    /// <summary>
    /// ToolBoxControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolBoxControl : UserControl
    {
        /// <summary>
        /// Command run on double-click, with the clicked ToolViewModel as its parameter.
        /// </summary>
        public static readonly DependencyProperty ItemDoubleClickCommandProperty =
            DependencyProperty.Register(nameof(ItemDoubleClickCommand), typeof(ICommand), typeof(ToolBoxControl), new PropertyMetadata(null));

        /// <summary>
        /// Search text; every change reruns filtering through OnSearchChanged, and an empty string
        /// shows every enabled tool the designer type allows.
        /// </summary>
        public static readonly DependencyProperty SearchProperty = DependencyProperty.Register(
            nameof(Search), typeof(string), typeof(ToolBoxControl),
            new PropertyMetadata(string.Empty, OnSearchChanged));

        /// <summary>
        /// Groups of tools; both change handlers enumerate this collection, so it has to be
        /// assigned before Search or DiagramDesignerType changes.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.Register(nameof(Items), typeof(ReadOnlyObservableCollection<GroupToolViewModel>), typeof(ToolBoxControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DragDropKeyProperty =
            DependencyProperty.Register(nameof(DragDropKey), typeof(string), typeof(ToolBoxControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Default shows every enabled tool that matches the search; Module also hides the tools
        /// that IsModuleItem rejects.
        /// </summary>
        public static readonly DependencyProperty DiagramDesignerTypeProperty =
            DependencyProperty.Register(nameof(DiagramDesignerType), typeof(DiagramDesignerType), typeof(ToolBoxControl),
                new PropertyMetadata(DiagramDesignerType.Default, OnDiagramDesignerTypeChanged));

        /// <summary>
        /// This value is read when the deferred help update runs, not at the moment the tool is
        /// pressed.
        /// </summary>
        public static readonly DependencyProperty HelpTopicTypeProperty =
            DependencyProperty.Register(nameof(HelpTopicType), typeof(HelpTopicType), typeof(ToolBoxControl),
                new PropertyMetadata(default(HelpTopicType)));

        /// <summary>
        /// When set to Collapsed, the search icon stays hidden after the palette collapses;
        /// ExpandList_Click shows the icon only for other values.
        /// </summary>
        public static readonly DependencyProperty SearchIconButtonVisibilityProperty =
            DependencyProperty.Register(nameof(SearchIconButtonVisibility), typeof(Visibility), typeof(ToolBoxControl), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Raised after every expand or collapse with the new state; true means the wide list view.
        /// </summary>
        public event EventHandler<bool> IsExpandedChanged;

        /// <summary>
        /// Starts false, so the first toggle expands the palette.
        /// </summary>
        private bool _isExpanded;
        /// <summary>
        /// Last width found for the window's screen; it is returned unchanged when the control has
        /// no window, and it is 0 before any window was found.
        /// </summary>
        private double _screenWidth;
        /// <summary>
        /// Tree width captured in PART_ListBox_Loaded and used by Popup_Opened; it stays 0 until
        /// the tree has loaded.
        /// </summary>
        private double _popupActualWidth;

        public ToolBoxControl()
        {
            InitializeComponent();
        }

        public HelpTopicType HelpTopicType
        {
            get { return (HelpTopicType)GetValue(HelpTopicTypeProperty); }
            set { SetValue(HelpTopicTypeProperty, value); }
        }

        public System.Windows.Input.ICommand ItemDoubleClickCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(ItemDoubleClickCommandProperty); }
            set { SetValue(ItemDoubleClickCommandProperty, value); }
        }

        public string Search
        {
            get { return (string)GetValue(SearchProperty); }
            set { SetValue(SearchProperty, value); }
        }

        public ReadOnlyObservableCollection<GroupToolViewModel> Items
        {
            get { return (ReadOnlyObservableCollection<GroupToolViewModel>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        public string DragDropKey
        {
            get { return (string)GetValue(DragDropKeyProperty); }
            set { SetValue(DragDropKeyProperty, value); }
        }

        public void ToggleExpand()
        {
            // Passes navButton as the sender so the same toggle runs as for a click; the null
            // event args are never read.
            ExpandList_Click(navButton, null);
        }

        public DiagramDesignerType DiagramDesignerType
        {
            get { return (DiagramDesignerType)GetValue(DiagramDesignerTypeProperty); }
            set { SetValue(DiagramDesignerTypeProperty, value); }
        }

        public Visibility SearchIconButtonVisibility
        {
            get { return (Visibility)GetValue(SearchIconButtonVisibilityProperty); }
            set { SetValue(SearchIconButtonVisibilityProperty, value); }
        }

        private static void OnSearchChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToolBoxControl tc)
            {
                foreach (var group in tc.Items)
                {
                    foreach (var item in group.Items)
                    {
                        // Tools whose Info.IsEnabled is false keep whatever IsVisible they already
                        // had, but they still count toward their group's visibility below.
                        if (item.Info.IsEnabled)
                        {
                            // 设置item的可见状态
                            item.IsVisible = SetItemVisible(item, tc.Search, tc.DiagramDesignerType);
                        }
                    }
                    // 设置group的可见状态
                    group.IsVisible = group.Items.Any(i => i.IsVisible);
                    // 显示结果中的group都需要展开
                    if (group.IsVisible)
                    {
                        // A non-empty search expands every visible group so its matches can be
                        // seen, and clearing the search collapses those groups again; hidden
                        // groups keep their expansion state.
                        group.IsExpanded = !string.IsNullOrEmpty(tc.Search);
                    }
                }
            }
        }

        /// <summary>
        /// Checks in this order: the designer-type filter, the empty search, and then
        /// case-insensitive substring matches against the translated key, its full pinyin spellings
        /// and its pinyin initials. It stops at the first hit. For example, the search "ab" becomes
        /// "AB" and matches a tool whose translated name is "Tab Stop", because "TAB STOP" contains
        /// "AB".
        /// </summary>
        private static bool SetItemVisible(ToolViewModel it, string search, DiagramDesignerType designerType)
        {
            // 如果为模块设计器，则只显示模块工具箱中的项
            if (designerType == DiagramDesignerType.Module && !IsModuleItem(it))
                return false;

            // search为空的话，直接显示
            if (string.IsNullOrEmpty(search))
            {
                return true;
            }

            var s = search.ToUpper();
            var translated = it.Key.Translate(true);
            // A key with no translation can never match a non-empty search.
            if (string.IsNullOrEmpty(translated))
                return false;
            if (translated.ToUpper().Contains(s))
            {
                return true;
            }

            // Pinyin readings are looked up only when the translated text itself does not contain
            // the search.
            var pinyins = PinYinManager.GetPinYins(translated);
            if (pinyins.Any(p => p.PinYinCombine.ToUpper().Contains(s)))
            {
                return true;
            }

            // Last check: the search may match the joined initials of any pinyin reading.
            return pinyins.Any(p => p.InitialCombine.ToUpper().Contains(s));
        }

        /// <summary>
        /// 设计器类型改变事件
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDiagramDesignerTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ToolBoxControl tc)
            {
                // Changes only tool and group visibility, never group expansion. Default
                // re-evaluates just the enabled tools that are hidden, against the current Search.
                // Module hides the enabled tools that IsModuleItem rejects but never shows a
                // hidden one. Any other type changes nothing.
                switch (tc.DiagramDesignerType)
                {
                    case DiagramDesignerType.Default:
                        foreach (var group in tc.Items)
                        {
                            foreach (var item in group.Items)
                            {
                                if (item.Info.IsEnabled && !item.IsVisible)
                                {
                                    item.IsVisible = SetItemVisible(item, tc.Search, tc.DiagramDesignerType);
                                }
                            }

                            group.IsVisible = group.Items.Any(i => i.IsVisible);
                        }
                        break;

                    case DiagramDesignerType.Module:
                        foreach (var group in tc.Items)
                        {
                            foreach (var item in group.Items)
                            {
                                // Tools already hidden, for example by the search, stay hidden;
                                // only the visible ones are checked again.
                                if (item.Info.IsEnabled && item.IsVisible)
                                {
                                    item.IsVisible = IsModuleItem(item);
                                }
                            }

                            group.IsVisible = group.Items.Any(i => i.IsVisible);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 判断项是否显示在模块图中
        /// </summary>
        /// <param name="vm"></param>
        /// <returns></returns>
        private static bool IsModuleItem(ToolViewModel vm)
        {
            // Rejects every tool in the "Signal" and "Module" groups, and in the "Logic" group
            // only the four named tools. For example, Logic/Queue returns false, while any other
            // Logic tool and every tool in other groups returns true.
            var info = vm.Info;
            return info.GroupName != "Signal" &&
                   info.GroupName != "Module" &&
                   (info.GroupName != "Logic" ||
                    (info.Name != "WhileStart" &&
                     info.Name != "WhileEnd" &&
                     info.Name != "Queue" &&
                     info.Name != "Summary"));
        }

        /// <summary>
        /// 展开工具箱列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExpandList_Click(object sender, RoutedEventArgs e)
        {
            // With no sender nothing toggles, so ToggleExpand does nothing while navButton is
            // null.
            if (sender == null)
            {
                return;
            }

            // The state flips before the layout changes, so each branch below builds the new
            // state.
            _isExpanded = !_isExpanded;
            if (_isExpanded)
            {
                // Expanded mode uses list-style containers and a width of 250. The search box is
                // shown and focused, and its text is selected so that typing replaces the last
                // query.
                toolboxTreeview.ItemContainerStyle           = FindResource("ListViewTreeViewItemStyle") as Style;
                WidthAnimation(250,                    toolboxTreeview);
                this.SearchTextBox.Visibility                = Visibility.Visible;
                this.SearchTextBox.Focus();
                this.SearchTextBox.SelectAll();

                // Hidden rather than Collapsed, so the icon keeps its layout slot.
                idocSearch.Visibility = Visibility.Hidden;
                navButton.HorizontalAlignment = HorizontalAlignment.Right;
                navButton.Content = "\uE76B";
                navButton.ToolTip = TranslateHelper.GetTranslation("Collapsed");
            }
            else
            {
                // Collapsed mode switches back to icon containers and a width of 52; the Search
                // text is kept, so the current filter stays in force.
                toolboxTreeview.ItemContainerStyle           = FindResource("IconViewTreeViewItemStyle") as Style;
                WidthAnimation(52,                             toolboxTreeview);
                this.SearchTextBox.Visibility                = Visibility.Hidden;
                if (SearchIconButtonVisibility != Visibility.Collapsed)
                {
                    idocSearch.Visibility = Visibility.Visible;
                }

                navButton.HorizontalAlignment = HorizontalAlignment.Center;
                navButton.Content = "\uE76C";
                navButton.ToolTip = TranslateHelper.GetTranslation("Expand");
            }

            // Raised after all visual changes, with the new state.
            IsExpandedChanged?.Invoke(this, _isExpanded);
        }

        /// <summary>
        /// 带效果地修改Width属性
        /// </summary>
        /// <param name="width"></param>
        /// <param name="element"></param>
        private void WidthAnimation(double width, FrameworkElement element)
        {
            // Animates Width over 0.35 s. A discrete frame at time zero holds the width read at
            // call time, and then a spline frame eases to the target, so a toggle made
            // mid-animation starts from the width currently shown.
            var frames = new DoubleAnimationUsingKeyFrames
            {
                Duration = TimeSpan.FromSeconds(0.35)
            };

            frames.KeyFrames.Add(new DiscreteDoubleKeyFrame
            {
                Value   = element.Width,
                KeyTime = KeyTime.FromTimeSpan(TimeSpan.Zero)
            });

            frames.KeyFrames.Add(new SplineDoubleKeyFrame
            {
                Value     = width,
                KeyTime   = KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.35)),
                KeySpline = new KeySpline(0.10, 0.9, 0.20, 1)
            });

            // When the animation finishes, the target is also stored as the local Width, so later
            // reads and the starting frame of the next animation match what is displayed.
            frames.Completed += (s, a) =>
            {
                element.Width = width;
            };

            element.BeginAnimation(WidthProperty, frames);
        }

        /// <summary>
        /// 工具箱项鼠标双击释放事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The pressed container's DataContext supplies the tool; containers bound to anything
            // else are ignored.
            if (sender is Control control &&
                control.DataContext   is ToolViewModel item)
            {
                ItemDoubleClickCommand.Execute(item);
            }
        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var data = (sender as Control).DataContext;
            if (data is ToolViewModel item)
            {
                // The help update is queued at context-idle priority on the main dispatcher
                // instead of running inside the mouse event. The event is not marked handled, so
                // selection and dragging carry on as usual.
                ServiceManager.MainDispatcher.BeginInvoke(
                    VDispatcherPriority.ContextIdle, new Action(
                        () =>
                        {
                            var helpTopicService = ServiceManager.Instance.GetService<IHelpTopicService>();
                            // MainPage updates the main help topic, and ToolBox updates the
                            // toolbox one. Any other HelpTopicType leaves the help
                            // unchanged.
                            switch (HelpTopicType)
                            {
                                case HelpTopicType.MainPage:
                                    helpTopicService.SetMainHelpTopic(item.Info.HelpTopic);
                                    break;

                                case HelpTopicType.ToolBox:
                                    helpTopicService.SetToolBoxHelpTopic(item.Info.HelpTopic);
                                    break;
                            }
                        }
                    ));
            }
        }

        /// <summary>
        /// 改变popup的水平偏移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Popup_Opened(object sender, EventArgs e)
        {
            var popup = sender as Popup;
            // Screen position of the placement target's top-left corner.
            var popupDefultLeft = popup.PlacementTarget.PointToScreen(new System.Windows.Point(0, 0));
            // Space left to the right of the target on this screen, minus a fixed 52.
            var currentAvailableWidth = GetCurrentScreenWidth() - popupDefultLeft.X - 52;
            // The needed width is the loaded tree width plus 240. For example, on a 1920 screen a
            // target at X 1500 leaves 1920 - 1500 - 52 = 368. A tree 200 wide needs 440, which is
            // more than 368, so the offset becomes 14. With the target at X 1000, the 868
            // available is enough and the offset is -11.
            var requiredWidth = _popupActualWidth + 240;
            if (popup != null)
            {
                if (requiredWidth > currentAvailableWidth)
                {
                    popup.HorizontalOffset = 14;
                }
                else
                {
                    popup.HorizontalOffset = -11;
                }
            }
        }

        /// <summary>
        /// 获得当前所在的屏幕宽度
        /// </summary>
        /// <returns></returns>
        private double GetCurrentScreenWidth()
        {
            // Uses the screen that holds the window, so with several monitors the width of the one
            // showing the palette is returned; the result is cached in _screenWidth.
            var window = Window.GetWindow(this);
            if (window != null)
            {
                var windowInteropHelper = new WindowInteropHelper(window);
                var screen = System.Windows.Forms.Screen.FromHandle(windowInteropHelper.Handle);
                _screenWidth = screen.Bounds.Width;
            }

            return _screenWidth;
        }

        private void PART_ListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a TreeView sender updates the recorded width.
            var listBox = sender as TreeView;
            if (listBox != null)
                _popupActualWidth = listBox.ActualWidth;
        }
    }
}
