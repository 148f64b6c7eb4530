/*
 * Keeps one HalconRecordDisplayHost per string id. A host is created the first time its id is
 * asked for, and the same instance is handed back after that until the id is removed or the whole
 * map is cleared by Dispose.
 */
namespace DALMELIO.HalconTools
{
    using System;
    using System.Collections.Generic;
    using DALMELIO.HalconTools.UserControls;
    using DALMELIO.Infrastructure;

    public class HalconRecordControlService : IHalconRecordControlService, IDisposable
    {
        private IDictionary<string, HalconRecordDisplayHost> _idHalconRecordDisplayHostDic = new Dictionary<string, HalconRecordDisplayHost>();

        /// <summary>
        /// Works as get-or-create. A null id throws from the dictionary lookup before any host is
        /// made.
        /// </summary>
        public HalconRecordDisplayHost GetHalconRecordDisplayHost(string id)
        {
            HalconRecordDisplayHost host = null;
            if (_idHalconRecordDisplayHostDic.ContainsKey(id))
            {
                host = _idHalconRecordDisplayHostDic[id];
            }
            else
            {
                host = new HalconRecordDisplayHost();
                _idHalconRecordDisplayHostDic.Add(id, host);
            }

            return host;
        }

        public void RemoveHalconRecordDisplayHost(string id)
        {
            // Removing an id that was never added does nothing.
            if (_idHalconRecordDisplayHostDic.ContainsKey(id))
            {
                _idHalconRecordDisplayHostDic.Remove(id);
            }
        }

        public void Dispose()
        {
            // Only forgets the hosts and calls nothing on them, so a host already handed out stays
            // with whoever holds it.
            _idHalconRecordDisplayHostDic.Clear();
        }
    }
}
