/*
 * Defines message records and a service that adds, lists, removes and clears messages and raises
 * MessagesChanged to report changes to the collection. The service also extends IResetService.
 */
using System;
using System.Collections.Generic;
using DALMELIO.Core.Collections;
using DALMELIO.Core.Interfaces;

namespace DALMELIO.Infrastructure {

    public enum SenderType
    {
        Unkown = 0,
        Device,
        Variable,
        Atom,
        HMI,
        Recipe,
        Authority,
        DBManager,
        Logger,
        ScreenRecord,
        ImageStorage,
        Tools,
        UI,
        System,
        System_AccountLogOutTimer,
        VM,
        Uvw,
        ZalnovioDevice,
        Hardware,
        /// <summary>
        /// None is an alias of Unkown, so both have value 0 and compare equal; AddMessage uses this
        /// same value as its default sender type.
        /// </summary>
        None = Unkown
    }

    public enum MessageType
    {
        Info = 0,
        Warning,
        Error,
        Success,
        /// <summary>
        /// These aliases share values with the first four names, so Fault and ERROR both equal
        /// Error, which is 2.
        /// </summary>
        Warn = Warning,
        Fault = Error,
        INFO = Info,
        WARNING = Warning,
        ERROR = Error
    }

    public interface IMessage
    {
       MessageType MessageType { get; set; }
        string Text { get; set; }
        object Sender { get; set; }
        SenderType SenderType { get; set; }
        DateTime Timestamp { get; set; }
    }

    public interface IMessengerService : IResetService
    {
        event CollectionChangedEventHandler<IMessage> MessagesChanged;
        int MessageCount { get; }

        List<IMessage> GetMessages();
        void AddMessage(object sender, string message, MessageType messageType,SenderType senderType = SenderType.Unkown);
        void RemoveMessage(IMessage message);
        void ClearMessages();

    }
}
