/*
 * Code-behind for the algorithm container view. The constructor subscribes to the flow service's
 * clean and current-atom events, the toolbox expand event, a 200 ms dispatcher timer and the help
 * service's toolbox-topic event. The clean event is the teardown step that removes those
 * subscriptions. Both help handlers store a topic key in _currentUrlKey and then update the
 * samples button and help browser on the main dispatcher. btnOpenSamples_Click later reads that
 * same key. The timer and the mouse handlers together close the flow popup shortly after the
 * pointer leaves the icon button. The other handlers resize grid columns, set tab button text, end
 * name editing and open an image preview dialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting;
using DALMELIO.AlgorithmCntr.ViewModels.AtomSetting.SupportViewModels;
using DALMELIO.AlgorithmCntr.ViewModels.ContainerAtoms;
using DALMELIO.App.UserControls;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Algorithm;
using DALMELIO.Presentation.Controls.CustomControls;
using DALMELIO.Presentation.Shell.UserControls;


namespace DALMELIO.AlgorithmCntr.UserControls.ContainerAtoms
{
    /// <summary>
    /// AtomAlgoCntrView.xaml 的交互逻辑
    /// </summary>
    public partial class AtomAlgoCntrView : UserControl
    {
        /// <summary>
        /// Close delay for flowPopup. It is started when the pointer leaves the icon button and
        /// stopped when the pointer enters the button or the popup. Tick never stops it, so it
        /// keeps closing the popup every 200 ms until the next mouse-enter.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer dt = new System.Windows.Threading.DispatcherTimer();
        private IHelpTopicService _helpTopicService = null;
        /// <summary>
        /// Help topic key most recently chosen by either help handler. It starts empty and is read
        /// again when the samples button is clicked.
        /// </summary>
        private string _currentUrlKey = "";
        public AtomAlgoCntrView()
        {
            InitializeComponent();
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().OnCntrViewModelClean += AlgoCntrFlowService_OnCntrViewModelClean;
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged += AtomAlgoCntrView_CurrentAlgoAtomChanged;
            ToolBox.IsExpandedChanged += ToolBox_isExpandedChanged;
            this.dt.Interval = TimeSpan.FromMilliseconds(200D);
            this.dt.Tick += Dt_Tick;
            _helpTopicService = ServiceManager.Instance.GetService<IHelpTopicService>();
            // Removing the handler before adding it leaves exactly one subscription for this
            // handler; the removal does nothing if none existed.
            _helpTopicService.ToolBoxHelpTopicChanged -= HelpTopicService_ToolBoxHelpTopicChanged;
            _helpTopicService.ToolBoxHelpTopicChanged += HelpTopicService_ToolBoxHelpTopicChanged;
        }

        private void AtomAlgoCntrView_CurrentAlgoAtomChanged(object sender, Core.CustomEventArgs.NotifyEventArgs<DALMELIO.Models.Base.Specific.Procedure.IAtom> e)
        {
            // The key is captured on the raising thread, while the control updates below are
            // deferred.
            _currentUrlKey = e.Instance.Tool.Name;
            // The UI work is queued on the main dispatcher at Background priority, so controls are
            // touched on the UI thread after higher-priority work.
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (e != null && _helpTopicService.GetUri(_currentUrlKey) != null)
                {
                    var allLines = _helpTopicService.GetSamplePath(_currentUrlKey);
                    // The samples button is visible only when the help service has a URI for the
                    // key and the sample path names an existing file.
                    btnOpenSamples.Visibility = System.IO.File.Exists(allLines) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    btnOpenSamples.Visibility = Visibility.Collapsed;
                }
                // This runs on both branches, so when no URI exists the browser receives whatever
                // GetUri returns for the tool name.
                this.wbHelp.SetUri(_helpTopicService.GetUri(e.Instance.Tool.Name));
            }));
        }

        /// <summary>
        /// This undoes every subscription made in the constructor, stops and drops the timer, and
        /// clears both data contexts. The handler also unsubscribes itself, so it runs once per
        /// view.
        /// </summary>
        private void AlgoCntrFlowService_OnCntrViewModelClean(object sender, EventArgs e)
        {
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().OnCntrViewModelClean -= AlgoCntrFlowService_OnCntrViewModelClean;
            ServiceManager.Instance.GetService<IAlgoCntrFlowService>().CurrentAlgoAtomChanged -= AtomAlgoCntrView_CurrentAlgoAtomChanged;
            ToolBox.IsExpandedChanged -= ToolBox_isExpandedChanged;
            this.dt.Stop();
            this.dt.Tick -= Dt_Tick;
            _helpTopicService.ToolBoxHelpTopicChanged -= HelpTopicService_ToolBoxHelpTopicChanged;
            this.dt = null;
            this.ToolBox.DataContext = null;
            this.DataContext = null;

        }

        /// <summary>
        /// This follows the same steps as the atom-changed handler, but the key is the event's
        /// string, and a null key hides the samples button.
        /// </summary>
        private void HelpTopicService_ToolBoxHelpTopicChanged(object sender, string e)
        {
            _currentUrlKey = e;
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Background, new Action(() =>
            {
                if (e != null && _helpTopicService.GetUri(_currentUrlKey) != null)
                {
                    var allLines = _helpTopicService.GetSamplePath(_currentUrlKey);
                    btnOpenSamples.Visibility = System.IO.File.Exists(allLines) ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    btnOpenSamples.Visibility = Visibility.Collapsed;
                }
                this.wbHelp.SetUri(_helpTopicService.GetUri(e));
            }));
        }

        void Dt_Tick(object sender, EventArgs e)
        {
            this.flowPopup.IsOpen = false;
        }

        /// <summary>
        /// The toolbox expand state is copied into the view model, where IconButton_MouseEnter
        /// reads it to decide whether to show the popup.
        /// </summary>
        void ToolBox_isExpandedChanged(object sender, bool e)
        {
            var vm = this.DataContext as AtomAlgoCntrViewModel;
            if (vm != null)
            {
                vm.IsLeftSideExpanded = e;
            }
        }

        /// <summary>
        /// The toolbox is toggled once on its first load, and the handler then detaches so later
        /// loads do not toggle it again.
        /// </summary>
        private void ToolBoxControl_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBox.ToggleExpand();
            ToolBox.Loaded -= ToolBoxControl_Loaded;
        }

        /// <summary>
        /// 更改右边选项卡展开按钮内容
        /// </summary>
        private void tab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var tabControl = sender as TabControl;
            if (tabControl != null)
            {
                var selectItem = tabControl.SelectedItem as TabItem;
                if (selectItem != null)
                {
                    // The tab at index 1 gets a translated label. Any other tab shows its header
                    // text, for example the header of tab 0 or tab 2.
                    if (tabControl.SelectedIndex == 1)
                    {
                        tabExpandButton.Content = DALMELIO.Infrastructure.Utilities.TranslateHelper.Translate("View.ErrorList.GroupName", true);
                    }
                    else
                    {
                        tabExpandButton.Content = selectItem.Header.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Leaving the name box ends in-place editing of the flow tree item's display name.
        /// </summary>
        private void TextBlock_LostFocus(object sender, RoutedEventArgs e)
        {
            var textBlock = sender as TextBox;
            var vm = textBlock.DataContext as AlgoFlowTreeViewModel;
            if (vm != null)
            {
                vm.IsDisplayNameEditable = false;
            }
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var vm = this.DataContext as AtomAlgoCntrViewModel;
            if (vm != null)
            {
                vm.CloseChidFlow();
            }
        }


        /// <summary>
        /// Stopping the timer cancels a close that was already pending. The popup opens only while
        /// the left side is collapsed, and setting false then true forces it to close and reopen
        /// even if it was open.
        /// </summary>
        private void IconButton_MouseEnter(object sender, MouseEventArgs e)
        {
            this.dt.Stop();
            var vm = this.DataContext as AtomAlgoCntrViewModel;
            if (vm != null && !vm.IsLeftSideExpanded)
            {
                this.flowPopup.IsOpen = false;
                this.flowPopup.IsOpen = true;
            }
        }

        private void flowPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            this.flowPopup.IsOpen = false;
        }

        private void flowPopup_MouseEnter(object sender, MouseEventArgs e)
        {
            this.dt.Stop();
        }

        /// <summary>
        /// Closing is delayed by one timer interval so the pointer can move into the popup, whose
        /// MouseEnter stops the timer.
        /// </summary>
        private void IconButton_MouseLeave(object sender, MouseEventArgs e)
        {
            this.dt.Start();
        }

        /// <summary>
        /// When the border collapses, column 0 takes all the width and column 1 becomes 0 px. When
        /// it is visible, both columns are 1*, splitting the width evenly (for example 800 px
        /// becomes 400 and 400).
        /// </summary>
        private void Border_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Border border = sender as Border;
            if(border != null)
            {
                if(border.Visibility == Visibility.Collapsed)
                {
                    this.FlowPageGrid.ColumnDefinitions.ElementAt(0).Width = new GridLength(1, GridUnitType.Star);
                    this.FlowPageGrid.ColumnDefinitions.ElementAt(1).Width = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    this.FlowPageGrid.ColumnDefinitions.ElementAt(0).Width = new GridLength(1, GridUnitType.Star);
                    this.FlowPageGrid.ColumnDefinitions.ElementAt(1).Width = new GridLength(1, GridUnitType.Star);
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.MainFlowTreeControl.Focus();
        }

        /// <summary>
        /// This hides the image output and shows the restore border, narrowing column 2 to a 40 px
        /// strip.
        /// </summary>
        private void navButton_Click(object sender, RoutedEventArgs e)
        {
            this.ImageOutGrid.Visibility = Visibility.Collapsed;
            this.ShowRightPanelBorder.Visibility = Visibility.Visible;
            this.AlgoCntrPanel.ColumnDefinitions.ElementAt(2).Width = new GridLength(40, GridUnitType.Pixel);
        }

        /// <summary>
        /// This reverses navButton_Click, returning columns 1 and 2 to equal star widths.
        /// </summary>
        private void ShowRightPanelBorder_Click(object sender, RoutedEventArgs e)
        {
            this.ImageOutGrid.Visibility = Visibility.Visible;
            this.ShowRightPanelBorder.Visibility = Visibility.Collapsed;
            this.AlgoCntrPanel.ColumnDefinitions.ElementAt(1).Width = new GridLength(1, GridUnitType.Star);
            this.AlgoCntrPanel.ColumnDefinitions.ElementAt(2).Width = new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Any exception raised while opening the preview dialog is logged rather than rethrown.
        /// </summary>
        private void Preview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Preview image = sender as Preview; 
                if (image != null)
                {
                    var vm = image.DataContext as AlgoPreviewViewModel;
                    if (vm.SelectedPreviewViewModel != null)
                    {
                        ServiceManager.Instance.GetService<IWindowPopupService>().ShowDialogWindow(DALMELIO.Models.Base.Specific.Enums.WindowType.PreviewDataImageView, vm.SelectedPreviewViewModel);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
            }

        }

        private void btnOpenSamples_Click(object sender, RoutedEventArgs e)
        {
            // The URI and file checks are repeated at click time rather than relying on the
            // button's visibility, which was set earlier.
            if(_currentUrlKey != null && _helpTopicService.GetUri(_currentUrlKey) != null)
            {
                var allLines = _helpTopicService.GetSamplePath(_currentUrlKey);
                if (System.IO.File.Exists(allLines))
                {
                    System.Diagnostics.Process.Start(allLines);
                }
            }
            
        }
    }
}
