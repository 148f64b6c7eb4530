using System;
using System.Collections.Generic;
using DALMELIO.CognexExt.UserControls;

namespace DALMELIO.CognexExt
{
    /// <summary>
    /// Keeps one record display host per id, created on first request and reused afterwards.
    /// </summary>
    public class CogRecordControlService : ICogRecordControlService, IDisposable
    {
        private readonly IDictionary<string, RecordDisplayHost> _idRecordDisplayHostDic = new Dictionary<string, RecordDisplayHost>();

        public RecordDisplayHost GetRecordDisplayHost(string id)
        {
            if (!_idRecordDisplayHostDic.TryGetValue(id, out var host))
            {
                host = new RecordDisplayHost();
                _idRecordDisplayHostDic.Add(id, host);
            }
            return host;
        }

        public void RemoveRecordDisplayHost(string id)
        {
            _idRecordDisplayHostDic.Remove(id);
        }

        public void Dispose()
        {
            _idRecordDisplayHostDic.Clear();
        }
    }
}
