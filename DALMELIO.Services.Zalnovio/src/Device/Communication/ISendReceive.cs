/*
 * Defines the contract for a transport with Start, Stop and send methods, raising one event for
 * received strings and one for received byte streams. TcpModeEnum and
 * GeneralCommunicationEndCharEnum hold the client or server role and the line-ending choice.
 */
using System;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    public delegate void DataReceivedHandler(ClientBase sender, string data);
    public delegate void DataStreamReceivedHandler(ClientBase sender, byte[] data);

    public enum TcpModeEnum
    {
        [Core.Utilities.TranslaterDescription("TcpMode.Client")]
        Client,
        [Core.Utilities.TranslaterDescription("TcpMode.Server")]
        Server,
    }

    public enum GeneralCommunicationEndCharEnum
    {
        [Core.Utilities.TranslaterDescription("Communication.EndChar.None")]
        None,
        [Core.Utilities.TranslaterDescription("Communication.EndChar.CRLF")]
        CRLF,
        [Core.Utilities.TranslaterDescription("Communication.EndChar.CR")]
        CR,
        [Core.Utilities.TranslaterDescription("Communication.EndChar.LF")]
        LF,
    }

    public interface ISendReceive
    {
        event DataReceivedHandler DataReceived;
        event DataStreamReceivedHandler DataReceivedDataStream;
        void Start();
        void Stop();
        void Send(string data);
        /// <summary>
        /// The SendTo forms add a ClientBase predicate named filter, and every send form also has
        /// an overload that takes an int timeout.
        /// </summary>
        void SendTo(string data, Func<ClientBase, bool> filter);
        void Send(byte[] buffer, int offset, int size);
        void SendTo(byte[] buffer, int offset, int size, Func<ClientBase, bool> filter);
        void Send(string data, int timeout);
        void SendTo(string data, int timeout, Func<ClientBase, bool> filter);
        void Send(byte[] buffer, int offset, int size, int timeout);
        void SendTo(byte[] buffer, int offset, int size, int timeout, Func<ClientBase, bool> filter);
    }
}
