// Stand-in for the OPC UA stack's core types (namespace Opc.Ua): node ids, data values, status
// codes, user identities and the monitored-item notification, holding their values. Only the
// members DALMELIO.OPC uses.
using System;

namespace Opc.Ua
{
    /// <summary>A failed service call, with the status code that says why.</summary>
    public class ServiceResultException : Exception
    {
        public ServiceResultException(StatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public StatusCode StatusCode { get; }
    }

    public struct StatusCode
    {
        public StatusCode(uint code)
        {
            Code = code;
        }

        public uint Code { get; set; }

        public override string ToString() => $"0x{Code:X8}";
    }

    public static class StatusCodes
    {
        public const uint BadNotConnected = 0x808A0000;
    }

    public class NodeId
    {
        private readonly string _text;

        public NodeId(string text)
        {
            _text = text;
        }

        public static explicit operator NodeId(string text) => new NodeId(text);

        public override string ToString() => _text;
    }

    public class DataValue
    {
        public object Value { get; set; }

        public StatusCode StatusCode { get; set; }
    }

    public class MonitoredItemNotification
    {
        public DataValue Value { get; set; }
    }

    public class AnonymousIdentityToken
    {
    }

    public class UserIdentity
    {
        public UserIdentity(AnonymousIdentityToken token)
        {
            DisplayName = "Anonymous";
        }

        public UserIdentity(string userName, string password)
        {
            DisplayName = userName;
        }

        public string DisplayName { get; }
    }
}
