/*
 * Builds the list of assembly paths used for completion from an XML file. Each child element of
 * the root gives a path attribute, and a leading "#Framework." is turned into the runtime
 * directory. Only paths whose file exists are kept.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace DALMELIO.CSharpScript
{
    public static class VPCompletionsAssemblies
    {
        public static List<string> CompletionAssemblyies { get; set; }

        public static void LoadCompletionAssemblyies(string path)
        {
            var runtimePath = RuntimeEnvironment.GetRuntimeDirectory();

            // A new list replaces the old one on every call, so a reload drops earlier entries,
            // and a missing file leaves the list empty.
            CompletionAssemblyies = new List<string>();
            if (VPFile.Exists(path))
            {
                var doc = VPXDocument.LoadXDocument(path);

                foreach (var completionItem in doc.Root.Elements())
                {
                    var itemPath = completionItem.Attribute("path").Value;

                    if (itemPath.StartsWith("#Framework."))
                    {
                        // For example, "#Framework.System.Xml.dll" becomes the runtime directory,
                        // which ends with a separator, followed by "System.Xml.dll".
                        itemPath = itemPath.Replace("#Framework.", runtimePath);
                    }

                    // Entries whose file does not exist are dropped without any message.
                    if (VPFile.Exists(itemPath))
                    {
                        CompletionAssemblyies.Add(itemPath);
                    }
                }
            }
        }
    }
}
