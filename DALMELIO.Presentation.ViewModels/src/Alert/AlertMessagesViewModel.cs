/*
 * Keeps a list of alert view models in step with the messenger service's message store. The
 * constructor gets the service from ServiceManager, wraps each message from GetMessages in an
 * AlertMessageViewModel and adds them all with one AddRange call; messages arriving later are not
 * picked up here. The remove and clear commands change the service first and then the local
 * collection, so the two stay in agreement. Each AlertMessageViewModel copies its message's fields
 * once and keeps the message itself so it can be handed back to the service for removal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Infrastructure.ViewModels;

namespace DALMELIO.Presentation.ViewModels.Alert
{
    /// <summary>
    /// Alert消息列表
    /// </summary>
    public class AlertMessagesViewModel : CollectionViewModel<AlertMessageViewModel>
    {
        #region 构造函数
        public AlertMessagesViewModel(string name) : base(name) 
        {
            _messengerService = ServiceManager.Instance.GetService<IMessengerService>();

            ObservableCollection<AlertMessageViewModel> items = new ObservableCollection<AlertMessageViewModel>();

            foreach (var item in _messengerService.GetMessages())
            {
                items.Add(new AlertMessageViewModel(item));
            }
            AddRange(items);
        }
        #endregion

        #region 方法

        private void Remove(object obj)
        {
            // The command parameter arrives as object; null or anything that is not an
            // AlertMessageViewModel is ignored, so neither the service nor the list changes.
            var item = obj as AlertMessageViewModel;
            if (item != null)
            {
                // The service is given the wrapped IMessage, not the view model, which is why each
                // row keeps its original message.
                _messengerService.RemoveMessage(item.Message);
                base.Remove(item);
            }
        }
        /// <summary>
        /// 清除
        /// </summary>
        /// <param name="obj"></param>
        private void Clear(object obj)
        {
            // Empties the service store before the local list, so both end up empty.
            _messengerService.ClearMessages();
            base.Clear();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void OnClean()
        {
            base.OnClean();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 移除命令
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                // Created lazily on first read and reused afterwards, so every binding shares one
                // command instance.
                if(_removeCommand==null)
                {
                    _removeCommand = new ButtonCommand("Remove", Remove) { Icon = IconEnum.Delete, Description = "Delete" };
                }
                return _removeCommand;

            }
        }
        /// <summary>
        /// 清除命令
        /// </summary>
        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    // A plain Command, unlike the remove button, which carries an icon and a
                    // description.
                    _clearCommand = new Command("Clear", Clear);
                }
                return _clearCommand;

            }
        }
        #endregion

        #region 数据字段
        /// <summary>
        /// 消息服务
        /// </summary>
        private IMessengerService _messengerService;
        /// <summary>
        /// 移除命令
        /// </summary>
        private ICommand _removeCommand;
        /// <summary>
        /// 清除命令
        /// </summary>
        private ICommand _clearCommand;
        #endregion
    }

    /// <summary>
    /// Alert条描述
    /// </summary>
    public class AlertMessageViewModel : ViewModel
    {
        #region 构造函数

        public AlertMessageViewModel(IMessage message)
        {
            // Values are copied once; later changes to the message do not reach these properties,
            // and setting them raises no change notification.
            _message = message;
            Text = message.Text;
            MessageType = message.MessageType;
            Sender = message.Sender;
            SenderType = message.SenderType;
            Timestamp = message.Timestamp;
        }
        #endregion

        #region 属性
        public IMessage Message
        {
            get { return _message; }
        }
        /// <summary>
        /// 报警类型
        /// </summary>
        public MessageType MessageType
        {
            get;
            set;
        }

        /// <summary>
        /// 报警信息
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// 发送者
        /// </summary>
        public object Sender
        {
            get;
            set;
        }
        /// <summary>
        /// 发送者类型
        /// </summary>
        public SenderType SenderType
        {
            get;
            set;
        }

        /// <summary>
        /// 报警发生时间
        /// </summary>
        public DateTime Timestamp
        {
            get;
            set;
        }
        #endregion
        #region 数据字段
        /// <summary>
        /// 消息数据载体
        /// </summary>
        private IMessage _message;
        #endregion
    }
}
