/*
 * Keeps a message-count badge in step with the messenger service and shows desktop alerts for
 * newly added messages when the IsShowMessageAlert system setting is on. The constructor reads
 * that flag and the throttle interval once. Loaded subscribes to MessagesChanged, and Unloaded
 * routes through OnClean to unsubscribe and close any alert. Each change updates MessageCount and,
 * when alerts are enabled, shows added messages or closes the visible alert. The alert manager is
 * created lazily on the main dispatcher, is set back to null by CloseAlert, and is rebuilt on the
 * next alert.
 */
using System.Windows;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Animation;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Core.Collections;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Parameters;
using DALMELIO.Services.SystemServices;
using DALMELIO.Presentation.Controls;
using DALMELIO.Models.Base.Specific.Enums;
using System;

namespace DALMELIO.TelerikExt.ViewModels.Alert
{
    public class AlertOverviewViewModel : DALMELIO.Infrastructure.ViewModels.ViewModel
    {
        private RadDesktopAlertManager _alertManager;
        /// <summary>
        /// The message behind the alert currently on screen; OnMessagesChanged checks removed items
        /// against it to decide whether the alert must close.
        /// </summary>
        private Infrastructure.IMessage _alertMessage;
        private IMessengerService _messengerService;
        private bool _isShowMessageAlert;
        private string _messageCount = "0";
        /// <summary>
        /// Starts at MinValue, so the very first alert always passes the throttle check in
        /// ShowAlert.
        /// </summary>
        private DateTime _lastShowAlertTime = DateTime.MinValue;
        private int _showAlertInterval = 1000;

        public AlertOverviewViewModel()
        {
            var syssetting = ServiceManager.Instance.GetService<ISystemSettingManager>();
            _isShowMessageAlert = syssetting.Parameters.GetItem<BoolParameter>("IsShowMessageAlert").Value;
            _messengerService = ServiceManager.Instance.GetService<IMessengerService>();
            // Minimum gap in milliseconds between two alerts; 1000 is used when the
            // Messenger/ShowAlertInterval resource is absent.
            _showAlertInterval = ResourceManager.GetValue<int>("Messenger", "ShowAlertInterval", 1000);
        }

        public string MessageCount
        {
            get
            {
                // Caps the badge text, e.g. a stored "150" is shown as "99+", while "42" is shown
                // unchanged.
                return int.Parse(_messageCount) > 99 ? "99+" : _messageCount;
            }
            set
            {
                if (_messageCount != value)
                {
                    _messageCount = value;
                    RaisePropertyChanged("MessageCount");
                }
            }
        }

        public void Loaded()
        {
            // Removing the handler before adding it keeps a single subscription even if Loaded
            // runs more than once.
            _messengerService.MessagesChanged -= OnMessagesChanged;
            _messengerService.MessagesChanged += OnMessagesChanged;
            // Writes the field directly and raises the notification itself, so the view refreshes
            // even when the count has not changed since the last load.
            _messageCount = _messengerService.MessageCount.ToString();
            RaisePropertyChanged("MessageCount");
        }

        public void Unloaded()
        {
            OnClean();
        }

        protected override void OnClean()
        {
            base.OnClean();
            _messengerService.MessagesChanged -= OnMessagesChanged;
            CloseAlert();
        }

        /// <summary>
        /// 消息列表变化时，更新消息计数并显示新的弹窗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMessagesChanged(object sender, CollectionChangedArgs<Infrastructure.IMessage> e)
        {
            MessageCount = _messengerService.MessageCount.ToString();
            if (_isShowMessageAlert)
            {
                if (e.AddedItems != null)
                {
                    foreach (var item in e.AddedItems)
                    {
                        ShowAlert(item);
                    }
                }
                // Closes the alert only when the message it shows is among the removed ones;
                // removing other messages leaves it open.
                if (e.RemovedItems != null && e.RemovedItems.Contains(_alertMessage))
                {
                    CloseAlert();
                }
                if (e.Mode == CollectionChangedMode.Clear)
                {
                    CloseAlert();
                }
            }
        }

        #region AlertManager操作

        private void InitAlertManager()
        {
            var slideAnimation = new SlideAnimation()
            {
                Direction = AnimationDirection.In,
                SlideMode = SlideMode.Bottom,
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                SpeedRatio = 0.6,
                PixelsToAnimate = 360
            };
            var fadeAnimation = new FadeAnimation()
            {
                Direction = AnimationDirection.Out,
                MinOpacity = 0.5,
                MaxOpacity = 0.9,
                SpeedRatio = 0.5,
            };
            // Alerts are anchored at the top-left of the screen with no offset and slide in from
            // the bottom.
            _alertManager = new RadDesktopAlertManager(AlertScreenPosition.TopLeft, new Point(0, 0))
            {
                ShowAnimation = slideAnimation,
            };
        }

        /// <summary>
        /// 显示弹窗，在提示间隔内到达的消息不再弹出
        /// </summary>
        /// <param name="msg"></param>
        private void ShowAlert(Infrastructure.IMessage msg)
        {
            
            // Example with a 1000 ms interval: after an alert at time t, a message arriving at
            // t+400 ms is dropped, and one at t+1200 ms is shown. The timestamp is only updated
            // inside the dispatched action.
            if (DateTime.Now.Subtract(_lastShowAlertTime).TotalMilliseconds < _showAlertInterval)
            {
                //仍在提示间隔内，不提示
                return;
            }
            ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Input, new Action(() =>
            {
                if (_alertManager == null)
                {
                    InitAlertManager();
                }
                _alertMessage = msg;
                // Closes any earlier alert first, so only one alert is visible at a time.
                _alertManager.CloseAllAlerts(false);
                var alert = new RadDesktopAlert()
                {
                    Header = msg.Sender,
                    Content = msg.Text,
                    Tag = msg.MessageType
                };
                _alertManager.ShowAlert(alert, true);
                _lastShowAlertTime = DateTime.Now;
            }));
        }

        private void CloseAlert()
        {
            if (_alertManager != null)
            {
                ServiceManager.MainDispatcher.BeginInvoke(VDispatcherPriority.Input, new Action(() =>
                {
                    // Checked again inside the action because an earlier queued CloseAlert may
                    // already have cleared the manager; clearing it makes the next ShowAlert build
                    // a new one.
                    if (_alertManager != null)
                    {
                        _alertManager.CloseAllAlerts(false);
                        _alertManager = null;
                    }
                }));
            }
        }
        #endregion
    }
}
