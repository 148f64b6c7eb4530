// Stand-in for the obfuscator's string table (LookupStrings.StringLookup), whose data is not in
// the repo. It decodes nothing: every lookup throws, so no text built from it is made up (the edit
// control's labels, names and formats come from it).
using System;

namespace LookupStrings
{
    internal static class StringLookup
    {
        internal static string tE1kD1vbB(int id)
        {
            throw new NotSupportedException("Text " + id + " of the obfuscated string table is not in this build.");
        }
    }
}
