// Stand-in for the outside vision library (Cognex.VisionPro.ToolBlock): the tool block (terminals,
// tools run in order, a held script) and its edit control, written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.Implementation;
using Cognex.VisionPro.Implementation.Internal;

namespace Cognex.VisionPro.ToolBlock
{
    public enum CogToolBlockScriptTypeConstants
    {
        Basic,
        BasicWithEvents,
        Advanced,
        Simulation,
        EditScriptOnly,
        DesignerScriptOnly
    }

    /// <summary>A named, typed value going into or out of a tool block.</summary>
    [Serializable]
    public class CogToolBlockTerminal
    {
        public CogToolBlockTerminal(string name, Type valueType)
        {
            Name = name;
            ValueType = valueType;
        }

        public CogToolBlockTerminal(string name, object value) : this(name, value.GetType())
        {
            Value = value;
        }

        public string Name { get; }
        public Type ValueType { get; }
        public object Value { get; set; }
    }

    [Serializable]
    public class CogToolBlockTerminalCollection : List<CogToolBlockTerminal>
    {
        public CogToolBlockTerminal this[string name] => Find(t => t.Name == name);
    }

    [Serializable]
    public class CogToolCollection : List<ICogTool>
    {
    }

    /// <summary>A tool whose behaviour can be given by a script.</summary>
    [Serializable]
    public abstract class CogUserTool : CogToolBase
    {
        public const long SfScript = 0x10;
        private CogScriptSupport _script;

        protected CogUserTool()
        {
        }

        protected CogUserTool(CogUserTool other) : base(other)
        {
            _script = other._script;
        }

        protected CogUserTool(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public CogScriptSupport Script
        {
            get { return _script; }
            set
            {
                _script = value;
                OnChanged(SfScript);
            }
        }

        public abstract void CreateNewScript(CogScriptLanguageConstants lang);

        /// <summary>Drops the script.</summary>
        public void PurgeOldScript()
        {
            Script = null;
        }

        /// <summary>Script editing needs the library's script editor, which this stand-in does not have.</summary>
        public void EditExistingScript()
        {
            throw new CogException("Editing a script is not available in this stand-in.");
        }
    }

    /// <summary>Runs its tools one after another; its result is the worst of theirs.</summary>
    [Serializable]
    public class CogToolBlock : CogUserTool
    {
        private CogToolBlockTerminalCollection _inputs = new CogToolBlockTerminalCollection();
        private CogToolBlockTerminalCollection _outputs = new CogToolBlockTerminalCollection();
        private CogToolCollection _tools = new CogToolCollection();

        public CogToolBlock()
        {
        }

        public CogToolBlock(CogToolBlock other) : base(other)
        {
            _inputs.AddRange(other._inputs);
            _outputs.AddRange(other._outputs);
            _tools.AddRange(other._tools);
        }

        protected CogToolBlock(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public CogToolBlockTerminalCollection Inputs => _inputs;
        public CogToolBlockTerminalCollection Outputs => _outputs;
        public CogToolCollection Tools => _tools;

        /// <summary>Sets a basic script in the given language.</summary>
        public override void CreateNewScript(CogScriptLanguageConstants lang)
        {
            var description = new CogToolBlockScriptDescrition
            {
                mainClassName = "UserScript",
                mainClassBaseName = "",
                language = lang,
                options = CogScriptGenOptionConstants.Inputs | CogScriptGenOptionConstants.Outputs | CogScriptGenOptionConstants.ToolNames
            };
            Script = new CogScriptSupport(CogScriptGen.CreateScript(this, description), new ArrayList(), lang, false);
        }

        protected override CogToolResultConstants InternalRun(ref string message)
        {
            var result = CogToolResultConstants.Accept;
            foreach (ICogTool tool in _tools)
            {
                tool.Run();
                if (tool.RunStatus.Result > result)
                {
                    result = tool.RunStatus.Result;
                    message = tool.Name + ": " + tool.RunStatus.Message;
                }
            }
            return result;
        }

        protected override object Clone()
        {
            return new CogToolBlock(this);
        }
    }

    /// <summary>Edit control of a tool block.</summary>
    [ToolboxItem(true)]
    public class CogToolBlockEditV2 : CogToolEditControlBaseV2
    {
        public CogToolBlockEditV2() : base(true)
        {
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CogToolBlock Subject
        {
            get { return GetSubject() as CogToolBlock; }
            set { SetSubject(value); }
        }

        /// <summary>Object that adjusts the context menus of the tool tree; not used by this stand-in.</summary>
        public object ContextMenuCustomizer { get; set; }
        public bool ShowNodeToolTips { get; set; }
        public bool SuspendElectricRuns { get; set; }
    }
}

namespace Cognex.VisionPro.ToolBlock.Internal
{
    // The callers import this namespace but use nothing in it.
    internal static class NamespaceMarker
    {
    }
}
