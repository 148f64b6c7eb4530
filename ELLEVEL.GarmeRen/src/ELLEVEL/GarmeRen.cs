/*
 * Defines a VisionPro tool block that can generate its own script. CreateNewScript picks either a
 * single edit script or a main-plus-designer pair and fills script descriptions with generator
 * flags. It then runs CogScriptGen over the block's current inputs, outputs and tools and stores
 * the resulting CogScriptSupport in Script. The assembly reference list for that script is rebuilt
 * on each call. It starts from fixed framework and VisionPro assemblies and adds the assemblies of
 * every terminal value type and tool, dropping entries whose full names match ignoring case. Copy
 * and deserialization constructors keep the derived type through Clone and save/load.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

using Cognex.VisionPro;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.Exceptions;
using System.ComponentModel;

namespace ELLEVEL
{
    /// <summary>
    /// At run time this behaves as a plain CogToolBlock; the Editor attribute ties GarmeRenEditV2
    /// to it as its editing control, and the class adds only script generation plus the
    /// constructors that keep the derived type on copy and load.
    /// </summary>
    [Serializable]
    [Editor(typeof(GarmeRenEditV2), typeof(System.Windows.Forms.Control))]
    [DesignerCategory("")]
    public class GarmeRen : CogToolBlock
    {
        public GarmeRen() : base()
        {
        }

        /// <summary>
        /// All copying is done by the CogToolBlock base constructor, since GarmeRen declares no
        /// instance fields of its own.
        /// </summary>
        public GarmeRen(GarmeRen otherTool) : base(otherTool)
        {
        }

        /// <summary>
        /// Sends the base overload to the two-argument version with EditScriptOnly, so a caller
        /// that only picks a language gets a single-part script with no editor class.
        /// </summary>
        public override void CreateNewScript(Cognex.VisionPro.Implementation.Internal.CogScriptLanguageConstants lang)
        {
            CreateNewScript(lang, CogToolBlockScriptTypeConstants.EditScriptOnly);
        }

        /// <summary>
        /// Builds script text from the block's inputs, outputs and tools as they are at this moment
        /// and replaces Script with it, so terminals and tools should be in place before calling. A
        /// type other than EditScriptOnly or DesignerScriptOnly matches neither branch and leaves
        /// Script untouched.
        /// </summary>
        public void CreateNewScript(Cognex.VisionPro.Implementation.Internal.CogScriptLanguageConstants lang, CogToolBlockScriptTypeConstants type)
        {
            if (type == CogToolBlockScriptTypeConstants.EditScriptOnly)
            {
                CogToolBlockScriptDescrition d = new CogToolBlockScriptDescrition();
                // The generated class is named CogToolBlock and derives from the VisionPro base
                // block, not from GarmeRen, so the script compiles against the library types
                // alone.
                d.mainClassName = "CogToolBlock";
                d.mainClassBaseName = "Cognex.VisionPro.ToolBlock.CogToolBlock";
                d.language = lang;
                // Options are combined as bit flags, each naming a part the generator is asked to
                // emit: input and output access, a Run override, last-run record and result hooks,
                // and proxies for terminals and tools.
                d.options = CogScriptGenOptionConstants.Inputs
                         | CogScriptGenOptionConstants.Outputs
                         | CogScriptGenOptionConstants.Run
                         | CogScriptGenOptionConstants.LastRunRecord
                         | CogScriptGenOptionConstants.RealResult
                         | CogScriptGenOptionConstants.TerminalProxies
                         | CogScriptGenOptionConstants.ToolProxies;
                string safeScriptText = CogScriptGen.CreateScript(this, d);
                safeScriptText = safeScriptText.Replace("ELLEVEL.GarmeRen", "ELLEVEL.GarmeRen");
                // The final argument is false here and true in the designer branch, whose text
                // holds both the main class and the editor class.
                Script = (new CogScriptSupport(safeScriptText,
                                               GetScriptReferencedAssemblies(),
                                               lang,
                                               false));
            }
            else if (type == CogToolBlockScriptTypeConstants.DesignerScriptOnly)
            {
                // Two descriptions are generated from the same block: the main class, using
                // RunMethod and CompleteBuildFragment where the edit-only branch uses Run, and a
                // separate editor class.
                CogToolBlockScriptDescrition mainSD, designerSD;
                mainSD = new CogToolBlockScriptDescrition();
                designerSD = new CogToolBlockScriptDescrition();
                mainSD.mainClassName = "CogToolBlock";
                mainSD.mainClassBaseName = "Cognex.VisionPro.ToolBlock.CogToolBlock";
                mainSD.language = lang;
                mainSD.options = CogScriptGenOptionConstants.Inputs
                               | CogScriptGenOptionConstants.Outputs
                               | CogScriptGenOptionConstants.LastRunRecord
                               | CogScriptGenOptionConstants.RunMethod
                               | CogScriptGenOptionConstants.CompleteBuildFragment
                               | CogScriptGenOptionConstants.RealResult
                               | CogScriptGenOptionConstants.TerminalProxies
                               | CogScriptGenOptionConstants.ToolProxies;
                // The editor part becomes a UserControl subclass named CogToolBlockEditor; its
                // Designer flags request a partial class with input/output data, run status, a run
                // button handler, info labels and result views.
                designerSD.mainClassName = "CogToolBlockEditor";
                designerSD.mainClassBaseName = "System.Windows.Forms.UserControl";
                designerSD.language = lang;
                designerSD.options = CogScriptGenOptionConstants.DesignerPartialClass
                                   | CogScriptGenOptionConstants.DesignerInputOutputData
                                   | CogScriptGenOptionConstants.DesignerBuildMethodCall
                                   | CogScriptGenOptionConstants.DesignerBuildMethodFunc
                                   | CogScriptGenOptionConstants.DesignerToolDataDisplay
                                   | CogScriptGenOptionConstants.DesignerVariableDisplay
                                   | CogScriptGenOptionConstants.DesignerTerminalsInInputOutput
                                   | CogScriptGenOptionConstants.DesignerInputOutputDataField
                                   | CogScriptGenOptionConstants.DesignerLastRunRecord
                                   | CogScriptGenOptionConstants.DesignerRealResult
                                   | CogScriptGenOptionConstants.DesignerRunStatus
                                   | CogScriptGenOptionConstants.DesignerFullResults
                                   | CogScriptGenOptionConstants.DesignerRunButtonClick
                                   | CogScriptGenOptionConstants.DesignerInfoLabels
                                   | CogScriptGenOptionConstants.DesignerComplexVariableDisplay;

                string safeMainScriptText = CogScriptGen.CreateScript(this, mainSD);
                string safeDesignerScriptText = CogScriptGen.CreateScript(this, designerSD);
                safeDesignerScriptText = safeDesignerScriptText.Replace("ELLEVEL.GarmeRen", "ELLEVEL.GarmeRen");
                // Main text comes first, then a line break, then the editor text, so both classes
                // go into one script that shares a single reference list.
                Script = (new CogScriptSupport(safeMainScriptText + System.Environment.NewLine + safeDesignerScriptText,
                                               GetScriptReferencedAssemblies(),
                                               lang,
                                               true));
            }
        }

        /// <summary>
        /// A new list is built on every call, so the references follow the terminals and tools
        /// present when the script is created.
        /// </summary>
        private ArrayList GetScriptReferencedAssemblies()
        {
            ArrayList references = new ArrayList();
            GetUserToolblockReferences(references);
            return references;
        }

        /// <summary>
        /// Fixed framework and VisionPro assemblies go in first, followed by the assemblies behind
        /// each input type, output type and tool. AddReference skips any entry already present, so
        /// the first entry for a given name is the one kept.
        /// </summary>
        private void GetUserToolblockReferences(ArrayList references)
        {
            AddReference(references, new CogReferencedAssembly("System.Drawing", null,
                                                            CogReferencedAssemblyPathConstants.ClrReferencePath));
            AddReference(references, new CogReferencedAssembly("System.Windows.Forms", null,
                                                            CogReferencedAssemblyPathConstants.ClrReferencePath));
            AddReference(references, new CogReferencedAssembly("System.Xml", null,
                                                            CogReferencedAssemblyPathConstants.ClrReferencePath));
            AddReference(references, new CogReferencedAssembly("System.Core", null,
                                                            CogReferencedAssemblyPathConstants.ClrReferencePath));
            AddReference(references, new CogReferencedAssembly("System.Xml.Linq", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            AddReference(references, new CogReferencedAssembly("Cognex.VisionPro", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            AddReference(references, new CogReferencedAssembly("Cognex.VisionPro.Core.dll", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            AddReference(references, new CogReferencedAssembly("Cognex.VisionPro.Controls", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            AddReference(references, new CogReferencedAssembly("Cognex.VisionPro.ToolGroup", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            AddReference(references, new CogReferencedAssembly("Cognex.VisionPro.ToolGroup.Controls", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            AddReference(references, new CogReferencedAssembly("Cognex.VisionPro.CorePlus.dll", null,
                                                            CogReferencedAssemblyPathConstants.CogLibraryPath));
            // Example: three inputs of type double and one double output all resolve to the same
            // core assembly, which is added once. A terminal whose value type lives in a user
            // assembly adds that assembly, so the script can name the type.
            foreach (CogToolBlockTerminal t1 in Inputs)
            {
                AddReference(references, new CogReferencedAssembly(t1.ValueType.Assembly));
            }
            foreach (CogToolBlockTerminal t2 in Outputs)
            {
                AddReference(references, new CogReferencedAssembly(t2.ValueType.Assembly));
            }
            // Each tool contributes the assembly of its concrete runtime type, not that of
            // ICogTool, so tools from different VisionPro or user assemblies each get referenced.
            foreach (ICogTool t in Tools)
            {
                AddReference(references, new CogReferencedAssembly(t.GetType().Assembly));
            }
        }

        /// <summary>
        /// Keeps the list free of repeats. With n entries already present, each add costs one
        /// linear scan.
        /// </summary>
        private void AddReference(ArrayList references, CogReferencedAssembly r)
        {
            if (!IsReferencePresent(references, r))
            {
                references.Add(r);
            }
        }

        private bool IsReferencePresent(ArrayList references, CogReferencedAssembly ra)
        {
            foreach (object o in references)
            {
                CogReferencedAssembly ra1 = (CogReferencedAssembly)o;
                // Names are compared on ExpandedFullName ignoring case, so two references
                // differing only in letter case count as one.
                if (ra1.ExpandedFullName.Equals(ra.ExpandedFullName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        [NonSerialized]
        private static String s_MainScriptCS =
               "using System;" + System.Environment.NewLine
            + "using System.Drawing;" + System.Environment.NewLine
            + "using System.Windows.Forms;" + System.Environment.NewLine
            + "using System.Xml;" + System.Environment.NewLine
            + "using System.Xml.Linq;" + System.Environment.NewLine
            + "using System.Linq;" + System.Environment.NewLine
            + "using Cognex.VisionPro;" + System.Environment.NewLine
            + "using Cognex.VisionPro.ToolBlock;" + System.Environment.NewLine
            + System.Environment.NewLine
            + "[Serializable]" + System.Environment.NewLine
            + "[Cognex.VisionPro.ToolBlock.CogRegisterInStandardConfigurationAttribute()]" + System.Environment.NewLine
            + CogScriptSupport.CogDebugSupportCodeCSharp
            + "}" + System.Environment.NewLine
            ;

        [NonSerialized]
        private static String s_MainScriptVB =
               "Imports System" + System.Environment.NewLine
            + "Imports System.Drawing" + System.Environment.NewLine
            + "Imports System.Windows.Forms" + System.Environment.NewLine
            + "Imports System.Xml" + System.Environment.NewLine
            + "Imports System.Xml.Linq" + System.Environment.NewLine
            + "Imports System.Linq" + System.Environment.NewLine
            + "Imports Cognex.VisionPro" + System.Environment.NewLine
            + "Imports Cognex.VisionPro.ToolBlock" + System.Environment.NewLine
            + System.Environment.NewLine
            + "<Serializable()> _" + System.Environment.NewLine
            + "<Cognex.VisionPro.ToolBlock.CogRegisterInStandardConfigurationAttribute()> _" + System.Environment.NewLine
            + CogScriptSupport.CogDebugSupportCodeVB
            ;

        /// <summary>
        /// Called by the formatter when a saved block is loaded; without it, reloading a saved
        /// GarmeRen throws instead of restoring the tool.
        /// </summary>
        private GarmeRen(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Returns the derived type so a copy stays a GarmeRen and keeps its editor attribute; base
        /// cloning alone would not produce this class.
        /// </summary>
        protected override object Clone()
        {
            return new GarmeRen(this);
        }
    }
}
