// Stand-in for the outside vision library (Cognex.VisionPro.ToolBlock): the tool block (terminals,
// tools run in order, a held script) and its edit control, written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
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

    /// <summary>A named value tracked by a collection, which is told before its name changes.</summary>
    [Serializable]
    public abstract class CogTrackedItemBase
    {
        private string _name;

        [NonSerialized]
        internal Func<CogTrackedItemBase, string, bool> NameChanging;

        protected CogTrackedItemBase(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name) return;
                if (NameChanging != null && !NameChanging(this, value)) return;
                _name = value;
            }
        }

        public object Value { get; set; }
    }

    /// <summary>A named, typed value going into or out of a tool block.</summary>
    [Serializable]
    public class CogToolBlockTerminal : CogTrackedItemBase
    {
        public CogToolBlockTerminal(string name, Type valueType) : base(name)
        {
            ValueType = valueType;
        }

        public CogToolBlockTerminal(string name, object value) : this(name, value.GetType())
        {
            Value = value;
        }

        public CogToolBlockTerminal(string name, object value, Type valueType) : this(name, valueType)
        {
            Value = value;
        }

        public Type ValueType { get; }
    }

    /// <summary>
    /// The input or output terminals of a tool block, in order and by name. It tells its handlers of
    /// terminals inserted, removed, moved and renamed (a handler may cancel a rename), and holds its
    /// own user data and data bindings (an output terminal's value comes from its binding).
    /// </summary>
    [Serializable]
    public class CogToolBlockTerminalCollection : Collection<CogToolBlockTerminal>, IDisposable
    {
        private CogDictionary _userData = new CogDictionary();
        private CogDataBindingCollection _dataBindings = new CogDataBindingCollection();

        [field: NonSerialized] public event EventHandler<CogCollectionInsertEventArgs> InsertedItem;
        [field: NonSerialized] public event EventHandler<CogCollectionRemoveEventArgs> RemovedItem;
        [field: NonSerialized] public event EventHandler<CogCollectionMoveEventArgs> MovedItem;
        [field: NonSerialized] public event EventHandler<CogCancelChangingEventArgs<string>> TrackedItemNameChanging;

        public CogDictionary UserData => _userData;
        public CogDataBindingCollection DataBindings => _dataBindings;

        public CogToolBlockTerminal this[string name] => this.FirstOrDefault(t => t.Name == name);

        public bool Contains(string name) => this[name] != null;

        public int IndexOf(string name) => FindIndex(t => t.Name == name);

        public int FindIndex(Predicate<CogToolBlockTerminal> match)
        {
            for (int i = 0; i < Count; i++) if (match(this[i])) return i;
            return -1;
        }

        public void Remove(string name)
        {
            int index = IndexOf(name);
            if (index >= 0) RemoveAt(index);
        }

        /// <summary>Lets go of the terminals and their values.</summary>
        public void Dispose()
        {
            foreach (var t in this) t.Value = null;
        }

        public void AddRange(IEnumerable<CogToolBlockTerminal> terminals)
        {
            foreach (var t in terminals) Add(t);
        }

        public void Move(int fromIndex, int toIndex)
        {
            var item = this[fromIndex];
            base.RemoveItem(fromIndex);
            base.InsertItem(toIndex, item);
            MovedItem?.Invoke(this, new CogCollectionMoveEventArgs(fromIndex, toIndex));
        }

        protected override void InsertItem(int index, CogToolBlockTerminal item)
        {
            if (Contains(item.Name)) throw new CogException("A terminal named " + item.Name + " is already there.");
            base.InsertItem(index, item);
            item.NameChanging = OnNameChanging;
            InsertedItem?.Invoke(this, new CogCollectionInsertEventArgs(index, item));
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            item.NameChanging = null;
            RemovedItem?.Invoke(this, new CogCollectionRemoveEventArgs(index, item));
        }

        private bool OnNameChanging(CogTrackedItemBase item, string newName)
        {
            if (Contains(newName)) return false;
            var e = new CogCancelChangingEventArgs<string>(item.Name, newName);
            TrackedItemNameChanging?.Invoke(this, e);
            return !e.Cancel;
        }

        [OnDeserialized]
        private void Relink(StreamingContext context)
        {
            foreach (var item in this) item.NameChanging = OnNameChanging;
        }
    }

    /// <summary>The tools of a tool block, in running order and by name.</summary>
    [Serializable]
    public class CogToolCollection : List<ICogTool>
    {
        public ICogTool this[string name] => Find(t => t.Name == name);

        public bool Contains(string name) => this[name] != null;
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

        /// <summary>Runs the tools in order, each after its data bindings have given it its inputs; then fills the bound outputs.</summary>
        protected override CogToolResultConstants InternalRun(ref string message)
        {
            var result = CogToolResultConstants.Accept;
            foreach (ICogTool tool in _tools)
            {
                if (tool is CogToolBase bound)
                    foreach (var binding in bound.DataBindings) DataBindingPath.Set(tool, binding.DestinationPath, DataBindingPath.Get(binding.Source, binding.SourcePath));
                tool.Run();
                if (tool.RunStatus.Result > result)
                {
                    result = tool.RunStatus.Result;
                    message = tool.Name + ": " + tool.RunStatus.Message;
                }
            }
            foreach (var binding in _outputs.DataBindings)
                DataBindingPath.Set(_outputs, binding.DestinationPath, DataBindingPath.Get(binding.Source, binding.SourcePath));
            return result;
        }

        protected override object Clone()
        {
            return new CogToolBlock(this);
        }
    }

    /// <summary>
    /// Reads and writes the values data bindings name: a terminal of a terminal collection by its
    /// name, or a chain of properties ("A.B") of any other object.
    /// </summary>
    internal static class DataBindingPath
    {
        internal static object Get(object source, string path)
        {
            if (source is CogToolBlockTerminalCollection terminals)
                return (terminals[path] ?? throw new CogException("No terminal " + path + ".")).Value;
            object current = source;
            foreach (string name in path.Split('.'))
            {
                if (current == null) return null;
                current = Property(current, name).GetValue(current);
            }
            return current;
        }

        internal static void Set(object target, string path, object value)
        {
            if (target is CogToolBlockTerminalCollection terminals)
            {
                (terminals[path] ?? throw new CogException("No terminal " + path + ".")).Value = value;
                return;
            }
            string[] names = path.Split('.');
            object current = target;
            for (int i = 0; i < names.Length - 1; i++) current = Property(current, names[i]).GetValue(current);
            Property(current, names[names.Length - 1]).SetValue(current, value);
        }

        private static PropertyInfo Property(object obj, string name)
        {
            return obj.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new CogException(obj.GetType().Name + " has no " + name + ".");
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
