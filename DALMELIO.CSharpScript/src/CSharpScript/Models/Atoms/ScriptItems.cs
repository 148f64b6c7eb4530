using System;
using System.IO;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Utility;

namespace DALMELIO.CSharpScript.Models.Atoms
{
    /// <summary>
    /// Compile state of the script text; Normal (the default) means the compiled type is current.
    /// </summary>
    public enum CodeTextState
    {
        Normal,
        UnCompiled,
        CompileError,
    }

    /// <summary>
    /// Tells whether an output name is already taken.
    /// </summary>
    public delegate bool CheckNameExistDel(string name);

    /// <summary>
    /// One output the script writes: the script sets Value, the atom publishes it under Name.
    /// </summary>
    public class ScriptOutputItem
    {
        private string _name;
        private Type _valuType = typeof(string);
        private object _defaultValue = string.Empty;

        public event Action<ScriptOutputItem, string> NameChanged;
        public event Action<ScriptOutputItem> ValuTypeChanged;

        public string Name
        {
            get => _name;
            set
            {
                var old = _name;
                _name = value;
                if (old != value)
                    NameChanged?.Invoke(this, old);
            }
        }

        public Type ValuType
        {
            get => _valuType;
            set
            {
                var old = _valuType;
                _valuType = value;
                if (old != value)
                    ValuTypeChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// The value the output holds until the script sets another.
        /// </summary>
        public object DefaultValue
        {
            get => _defaultValue;
            set
            {
                _defaultValue = value;
                Value = value;
            }
        }

        public object Value { get; set; } = string.Empty;
    }

    /// <summary>
    /// An assembly the script is compiled against: a framework one by its full path, a file one by
    /// its path (relative to the project folder when it lies under it).
    /// </summary>
    public class ScriptReferenceAssemblyItem
    {
        public string Name { get; set; }

        public string AssembyFilePath { get; set; }

        public bool IsChecked { get; set; }

        public bool IsFramework { get; set; }

        /// <summary>
        /// The file's full path; a file path stored relative to the project folder is resolved
        /// against it.
        /// </summary>
        public string GetPath()
        {
            var folder = VPCSHelper.GetZALNOVIOFolder();
            if (!IsFramework && folder != null && !Path.IsPathRooted(AssembyFilePath))
                return Path.Combine(folder, AssembyFilePath);
            return AssembyFilePath;
        }
    }
}
