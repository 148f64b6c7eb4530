/*
 * Hosts the HMI window tabs. In design mode, pressing a tab makes that tab's window view model the
 * selected screen. When the control loads or the selected tab changes, the content area named
 * itemCache is given a RuntimeView for the selected window. One view is built per window ID and
 * then reused, so switching tabs keeps each view instead of rebuilding it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DALMELIO.Core;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.HMI;
using DALMELIO.Presentation.Shell.UserControls.HMI.Runtime;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Advance
{
    /// <summary>
    /// Interaction logic for TabControl.xaml
    /// </summary>
    public partial class TabControl : UserControl
    {
        /// <summary>
        /// Maps a window ID to its RuntimeView; entries are never removed, so each view lives as
        /// long as this control.
        /// </summary>
        IDictionary<string, RuntimeView> _itemCache = new Dictionary<string, RuntimeView>();
        public TabControl()
        {
            InitializeComponent();
        }

        private void TabItem_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var serviceRuntime = ServiceManager.Instance.GetService<IHMIService>();
            // In runtime mode the press is ignored, so clicking a tab never changes the design
            // selection.
            if (serviceRuntime.IsRuntime)
            {
                return;
            }

            if (sender is TabItem tabItem)
            {
                if (tabItem.DataContext is HMIWindowViewModel screen)
                {
                    IRealTimeInteropService realTimeInternalService =
                        ServiceManager.Instance.GetService<IRealTimeInteropService>();

                    // The old selection is cleared first, then the pressed screen becomes the
                    // interop service's current setting target and is flagged as selected.
                    SelectionHelp.Instance.Clear();
                    realTimeInternalService.HMISettingViewModelType = screen;

                    screen.IsSelected = true;
                }
            }
        }

        private void tabControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the template has not yet produced the itemCache content area, FindChild returns
            // null and SetContent leaves the content unchanged.
            SetContent(FindChild<ELLEVELContentControl>(tabControl, "itemCache"));
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetContent(FindChild<ELLEVELContentControl>(tabControl, "itemCache"));
        }

        private void SetContent(ELLEVELContentControl contentControl)
        {
            if (contentControl == null)
            {
                return;
            }
            HMIWindowViewModel instrument = tabControl.SelectedItem as HMIWindowViewModel;
            if (instrument != null)
            {
                // Two windows with the same ID would share one view, whose DataContext stays the
                // first window added.
                if (!_itemCache.ContainsKey(instrument.ID))
                {
                    _itemCache.Add(instrument.ID, new RuntimeView() { DataContext = instrument });
                }

                contentControl.Content = _itemCache[instrument.ID];
            }
        }

        /// <summary>
        /// Tìm phần tử từ 1 Kiểu đối tượng có tên cha(parent).
        /// </summary>
        /// <typeparam name="T">Kiểu đối tượng.</typeparam>
        /// <param name="parent">Đối tượng cha.</param>
        /// <param name="childName">Tên phần tử cần tìm.</param>
        public static T FindChild<T>(DependencyObject parent, string childName)
            where T : DependencyObject
        {
            // Searches depth-first: each child is tested for type T and name, and otherwise its
            // whole subtree is searched before the next sibling; an empty childName accepts the
            // first child of type T.
            if (parent == null) return null;

            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                T childType = child as T;
                if (childType != null)
                {
                    if (string.IsNullOrEmpty(childName) ? true : childType.GetValue(FrameworkElement.NameProperty).ToString() == childName)
                    {
                        foundChild = (T)child;
                        break;
                    }
                }
                foundChild = FindChild<T>(child, childName);
                if (foundChild != null) break;
            }

            return foundChild;
        }
    }
}
