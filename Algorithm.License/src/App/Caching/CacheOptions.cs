/*
 * Holds the settings and timestamps of one cache entry and renders them as a multi-line text
 * summary. The constructor fixes the key, prefix and both flags. Key and Prefix can change only
 * inside the class, and Enabled and Persistent not at all after construction. The group map, the
 * four timestamps and the timeout stay open for callers to set. ToString only reads these values.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace App.Caching
{
    internal class CacheOptions
    {
        /// <summary>
        /// Builds one line per value by formatting with strings fetched at run time. Each of the
        /// three timestamps is first converted with its own format string. The group map
        /// contributes only its entry count, so an empty map prints zero. Accessed and Timeout do
        /// not appear in the output.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(-669148201 ^ -669147487), Enabled).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(-1973385622 ^ -1973386256), Persistent).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(unchecked(-99417137 + -642248649) ^ -741666382), Key).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(-543431451 ^ -543432413), Prefix).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(~1482291600 ^ -1482292341), Expires.ToString(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(-2093022701 ^ -2093022185))).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(-1513286478 ^ -1513287012), Refreshed.ToString(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(-1917565659 << 3 ^ 1839345452))).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(~1805172229 ^ -1805170768), Created.ToString(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(unchecked(2039783052 + 1664220214) ^ -590963514))).AppendLine();
            stringBuilder.AppendFormat(UZfjLQKT2v1UrwTgSa0.FGUUQMKM7wOlL4sJO5t.XZYKlvIqGB(1670403765 ^ 1670402269), Groups.Count).AppendLine();
            return stringBuilder.ToString();
        }

        public string Key { get; private set; } = string.Empty;

        public string Prefix { get; private set; } = string.Empty;

        /// <summary>
        /// Starts as an empty map rather than null, so Groups.Count in ToString works before any
        /// caller assigns a map.
        /// </summary>
        public Dictionary<int, List<int>> Groups { get; set; } = new Dictionary<int, List<int>>();

        /// <summary>
        /// All four timestamps default to DateTime.MinValue until a caller sets them.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.MinValue;

        public DateTime Expires { get; set; } = DateTime.MinValue;

        public DateTime Refreshed { get; set; } = DateTime.MinValue;

        public DateTime Accessed { get; set; } = DateTime.MinValue;

        public int Timeout { get; set; } = 30;

        public bool Enabled { get; } = false;

        public bool Persistent { get; } = false;

        /// <summary>
        /// Key and prefix are stored exactly as passed, so a null argument replaces the
        /// empty-string defaults.
        /// </summary>
        public CacheOptions(string key, string prefix, bool enabled, bool persistent)
        {
            this.Key = key;
            this.Prefix = prefix;
            this.Enabled = enabled;
            this.Persistent = persistent;
        }
    }
}
