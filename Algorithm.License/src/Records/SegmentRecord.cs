/*
 * Stores four fixed unsigned identifiers and a caller-settable enabled flag and revision, with its
 * CacheSettings base built from the first two identifiers.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;
using App.Configuration;

namespace Records
{
    internal sealed class SegmentRecord : CacheSettings
    {
        /// <summary>
        /// The base gets a table string formatted with o and p, p's decimal text, a flag that is
        /// true only when o is 3, and true; z and aa default to zero.
        /// </summary>
        public SegmentRecord(uint o, uint p, uint z = 0u, uint aa = 0u) : base(string.Format(StringTable.JrIKdQXIY0(4192), o, p), p.ToString(), o == 3u, true)
        {
            // The setters for the identifiers are private, so these four values cannot change
            // after construction.
            this.SetPrimary(o);
            this.SetSecondary(p);
            this.SetTertiary(z);
            this.SetQuaternary(aa);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint primary;

        [SpecialName]
        public uint Primary() => this.primary;

        [SpecialName]
        private void SetPrimary(uint o) => this.primary = o;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint secondary;

        [SpecialName]
        public uint Secondary() => this.secondary;

        [SpecialName]
        private void SetSecondary(uint o) => this.secondary = o;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint tertiary;

        [SpecialName]
        public uint Tertiary() => this.tertiary;

        [SpecialName]
        private void SetTertiary(uint o) => this.tertiary = o;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint quaternary;

        [SpecialName]
        public uint Quaternary() => this.quaternary;

        [SpecialName]
        private void SetQuaternary(uint o) => this.quaternary = o;

        /// <summary>
        /// Enabled and revision start as false and zero and are the only fields callers can change.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool enabled;

        [SpecialName]
        public bool Enabled() => this.enabled;

        [SpecialName]
        public void SetEnabled(bool o) => this.enabled = o;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        uint revision;

        [SpecialName]
        public uint Revision() => this.revision;

        [SpecialName]
        public void SetRevision(uint o) => this.revision = o;
    }
}
