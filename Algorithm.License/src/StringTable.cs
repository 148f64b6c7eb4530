// Stand-in for the obfuscator's string table, whose data is not in the repo. It decodes nothing:
// every lookup throws, so text built from it (CacheSettings.ToString, a SegmentRecord's name) is
// never made up.
using System;

internal static class StringTable
{
    internal static string JrIKdQXIY0(int id)
    {
        throw new NotSupportedException("Text " + id + " of the obfuscated string table is not in this build.");
    }
}
