/*
 * Keeps a pool of PLC connectors that callers borrow and return. Update registers connectors and
 * queues them. Get removes one from the queue, waiting until one is free, and the caller gives it
 * back through Enqueue. When direct access is configured and Update received exactly one
 * connector, Get hands out that same connector to every caller without queuing. DisConnect closes
 * all connectors, empties the pool and makes any waiting Get return null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    internal class PLCConnectorManager
    {
        private readonly ConcurrentQueue<IPlcConnetor> _plcs;
        /// <summary>
        /// Registered connectors. Enqueue only accepts members of this list, so connectors from
        /// other managers or from before a DisConnect are ignored.
        /// </summary>
        private readonly List<IPlcConnetor> _listPlcs;
        private static bool IsDirectlyAccessWhenOnlyOne => PLCVisitorBase.IsDirectlyAccessWhenOnlyOne;
        private IPlcConnetor _firstConnector;
        public bool IsConnected { get; private set; }
        private readonly object _lock = new object();
        public PLCConnectorManager()
        {
            _plcs = new ConcurrentQueue<IPlcConnetor>();
            _listPlcs = new List<IPlcConnetor>();
        }

        public void Update(IList<IPlcConnetor> plcs)
        {
            // Added before the loop below, because Enqueue rejects connectors that are not yet in
            // _listPlcs.
            _listPlcs.AddRange(plcs);
            IsConnected = true;
            foreach (var plc in plcs)
            {
                Enqueue(plc);
            }
            if (IsDirectlyAccessWhenOnlyOne)
            {
                // Decided from this call's list alone, not from the total registered count.
                if (plcs.Count == 1)
                {
                    _firstConnector = plcs[0];
                }
                else
                {
                    _firstConnector = null;
                }
            }
        }

        public void Enqueue(IPlcConnetor connector)
        {
            if (IsConnected && _listPlcs.Contains(connector))
            {
                _plcs.Enqueue(connector);
            }
        }

        public IPlcConnetor Get()
        {
            if (_listPlcs.Count == 0)
                return null;
            if (!IsConnected)
                return null;
            IPlcConnetor result = null;
            using (new Locker(_lock, -1, "GetPLCConnector"))
            {
                // The shared single connector is returned without removing it, so callers need no
                // exclusive use of it.
                if (IsDirectlyAccessWhenOnlyOne && _firstConnector != null)
                {
                    result = _firstConnector;
                }
                else
                {
                    // Polls every millisecond until a connector is returned to the queue. It gives
                    // up only when DisConnect clears IsConnected. The wait runs inside the Locker
                    // scope over _lock.
                    while (!_plcs.TryDequeue(out result))
                    {
                        if (!IsConnected)
                        {
                            return null;
                        }
                        Thread.Sleep(1);
                    }
                }
            }
            return result;
        }

        public List<IPlcConnetor> GetConnectors()
        {
            // Returns the live list, not a copy, so DisConnect's Clear is visible to holders.
            return _listPlcs;
        }

        public void DisConnect()
        {
            // Cleared first so a Get polling the queue exits with null, and late Enqueue calls are
            // rejected.
            IsConnected = false;
            foreach (var plc in _listPlcs)
            {
                plc.DisConnect();
            }
            _listPlcs.Clear();
            IPlcConnetor tmp;
            // Drains leftover queued connectors.
            while (_plcs.TryDequeue(out tmp))
            {
            }

            if (IsDirectlyAccessWhenOnlyOne)
            {
                _firstConnector = null;
            }
        }

        private class Token
        {
            public Token()
            {
                Time = DateTime.Now.Ticks;
                ManualResetEvent = new ManualResetEvent(false);
            }

            public long Time { get; }

            public ManualResetEvent ManualResetEvent { get; }
        }
    }
}
