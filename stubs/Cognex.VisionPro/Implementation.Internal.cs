// Stand-in for the outside vision library (Cognex.VisionPro.Implementation.Internal): the script
// support of the tool block (script text, its references and a plain source generator), written
// from its callers. Scripts are held, not compiled.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using Cognex.VisionPro.ToolBlock;

namespace Cognex.VisionPro.Implementation.Internal
{
    public enum CogScriptLanguageConstants
    {
        CSharp,
        VB,
        VBDotNET = VB
    }

    /// <summary>Parts a generated script is to contain.</summary>
    [Flags]
    public enum CogScriptGenOptionConstants : long
    {
        Inputs = 1L << 0,
        Outputs = 1L << 1,
        RunSub = 1L << 2,
        Run = 1L << 3,
        RunMethod = 1L << 4,
        ToolNames = 1L << 5,
        GenerateEventCode = 1L << 6,
        LastRunRecord = 1L << 7,
        RealResult = 1L << 8,
        TerminalProxies = 1L << 9,
        ToolProxies = 1L << 10,
        CompleteBuildFragment = 1L << 11,
        DesignerPartialClass = 1L << 12,
        DesignerInputOutputData = 1L << 13,
        DesignerBuildMethodCall = 1L << 14,
        DesignerBuildMethodFunc = 1L << 15,
        DesignerToolDataDisplay = 1L << 16,
        DesignerVariableDisplay = 1L << 17,
        DesignerTerminalsInInputOutput = 1L << 18,
        DesignerInputOutputDataField = 1L << 19,
        DesignerLastRunRecord = 1L << 20,
        DesignerRealResult = 1L << 21,
        DesignerRunStatus = 1L << 22,
        DesignerFullResults = 1L << 23,
        DesignerRunButtonClick = 1L << 24,
        DesignerInfoLabels = 1L << 25,
        DesignerComplexVariableDisplay = 1L << 26
    }

    public enum CogReferencedAssemblyPathConstants
    {
        AbsoluteFile,
        DotNetFile,
        ClrReferencePath,
        CogLibraryPath
    }

    /// <summary>What CogScriptGen is to generate: the class name, its base and the parts.</summary>
    public class CogToolBlockScriptDescrition
    {
        public string mainClassName;
        public string mainClassBaseName;
        public CogScriptLanguageConstants language;
        public CogScriptGenOptionConstants options;
    }

    /// <summary>An assembly a script refers to, by name and where to find it.</summary>
    [Serializable]
    public class CogReferencedAssembly
    {
        public CogReferencedAssembly(string name, string path, CogReferencedAssemblyPathConstants pathKind)
        {
            Name = name;
            Path = path;
            PathKind = pathKind;
        }

        public CogReferencedAssembly(Assembly assembly)
            : this(assembly.GetName().Name, assembly.Location, CogReferencedAssemblyPathConstants.AbsoluteFile)
        {
        }

        public string Name { get; }
        public string Path { get; }
        public CogReferencedAssemblyPathConstants PathKind { get; }

        /// <summary>The full file name the reference resolves to.</summary>
        public string ExpandedFullName
        {
            get
            {
                string file = Name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? Name : Name + ".dll";
                switch (PathKind)
                {
                    case CogReferencedAssemblyPathConstants.DotNetFile:
                    case CogReferencedAssemblyPathConstants.ClrReferencePath:
                        return System.IO.Path.Combine(System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory(), file);
                    case CogReferencedAssemblyPathConstants.CogLibraryPath:
                        return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(CogReferencedAssembly).Assembly.Location), file);
                    default:
                        return string.IsNullOrEmpty(Path) ? Name : Path;
                }
            }
        }
    }

    /// <summary>A script's source text with its language and references.</summary>
    [Serializable]
    public class CogScriptSupport
    {
        /// <summary>Source lines added to generated scripts for debugging (none in this stand-in).</summary>
        public const string CogDebugSupportCodeCSharp = "";
        public const string CogDebugSupportCodeVB = "";

        public CogScriptSupport(string source, ArrayList references, CogScriptLanguageConstants language, bool withEvents)
        {
            Source = source;
            References = references;
            Language = language;
            WithEvents = withEvents;
        }

        public string Source { get; set; }
        public ArrayList References { get; }
        public CogScriptLanguageConstants Language { get; }
        public bool WithEvents { get; }
    }

    /// <summary>Generates the skeleton source of a script class for a tool block.</summary>
    public static class CogScriptGen
    {
        public static string CreateScript(CogToolBlock block, CogToolBlockScriptDescrition description)
        {
            bool cs = description.language == CogScriptLanguageConstants.CSharp;
            var text = new StringBuilder();
            string name = description.mainClassName;
            string baseName = description.mainClassBaseName;
            if (cs)
                text.AppendLine("public class " + name + (string.IsNullOrEmpty(baseName) ? "" : " : " + baseName)).AppendLine("{");
            else
                text.AppendLine("Public Class " + name).AppendLine(string.IsNullOrEmpty(baseName) ? "" : "  Inherits " + baseName);
            if ((description.options & CogScriptGenOptionConstants.Inputs) != 0)
                foreach (CogToolBlockTerminal t in block.Inputs) text.AppendLine(Comment(cs, "input " + t.Name + " : " + t.ValueType.FullName));
            if ((description.options & CogScriptGenOptionConstants.Outputs) != 0)
                foreach (CogToolBlockTerminal t in block.Outputs) text.AppendLine(Comment(cs, "output " + t.Name + " : " + t.ValueType.FullName));
            if ((description.options & CogScriptGenOptionConstants.ToolNames) != 0)
                foreach (ICogTool tool in block.Tools) text.AppendLine(Comment(cs, "tool " + tool.Name + " : " + tool.GetType().FullName));
            text.AppendLine(cs ? "}" : "End Class");
            return text.ToString();
        }

        private static string Comment(bool cs, string line) => (cs ? "  // " : "  ' ") + line;
    }
}
