/*
 * Runs a press-and-hold or plain-click HMI button whose behaviour is chosen by the bound
 * HMIButtonViewModel. In plain mode, pressing the left button calls ClickCommand at once. In
 * press-and-hold mode, a press starts a DispatcherTimer and a progress-bar animation that both
 * last Setting.PressMills, and ClickCommand runs only when the timer ticks. Releasing the button
 * cancels the hold. The _timer field is the only shared state: null means no hold is in progress.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DALMELIO.Presentation.ViewModels.HMI.Basic;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    /// <summary>
    /// Button.xaml 的交互逻辑
    /// </summary>
    public partial class Button
    {
        /// <summary>
        /// Non-null only while a hold is counting down; the press handler checks it so a second
        /// press cannot start another timer.
        /// </summary>
        private DispatcherTimer _timer;


        public Button()
        {
            this.InitializeComponent();
        }


        private void StartAnimation()
        {
            if (DataContext is HMIButtonViewModel vm)
            {
                rectProgress.Visibility = Visibility.Visible;

                // Grows the progress rectangle from zero to the button's current width over the
                // same PressMills as the timer, so a full bar lines up with the tick that fires
                // the command.
                var widthAnimation = new System.Windows.Media.Animation.DoubleAnimation(
                    0, btnRun.ActualWidth, TimeSpan.FromMilliseconds(vm.Setting.PressMills))
                {
                    RepeatBehavior = new System.Windows.Media.Animation.RepeatBehavior(1.0), // 只执行一次
                    AutoReverse = false // 不自动反转
                };

                // 设置动画完成后的回调
                widthAnimation.Completed += WidthAnimation_Completed;

                rectProgress.BeginAnimation(WidthProperty, widthAnimation);
            }
        }


        /// <summary>
        /// 动画完成后的回调
        /// </summary>
        private void WidthAnimation_Completed(object? sender, EventArgs e)
        {
            rectProgress.Visibility = Visibility.Collapsed;
        }

        private void Button_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DataContext is HMIButtonViewModel vm)
            {
                if (vm.IsPressed)
                {
                    if (_timer == null)
                    {
                        //间隔时间未到。不执行响应动作。
                        if ((DateTime.Now - vm.LastTime).TotalMilliseconds > vm.Setting.Interval)
                        {
                            _timer = new DispatcherTimer();
                            _timer.Interval = new TimeSpan(0, 0, 0, 0, vm.Setting.PressMills);
                            _timer.Tick += Timer_OnTick;
                            _timer.Start();

                            StartAnimation();
                        }
                    }
                }
                else
                {
                    vm.ClickCommand();
                }
            }
        }

        private void Button_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing before the tick hides the bar and drops the timer, so Timer_OnTick never
            // runs and no command fires; with PressMills 2000, letting go after 1.5 s cancels.
            rectProgress.Visibility = Visibility.Collapsed;
            _timer?.Stop();
            _timer = null;

            btnRun.ReleaseMouseCapture();
        }

        private void Timer_OnTick(object? sender, EventArgs e)
        {
            // The timer is stopped and cleared first so it fires only once per press.
            _timer?.Stop();
            _timer = null;
            ((HMIButtonViewModel)this.DataContext).ClickCommand();
        }
    }
}
