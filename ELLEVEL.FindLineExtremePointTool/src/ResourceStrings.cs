// Stand-in for the obfuscator's string table (ResourceStrings.StartupHelper), whose data is not in
// the repo. It decodes nothing: every lookup throws, so no text built from it is made up (the edit
// control's labels and formats come from it).
using System;

namespace ELLEVEL
{
    internal static class ResourceStrings
    {
        internal static class StartupHelper
        {
            internal static string GetString(int id)
            {
                throw new NotSupportedException("Text " + id + " of the obfuscated string table is not in this build.");
            }
        }
    }
}
