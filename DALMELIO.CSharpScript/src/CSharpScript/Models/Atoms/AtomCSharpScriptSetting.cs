using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;
using Microsoft.CSharp;

namespace DALMELIO.CSharpScript.Models.Atoms
{
    /// <summary>
    /// Holds the script text, its parameters, outputs and reference assemblies, and compiles the
    /// text into the script type the atom runs.
    /// </summary>
    public class AtomCSharpScriptSetting : AtomInputSettingBase
    {
        const string SegCSharpCode = "Code";
        const string SegValue = "Value";
        const string SegPassword = "Password";
        const string SegDebugMode = "DebugMode";
        const string SegLeftAreaExpanded = "LeftAreaExpanded";
        const string SegRightAreaExpanded = "RightAreaExpanded";
        const string SegParameters = "Parameters";
        const string SegOutputs = "Outputs";
        const string SegOutput = "Output";
        const string SegReferences = "References";
        const string SegReference = "Reference";
        const string SegName = "Name";
        const string SegType = "Type";
        const string SegDefaultValue = "DefaultValue";
        const string SegPath = "Path";
        const string SegIsFramework = "IsFramework";

        /// <summary>
        /// Instance of ScriptType, kept between runs until the next compile.
        /// </summary>
        internal dynamic scriptInstance;

        internal Type ScriptType { get; set; }

        public AtomCSharpScript Atom { get; }

        public string CSharpCodeText { get; set; }

        public CodeTextState CodeState { get; set; } = CodeTextState.UnCompiled;

        public string Password { get; set; } = string.Empty;

        public bool DebugMode { get; set; }

        public bool LeftAreaExpanded { get; set; } = true;

        public bool RightAreaExpanded { get; set; } = true;

        public List<RefInputItem> CSharpScriptParameterItems { get; } = new List<RefInputItem>();

        public List<ScriptOutputItem> CSharpScriptOutputItems { get; } = new List<ScriptOutputItem>();

        public ObservableCollection<ScriptReferenceAssemblyItem> ReferenceAssemblyItems { get; } = new ObservableCollection<ScriptReferenceAssemblyItem>();

        public AtomCSharpScriptSetting(AtomCSharpScript atom)
        {
            Atom = atom;
            CSharpCodeText = CSharpScriptTemplate.CodeTemplate ?? string.Empty;
        }

        /// <summary>
        /// An empty stored password lets everyone edit.
        /// </summary>
        public bool CheckPassword(string password)
        {
            return (Password ?? string.Empty) == (password ?? string.Empty);
        }

        public bool OutputNameExists(string name)
        {
            return CSharpScriptOutputItems.Any(x => x.Name == name);
        }

        /// <summary>
        /// Adds a string output under the lowest free name "Output1", "Output2", ...
        /// </summary>
        public ScriptOutputItem AddOutput()
        {
            int idx = 1;
            while (OutputNameExists($"Output{idx}"))
                idx++;
            var item = new ScriptOutputItem() { Name = $"Output{idx}" };
            CSharpScriptOutputItems.Add(item);
            HookOutput(item);
            return item;
        }

        public void RemoveOutput(ScriptOutputItem item)
        {
            UnhookOutput(item);
            CSharpScriptOutputItems.Remove(item);
            Atom.RemoveOutputItemByName(item.Name);
        }

        public void ClearOutputItemNamegChangedEvent()
        {
            foreach (var item in CSharpScriptOutputItems)
                UnhookOutput(item);
        }

        public void RecoverOutputItemNamegChangedEvent()
        {
            foreach (var item in CSharpScriptOutputItems)
            {
                UnhookOutput(item);
                HookOutput(item);
            }
        }

        private void HookOutput(ScriptOutputItem item)
        {
            item.NameChanged += OnOutputNameChanged;
            item.ValuTypeChanged += OnOutputTypeChanged;
        }

        private void UnhookOutput(ScriptOutputItem item)
        {
            item.NameChanged -= OnOutputNameChanged;
            item.ValuTypeChanged -= OnOutputTypeChanged;
        }

        // The atom's output follows a rename or retype of its script output.
        private void OnOutputNameChanged(ScriptOutputItem item, string oldName)
        {
            var output = Atom.OutputItems.GetItemByName(oldName);
            if (output != null)
                Atom.RenameOutputItem(output.Id, item.Name);
        }

        private void OnOutputTypeChanged(ScriptOutputItem item)
        {
            Atom.ChangeOutputItemTypeByName(item.Name, item.ValuType);
        }

        /// <summary>
        /// Compiles CSharpCodeText. Errors come back as "code:line:text\r" each, warnings of a
        /// successful build as "Warning ...\n" lines.
        /// </summary>
        public CodeTextState CompileCode(out string complieMessage)
        {
            // A new compile always drops the old type and its instance.
            ScriptType = null;
            scriptInstance = null;
            try
            {
                var csc = new CSharpCodeProvider();
                var cps = new CompilerParameters();
                cps.GenerateExecutable = false;
                // Debug builds are loaded from their file so exceptions carry file and line.
                cps.GenerateInMemory = !DebugMode;
                cps.IncludeDebugInformation = DebugMode;
                cps.ReferencedAssemblies.Add("System.dll");
                cps.ReferencedAssemblies.Add("System.Core.dll");
                cps.ReferencedAssemblies.Add(typeof(ScriptOutputItem).Assembly.Location);
                cps.ReferencedAssemblies.Add(typeof(IBitmap).Assembly.Location);
                foreach (var item in ReferenceAssemblyItems)
                {
                    cps.ReferencedAssemblies.Add(item.GetPath());
                }

                CompilerResults cres = csc.CompileAssemblyFromSource(cps, CSharpCodeText ?? string.Empty);
                string errors = "";
                string warnings = "";
                foreach (CompilerError ce in cres.Errors)
                {
                    if (ce.IsWarning)
                        warnings += string.Format("Warning {0} ({1}) : {2}\n", ce.ErrorNumber, ce.Line, ce.ErrorText);
                    else
                        errors += string.Format("{0}:{1}:{2}\r", ce.ErrorNumber, ce.Line, ce.ErrorText);
                }
                if (cres.Errors.HasErrors)
                {
                    complieMessage = errors;
                    CodeState = CodeTextState.CompileError;
                    return CodeState;
                }

                // The script class is the first public class with a Do method.
                ScriptType = cres.CompiledAssembly.GetExportedTypes().FirstOrDefault(x => x.IsClass && x.GetMethod("Do") != null);
                if (ScriptType == null)
                {
                    complieMessage = "Script:0:No public class with a Do method\r";
                    CodeState = CodeTextState.CompileError;
                    return CodeState;
                }
                complieMessage = warnings + "==== Build Success ====";
                CodeState = CodeTextState.Normal;
                return CodeState;
            }
            catch (Exception ex)
            {
                complieMessage = "Exception:0:" + ex.Message + "\r";
                CodeState = CodeTextState.CompileError;
                return CodeState;
            }
        }

        protected override void DoDeserialize(XElement ele)
        {
            ClearOutputItemNamegChangedEvent();
            CSharpScriptParameterItems.Clear();
            CSharpScriptOutputItems.Clear();
            ReferenceAssemblyItems.Clear();
            var typeService = ServiceManager.Instance.GetService<ITypeService>();

            CSharpCodeText = ele.Element(SegCSharpCode)?.GetAttributeValue<string>(SegValue) ?? string.Empty;
            Password = ele.GetAttributeValue(SegPassword, string.Empty);
            DebugMode = ele.GetAttributeValue(SegDebugMode, false);
            LeftAreaExpanded = ele.GetAttributeValue(SegLeftAreaExpanded, true);
            RightAreaExpanded = ele.GetAttributeValue(SegRightAreaExpanded, true);

            foreach (var sub in ele.Element(SegParameters)?.Elements() ?? Enumerable.Empty<XElement>())
            {
                CSharpScriptParameterItems.Add(CreateRefInputItem(sub));
            }
            foreach (var sub in ele.Element(SegOutputs)?.Elements() ?? Enumerable.Empty<XElement>())
            {
                var type = typeService.GetType(sub.GetAttributeValue<string>(SegType));
                var text = sub.GetAttributeValue<string>(SegDefaultValue);
                var item = new ScriptOutputItem()
                {
                    Name = sub.GetAttributeValue<string>(SegName),
                    ValuType = type,
                    DefaultValue = text == null || type == null ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture),
                };
                CSharpScriptOutputItems.Add(item);
                HookOutput(item);
            }
            foreach (var sub in ele.Element(SegReferences)?.Elements() ?? Enumerable.Empty<XElement>())
            {
                ReferenceAssemblyItems.Add(new ScriptReferenceAssemblyItem()
                {
                    Name = sub.GetAttributeValue<string>(SegName),
                    AssembyFilePath = sub.GetAttributeValue<string>(SegPath),
                    IsFramework = sub.GetAttributeValue(SegIsFramework, false),
                    IsChecked = true,
                });
            }
            // A loaded script is compiled again before its first run.
            CodeState = CodeTextState.UnCompiled;
        }

        protected override XElement DoSerialize()
        {
            var root = new XElement(SegSetting);
            root.SetAttributeValue(SegPassword, Password);
            root.SetAttributeValue(SegDebugMode, DebugMode);
            root.SetAttributeValue(SegLeftAreaExpanded, LeftAreaExpanded);
            root.SetAttributeValue(SegRightAreaExpanded, RightAreaExpanded);

            var codeEle = new XElement(SegCSharpCode);
            codeEle.SetAttributeValue(SegValue, CSharpCodeText);
            root.Add(codeEle);

            var paramsEle = new XElement(SegParameters);
            foreach (var item in CSharpScriptParameterItems)
                paramsEle.Add(item.Serialize());
            root.Add(paramsEle);

            var typeService = ServiceManager.Instance.GetService<ITypeService>();
            var outputsEle = new XElement(SegOutputs);
            foreach (var item in CSharpScriptOutputItems)
            {
                var outEle = new XElement(SegOutput);
                outEle.SetAttributeValue(SegName, item.Name);
                outEle.SetAttributeValue(SegType, typeService.GetTypeName(item.ValuType));
                outEle.SetAttributeValue(SegDefaultValue, Convert.ToString(item.DefaultValue, CultureInfo.InvariantCulture));
                outputsEle.Add(outEle);
            }
            root.Add(outputsEle);

            var refsEle = new XElement(SegReferences);
            foreach (var item in ReferenceAssemblyItems)
            {
                var refEle = new XElement(SegReference);
                refEle.SetAttributeValue(SegName, item.Name);
                refEle.SetAttributeValue(SegPath, item.AssembyFilePath);
                refEle.SetAttributeValue(SegIsFramework, item.IsFramework);
                refsEle.Add(refEle);
            }
            root.Add(refsEle);
            return root;
        }
    }
}
