/*
 * Splits a bit count into groups of eight, shows the groups in a list box and keeps the selected
 * group and the data grid's scroll position in step. Setting BitBum adds or trims groups at the
 * end of one shared collection. Setting IsInput swaps the translated column header. Choosing a
 * group scrolls the grid to that group's first row, and scrolling the grid selects the group whose
 * range covers the offset. Each handler makes its change inside _breaker.PauseProcessing() and
 * returns early while _breaker.Paused is set, so one handler's change does not set off the other.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Utilities;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls.Device.IOCard
{
    /// <summary>
    /// InOutIOBitsView.xaml 的交互逻辑
    /// </summary>
    public partial class InOutIOBitsView : UserControl
    {
        /// <summary>
        /// Defaults to false; each change picks the header text from one of two translation keys.
        /// </summary>
        public static readonly DependencyProperty IsInputProperty =
           DependencyProperty.Register("IsInput", typeof(bool), typeof(InOutIOBitsView), new FrameworkPropertyMetadata(false, OnIsInputChanged));

        /// <summary>
        /// Defaults to 0 bits, which gives no groups; each change rebuilds the group collection
        /// through OnBitNumChanged.
        /// </summary>
        public static readonly DependencyProperty BitBumProperty =
            DependencyProperty.Register("BitBum", typeof(int), typeof(InOutIOBitsView), new FrameworkPropertyMetadata(0, OnBitNumberChanged));


        public InOutIOBitsView()
        {
            InitializeComponent();
            this.Loaded += InOutIOBitsView_Loaded;
            // The list box is bound to the live collection, so adding or removing groups updates
            // it in place.
            this.listBoxIndicator.ItemsSource = _iOGroups;
        }

        public bool IsInput
        {
            get { return (bool)GetValue(IsInputProperty); }
            set { SetValue(IsInputProperty, value); }
        }

        private static void OnIsInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var iView = d as InOutIOBitsView;
            if (iView != null)
            {
                var headerKey = (bool)e.NewValue ? "IOCard.InputBitIndex" : "IOCard.OutputBitIndex";
                iView.columIndex.Header = TranslateHelper.Translate(headerKey);
            }
        }


        public int BitBum
        {
            get { return (int)GetValue(BitBumProperty); }
            set { SetValue(BitBumProperty, value); }
        }
        private static void OnBitNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as InOutIOBitsView;
            if (view != null)
            {
                view.OnBitNumChanged();
            }
        }

        private readonly ObservableCollection<IOGroupInfo> _iOGroups = new ObservableCollection<IOGroupInfo>();
        private void OnBitNumChanged()
        {
            // Integer division drops leftover bits: 20 gives 2 groups (0-7, 8-15) and bits 16-19
            // get no group, while anything under 8 gives none.
            int groupCount = BitBum / 8;
            int oldValue = _iOGroups.Count;
            if (groupCount == oldValue)
            {
                return;
            }
            if (groupCount < oldValue)
            {
                // Removing from the end leaves the kept groups and their start indexes untouched.
                while (_iOGroups.Count - groupCount > 0)
                {
                    _iOGroups.RemoveAt(_iOGroups.Count - 1);
                }
            }
            else
            {
                int count = groupCount - oldValue;
                for (int i = 0; i < count; i++)
                {
                    // Worked example: with 2 existing groups and a target of 4, i=0 adds 16-23 and
                    // i=1 adds 24-31.
                    int start = (oldValue + i) * 8;
                    int end = start + 8 - 1;
                    _iOGroups.Add(new IOGroupInfo(start, end));
                }
            }
            // Forces a fresh selection: a non-zero index becomes 0, and an index already at 0
            // becomes -1, which ListBox_SelectionChanged turns back into 0 and then scrolls the
            // grid to the first group. When no groups remain, the selection is left alone.
            if (_iOGroups.Count > 0)
            {
                if (this.listBoxIndicator.SelectedIndex != 0)
                {
                    this.listBoxIndicator.SelectedIndex = 0;
                }
                else
                {
                    this.listBoxIndicator.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Shared by the scroll handler and the selection handler so that each can hold off the
        /// other.
        /// </summary>
        private ProcessingBreaker _breaker = new ProcessingBreaker();

        private void InOutIOBitsView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void dataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            double height = dataGrid.RowHeight;
            // Skips while paused, when every row fits in the viewport (nothing to track), or when
            // the vertical move is under one unit.
            if (_breaker.Paused || (e.ViewportHeight > dataGrid.Items.Count * dataGrid.RowHeight) || Math.Abs(e.VerticalChange) < 1)
            {
                return;
            }

            int currentIndex = (int)e.VerticalOffset;
            // Offsets are matched against row indexes multiplied by RowHeight: with RowHeight 30
            // and offset 250, group 8-15 spans 240..450 and is chosen. Offsets that fall between
            // one group's end and the next group's start (210..240 here) match no group and leave
            // the selection as it is.
            var targetIo = _iOGroups.FirstOrDefault(x => x.StartIndex * height <= currentIndex && currentIndex <= x.EndIndex * height);
            if (targetIo != null)
            {
                // Pausing keeps ListBox_SelectionChanged from scrolling the grid back while the
                // selection follows the scroll.
                using (_breaker.PauseProcessing())
                {
                    this.listBoxIndicator.SelectedIndex = _iOGroups.IndexOf(targetIo);
                }
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_breaker.Paused)
            {
                return;
            }
            // An empty selection with groups present snaps back to the first group, which raises
            // this handler again with index 0.
            if (this.listBoxIndicator.SelectedIndex == -1)
            {
                if (_iOGroups.Count > 0)
                {
                    this.listBoxIndicator.SelectedIndex = 0;
                }
                return;
            }
            else
            {
                var selectItem = this.listBoxIndicator.SelectedItem as IOGroupInfo;
                if (selectItem == null)
                {
                    return;
                }

                // Pausing keeps the resulting ScrollChanged events from changing the selection
                // again.
                using(_breaker.PauseProcessing())
                {
                    ScrollTo(selectItem);
                }
            }
        }
        private void ScrollTo(IOGroupInfo iOGroupInfo)
        {
            // A group that starts past the last grid row has nothing to scroll to.
            if (iOGroupInfo.StartIndex > this.dataGrid.Items.Count - 1)
            {
                return;
            }
            // Uses the first ScrollViewer found among the grid's visual descendants.
            var scrollViewer = DALMELIO.Windows.Infrastructure.Utilities.Utility.GetDescendantContexts<ScrollViewer>(dataGrid).FirstOrDefault() as ScrollViewer;
            if (scrollViewer == null)
            {
                return;
            }
            //直接跳到底部，防止滑动闪烁
            scrollViewer.ScrollToEnd();

            // The target offset is the group's first row times RowHeight: group 8-15 with
            // RowHeight 30 gives 240.
            scrollViewer.ScrollToVerticalOffset(iOGroupInfo.StartIndex * dataGrid.RowHeight);
        }
    }

    /// <summary>
    /// An inclusive range of bit indexes; ToString renders it as text such as "8-15".
    /// </summary>
    public class IOGroupInfo
    {
        public IOGroupInfo(int startIndex, int endIndex)
        {
            this.StartIndex = startIndex;
            this.EndIndex = endIndex;
        }

        public int StartIndex { get; }
        public int EndIndex { get; }

        public override string ToString()
        {
            return $"{this.StartIndex}-{this.EndIndex}";
        }
    }
}
