using Cognex.VisionPro;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;
using Cognex.VisionPro.ToolBlock;
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;

namespace ELLEVEL
{
    [Serializable]
    [Editor(typeof(FentaTroEditV2), typeof(Control))]
    [DesignerCategory("")] // Do not change this Category string.
    public class FentaTro : CogToolBlock
    {
        public FentaTro()
        {
        }

        public FentaTro(FentaTro otherTool) : base(otherTool)
        {
        }

        public override void CreateNewScript(CogScriptLanguageConstants lang)
        {
            // The single-argument overload always produces the basic form, never the events form.
            CreateNewScript(lang, CogToolBlockScriptTypeConstants.Basic);
        }

        /// <summary>
        /// Allow access to the base PurgeOldScript as PurgeOldScript is hidden by the Edit tool.
        /// </summary>
        public void BasePurgeOldScriptFunction()
        {
            // Calls the base implementation directly, bypassing any hiding member.
            base.PurgeOldScript();
        }

        /// <summary>
        /// Sets <see cref="CogToolBlock.Script"/> with a generated <see cref="CogScriptSupport"/>
        /// for the given language and script type.
        /// </summary>
        public void CreateNewScript(CogScriptLanguageConstants lang, CogToolBlockScriptTypeConstants type)
        {
            if (type == CogToolBlockScriptTypeConstants.Basic)
            {
                // create script description of the main class
                CogToolBlockScriptDescrition mainClass = new CogToolBlockScriptDescrition();
                // The generator emits the class itself, so a qualified name here would not match
                // the generated declaration.
                mainClass.mainClassName = "MyToolBlock"; // this must NOT be fully namespace-qualified
                mainClass.mainClassBaseName = "CogToolBlock"; // base class name of the class that would be generated automatically in case of the ToolBlock without event script
                mainClass.language = lang;
                mainClass.options = CogScriptGenOptionConstants.Inputs | CogScriptGenOptionConstants.Outputs |
                                    CogScriptGenOptionConstants.RunSub | CogScriptGenOptionConstants.ToolNames;
                string mainSource = CogScriptGen.CreateScript(this, mainClass);

                // The generator emits this class's own type name; rewriting it to the edit class
                // makes the script reference that type instead, so both files must keep these
                // names in step.
                mainSource = mainSource.Replace("ELLEVEL.FentaTro", "ELLEVEL.FentaTroEditV2");
                Script = new CogScriptSupport(mainSource, GetReferences(),
                                                lang, false);
            }
            else if (type == CogToolBlockScriptTypeConstants.BasicWithEvents)
            {
                // create first part of the script (main class definition)
                CogToolBlockScriptDescrition mainClass = new CogToolBlockScriptDescrition();
                CogToolBlockScriptDescrition allEvents = new CogToolBlockScriptDescrition();
                // Same naming rule as the basic form; the events class below follows it too.
                mainClass.mainClassName = "MyToolBlock"; // this must NOT be fully namespace-qualified
                mainClass.mainClassBaseName = "CogToolBlock"; // base class name of the class that would be generated automatically in case of the ToolBlock without event script
                mainClass.language = lang;
                // ToolNames is omitted here and given to the events class instead, so tool name
                // members are generated only once.
                mainClass.options = CogScriptGenOptionConstants.Inputs | CogScriptGenOptionConstants.Outputs |
                                    CogScriptGenOptionConstants.RunSub;
                // create script description of the class that hooks all events
                allEvents.mainClassName = "CogToolBlockEvents"; // this must NOT be fully namespace-qualified
                // An empty base name leaves the events class without a declared base, unlike the
                // main class.
                allEvents.mainClassBaseName = "";
                allEvents.language = lang;
                allEvents.options = CogScriptGenOptionConstants.Inputs | CogScriptGenOptionConstants.Outputs |
                                    CogScriptGenOptionConstants.RunSub | CogScriptGenOptionConstants.GenerateEventCode |
                                    CogScriptGenOptionConstants.ToolNames;
                string mainSource = CogScriptGen.CreateScript(this, mainClass);
                string eventsSource = CogScriptGen.CreateScript(this, allEvents);

                // Only the events part is rewritten; the main part is generated without ToolNames
                // and is left as produced.
                eventsSource = eventsSource.Replace("ELLEVEL.FentaTro", "ELLEVEL.FentaTroEditV2");
                // The two generated sources are joined into one script text, so both classes
                // compile together; the last argument marks it as the events form.
                Script = new CogScriptSupport(mainSource + Environment.NewLine + eventsSource, GetReferences(),
                                                lang, true);
            }
        }

        private ArrayList GetReferences()
        {
            // A new list is built on each call, so references from an earlier script are never
            // carried over.
            ArrayList references = new ArrayList();
            MergeReferences(references);
            return references;
        }

        private void MergeReferences(ArrayList references)
        {
            // these assemblies are always referenced
            MergeReference(references, new CogReferencedAssembly("dccktool1block", null, CogReferencedAssemblyPathConstants.AbsoluteFile));
            MergeReference(references, new CogReferencedAssembly("Cognex.VisionPro", null, CogReferencedAssemblyPathConstants.AbsoluteFile));
            MergeReference(references, new CogReferencedAssembly("Cognex.VisionPro.ImageFile", null, CogReferencedAssemblyPathConstants.AbsoluteFile));
            MergeReference(references, new CogReferencedAssembly("Cognex.VisionPro.PMAlign", null, CogReferencedAssemblyPathConstants.AbsoluteFile));
            MergeReference(references, new CogReferencedAssembly("mscorlib", null, CogReferencedAssemblyPathConstants.DotNetFile));
            MergeReference(references, new CogReferencedAssembly("System", null, CogReferencedAssemblyPathConstants.DotNetFile));
            MergeReference(references, new CogReferencedAssembly("System.Xml", null, CogReferencedAssemblyPathConstants.DotNetFile));
            MergeReference(references, new CogReferencedAssembly("System.Drawing", null, CogReferencedAssemblyPathConstants.DotNetFile));
            MergeReference(references, new CogReferencedAssembly("System.Windows.Forms", null, CogReferencedAssemblyPathConstants.DotNetFile));
            MergeReference(references, new CogReferencedAssembly("System.Core", null, CogReferencedAssemblyPathConstants.DotNetFile));

            // Every input and output value type must be resolvable from the script, so the
            // assembly of each terminal type is added as well.
            foreach (CogToolBlockTerminal terminal in Inputs)
            {
                MergeReference(references, new CogReferencedAssembly(terminal.ValueType.Assembly));
            }

            foreach (CogToolBlockTerminal terminal in Outputs)
            {
                MergeReference(references, new CogReferencedAssembly(terminal.ValueType.Assembly));
            }

            // Each tool's concrete type may live in its own assembly, which the script needs to
            // refer to the tool.
            foreach (ICogTool tool in this.Tools)
            {
                MergeReference(references, new CogReferencedAssembly(tool.GetType().Assembly));
            }
        }

        private void MergeReference(ArrayList list, CogReferencedAssembly reference)
        {
            if (!ContainsReference(list, reference))
            {
                list.Add(reference);
            }
        }

        private bool ContainsReference(ArrayList list, CogReferencedAssembly reference)
        {
            foreach (CogReferencedAssembly r in list)
            {
                // Duplicates are detected by expanded full name ignoring case, so the same
                // assembly reached from a fixed entry, a terminal type and a tool is added only
                // once, keeping its first position.
                if (r.ExpandedFullName.Equals(reference.ExpandedFullName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        // Define a private serialization constructor - params given to the base constructor.
        private FentaTro(SerializationInfo info, StreamingContext context)
         : base(info, context)
        {

        }
        protected override Object Clone()
        {
            // Cloning goes through the copy constructor so a copy stays a FentaTro rather than
            // a plain CogToolBlock.
            return (new FentaTro(this));
        }
    }
}
