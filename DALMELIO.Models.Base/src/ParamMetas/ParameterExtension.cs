/*
 * Records a set of extension names for one parameter, filled through the internal AppendExtension
 * and queried with Contains.
 */
using System.Collections.Generic;
using DALMELIO.Models.Base.Parameters;

namespace DALMELIO.Models.Base.ParamMetas
{
    public class ParameterExtension
    {
        private Dictionary<string, string> _map;

        public string ParamName { get; private set; }

        public ParameterExtension(string paramName)
        {
            this.ParamName = paramName;
        }

        public bool Contains(string extension)
        {
            // The dictionary is created on first append, so a parameter with no extensions reports
            // false for every name.
            if (_map == null)
                return false;

            return _map.ContainsKey(extension);
        }

        internal void AppendExtension(string extension)
        {
            if (_map == null)
                _map = new Dictionary<string, string>();

            // Indexer assignment makes adding a repeated name a no-op instead of throwing.
            _map[extension] = extension;
        }
    }
}
