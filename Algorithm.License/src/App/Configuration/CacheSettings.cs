/*
 * Holds one cache configuration's name, description, flags, timestamps, refresh interval and a map
 * from integer keys to integer lists, and renders them as multi-line text. The constructor fixes
 * the name, the description and both flags. The map, the timestamps and the interval can change
 * later through public setters. ToString reads every value back through the getters, so a setter's
 * change shows in the next rendering.
 */
namespace App.Configuration {
    internal class CacheSettings {
        [System.Runtime.CompilerServices.SpecialName]
        public string GetName() => name;
        /// <summary>
        /// Private, as is SetDescription, and the constructor is the only caller shown, so the name
        /// and description stay as constructed unless code inside this class changes them.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        private void SetName(string value) => name = value;
        [System.Runtime.CompilerServices.SpecialName]
        public string GetDescription() => description;
        [System.Runtime.CompilerServices.SpecialName]
        private void SetDescription(string value) => description = value;
        /// <summary>
        /// Returns the stored dictionary itself, so adding or removing entries through the result
        /// changes these settings and the count that ToString reports.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> GetItemMap() => itemMap;
        /// <summary>
        /// Replaces the whole map; a null value makes the Count read in ToString throw a
        /// NullReferenceException.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetItemMap(System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> value) => itemMap = value;
        /// <summary>
        /// Each timestamp stays at DateTime.MinValue until its setter runs, so an unset timestamp
        /// renders as that minimum date.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public System.DateTime GetCreatedAt() => createdAt;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetCreatedAt(System.DateTime value) => createdAt = value;
        [System.Runtime.CompilerServices.SpecialName]
        public System.DateTime GetModifiedAt() => modifiedAt;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetModifiedAt(System.DateTime value) => modifiedAt = value;
        [System.Runtime.CompilerServices.SpecialName]
        public System.DateTime GetExpiresAt() => expiresAt;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetExpiresAt(System.DateTime value) => expiresAt = value;
        /// <summary>
        /// accessedAt is only stored and returned here; ToString never writes it.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public System.DateTime GetAccessedAt() => accessedAt;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetAccessedAt(System.DateTime value) => accessedAt = value;
        [System.Runtime.CompilerServices.SpecialName]
        public int GetRefreshInterval() => refreshInterval;
        [System.Runtime.CompilerServices.SpecialName]
        public void SetRefreshInterval(int value) => refreshInterval = value;
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsEnabled() => enabled;
        [System.Runtime.CompilerServices.SpecialName]
        public bool IsReadOnly() => readOnly;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string name = string.Empty;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string description = string.Empty;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> itemMap = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.DateTime createdAt = System.DateTime.MinValue;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.DateTime modifiedAt = System.DateTime.MinValue;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.DateTime expiresAt = System.DateTime.MinValue;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.DateTime accessedAt = System.DateTime.MinValue;
        /// <summary>
        /// Starts at 30, and the setter accepts any int, including zero or negative values, without
        /// checking.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int refreshInterval = 30;
        /// <summary>
        /// Both flags are readonly with no setters, so only their initializers or the constructor
        /// can assign them; IsEnabled and IsReadOnly just report them.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly bool enabled = false;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly bool readOnly = false;
        /// <summary>
        /// Name and description go through the private setters, while the readonly flags must be
        /// assigned directly here. Null arguments are stored as given and replace the empty-string
        /// defaults.
        /// </summary>
        public CacheSettings(string name, string description, bool enabled, bool readOnly) {
            SetName(name);
            SetDescription(description);
            this.enabled = enabled;
            this.readOnly = readOnly;
        }
        public override string ToString() {
            // Each line appends one value using a format string fetched from
            // StringTable.JrIKdQXIY0 under an integer key computed inline, then a line break. The
            // result has one line per value and ends with a newline. A null name or description
            // formats as empty text.
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendFormat(StringTable.JrIKdQXIY0(1369311567 ^ 1369312483), (object)IsEnabled()).AppendLine();
            builder.AppendFormat(StringTable.JrIKdQXIY0(-1099089765 ^ -1099088565), (object)IsReadOnly()).AppendLine();
            builder.AppendFormat(StringTable.JrIKdQXIY0(1980630113 ^ 1980629387), (object)GetName()).AppendLine();
            builder.AppendFormat(StringTable.JrIKdQXIY0(1782801909 ^ 1782800393), (object)GetDescription()).AppendLine();
            // The modified, expires and created timestamps are first turned into text with a date
            // format taken from a second StringTable lookup.
            builder.AppendFormat(StringTable.JrIKdQXIY0(557444381 << 3 ^ 164589298), (object)GetModifiedAt().ToString(StringTable.JrIKdQXIY0(290086789 << 2 ^ 1160345646))).AppendLine();
            builder.AppendFormat(StringTable.JrIKdQXIY0(unchecked(523291413 + 763607261) ^ 1286899094), (object)GetExpiresAt().ToString(StringTable.JrIKdQXIY0(1869717632 ^ 1869719226))).AppendLine();
            builder.AppendFormat(StringTable.JrIKdQXIY0(unchecked(-(-2139236555)) ^ 2139237963), (object)GetCreatedAt().ToString(StringTable.JrIKdQXIY0(-1591686064 ^ -1591686550))).AppendLine();
            // Only the number of keys is written, not the lists they map to, so an empty map
            // renders as 0.
            builder.AppendFormat(StringTable.JrIKdQXIY0(1792765415 ^ 1792764793), (object)GetItemMap().Count).AppendLine();
            return builder.ToString();
        }
    }
}
