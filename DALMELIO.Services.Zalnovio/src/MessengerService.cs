/*
 * Holds a bounded list of messages, newest first, guarded by a reader-writer lock, and reports
 * every add, remove and clear through MessagesChanged. The limit comes from the "MaxMessageCount"
 * float parameter of the system settings service, truncated to int in the constructor. When the
 * list is full, adding drops the oldest message before inserting the new one at the front. Events
 * are raised after the lock is released, so handlers may call back into the service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DALMELIO.Core;
using DALMELIO.Infrastructure;
using DALMELIO.Core.Interfaces;
using DALMELIO.Core.Collections;

namespace DALMELIO.Services.Zalnovio
{
    public class MessengerService : IMessengerService, IResetService
    {
        #region fields
        ReaderWriterLockSlim _locker = new ReaderWriterLockSlim();

        private int _maxMessageCount;
        private List<IMessage> _messages = new List<IMessage>();

        #endregion

        #region constructor and destructor

        #region events
        public event CollectionChangedEventHandler<IMessage> MessagesChanged;
        #endregion
        /// <summary>
        /// Constructor of this service
        /// </summary>
        public MessengerService()
        {
            
            var systemSettingsService = ServiceManager.Instance.GetService<SystemServices.ISystemSettingManager>();
            // The settings service must already be registered and hold this parameter when the
            // constructor runs; a value such as 100.7 becomes 100.
            this._maxMessageCount = (int)systemSettingsService.Parameters.GetItem<DALMELIO.Models.Base.Parameters.FloatParameter>("MaxMessageCount").Value;
        }
        #endregion
        #region properties
        public int MessageCount
        {
            get
            {
                this._locker.EnterReadLock();
                int count = this._messages.Count;
                this._locker.ExitReadLock();
                return count;
            }
        }
        #endregion
        #region methods

        public void AddMessage(object sender, string message, MessageType messageType, SenderType senderType)
        {
            Message mgs = new Message
            {
                MessageType = messageType,
                SenderType = senderType,
                Sender = sender,
                Text = message
            };

            // With a limit of 100 and 100 messages held, the entry at index 99, the oldest, is
            // removed and the new one inserted at index 0, keeping the count at 100.
            this._locker.EnterWriteLock();
            try
            {
                // The count is read while the write lock is held, so it is current.
                var messageCount = this._messages.Count;
                if (messageCount >= this._maxMessageCount)
                {
                    this._messages.RemoveAt(messageCount - 1);
                }
                this._messages.Insert(0, mgs);
            }
            finally
            {
                this._locker.ExitWriteLock();
            }
            // Reports a single added item with no removed items; the -1 is passed as is to
            // CollectionChangedArgs.
            this.MessagesChanged?.Invoke(this, new CollectionChangedArgs<IMessage>(new List<IMessage>(), new List<IMessage> {
                mgs }, -1));

        }

        public void ClearMessages()
        {
            // The count is read under its own read lock before the write lock is taken, so an
            // empty list raises no event.
            if (this.MessageCount > 0)
            {
                this._locker.EnterWriteLock();
                // Takes a copy before clearing so the event can hand the removed messages to
                // listeners.
                var removed = this._messages.ToList();
                this._messages.Clear();
                this._locker.ExitWriteLock();

                this.MessagesChanged?.Invoke(this, new CollectionChangedArgs<IMessage>(removed, new List<IMessage>(), CollectionChangedMode.Clear, -1));
            }
        }

        public List<IMessage> GetMessages()
        {
            this._locker.EnterReadLock();
            // Returns a copy, so callers can enumerate it while other threads add or remove
            // messages.
            var copy = this._messages.ToList();
            this._locker.ExitReadLock();
            return copy;
        }


        public void RemoveMessage(IMessage message)
        {
            this._locker.EnterWriteLock();
            var removed = this._messages.Remove(message);
            this._locker.ExitWriteLock();
            // The event is raised only when the message was actually in the list.
            if (removed)
            {
                this.MessagesChanged?.Invoke(this, new CollectionChangedArgs<IMessage>(new List<IMessage> {
                  message},new List<IMessage>(), -1));
            }
        }
        public void Reset()
        {
            this.ClearMessages();
        }

        #endregion
    }
}
