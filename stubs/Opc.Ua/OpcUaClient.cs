// Stand-in for the OPC UA client side (namespace Opc.Ua.Client): the monitored item, its
// notification arguments and the OpcUaClient wrapper DALMELIO.OPC connects, reads, writes and subscribes
// through. There is no server: connecting fails with BadNotConnected, Connected stays false, and
// every call that needs a session fails the same way.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Opc.Ua.Client
{
    public class MonitoredItem
    {
        public NodeId StartNodeId { get; set; }
    }

    public class MonitoredItemNotificationEventArgs : EventArgs
    {
        public object NotificationValue { get; set; }
    }

    public class OpcUaClient
    {
        public UserIdentity UserIdentity { get; set; }

        public bool Connected { get; private set; }

        public Task ConnectServer(string serverUrl)
        {
            return Task.Run(() => throw NotConnected($"No OPC UA server found at '{serverUrl}'."));
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public DataValue ReadNode(NodeId nodeId) => throw NotConnected();

        public List<DataValue> ReadNodes(string[] tags) => throw NotConnected();

        public bool WriteNode(string tag, object value) => throw NotConnected();

        public bool WriteNodes(string[] tags, object[] values) => throw NotConnected();

        public void AddSubscription(string key, string tag, Action<string, MonitoredItem, MonitoredItemNotificationEventArgs> callback) => throw NotConnected();

        public void RemoveSubscription(string key) => throw NotConnected();

        private static ServiceResultException NotConnected(string message = "Not connected to an OPC UA server.")
        {
            return new ServiceResultException(new StatusCode(StatusCodes.BadNotConnected), message);
        }
    }
}
