/*
 * Wraps a WizardViewModel built on an IWizardManager in a borderless, draggable window. On Loaded
 * the window sets its size, marks the view model active and starts its task. Later its height
 * follows the view model's ShowDetails flag. Closing from code runs the last command of the view
 * model. On close the view model is deactivated and disposed. Separately, a list control fills in
 * a fixed sequence of result rows one at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using DALMELIO.Infrastructure.Services;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Presentation.ViewModels.MessageBoxViewModels;

namespace DALMELIO.Presentation.Shell.Windows
{
    /// <summary>
    /// WizardWindow.xaml 的交互逻辑
    /// </summary> 
    public partial class WizardWindow : MessageWindowBase
    {
        /// <summary>
        /// One row of the load list: an item name and its result text.
        /// </summary>
        public class LoadItem
        {
            public string ItemName { get; set; }

            public string LoadResult { get; set; }
        }

        private readonly WizardViewModel _wizardViewModel;

        /// <summary>
        /// Started on load and stopped on its first tick, about 50 ms later; it does no other work.
        /// </summary>
        DispatcherTimer _timer;

        /// <summary>
        /// Set from the list's Loaded event; InitialLoadItems relies on it being set first.
        /// </summary>
        private ItemsControl _loadItemsControl;

        private ObservableCollection<LoadItem> _items;

        public WizardWindow(IWizardManager wizardManager)
            : base(null, false)
        {
            InitializeComponent();
            // The window can be dragged by pressing the left button anywhere in it but on a button.
            PreviewMouseLeftButtonDown += WizardWindow_PreviewMouseLeftButtonDown;
            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(0.05),
                IsEnabled = false,
            };
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            // The shadow follows the system's drop-shadow setting.
            ControlHelper.SetIsShadowEnabled(this, SystemParameters.DropShadow);
            _wizardViewModel = new WizardViewModel(wizardManager);
            _wizardViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(_wizardViewModel.ShowDetails))
                {
                    ModifyWindowHeight();
                }
            };
            DataContext = _wizardViewModel;
            // The view model itself is the content, so what appears is whatever template matches
            // it.
            Content = _wizardViewModel;
            Loaded += OnLoaded;
            _timer.Tick += _timer_Tick;
        }

        private void WizardWindow_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // An OriginalSource that is not a DependencyObject counts as outside a button, so the
            // press still drags.
            if (e.ButtonState == MouseButtonState.Pressed && !IsInsideButton(e.OriginalSource as DependencyObject))
                DragMove();
        }

        /// <summary>
        /// Climbs the visual tree for Visual or Visual3D elements and the logical tree otherwise,
        /// such as a Run inside a text block. For example, a click on a TextBlock inside a Button
        /// reaches the ButtonBase and returns true.
        /// </summary>
        private static bool IsInsideButton(DependencyObject element)
        {
            while (element != null)
            {
                if (element is System.Windows.Controls.Primitives.ButtonBase)
                    return true;
                element = element is System.Windows.Media.Visual || element is System.Windows.Media.Media3D.Visual3D
                    ? System.Windows.Media.VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }
            return false;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
        }

        protected override void OnClosed(EventArgs e)
        {
            // The view model is marked inactive before disposing, reversing the order used in
            // OnLoaded.
            _wizardViewModel.IsActive = false;
            _wizardViewModel.Dispose();
            Loaded -= OnLoaded;
            base.OnClosed(e);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _timer.Start();
            _wizardViewModel.IsActive = true;
            // Starting size is 450 wide, 300 high for the ring progress or 270 otherwise; a later
            // ShowDetails change sets 380 or 270 regardless of the progress style.
            Width = 450;
            if (_wizardViewModel.IsRingProgress)
            {
                Height = 300;
            }
            else
            {
                Height = 270;//避免遁地显示
            }
            // The task starts only after sizing and activation.
            _wizardViewModel.RunTask();
        }

        private void ModifyWindowHeight()
        {
            if (_wizardViewModel.ShowDetails)
            {
                Height = 380;
            }
            else
            {
                Height = 270;//避免遁地显示
            }
        }

        public override void CloseWindow()
        {
            if (DataContext is WizardViewModel msgVM)
            {
                // Each command is a pair of parameter (Item1) and command (Item2); the last pair
                // runs with its own parameter, and an empty list or null command does nothing.
                var lastCommand = msgVM.Commands.LastOrDefault();
                if (lastCommand != null && lastCommand.Item2 != null)
                {
                    lastCommand.Item2.Execute(lastCommand.Item1);
                }
            }
        }

        /// <summary>
        /// Adds one row every 300 ms, so the 14 rows take about 4.2 s; being async void, the caller
        /// neither waits for it nor sees its exceptions.
        /// </summary>
        public async void InitialLoadItems()
        {
            _items = new ObservableCollection<LoadItem>();
            _loadItemsControl.ItemsSource = _items;
            var temp = new List<(string Key, string Value)>
            {
                ("测试用1", "OK"),
                ("测试用2", "OK"),
                ("测试用3", "OK"),
                ("测试用4", "NG"),
                ("测试用5", "OK"),
                ("测试用6", "OK"),
                ("测试用7", "NG"),
                ("测试用8", "OK"),
                ("测试用9", "OK"),
                ("测试用10", "OK"),
                ("测试用11", "OK"),
                ("测试用12", "OK"),
                ("测试用13", "OK"),
                ("测试用14", "OK"),
            };
            foreach (var item in temp)
            {
                await Task.Delay(300);
                _items.Add(new LoadItem { ItemName = item.Key, LoadResult = item.Value });
            }
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is ItemsControl itemsControl)
            {
                _loadItemsControl = itemsControl;
            }
            // Each Loaded event starts a fresh fill with a new collection.
            InitialLoadItems();
        }
    }
}
